namespace RALRARIX.WSDP.API
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InformaceOParcelachKATASTRYKATASTRPARCELA_KN
    {

        private uint pOCET_1Field;

        private bool pOCET_1FieldSpecified;

        private string dILField;

        private InformaceOParcelachKATASTRYKATASTRPARCELA_KNPARCELNI_CISLO pARCELNI_CISLOField;

        private uint vYMERA_PARCELYField;

        private string uRC_VYMERYField;

        private string dRUH_POZEMKUField;

        private string zP_VYUZITIField;

        private string[] oCHRANAField;

        private string mAPAField;

        private RizeniType rIZENIField;

        private uint kATUZE_KODField;

        private byte zPURVY_KODField;

        private InformaceOParcelachKATASTRYKATASTRPARCELA_KNSOUCASTI_STAVBA sOUCASTI_STAVBAField;

        private InformaceOParcelachKATASTRYKATASTRPARCELA_KNSTAVBA_NA_PARCELE sTAVBA_NA_PARCELEField;

        private InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVI vLASTNICTVIField;

        private InformaceOParcelachKATASTRYKATASTRPARCELA_KNPLOMBA_RIZENI_KN[] pLOMBY_RIZENI_KNField;

        private InformaceOParcelachKATASTRYKATASTRPARCELA_KNBDP_KN[] bONITY_KNField;

        /// <remarks/>
        public uint POCET_1
        {
            get => this.pOCET_1Field;
            set => this.pOCET_1Field = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool POCET_1Specified
        {
            get => this.pOCET_1FieldSpecified;
            set => this.pOCET_1FieldSpecified = value;
        }

        /// <remarks/>
        public string DIL
        {
            get => this.dILField;
            set => this.dILField = value;
        }

        /// <remarks/>
        public InformaceOParcelachKATASTRYKATASTRPARCELA_KNPARCELNI_CISLO PARCELNI_CISLO
        {
            get => this.pARCELNI_CISLOField;
            set => this.pARCELNI_CISLOField = value;
        }

        /// <remarks/>
        public uint VYMERA_PARCELY
        {
            get => this.vYMERA_PARCELYField;
            set => this.vYMERA_PARCELYField = value;
        }

        /// <remarks/>
        public string URC_VYMERY
        {
            get => this.uRC_VYMERYField;
            set => this.uRC_VYMERYField = value;
        }

        /// <remarks/>
        public string DRUH_POZEMKU
        {
            get => this.dRUH_POZEMKUField;
            set => this.dRUH_POZEMKUField = value;
        }

        /// <remarks/>
        public string ZP_VYUZITI
        {
            get => this.zP_VYUZITIField;
            set => this.zP_VYUZITIField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("zpochr", IsNullable = false)]
        public string[] OCHRANA
        {
            get => this.oCHRANAField;
            set => this.oCHRANAField = value;
        }

        /// <remarks/>
        public string MAPA
        {
            get => this.mAPAField;
            set => this.mAPAField = value;
        }

        /// <remarks/>
        public RizeniType RIZENI
        {
            get => this.rIZENIField;
            set => this.rIZENIField = value;
        }

        /// <remarks/>
        public uint KATUZE_KOD
        {
            get => this.kATUZE_KODField;
            set => this.kATUZE_KODField = value;
        }

        /// <remarks/>
        public byte ZPURVY_KOD
        {
            get => this.zPURVY_KODField;
            set => this.zPURVY_KODField = value;
        }

        /// <remarks/>
        public InformaceOParcelachKATASTRYKATASTRPARCELA_KNSOUCASTI_STAVBA SOUCASTI_STAVBA
        {
            get => this.sOUCASTI_STAVBAField;
            set => this.sOUCASTI_STAVBAField = value;
        }

        /// <remarks/>
        public InformaceOParcelachKATASTRYKATASTRPARCELA_KNSTAVBA_NA_PARCELE STAVBA_NA_PARCELE
        {
            get => this.sTAVBA_NA_PARCELEField;
            set => this.sTAVBA_NA_PARCELEField = value;
        }

        /// <remarks/>
        public InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVI VLASTNICTVI
        {
            get => this.vLASTNICTVIField;
            set => this.vLASTNICTVIField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("PLOMBA_RIZENI_KN", IsNullable = false)]
        public InformaceOParcelachKATASTRYKATASTRPARCELA_KNPLOMBA_RIZENI_KN[] PLOMBY_RIZENI_KN
        {
            get => this.pLOMBY_RIZENI_KNField;
            set => this.pLOMBY_RIZENI_KNField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("BDP_KN", IsNullable = false)]
        public InformaceOParcelachKATASTRYKATASTRPARCELA_KNBDP_KN[] BONITY_KN
        {
            get => this.bONITY_KNField;
            set => this.bONITY_KNField = value;
        }
    }
}
