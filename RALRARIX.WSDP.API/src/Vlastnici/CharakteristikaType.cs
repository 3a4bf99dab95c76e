namespace RALRARIX.WSDP.API.Vlastnici {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CharakteristikaType {
        
        private int kodField;
        
        private string zkratkaField;
        
        private string zkratka_alvField;
        
        /// <remarks/>
        public int kod {
            get {
                return this.kodField;
            }
            set {
                this.kodField = value;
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
        public string zkratka_alv {
            get {
                return this.zkratka_alvField;
            }
            set {
                this.zkratka_alvField = value;
            }
        }
    }
}
