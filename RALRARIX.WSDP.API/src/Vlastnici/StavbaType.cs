namespace RALRARIX.WSDP.API.Vlastnici {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class StavbaType {
        
        private string idField;
        
        private string caobceField;
        
        private string typbud_zkrField;
        
        private string cisla_domovniField;
        
        private string vyuziti_zkrField;
        
        private string tel_idField;
        
        private string bez_lvField;
        
        private string cislo_telField;
        
        private string ku_nazevField;
        
        private string docasnaField;
        
        private ParcelaType[] par_identField;
        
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
        public string caobce {
            get {
                return this.caobceField;
            }
            set {
                this.caobceField = value;
            }
        }
        
        /// <remarks/>
        public string typbud_zkr {
            get {
                return this.typbud_zkrField;
            }
            set {
                this.typbud_zkrField = value;
            }
        }
        
        /// <remarks/>
        public string cisla_domovni {
            get {
                return this.cisla_domovniField;
            }
            set {
                this.cisla_domovniField = value;
            }
        }
        
        /// <remarks/>
        public string vyuziti_zkr {
            get {
                return this.vyuziti_zkrField;
            }
            set {
                this.vyuziti_zkrField = value;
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
        public string bez_lv {
            get {
                return this.bez_lvField;
            }
            set {
                this.bez_lvField = value;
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
        public string docasna {
            get {
                return this.docasnaField;
            }
            set {
                this.docasnaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("parcela", IsNullable=false)]
        public ParcelaType[] par_ident {
            get {
                return this.par_identField;
            }
            set {
                this.par_identField = value;
            }
        }
    }
}
