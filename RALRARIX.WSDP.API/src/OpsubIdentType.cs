namespace RALRARIX.WSDP.API
{
    using RALRARIX.WSDP.v28.XSDClasses.Sestavy.Base;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class OpsubIdentType
    {

        private object[] itemsField;

        private ItemsChoiceType[] itemsElementNameField;

        /// <remarks/>
        [XmlElementAttribute("adresa", typeof(AdresaType))]
        [XmlElementAttribute("bsm1_id", typeof(string))]
        [XmlElementAttribute("bsm1_jmeno", typeof(string))]
        [XmlElementAttribute("bsm1_pred", typeof(string))]
        [XmlElementAttribute("bsm1_prijmeni", typeof(string))]
        [XmlElementAttribute("bsm1_za", typeof(string))]
        [XmlElementAttribute("bsm2_id", typeof(string))]
        [XmlElementAttribute("bsm2_jmeno", typeof(string))]
        [XmlElementAttribute("bsm2_pred", typeof(string))]
        [XmlElementAttribute("bsm2_prijmeni", typeof(string))]
        [XmlElementAttribute("bsm2_za", typeof(string))]
        [XmlElementAttribute("char_os", typeof(CharakteristikaType))]
        [XmlElementAttribute("ico", typeof(string))]
        [XmlElementAttribute("ico_doplnek", typeof(string))]
        [XmlElementAttribute("id", typeof(string))]
        [XmlElementAttribute("jmeno", typeof(string))]
        [XmlElementAttribute("nazev", typeof(string))]
        [XmlElementAttribute("prijmeni", typeof(string))]
        [XmlElementAttribute("rc6", typeof(string))]
        [XmlElementAttribute("rc7", typeof(string))]
        [XmlElementAttribute("titul_pred", typeof(string))]
        [XmlElementAttribute("titul_za", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items
        {
            get => this.itemsField;
            set => this.itemsField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName
        {
            get => this.itemsElementNameField;
            set => this.itemsElementNameField = value;
        }
    }
}
