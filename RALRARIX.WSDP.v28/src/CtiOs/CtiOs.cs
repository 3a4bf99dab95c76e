namespace RALRARIX.WSDP.v28.CtiOs {
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/ctios/types/v2.8")]
    public partial class CtiOsResponseType {
        
        private ZpravaServeruType[] vysledekField;
        
        private OSType[] osListField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("zprava", Namespace="http://katastr.cuzk.cz/commonTypes/v2.8", IsNullable=false)]
        public ZpravaServeruType[] vysledek {
            get {
                return this.vysledekField;
            }
            set {
                this.vysledekField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("os", IsNullable=false)]
        public OSType[] osList {
            get {
                return this.osListField;
            }
            set {
                this.osListField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/baseTypes/v2.8")]
    public partial class ZpravaServeruType {
        
        private string kodField;
        
        private ZpravaServeruTypeType urovenField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string kod {
            get {
                return this.kodField;
            }
            set {
                this.kodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ZpravaServeruTypeType uroven {
            get {
                return this.urovenField;
            }
            set {
                this.urovenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/baseTypes/v2.8")]
    public enum ZpravaServeruTypeType {
        
        [System.Xml.Serialization.XmlEnumAttribute("INFORMACE")]
        Item0,
        
        [System.Xml.Serialization.XmlEnumAttribute("VAROVANI")]
        Item1,
        
        [System.Xml.Serialization.XmlEnumAttribute("CHYBA")]
        Item2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/ctios/types/v2.8")]
    public partial class OSType {
        
        private string pOSIdentField;
        
        private object[] itemsField;
        
        public string pOSIdent {
            get {
                return this.pOSIdentField;
            }
            set {
                this.pOSIdentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("chybaPOSIdent", typeof(ChybaPOSIdentType))]
        [System.Xml.Serialization.XmlElementAttribute("osDetail", typeof(OSDetailType))]
        [System.Xml.Serialization.XmlElementAttribute("osId", typeof(string))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/ctios/types/v2.8")]
    public enum ChybaPOSIdentType {
        
        NEPLATNY_IDENTIFIKATOR,
        
        EXPIROVANY_IDENTIFIKATOR,
        
        OPRAVNENY_SUBJEKT_NEEXISTUJE,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/ctios/types/v2.8")]
    public partial class OSDetailType {
        
        private string stavDatField;
        
        private System.DateTime datumVznikuField;
        
        private bool datumVznikuFieldSpecified;
        
        private System.DateTime datumZanikuField;
        
        private bool datumZanikuFieldSpecified;
        
        private string priznakKontextField;
        
        private string rizeniIdVznikuField;
        
        private string rizeniIdZanikuField;
        
        private string partnerBsm1Field;
        
        private string partnerBsm2Field;
        
        private string idZdrojField;
        
        private string opsubTypeField;
        
        private string charOsTypeField;
        
        private string icoField;
        
        private string doplnekIcoField;
        
        private string nazevField;
        
        private string nazevUField;
        
        private string rodneCisloField;
        
        private string titulPredJmenemField;
        
        private string jmenoField;
        
        private string jmenoUField;
        
        private string prijmeniField;
        
        private string prijmeniUField;
        
        private string titulZaJmenemField;
        
        private string cisloDomovniField;
        
        private string cisloOrientacniField;
        
        private string nazevUliceField;
        
        private string castObceField;
        
        private string obecField;
        
        private string okresField;
        
        private string statField;
        
        private string pscField;
        
        private string mestskaCastField;
        
        private string cpCeField;
        
        private System.DateTime datumVzniku2Field;
        
        private bool datumVzniku2FieldSpecified;
        
        private string rizeniIdVzniku2Field;
        
        private string kodAdresnihoMistaField;
        
        private string idNadrizenePravnickeOsobyField;
        
        public string stavDat {
            get {
                return this.stavDatField;
            }
            set {
                this.stavDatField = value;
            }
        }
        
        public System.DateTime datumVzniku {
            get {
                return this.datumVznikuField;
            }
            set {
                this.datumVznikuField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool datumVznikuSpecified {
            get {
                return this.datumVznikuFieldSpecified;
            }
            set {
                this.datumVznikuFieldSpecified = value;
            }
        }
        
        public System.DateTime datumZaniku {
            get {
                return this.datumZanikuField;
            }
            set {
                this.datumZanikuField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool datumZanikuSpecified {
            get {
                return this.datumZanikuFieldSpecified;
            }
            set {
                this.datumZanikuFieldSpecified = value;
            }
        }
        
        public string priznakKontext {
            get {
                return this.priznakKontextField;
            }
            set {
                this.priznakKontextField = value;
            }
        }
        
        public string rizeniIdVzniku {
            get {
                return this.rizeniIdVznikuField;
            }
            set {
                this.rizeniIdVznikuField = value;
            }
        }
        
        public string rizeniIdZaniku {
            get {
                return this.rizeniIdZanikuField;
            }
            set {
                this.rizeniIdZanikuField = value;
            }
        }
        
        public string partnerBsm1 {
            get {
                return this.partnerBsm1Field;
            }
            set {
                this.partnerBsm1Field = value;
            }
        }
        
        public string partnerBsm2 {
            get {
                return this.partnerBsm2Field;
            }
            set {
                this.partnerBsm2Field = value;
            }
        }
        
        public string idZdroj {
            get {
                return this.idZdrojField;
            }
            set {
                this.idZdrojField = value;
            }
        }
        
        public string opsubType {
            get {
                return this.opsubTypeField;
            }
            set {
                this.opsubTypeField = value;
            }
        }
        
        public string charOsType {
            get {
                return this.charOsTypeField;
            }
            set {
                this.charOsTypeField = value;
            }
        }
        
        public string ico {
            get {
                return this.icoField;
            }
            set {
                this.icoField = value;
            }
        }
        
        public string doplnekIco {
            get {
                return this.doplnekIcoField;
            }
            set {
                this.doplnekIcoField = value;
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
        
        public string nazevU {
            get {
                return this.nazevUField;
            }
            set {
                this.nazevUField = value;
            }
        }
        
        public string rodneCislo {
            get {
                return this.rodneCisloField;
            }
            set {
                this.rodneCisloField = value;
            }
        }
        
        public string titulPredJmenem {
            get {
                return this.titulPredJmenemField;
            }
            set {
                this.titulPredJmenemField = value;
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
        
        public string jmenoU {
            get {
                return this.jmenoUField;
            }
            set {
                this.jmenoUField = value;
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
        
        public string prijmeniU {
            get {
                return this.prijmeniUField;
            }
            set {
                this.prijmeniUField = value;
            }
        }
        
        public string titulZaJmenem {
            get {
                return this.titulZaJmenemField;
            }
            set {
                this.titulZaJmenemField = value;
            }
        }
        
        public string cisloDomovni {
            get {
                return this.cisloDomovniField;
            }
            set {
                this.cisloDomovniField = value;
            }
        }
        
        public string cisloOrientacni {
            get {
                return this.cisloOrientacniField;
            }
            set {
                this.cisloOrientacniField = value;
            }
        }
        
        public string nazevUlice {
            get {
                return this.nazevUliceField;
            }
            set {
                this.nazevUliceField = value;
            }
        }
        
        public string castObce {
            get {
                return this.castObceField;
            }
            set {
                this.castObceField = value;
            }
        }
        
        public string obec {
            get {
                return this.obecField;
            }
            set {
                this.obecField = value;
            }
        }
        
        public string okres {
            get {
                return this.okresField;
            }
            set {
                this.okresField = value;
            }
        }
        
        public string stat {
            get {
                return this.statField;
            }
            set {
                this.statField = value;
            }
        }
        
        public string psc {
            get {
                return this.pscField;
            }
            set {
                this.pscField = value;
            }
        }
        
        public string mestskaCast {
            get {
                return this.mestskaCastField;
            }
            set {
                this.mestskaCastField = value;
            }
        }
        
        public string cpCe {
            get {
                return this.cpCeField;
            }
            set {
                this.cpCeField = value;
            }
        }
        
        public System.DateTime datumVzniku2 {
            get {
                return this.datumVzniku2Field;
            }
            set {
                this.datumVzniku2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool datumVzniku2Specified {
            get {
                return this.datumVzniku2FieldSpecified;
            }
            set {
                this.datumVzniku2FieldSpecified = value;
            }
        }
        
        public string rizeniIdVzniku2 {
            get {
                return this.rizeniIdVzniku2Field;
            }
            set {
                this.rizeniIdVzniku2Field = value;
            }
        }
        
        public string kodAdresnihoMista {
            get {
                return this.kodAdresnihoMistaField;
            }
            set {
                this.kodAdresnihoMistaField = value;
            }
        }
        
        public string idNadrizenePravnickeOsoby {
            get {
                return this.idNadrizenePravnickeOsobyField;
            }
            set {
                this.idNadrizenePravnickeOsobyField = value;
            }
        }
    }

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://katastr.cuzk.cz/ctios/v2.8", ConfigurationName="CtiOs.ctios")]
public interface ctios {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/ctios/ctios", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    System.Threading.Tasks.Task<ctiosResponse> ctiosAsync(ctiosRequest request);
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
public partial class ctiosRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://katastr.cuzk.cz/ctios/types/v2.8", Order=0)]
    [System.Xml.Serialization.XmlArrayItemAttribute("pOSIdent", IsNullable=false)]
    public string[] CtiOsRequest;
    
    public ctiosRequest() {
    }
    
    public ctiosRequest(string[] CtiOsRequest) {
        this.CtiOsRequest = CtiOsRequest;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
public partial class ctiosResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="CtiOsResponse", Namespace="http://katastr.cuzk.cz/ctios/types/v2.8", Order=0)]
    public CtiOsResponseType CtiOsResponse1;
    
    public ctiosResponse() {
    }
    
    public ctiosResponse(CtiOsResponseType CtiOsResponse1) {
        this.CtiOsResponse1 = CtiOsResponse1;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public partial class ctiosClient : System.ServiceModel.ClientBase<ctios>, ctios {
    
    public ctiosClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<ctiosResponse> ctios.ctiosAsync(ctiosRequest request) {
        return base.Channel.ctiosAsync(request);
    }
    
    public System.Threading.Tasks.Task<ctiosResponse> ctiosAsync(string[] CtiOsRequest) {
        ctiosRequest inValue = new ctiosRequest();
        inValue.CtiOsRequest = CtiOsRequest;
        return ((ctios)(this)).ctiosAsync(inValue);
    }
}
}
