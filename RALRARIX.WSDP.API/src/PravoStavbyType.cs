namespace RALRARIX.WSDP.API
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PravoStavbyType
    {

        private string idField;

        private string tel_idField;

        private ParcelaType[] parcelaField;

        private string cislo_telField;

        private string ku_nazevField;

        /// <remarks/>
        public string id
        {
            get => this.idField;
            set => this.idField = value;
        }

        /// <remarks/>
        public string tel_id
        {
            get => this.tel_idField;
            set => this.tel_idField = value;
        }

        /// <remarks/>
        [XmlElementAttribute("parcela")]
        public ParcelaType[] parcela
        {
            get => this.parcelaField;
            set => this.parcelaField = value;
        }

        /// <remarks/>
        public string cislo_tel
        {
            get => this.cislo_telField;
            set => this.cislo_telField = value;
        }

        /// <remarks/>
        public string ku_nazev
        {
            get => this.ku_nazevField;
            set => this.ku_nazevField = value;
        }
    }
}
