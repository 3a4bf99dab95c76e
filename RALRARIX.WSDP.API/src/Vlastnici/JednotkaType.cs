namespace RALRARIX.WSDP.API.Vlastnici {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class JednotkaType {
        
        private string idField;
        
        private string caobceField;
        
        private string cp_identField;
        
        private string jed_identField;
        
        private string tel_idField;
        
        private string cislo_telField;
        
        private string ku_nazevField;
        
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
        public string cp_ident {
            get {
                return this.cp_identField;
            }
            set {
                this.cp_identField = value;
            }
        }
        
        /// <remarks/>
        public string jed_ident {
            get {
                return this.jed_identField;
            }
            set {
                this.jed_identField = value;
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
    }
}
