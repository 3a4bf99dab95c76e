namespace RALRARIX.WSDP.v28.XSDClasses.Sestavy.PrehledVlastnictvi {
    using RALRARIX.WSDP.v28.XSDClasses.Sestavy.Base;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("PrehledVlastnictvi", Namespace="", IsNullable=false)]
    public partial class PrehledVlastnictvi {
        
        private PrehledVlastnictviPRAV_VZTAHY pRAV_VZTAHYField;
        
        private PrehledVlastnictviOPRAV_SUBJEKT oPRAV_SUBJEKTField;
        
        private PrehledVlastnictviOKRESY oKRESYField;
        
        private string cP_OMEZENIField;
        
        private string cP_PRACOVISTEField;
        
        private string pLATNOSTField;
        
        private string vYHOTOVILField;
        
        private string bEZPL_PRISTUPField;
        
        private string vYHOTOVENOField;
        
        private string iNFO_VYSTUPField;
        
        public PrehledVlastnictviPRAV_VZTAHY PRAV_VZTAHY {
            get {
                return this.pRAV_VZTAHYField;
            }
            set {
                this.pRAV_VZTAHYField = value;
            }
        }
        
        public PrehledVlastnictviOPRAV_SUBJEKT OPRAV_SUBJEKT {
            get {
                return this.oPRAV_SUBJEKTField;
            }
            set {
                this.oPRAV_SUBJEKTField = value;
            }
        }
        
        public PrehledVlastnictviOKRESY OKRESY {
            get {
                return this.oKRESYField;
            }
            set {
                this.oKRESYField = value;
            }
        }
        
        public string CP_OMEZENI {
            get {
                return this.cP_OMEZENIField;
            }
            set {
                this.cP_OMEZENIField = value;
            }
        }
        
        public string CP_PRACOVISTE {
            get {
                return this.cP_PRACOVISTEField;
            }
            set {
                this.cP_PRACOVISTEField = value;
            }
        }
        
        public string PLATNOST {
            get {
                return this.pLATNOSTField;
            }
            set {
                this.pLATNOSTField = value;
            }
        }
        
        public string VYHOTOVIL {
            get {
                return this.vYHOTOVILField;
            }
            set {
                this.vYHOTOVILField = value;
            }
        }
        
        public string BEZPL_PRISTUP {
            get {
                return this.bEZPL_PRISTUPField;
            }
            set {
                this.bEZPL_PRISTUPField = value;
            }
        }
        
        public string VYHOTOVENO {
            get {
                return this.vYHOTOVENOField;
            }
            set {
                this.vYHOTOVENOField = value;
            }
        }
        
        public string INFO_VYSTUP {
            get {
                return this.iNFO_VYSTUPField;
            }
            set {
                this.iNFO_VYSTUPField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RizeniType {
        
        private string typriz_kodField;
        
        private uint poradove_cisloField;
        
        private ushort rokField;
        
        private ushort prares_kodField;
        
        public string typriz_kod {
            get {
                return this.typriz_kodField;
            }
            set {
                this.typriz_kodField = value;
            }
        }
        
        public uint poradove_cislo {
            get {
                return this.poradove_cisloField;
            }
            set {
                this.poradove_cisloField = value;
            }
        }
        
        public ushort rok {
            get {
                return this.rokField;
            }
            set {
                this.rokField = value;
            }
        }
        
        public ushort prares_kod {
            get {
                return this.prares_kodField;
            }
            set {
                this.prares_kodField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PodilType {
        
        private decimal citatelField;
        
        private bool citatelFieldSpecified;
        
        private decimal jmenovatelField;
        
        private bool jmenovatelFieldSpecified;
        
        public decimal citatel {
            get {
                return this.citatelField;
            }
            set {
                this.citatelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool citatelSpecified {
            get {
                return this.citatelFieldSpecified;
            }
            set {
                this.citatelFieldSpecified = value;
            }
        }
        
        public decimal jmenovatel {
            get {
                return this.jmenovatelField;
            }
            set {
                this.jmenovatelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool jmenovatelSpecified {
            get {
                return this.jmenovatelFieldSpecified;
            }
            set {
                this.jmenovatelFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PravoStavbyType {
        
        private string idField;
        
        private string tel_idField;
        
        private ParcelaType[] parcelaField;
        
        private string cislo_telField;
        
        private string ku_nazevField;
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string tel_id {
            get {
                return this.tel_idField;
            }
            set {
                this.tel_idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("parcela")]
        public ParcelaType[] parcela {
            get {
                return this.parcelaField;
            }
            set {
                this.parcelaField = value;
            }
        }
        
        public string cislo_tel {
            get {
                return this.cislo_telField;
            }
            set {
                this.cislo_telField = value;
            }
        }
        
        public string ku_nazev {
            get {
                return this.ku_nazevField;
            }
            set {
                this.ku_nazevField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ParcelaType {
        
        private string idField;
        
        private string zkratkaField;
        
        private string druh_cisField;
        
        private string par_cisField;
        
        private string podd_cisField;
        
        private sbyte dil_parcelyField;
        
        private bool dil_parcelyFieldSpecified;
        
        private string tel_idField;
        
        private string cislo_telField;
        
        private string ku_nazevField;
        
        private string nazev_puvField;
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string zkratka {
            get {
                return this.zkratkaField;
            }
            set {
                this.zkratkaField = value;
            }
        }
        
        public string druh_cis {
            get {
                return this.druh_cisField;
            }
            set {
                this.druh_cisField = value;
            }
        }
        
        public string par_cis {
            get {
                return this.par_cisField;
            }
            set {
                this.par_cisField = value;
            }
        }
        
        public string podd_cis {
            get {
                return this.podd_cisField;
            }
            set {
                this.podd_cisField = value;
            }
        }
        
        public sbyte dil_parcely {
            get {
                return this.dil_parcelyField;
            }
            set {
                this.dil_parcelyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dil_parcelySpecified {
            get {
                return this.dil_parcelyFieldSpecified;
            }
            set {
                this.dil_parcelyFieldSpecified = value;
            }
        }
        
        public string tel_id {
            get {
                return this.tel_idField;
            }
            set {
                this.tel_idField = value;
            }
        }
        
        public string cislo_tel {
            get {
                return this.cislo_telField;
            }
            set {
                this.cislo_telField = value;
            }
        }
        
        public string ku_nazev {
            get {
                return this.ku_nazevField;
            }
            set {
                this.ku_nazevField = value;
            }
        }
        
        public string nazev_puv {
            get {
                return this.nazev_puvField;
            }
            set {
                this.nazev_puvField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class JednotkaType {
        
        private string idField;
        
        private string caobceField;
        
        private string cp_identField;
        
        private string jed_identField;
        
        private string tel_idField;
        
        private string cislo_telField;
        
        private string ku_nazevField;
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string caobce {
            get {
                return this.caobceField;
            }
            set {
                this.caobceField = value;
            }
        }
        
        public string cp_ident {
            get {
                return this.cp_identField;
            }
            set {
                this.cp_identField = value;
            }
        }
        
        public string jed_ident {
            get {
                return this.jed_identField;
            }
            set {
                this.jed_identField = value;
            }
        }
        
        public string tel_id {
            get {
                return this.tel_idField;
            }
            set {
                this.tel_idField = value;
            }
        }
        
        public string cislo_tel {
            get {
                return this.cislo_telField;
            }
            set {
                this.cislo_telField = value;
            }
        }
        
        public string ku_nazev {
            get {
                return this.ku_nazevField;
            }
            set {
                this.ku_nazevField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class StavbaType {
        
        private string idField;
        
        private string caobceField;
        
        private string typbud_zkrField;
        
        private string cisla_domovniField;
        
        private string vyuziti_zkrField;
        
        private string tel_idField;
        
        private string bez_lvField;
        
        private string cislo_telField;
        
        private string ku_nazevField;
        
        private string docasnaField;
        
        private ParcelaType[] par_identField;
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string caobce {
            get {
                return this.caobceField;
            }
            set {
                this.caobceField = value;
            }
        }
        
        public string typbud_zkr {
            get {
                return this.typbud_zkrField;
            }
            set {
                this.typbud_zkrField = value;
            }
        }
        
        public string cisla_domovni {
            get {
                return this.cisla_domovniField;
            }
            set {
                this.cisla_domovniField = value;
            }
        }
        
        public string vyuziti_zkr {
            get {
                return this.vyuziti_zkrField;
            }
            set {
                this.vyuziti_zkrField = value;
            }
        }
        
        public string tel_id {
            get {
                return this.tel_idField;
            }
            set {
                this.tel_idField = value;
            }
        }
        
        public string bez_lv {
            get {
                return this.bez_lvField;
            }
            set {
                this.bez_lvField = value;
            }
        }
        
        public string cislo_tel {
            get {
                return this.cislo_telField;
            }
            set {
                this.cislo_telField = value;
            }
        }
        
        public string ku_nazev {
            get {
                return this.ku_nazevField;
            }
            set {
                this.ku_nazevField = value;
            }
        }
        
        public string docasna {
            get {
                return this.docasnaField;
            }
            set {
                this.docasnaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("parcela", IsNullable=false)]
        public ParcelaType[] par_ident {
            get {
                return this.par_identField;
            }
            set {
                this.par_identField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CHAROS_TYPE {
        
        private CharakteristikaType char_osField;
        
        public CharakteristikaType char_os {
            get {
                return this.char_osField;
            }
            set {
                this.char_osField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PrehledVlastnictviOPRAV_SUBJEKTOPSUB_NAZEV {
        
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
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string bsm1_id {
            get {
                return this.bsm1_idField;
            }
            set {
                this.bsm1_idField = value;
            }
        }
        
        public string bsm2_id {
            get {
                return this.bsm2_idField;
            }
            set {
                this.bsm2_idField = value;
            }
        }
        
        public string prijmeni {
            get {
                return this.prijmeniField;
            }
            set {
                this.prijmeniField = value;
            }
        }
        
        public string jmeno {
            get {
                return this.jmenoField;
            }
            set {
                this.jmenoField = value;
            }
        }
        
        public string titul_pred {
            get {
                return this.titul_predField;
            }
            set {
                this.titul_predField = value;
            }
        }
        
        public string titul_za {
            get {
                return this.titul_zaField;
            }
            set {
                this.titul_zaField = value;
            }
        }
        
        public string bsm1_prijmeni {
            get {
                return this.bsm1_prijmeniField;
            }
            set {
                this.bsm1_prijmeniField = value;
            }
        }
        
        public string bsm1_jmeno {
            get {
                return this.bsm1_jmenoField;
            }
            set {
                this.bsm1_jmenoField = value;
            }
        }
        
        public string bsm1_pred {
            get {
                return this.bsm1_predField;
            }
            set {
                this.bsm1_predField = value;
            }
        }
        
        public string bsm1_za {
            get {
                return this.bsm1_zaField;
            }
            set {
                this.bsm1_zaField = value;
            }
        }
        
        public string bsm2_prijmeni {
            get {
                return this.bsm2_prijmeniField;
            }
            set {
                this.bsm2_prijmeniField = value;
            }
        }
        
        public string bsm2_jmeno {
            get {
                return this.bsm2_jmenoField;
            }
            set {
                this.bsm2_jmenoField = value;
            }
        }
        
        public string bsm2_pred {
            get {
                return this.bsm2_predField;
            }
            set {
                this.bsm2_predField = value;
            }
        }
        
        public string bsm2_za {
            get {
                return this.bsm2_zaField;
            }
            set {
                this.bsm2_zaField = value;
            }
        }
        
        public string nazev {
            get {
                return this.nazevField;
            }
            set {
                this.nazevField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PrehledVlastnictviOKRESYOBCEKATASTRALNI_UZEMITYPY_PRAV_VZTAHUTYP_PRAV_VZTAHUTELESO {
        
        private string lvField;
        
        private PrehledVlastnictviOKRESYOBCEKATASTRALNI_UZEMITYPY_PRAV_VZTAHUTYP_PRAV_VZTAHUTELESOPRSV_IDENT pRSV_IDENTField;
        
        private PodilType pODILField;
        
        private string tEL_IDField;
        
        private string jPV_LVField;
        
        private RizeniType rIZENIField;
        
        public string LV {
            get {
                return this.lvField;
            }
            set {
                this.lvField = value;
            }
        }
        
        public PrehledVlastnictviOKRESYOBCEKATASTRALNI_UZEMITYPY_PRAV_VZTAHUTYP_PRAV_VZTAHUTELESOPRSV_IDENT PRSV_IDENT {
            get {
                return this.pRSV_IDENTField;
            }
            set {
                this.pRSV_IDENTField = value;
            }
        }
        
        public PodilType PODIL {
            get {
                return this.pODILField;
            }
            set {
                this.pODILField = value;
            }
        }
        
        public string TEL_ID {
            get {
                return this.tEL_IDField;
            }
            set {
                this.tEL_IDField = value;
            }
        }
        
        public string JPV_LV {
            get {
                return this.jPV_LVField;
            }
            set {
                this.jPV_LVField = value;
            }
        }
        
        public RizeniType RIZENI {
            get {
                return this.rIZENIField;
            }
            set {
                this.rIZENIField = value;
            }
        }
    }
}
