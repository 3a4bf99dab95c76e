namespace RALRARIX.WSDP.API.Vlastnici {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class InformaceOStavbachREPORTOBEC {
        
        private string nuts5Field;
        
        private string kod_obceField;
        
        private string nazevField;

        /// <remarks/>
        public string nuts5 {
            get {
                return this.nuts5Field;
            }
            set {
                this.nuts5Field = value;
            }
        }
        
        /// <remarks/>
        public string kod_obce {
            get {
                return this.kod_obceField;
            }
            set {
                this.kod_obceField = value;
            }
        }
        
        /// <remarks/>
        public string nazev {
            get {
                return this.nazevField;
            }
            set {
                this.nazevField = value;
            }
        }
    }
}
