namespace RALRARIX.WSDP.API
{
    using RALRARIX.WSDP.v28.XSDClasses.Sestavy.Base;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AdresaType
    {

        private string[] adresni_mistoField;

        private string[] nazev_uliceField;

        private AdresaCpCeType[] cp_ceField;

        private string[] cislo_domovniField;

        private string[] cislo_orientacniField;

        private string[] cast_obceField;

        private string[] obecField;

        private string[] mestska_castField;

        private string[] mestsky_obvodField;

        private string[] pscField;

        private string[] dod_postaField;

        private string[] statField;

        /// <remarks/>
        [XmlElementAttribute("adresni_misto")]
        public string[] adresni_misto
        {
            get => this.adresni_mistoField;
            set => this.adresni_mistoField = value;
        }

        /// <remarks/>
        [XmlElementAttribute("nazev_ulice")]
        public string[] nazev_ulice
        {
            get => this.nazev_uliceField;
            set => this.nazev_uliceField = value;
        }

        /// <remarks/>
        [XmlElementAttribute("cp_ce")]
        public AdresaCpCeType[] cp_ce
        {
            get => this.cp_ceField;
            set => this.cp_ceField = value;
        }

        /// <remarks/>
        [XmlElementAttribute("cislo_domovni")]
        public string[] cislo_domovni
        {
            get => this.cislo_domovniField;
            set => this.cislo_domovniField = value;
        }

        /// <remarks/>
        [XmlElementAttribute("cislo_orientacni")]
        public string[] cislo_orientacni
        {
            get => this.cislo_orientacniField;
            set => this.cislo_orientacniField = value;
        }

        /// <remarks/>
        [XmlElementAttribute("cast_obce")]
        public string[] cast_obce
        {
            get => this.cast_obceField;
            set => this.cast_obceField = value;
        }

        /// <remarks/>
        [XmlElementAttribute("obec")]
        public string[] obec
        {
            get => this.obecField;
            set => this.obecField = value;
        }

        /// <remarks/>
        [XmlElementAttribute("mestska_cast")]
        public string[] mestska_cast
        {
            get => this.mestska_castField;
            set => this.mestska_castField = value;
        }

        /// <remarks/>
        [XmlElementAttribute("mestsky_obvod")]
        public string[] mestsky_obvod
        {
            get => this.mestsky_obvodField;
            set => this.mestsky_obvodField = value;
        }

        /// <remarks/>
        [XmlElementAttribute("psc")]
        public string[] psc
        {
            get => this.pscField;
            set => this.pscField = value;
        }

        /// <remarks/>
        [XmlElementAttribute("dod_posta")]
        public string[] dod_posta
        {
            get => this.dod_postaField;
            set => this.dod_postaField = value;
        }

        /// <remarks/>
        [XmlElementAttribute("stat")]
        public string[] stat
        {
            get => this.statField;
            set => this.statField = value;
        }
    }
}
