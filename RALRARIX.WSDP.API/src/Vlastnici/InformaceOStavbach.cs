namespace RALRARIX.WSDP.API.Vlastnici {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class InformaceOStavbach {
        
        private InformaceOStavbachREPORT rEPORTField;
        
        private string cS_POCET_STAVEBField;
        
        private string pLATNOSTField;
        
        private string vYHOTOVILField;
        
        private string bEZPL_PRISTUPField;
        
        private string vYHOTOVENOField;
        
        private string iNFO_VYSTUPField;
        
        /// <remarks/>
        public InformaceOStavbachREPORT REPORT {
            get {
                return this.rEPORTField;
            }
            set {
                this.rEPORTField = value;
            }
        }
        
        /// <remarks/>
        public string CS_POCET_STAVEB {
            get {
                return this.cS_POCET_STAVEBField;
            }
            set {
                this.cS_POCET_STAVEBField = value;
            }
        }
        
        /// <remarks/>
        public string PLATNOST {
            get {
                return this.pLATNOSTField;
            }
            set {
                this.pLATNOSTField = value;
            }
        }
        
        /// <remarks/>
        public string VYHOTOVIL {
            get {
                return this.vYHOTOVILField;
            }
            set {
                this.vYHOTOVILField = value;
            }
        }
        
        /// <remarks/>
        public string BEZPL_PRISTUP {
            get {
                return this.bEZPL_PRISTUPField;
            }
            set {
                this.bEZPL_PRISTUPField = value;
            }
        }
        
        /// <remarks/>
        public string VYHOTOVENO {
            get {
                return this.vYHOTOVENOField;
            }
            set {
                this.vYHOTOVENOField = value;
            }
        }
        
        /// <remarks/>
        public string INFO_VYSTUP {
            get {
                return this.iNFO_VYSTUPField;
            }
            set {
                this.iNFO_VYSTUPField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class InformaceOStavbachREPORT {
        
        private InformaceOStavbachREPORTOKRES oKRESField;
        
        private InformaceOStavbachREPORTOBEC oBECField;
        
        private InformaceOStavbachREPORTKATUZE kATUZEField;
        
        private InformaceOStavbachREPORTSTAVBA[] sTAVBYField;
        
        /// <remarks/>
        public InformaceOStavbachREPORTOKRES OKRES {
            get {
                return this.oKRESField;
            }
            set {
                this.oKRESField = value;
            }
        }
        
        /// <remarks/>
        public InformaceOStavbachREPORTOBEC OBEC {
            get {
                return this.oBECField;
            }
            set {
                this.oBECField = value;
            }
        }
        
        /// <remarks/>
        public InformaceOStavbachREPORTKATUZE KATUZE {
            get {
                return this.kATUZEField;
            }
            set {
                this.kATUZEField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("STAVBA", IsNullable=false)]
        public InformaceOStavbachREPORTSTAVBA[] STAVBY {
            get {
                return this.sTAVBYField;
            }
            set {
                this.sTAVBYField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class InformaceOStavbachREPORTOKRES {
        
        private string nuts4Field;
        
        private string nazevField;
        
        /// <remarks/>
        public string nuts4 {
            get {
                return this.nuts4Field;
            }
            set {
                this.nuts4Field = value;
            }
        }
        
        /// <remarks/>
        public string nazev {
            get {
                return this.nazevField;
            }
            set {
                this.nazevField = value;
            }
        }
    }
}
