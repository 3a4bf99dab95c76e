namespace RALRARIX.WSDP.API
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PodilType
    {

        private decimal citatelField;

        private bool citatelFieldSpecified;

        private decimal jmenovatelField;

        private bool jmenovatelFieldSpecified;

        /// <remarks/>
        public decimal citatel
        {
            get => this.citatelField;
            set => this.citatelField = value;
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool citatelSpecified
        {
            get => this.citatelFieldSpecified;
            set => this.citatelFieldSpecified = value;
        }

        /// <remarks/>
        public decimal jmenovatel
        {
            get => this.jmenovatelField;
            set => this.jmenovatelField = value;
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool jmenovatelSpecified
        {
            get => this.jmenovatelFieldSpecified;
            set => this.jmenovatelFieldSpecified = value;
        }
    }
}
