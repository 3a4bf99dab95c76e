namespace RALRARIX.WSDP.API
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RizeniType
    {

        private string typriz_kodField;

        private uint poradove_cisloField;

        private ushort rokField;

        private ushort prares_kodField;

        /// <remarks/>
        public string typriz_kod
        {
            get => this.typriz_kodField;
            set => this.typriz_kodField = value;
        }

        /// <remarks/>
        public uint poradove_cislo
        {
            get => this.poradove_cisloField;
            set => this.poradove_cisloField = value;
        }

        /// <remarks/>
        public ushort rok
        {
            get => this.rokField;
            set => this.rokField = value;
        }

        /// <remarks/>
        public ushort prares_kod
        {
            get => this.prares_kodField;
            set => this.prares_kodField = value;
        }
    }
}
