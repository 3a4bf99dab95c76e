namespace RALRARIX.WSDP.API.Vlastnici {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class InformaceOStavbachREPORTSTAVBA {
        
        private uint pOCET_STAVEBField;
        
        private bool pOCET_STAVEBFieldSpecified;
        
        private byte tYP_KODField;
        
        private string cISLO_DOMOVNIField;
        
        private string zP_VYUZField;
        
        private InformaceOStavbachREPORTSTAVBACP_CE cP_CEField;
        
        private string tYP_STAVBYField;
        
        private InformaceOStavbachREPORTSTAVBAADRESA_STAVBY aDRESA_STAVBYField;
        
        private string[] oCHRANAField;
        
        private RizeniType rIZENIField;
        
        private string pOPIS_STAVBYField;
        
        private object[] dALSI_UDAJEField;
        
        private string dOCASNA_STAVBAField;
        
        private InformaceOStavbachREPORTSTAVBAG_VAZBA_JPV[] lIST_G_VAZBA_JPVField;
        
        private InformaceOStavbachREPORTSTAVBANA_PARCELE[] bUD_NA_PARCELEField;
        
        private InformaceOStavbachREPORTSTAVBAVAZBA_JPV vAZBA_JPVField;
        
        private InformaceOStavbachREPORTSTAVBAPARCELY pARCELYField;
        
        private InformaceOStavbachREPORTSTAVBAVLASTNICTVI vLASTNICTVIField;
        
        private RizeniType[] pLOMBY_STAVField;
        
        /// <remarks/>
        public uint POCET_STAVEB {
            get {
                return this.pOCET_STAVEBField;
            }
            set {
                this.pOCET_STAVEBField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool POCET_STAVEBSpecified {
            get {
                return this.pOCET_STAVEBFieldSpecified;
            }
            set {
                this.pOCET_STAVEBFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public byte TYP_KOD {
            get {
                return this.tYP_KODField;
            }
            set {
                this.tYP_KODField = value;
            }
        }
        
        /// <remarks/>
        public string CISLO_DOMOVNI {
            get {
                return this.cISLO_DOMOVNIField;
            }
            set {
                this.cISLO_DOMOVNIField = value;
            }
        }
        
        /// <remarks/>
        public string ZP_VYUZ {
            get {
                return this.zP_VYUZField;
            }
            set {
                this.zP_VYUZField = value;
            }
        }
        
        /// <remarks/>
        public InformaceOStavbachREPORTSTAVBACP_CE CP_CE {
            get {
                return this.cP_CEField;
            }
            set {
                this.cP_CEField = value;
            }
        }
        
        /// <remarks/>
        public string TYP_STAVBY {
            get {
                return this.tYP_STAVBYField;
            }
            set {
                this.tYP_STAVBYField = value;
            }
        }
        
        /// <remarks/>
        public InformaceOStavbachREPORTSTAVBAADRESA_STAVBY ADRESA_STAVBY {
            get {
                return this.aDRESA_STAVBYField;
            }
            set {
                this.aDRESA_STAVBYField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("zpochr", IsNullable=false)]
        public string[] OCHRANA {
            get {
                return this.oCHRANAField;
            }
            set {
                this.oCHRANAField = value;
            }
        }
        
        /// <remarks/>
        public RizeniType RIZENI {
            get {
                return this.rIZENIField;
            }
            set {
                this.rIZENIField = value;
            }
        }
        
        /// <remarks/>
        public string POPIS_STAVBY {
            get {
                return this.pOPIS_STAVBYField;
            }
            set {
                this.pOPIS_STAVBYField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("stavba_soucasti_pozemku", typeof(InformaceOStavbachREPORTSTAVBAStavba_soucasti_pozemku), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("stavba_soucasti_prava_stavby", typeof(InformaceOStavbachREPORTSTAVBAStavba_soucasti_prava_stavby), IsNullable=false)]
        public object[] DALSI_UDAJE {
            get {
                return this.dALSI_UDAJEField;
            }
            set {
                this.dALSI_UDAJEField = value;
            }
        }
        
        /// <remarks/>
        public string DOCASNA_STAVBA {
            get {
                return this.dOCASNA_STAVBAField;
            }
            set {
                this.dOCASNA_STAVBAField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("G_VAZBA_JPV", IsNullable=false)]
        public InformaceOStavbachREPORTSTAVBAG_VAZBA_JPV[] LIST_G_VAZBA_JPV {
            get {
                return this.lIST_G_VAZBA_JPVField;
            }
            set {
                this.lIST_G_VAZBA_JPVField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("NA_PARCELE", IsNullable=false)]
        public InformaceOStavbachREPORTSTAVBANA_PARCELE[] BUD_NA_PARCELE {
            get {
                return this.bUD_NA_PARCELEField;
            }
            set {
                this.bUD_NA_PARCELEField = value;
            }
        }
        
        /// <remarks/>
        public InformaceOStavbachREPORTSTAVBAVAZBA_JPV VAZBA_JPV {
            get {
                return this.vAZBA_JPVField;
            }
            set {
                this.vAZBA_JPVField = value;
            }
        }
        
        /// <remarks/>
        public InformaceOStavbachREPORTSTAVBAPARCELY PARCELY {
            get {
                return this.pARCELYField;
            }
            set {
                this.pARCELYField = value;
            }
        }
        
        /// <remarks/>
        public InformaceOStavbachREPORTSTAVBAVLASTNICTVI VLASTNICTVI {
            get {
                return this.vLASTNICTVIField;
            }
            set {
                this.vLASTNICTVIField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("PLOMBA_RIZENI", IsNullable=false)]
        public RizeniType[] PLOMBY_STAV {
            get {
                return this.pLOMBY_STAVField;
            }
            set {
                this.pLOMBY_STAVField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class InformaceOStavbachREPORTSTAVBAADRESA_STAVBY {
        
        private string[] adresni_mistoField;
        
        private string[] uliceField;
        
        private string[] cdomuField;
        
        private string[] coField;
        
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
        [System.Xml.Serialization.XmlElementAttribute("ulice")]
        public string[] ulice {
            get {
                return this.uliceField;
            }
            set {
                this.uliceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("cdomu")]
        public string[] cdomu {
            get {
                return this.cdomuField;
            }
            set {
                this.cdomuField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("co")]
        public string[] co {
            get {
                return this.coField;
            }
            set {
                this.coField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class InformaceOStavbachREPORTSTAVBAPARCELY {
        
        private InformaceOStavbachREPORTSTAVBAPARCELYPARCELA[] pARCELAField;
        
        private InformaceOStavbachREPORTSTAVBAPARCELYLV_PARCELY[] lV_PARCELYField;
        
        private string[] lV_KATUZEField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PARCELA")]
        public InformaceOStavbachREPORTSTAVBAPARCELYPARCELA[] PARCELA {
            get {
                return this.pARCELAField;
            }
            set {
                this.pARCELAField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LV_PARCELY")]
        public InformaceOStavbachREPORTSTAVBAPARCELYLV_PARCELY[] LV_PARCELY {
            get {
                return this.lV_PARCELYField;
            }
            set {
                this.lV_PARCELYField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LV_KATUZE")]
        public string[] LV_KATUZE {
            get {
                return this.lV_KATUZEField;
            }
            set {
                this.lV_KATUZEField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class InformaceOStavbachREPORTSTAVBAPARCELYPARCELA {
        
        private InformaceOStavbachREPORTSTAVBAPARCELYPARCELAPARCELNI_CISLO pARCELNI_CISLOField;
        
        private RizeniType[] pLOMBY_PARField;
        
        private InformaceOStavbachREPORTSTAVBAPARCELYPARCELALV_PARCELY lV_PARCELYField;
        
        private InformaceOStavbachREPORTSTAVBAPARCELYPARCELALV_KATUZE lV_KATUZEField;
        
        private InformaceOStavbachREPORTSTAVBAPARCELYPARCELAVLASTNICTVI vLASTNICTVIField;
        
        /// <remarks/>
        public InformaceOStavbachREPORTSTAVBAPARCELYPARCELAPARCELNI_CISLO PARCELNI_CISLO {
            get {
                return this.pARCELNI_CISLOField;
            }
            set {
                this.pARCELNI_CISLOField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("PLOMBA_RIZENI", IsNullable=false)]
        public RizeniType[] PLOMBY_PAR {
            get {
                return this.pLOMBY_PARField;
            }
            set {
                this.pLOMBY_PARField = value;
            }
        }
        
        /// <remarks/>
        public InformaceOStavbachREPORTSTAVBAPARCELYPARCELALV_PARCELY LV_PARCELY {
            get {
                return this.lV_PARCELYField;
            }
            set {
                this.lV_PARCELYField = value;
            }
        }
        
        /// <remarks/>
        public InformaceOStavbachREPORTSTAVBAPARCELYPARCELALV_KATUZE LV_KATUZE {
            get {
                return this.lV_KATUZEField;
            }
            set {
                this.lV_KATUZEField = value;
            }
        }
        
        /// <remarks/>
        public InformaceOStavbachREPORTSTAVBAPARCELYPARCELAVLASTNICTVI VLASTNICTVI {
            get {
                return this.vLASTNICTVIField;
            }
            set {
                this.vLASTNICTVIField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class InformaceOStavbachREPORTSTAVBAPARCELYPARCELALV_PARCELYOPSUB {
        
        private InformaceOStavbachREPORTSTAVBAPARCELYPARCELALV_PARCELYOPSUBOPSUB_NAZEV oPSUB_NAZEVField;
        
        private InformaceOStavbachREPORTSTAVBAPARCELYPARCELALV_PARCELYOPSUBOPSUB_ADRESA oPSUB_ADRESAField;
        
        private CHAROS_TYPE cHAROSField;
        
        private PodilType pODILField;
        
        private string tYPRAV_NAZEVField;
        
        /// <remarks/>
        public InformaceOStavbachREPORTSTAVBAPARCELYPARCELALV_PARCELYOPSUBOPSUB_NAZEV OPSUB_NAZEV {
            get {
                return this.oPSUB_NAZEVField;
            }
            set {
                this.oPSUB_NAZEVField = value;
            }
        }
        
        /// <remarks/>
        public InformaceOStavbachREPORTSTAVBAPARCELYPARCELALV_PARCELYOPSUBOPSUB_ADRESA OPSUB_ADRESA {
            get {
                return this.oPSUB_ADRESAField;
            }
            set {
                this.oPSUB_ADRESAField = value;
            }
        }
        
        /// <remarks/>
        public CHAROS_TYPE CHAROS {
            get {
                return this.cHAROSField;
            }
            set {
                this.cHAROSField = value;
            }
        }
        
        /// <remarks/>
        public PodilType PODIL {
            get {
                return this.pODILField;
            }
            set {
                this.pODILField = value;
            }
        }
        
        /// <remarks/>
        public string TYPRAV_NAZEV {
            get {
                return this.tYPRAV_NAZEVField;
            }
            set {
                this.tYPRAV_NAZEVField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class InformaceOStavbachREPORTSTAVBAPARCELYPARCELALV_PARCELYOPSUBOPSUB_NAZEV {
        
        private string idField;
        
        private string bsm1_idField;
        
        private string bsm2_idField;
        
        private string prijmeniField;
        
        private string jmenoField;
        
        private string titul_predField;
        
        private string titul_zaField;
        
        private string bsm1_prijmeniField;
        
        private string bsm1_jmenoField;
        
        private string bsm1_predField;
        
        private string bsm1_zaField;
        
        private string bsm2_prijmeniField;
        
        private string bsm2_jmenoField;
        
        private string bsm2_predField;
        
        private string bsm2_zaField;
        
        private string nazevField;
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string bsm1_id {
            get {
                return this.bsm1_idField;
            }
            set {
                this.bsm1_idField = value;
            }
        }
        
        /// <remarks/>
        public string bsm2_id {
            get {
                return this.bsm2_idField;
            }
            set {
                this.bsm2_idField = value;
            }
        }
        
        /// <remarks/>
        public string prijmeni {
            get {
                return this.prijmeniField;
            }
            set {
                this.prijmeniField = value;
            }
        }
        
        /// <remarks/>
        public string jmeno {
            get {
                return this.jmenoField;
            }
            set {
                this.jmenoField = value;
            }
        }
        
        /// <remarks/>
        public string titul_pred {
            get {
                return this.titul_predField;
            }
            set {
                this.titul_predField = value;
            }
        }
        
        /// <remarks/>
        public string titul_za {
            get {
                return this.titul_zaField;
            }
            set {
                this.titul_zaField = value;
            }
        }
        
        /// <remarks/>
        public string bsm1_prijmeni {
            get {
                return this.bsm1_prijmeniField;
            }
            set {
                this.bsm1_prijmeniField = value;
            }
        }
        
        /// <remarks/>
        public string bsm1_jmeno {
            get {
                return this.bsm1_jmenoField;
            }
            set {
                this.bsm1_jmenoField = value;
            }
        }
        
        /// <remarks/>
        public string bsm1_pred {
            get {
                return this.bsm1_predField;
            }
            set {
                this.bsm1_predField = value;
            }
        }
        
        /// <remarks/>
        public string bsm1_za {
            get {
                return this.bsm1_zaField;
            }
            set {
                this.bsm1_zaField = value;
            }
        }
        
        /// <remarks/>
        public string bsm2_prijmeni {
            get {
                return this.bsm2_prijmeniField;
            }
            set {
                this.bsm2_prijmeniField = value;
            }
        }
        
        /// <remarks/>
        public string bsm2_jmeno {
            get {
                return this.bsm2_jmenoField;
            }
            set {
                this.bsm2_jmenoField = value;
            }
        }
        
        /// <remarks/>
        public string bsm2_pred {
            get {
                return this.bsm2_predField;
            }
            set {
                this.bsm2_predField = value;
            }
        }
        
        /// <remarks/>
        public string bsm2_za {
            get {
                return this.bsm2_zaField;
            }
            set {
                this.bsm2_zaField = value;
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
