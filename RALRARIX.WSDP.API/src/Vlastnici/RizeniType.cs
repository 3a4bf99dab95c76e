namespace RALRARIX.WSDP.API.Vlastnici {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RizeniType {
        
        private string typriz_kodField;

        private uint poradove_cisloField;

        private ushort rokField;

        private ushort prares_kodField;

        /// <remarks/>
        public string typriz_kod {
            get {
                return this.typriz_kodField;
            }
            set {
                this.typriz_kodField = value;
            }
        }

        /// <remarks/>
        public uint poradove_cislo {
            get {
                return this.poradove_cisloField;
            }
            set {
                this.poradove_cisloField = value;
            }
        }

        /// <remarks/>
        public ushort rok {
            get {
                return this.rokField;
            }
            set {
                this.rokField = value;
            }
        }

        /// <remarks/>
        public ushort prares_kod {
            get {
                return this.prares_kodField;
            }
            set {
                this.prares_kodField = value;
            }
        }
    }
}
