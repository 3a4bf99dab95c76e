namespace RALRARIX.WSDP.v28.Sestavy {
    using System;
using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/baseTypes/v2.8")]
    public enum MapaMeritkoType {
        
        [System.Xml.Serialization.XmlEnumAttribute("500")]
        Item500,
        
        [System.Xml.Serialization.XmlEnumAttribute("1000")]
        Item1000,
        
        [System.Xml.Serialization.XmlEnumAttribute("2000")]
        Item2000,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/baseTypes/v2.8")]
    public enum ReportStavType {
        
        čeká,
        
        [System.Xml.Serialization.XmlEnumAttribute("vytváří se")]
        vytváříse,
        
        [System.Xml.Serialization.XmlEnumAttribute("podepisuje se")]
        podepisujese,
        
        zpracován,
        
        [System.Xml.Serialization.XmlEnumAttribute("chyba při vytváření")]
        chybapřivytváření,
        
        [System.Xml.Serialization.XmlEnumAttribute("chyba při zpracování")]
        chybapřizpracování,
        
        zaúčtován,
        
        zrušen,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/baseTypes/v2.8")]
    public enum MapaFormatPapiruType {
        
        A3,
        
        A4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/baseTypes/v2.8")]
    public enum MapaTypBoduType {
        
        p,
        
        s,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/baseTypes/v2.8")]
    public enum TypVlastnikaSestavyType {
        
        OFO,
        
        OPO,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/baseTypes/v2.8")]
    public enum ZpravaServeruTypeType {
        
        INFORMACE,
        
        VAROVANI,
        
        CHYBA,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false, Namespace="http://katastr.cuzk.cz/sestavy/types/v2.8")]
    public enum ItemsChoiceType9 {
        
        cisloJednaci,
        
        overovaciDolozka,
        
        poradoveCislo,
        
        ucelKod,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false, Namespace="http://katastr.cuzk.cz/sestavy/types/v2.8")]
    public enum ItemsChoiceType8 {
        
        castObceKod,
        
        cisloDomovni,
        
        stavbaId,
        
        typStavbyKod,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false, Namespace="http://katastr.cuzk.cz/sestavy/types/v2.8")]
    public enum ItemsChoiceType7 {
        
        cisloJednaci,
        
        overovaciDolozka,
        
        poradoveCislo,
        
        ucelKod,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false, Namespace="http://katastr.cuzk.cz/sestavy/types/v2.8")]
    public enum ItemsChoiceType6 {
        
        katastrUzemiKod,
        
        kmenoveCislo,
        
        parcelaId,
        
        poddeleni,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false, Namespace="http://katastr.cuzk.cz/sestavy/types/v2.8")]
    public enum ItemsChoiceType5 {
        
        castObceKod,
        
        cisloDomovni,
        
        cisloJednotky,
        
        jednotkaId,
        
        typStavbyKod,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://katastr.cuzk.cz/baseTypes/v2.8")]
    public enum TypSeznamuObjektuType {
        
        PAR_S,
        
        STA_S,
        
        JED_S,
        
        PRA_S,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false, Namespace="http://katastr.cuzk.cz/sestavy/types/v2.8")]
    public enum ItemsChoiceType4 {
        
        katastrUzemiKod,
        
        parcelaId,
        
        souradniceX,
        
        souradniceY,
        
        stavbaId,
        
        typBodu,
        
        vzdalenost,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false, Namespace="http://katastr.cuzk.cz/sestavy/types/v2.8")]
    public enum ItemsChoiceType3 {
        
        cisloJednaci,
        
        overovaciDolozka,
        
        poradoveCislo,
        
        ucelKod,
    }

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://katastr.cuzk.cz/sestavy/v2.8", ConfigurationName="Sestavy.sestavy")]
public interface sestavy {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujCenoveUdajeDleNemovitosti", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujCenoveUdajeDleNemovitosti(generujCenoveUdajeDleNemovitostiRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujCenoveUdajeDleNemovitosti", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujCenoveUdajeDleNemovitostiAsync(generujCenoveUdajeDleNemovitostiRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujCenoveUdajeDleRizeni", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujCenoveUdajeDleRizeni(generujCenoveUdajeDleRizeniRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujCenoveUdajeDleRizeni", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujCenoveUdajeDleRizeniAsync(generujCenoveUdajeDleRizeniRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujCenoveUdajeDleKu", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujCenoveUdajeDleKu(generujCenoveUdajeDleKuRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujCenoveUdajeDleKu", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujCenoveUdajeDleKuAsync(generujCenoveUdajeDleKuRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujEvidenciPravProOsobu", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujEvidenciPravProOsobu(generujEvidenciPravProOsobuRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujEvidenciPravProOsobu", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujEvidenciPravProOsobuAsync(generujEvidenciPravProOsobuRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujInfoOBodech", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujInfoOBodech(generujInfoOBodechRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujInfoOBodech", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujInfoOBodechAsync(generujInfoOBodechRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujInfoOJednotkach", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujInfoOJednotkach(generujInfoOJednotkachRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujInfoOJednotkach", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujInfoOJednotkachAsync(generujInfoOJednotkachRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujInfoOParcelach", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujInfoOParcelach(generujInfoOParcelachRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujInfoOParcelach", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujInfoOParcelachAsync(generujInfoOParcelachRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujInfoORizeni", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujInfoORizeni(generujInfoORizeniRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujInfoORizeni", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujInfoORizeniAsync(generujInfoORizeniRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujInfoOStavbach", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujInfoOStavbach(generujInfoOStavbachRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujInfoOStavbach", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujInfoOStavbachAsync(generujInfoOStavbachRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujLV", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujLV(generujLVRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujLV", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujLVAsync(generujLVRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujLVPresOS", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujLVPresOS(generujLVPresOSRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujLVPresOS", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujLVPresOSAsync(generujLVPresOSRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujLVPresObjekty", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujLVPresObjekty(generujLVPresObjektyRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujLVPresObjekty", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujLVPresObjektyAsync(generujLVPresObjektyRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujLVZjednodusene", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujLVZjednodusene(generujLVZjednoduseneRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujLVZjednodusene", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujLVZjednoduseneAsync(generujLVZjednoduseneRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujMapu", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujMapu(generujMapuRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujMapu", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujMapuAsync(generujMapuRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujPrehledVlastnictvi", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse generujPrehledVlastnictvi(generujPrehledVlastnictviRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujPrehledVlastnictvi", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> generujPrehledVlastnictviAsync(generujPrehledVlastnictviRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//seznamSestav", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse seznamSestav(seznamSestavRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//seznamSestav", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> seznamSestavAsync(seznamSestavRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//smazSestavu", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse smazSestavu(smazSestavuRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//smazSestavu", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> smazSestavuAsync(smazSestavuRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//vratSestavu", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse vratSestavu(vratSestavuRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//vratSestavu", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> vratSestavuAsync(vratSestavuRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//vypisUctu", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujCenoveUdajeDleNemovitostiResponse vypisUctu(vypisUctuRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//vypisUctu", ReplyAction="*")]
    System.Threading.Tasks.Task<generujCenoveUdajeDleNemovitostiResponse> vypisUctuAsync(vypisUctuRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujInfoOPravuStavby", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujInfoOPravuStavbyResponse generujInfoOPravuStavby(generujInfoOPravuStavbyRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujInfoOPravuStavby", ReplyAction="*")]
    System.Threading.Tasks.Task<generujInfoOPravuStavbyResponse> generujInfoOPravuStavbyAsync(generujInfoOPravuStavbyRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujVystupZeSbirkyListin", ReplyAction="*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    generujVystupZeSbirkyListinResponse generujVystupZeSbirkyListin(generujVystupZeSbirkyListinRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://katastr.cuzk.cz/sestavy//generujVystupZeSbirkyListin", ReplyAction="*")]
    System.Threading.Tasks.Task<generujVystupZeSbirkyListinResponse> generujVystupZeSbirkyListinAsync(generujVystupZeSbirkyListinRequest request);
}
}
