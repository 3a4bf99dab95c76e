namespace RALRARIX.WSDP.API.Vlastnici {
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PodilType {
        
        private decimal citatelField;
        
        private bool citatelFieldSpecified;
        
        private decimal jmenovatelField;
        
        private bool jmenovatelFieldSpecified;
        
        /// <remarks/>
        public decimal citatel {
            get {
                return this.citatelField;
            }
            set {
                this.citatelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool citatelSpecified {
            get {
                return this.citatelFieldSpecified;
            }
            set {
                this.citatelFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal jmenovatel {
            get {
                return this.jmenovatelField;
            }
            set {
                this.jmenovatelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool jmenovatelSpecified {
            get {
                return this.jmenovatelFieldSpecified;
            }
            set {
                this.jmenovatelFieldSpecified = value;
            }
        }
    }
}
