namespace RALRARIX.WSDP.API.Vlastnici {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AdresaType {
        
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
        [System.Xml.Serialization.XmlElementAttribute("adresni_misto")]
        public string[] adresni_misto {
            get {
                return this.adresni_mistoField;
            }
            set {
                this.adresni_mistoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nazev_ulice")]
        public string[] nazev_ulice {
            get {
                return this.nazev_uliceField;
            }
            set {
                this.nazev_uliceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("cp_ce")]
        public AdresaCpCeType[] cp_ce {
            get {
                return this.cp_ceField;
            }
            set {
                this.cp_ceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("cislo_domovni")]
        public string[] cislo_domovni {
            get {
                return this.cislo_domovniField;
            }
            set {
                this.cislo_domovniField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("cislo_orientacni")]
        public string[] cislo_orientacni {
            get {
                return this.cislo_orientacniField;
            }
            set {
                this.cislo_orientacniField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("cast_obce")]
        public string[] cast_obce {
            get {
                return this.cast_obceField;
            }
            set {
                this.cast_obceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("obec")]
        public string[] obec {
            get {
                return this.obecField;
            }
            set {
                this.obecField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("mestska_cast")]
        public string[] mestska_cast {
            get {
                return this.mestska_castField;
            }
            set {
                this.mestska_castField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("mestsky_obvod")]
        public string[] mestsky_obvod {
            get {
                return this.mestsky_obvodField;
            }
            set {
                this.mestsky_obvodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("psc")]
        public string[] psc {
            get {
                return this.pscField;
            }
            set {
                this.pscField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("dod_posta")]
        public string[] dod_posta {
            get {
                return this.dod_postaField;
            }
            set {
                this.dod_postaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("stat")]
        public string[] stat {
            get {
                return this.statField;
            }
            set {
                this.statField = value;
            }
        }
    }
}
