namespace RALRARIX.WSDP.API
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InformaceOParcelachKATASTRYKATASTR
    {

        private InformaceOParcelachKATASTRYKATASTROKRES oKRESField;

        private InformaceOParcelachKATASTRYKATASTROBEC oBECField;

        private InformaceOParcelachKATASTRYKATASTRKATUZE kATUZEField;

        private InformaceOParcelachKATASTRYKATASTRPARCELA_KN[] pARCELY_KNField;

        private InformaceOParcelachKATASTRYKATASTRZDROJE zDROJEField;

        /// <remarks/>
        public InformaceOParcelachKATASTRYKATASTROKRES OKRES
        {
            get => this.oKRESField;
            set => this.oKRESField = value;
        }

        /// <remarks/>
        public InformaceOParcelachKATASTRYKATASTROBEC OBEC
        {
            get => this.oBECField;
            set => this.oBECField = value;
        }

        /// <remarks/>
        public InformaceOParcelachKATASTRYKATASTRKATUZE KATUZE
        {
            get => this.kATUZEField;
            set => this.kATUZEField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("PARCELA_KN", IsNullable = false)]
        public InformaceOParcelachKATASTRYKATASTRPARCELA_KN[] PARCELY_KN
        {
            get => this.pARCELY_KNField;
            set => this.pARCELY_KNField = value;
        }

        /// <remarks/>
        public InformaceOParcelachKATASTRYKATASTRZDROJE ZDROJE
        {
            get => this.zDROJEField;
            set => this.zDROJEField = value;
        }
    }
}
