namespace RALRARIX.WSDP.API.Vlastnici {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ParcelaType {
        
        private string idField;
        
        private string zkratkaField;
        
        private string druh_cisField;
        
        private string par_cisField;
        
        private string podd_cisField;
        
        private sbyte dil_parcelyField;
        
        private bool dil_parcelyFieldSpecified;
        
        private string tel_idField;
        
        private string cislo_telField;
        
        private string ku_nazevField;
        
        private string nazev_puvField;
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string zkratka {
            get {
                return this.zkratkaField;
            }
            set {
                this.zkratkaField = value;
            }
        }
        
        /// <remarks/>
        public string druh_cis {
            get {
                return this.druh_cisField;
            }
            set {
                this.druh_cisField = value;
            }
        }
        
        /// <remarks/>
        public string par_cis {
            get {
                return this.par_cisField;
            }
            set {
                this.par_cisField = value;
            }
        }
        
        /// <remarks/>
        public string podd_cis {
            get {
                return this.podd_cisField;
            }
            set {
                this.podd_cisField = value;
            }
        }
        
        /// <remarks/>
        public sbyte dil_parcely {
            get {
                return this.dil_parcelyField;
            }
            set {
                this.dil_parcelyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dil_parcelySpecified {
            get {
                return this.dil_parcelyFieldSpecified;
            }
            set {
                this.dil_parcelyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string tel_id {
            get {
                return this.tel_idField;
            }
            set {
                this.tel_idField = value;
            }
        }
        
        /// <remarks/>
        public string cislo_tel {
            get {
                return this.cislo_telField;
            }
            set {
                this.cislo_telField = value;
            }
        }
        
        /// <remarks/>
        public string ku_nazev {
            get {
                return this.ku_nazevField;
            }
            set {
                this.ku_nazevField = value;
            }
        }
        
        /// <remarks/>
        public string nazev_puv {
            get {
                return this.nazev_puvField;
            }
            set {
                this.nazev_puvField = value;
            }
        }
    }
}
