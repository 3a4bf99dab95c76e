namespace RALRARIX.WSDP.API
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class JednotkaType
    {

        private string idField;

        private string caobceField;

        private string cp_identField;

        private string jed_identField;

        private string tel_idField;

        private string cislo_telField;

        private string ku_nazevField;

        /// <remarks/>
        public string id
        {
            get => this.idField;
            set => this.idField = value;
        }

        /// <remarks/>
        public string caobce
        {
            get => this.caobceField;
            set => this.caobceField = value;
        }

        /// <remarks/>
        public string cp_ident
        {
            get => this.cp_identField;
            set => this.cp_identField = value;
        }

        /// <remarks/>
        public string jed_ident
        {
            get => this.jed_identField;
            set => this.jed_identField = value;
        }

        /// <remarks/>
        public string tel_id
        {
            get => this.tel_idField;
            set => this.tel_idField = value;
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
