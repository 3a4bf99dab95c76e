namespace RALRARIX.WSDP.API
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class InformaceOParcelach
    {

        private InformaceOParcelachKATASTRY kATASTRYField;

        private string pLATNOSTField;

        private string vYHOTOVENOField;

        private string cS_POCET_PARCEL1Field;

        private string cS_POCET_PARCELField;

        private string vYHOTOVILField;

        private string bEZPL_PRISTUPField;

        private string iNFO_VYSTUPField;

        /// <remarks/>
        public InformaceOParcelachKATASTRY KATASTRY
        {
            get => this.kATASTRYField;
            set => this.kATASTRYField = value;
        }

        /// <remarks/>
        public string PLATNOST
        {
            get => this.pLATNOSTField;
            set => this.pLATNOSTField = value;
        }

        /// <remarks/>
        public string VYHOTOVENO
        {
            get => this.vYHOTOVENOField;
            set => this.vYHOTOVENOField = value;
        }

        /// <remarks/>
        public string CS_POCET_PARCEL1
        {
            get => this.cS_POCET_PARCEL1Field;
            set => this.cS_POCET_PARCEL1Field = value;
        }

        /// <remarks/>
        public string CS_POCET_PARCEL
        {
            get => this.cS_POCET_PARCELField;
            set => this.cS_POCET_PARCELField = value;
        }

        /// <remarks/>
        public string VYHOTOVIL
        {
            get => this.vYHOTOVILField;
            set => this.vYHOTOVILField = value;
        }

        /// <remarks/>
        public string BEZPL_PRISTUP
        {
            get => this.bEZPL_PRISTUPField;
            set => this.bEZPL_PRISTUPField = value;
        }

        /// <remarks/>
        public string INFO_VYSTUP
        {
            get => this.iNFO_VYSTUPField;
            set => this.iNFO_VYSTUPField = value;
        }
    }
}
