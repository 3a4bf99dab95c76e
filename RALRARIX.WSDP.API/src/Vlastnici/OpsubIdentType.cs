namespace RALRARIX.WSDP.API.Vlastnici {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class OpsubIdentType {
        
        private object[] itemsField;
        
        private ItemsChoiceType[] itemsElementNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("adresa", typeof(AdresaType))]
        [System.Xml.Serialization.XmlElementAttribute("bsm1_id", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("bsm1_jmeno", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("bsm1_pred", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("bsm1_prijmeni", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("bsm1_za", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("bsm2_id", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("bsm2_jmeno", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("bsm2_pred", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("bsm2_prijmeni", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("bsm2_za", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("char_os", typeof(CharakteristikaType))]
        [System.Xml.Serialization.XmlElementAttribute("ico", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("ico_doplnek", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("id", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("jmeno", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("nazev", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("prijmeni", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("rc6", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("rc7", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("titul_pred", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("titul_za", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
    }
}
