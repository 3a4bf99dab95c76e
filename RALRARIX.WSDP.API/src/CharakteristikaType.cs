namespace RALRARIX.WSDP.API
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CharakteristikaType
    {

        private int kodField;

        private string zkratkaField;

        private string zkratka_alvField;

        /// <remarks/>
        public int kod
        {
            get => this.kodField;
            set => this.kodField = value;
        }

        /// <remarks/>
        public string zkratka
        {
            get => this.zkratkaField;
            set => this.zkratkaField = value;
        }

        /// <remarks/>
        public string zkratka_alv
        {
            get => this.zkratka_alvField;
            set => this.zkratka_alvField = value;
        }
    }
}
