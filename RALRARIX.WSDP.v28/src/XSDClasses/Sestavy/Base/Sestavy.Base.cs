namespace  RALRARIX.WSDP.v28.XSDClasses.Sestavy.Base {
    using System;
using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    public enum AdresaCpCeType {
        
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    public enum ItemsChoiceType {
        
        adresa,
        
        bsm1_id,
        
        bsm1_jmeno,
        
        bsm1_pred,
        
        bsm1_prijmeni,
        
        bsm1_za,
        
        bsm2_id,
        
        bsm2_jmeno,
        
        bsm2_pred,
        
        bsm2_prijmeni,
        
        bsm2_za,
        
        char_os,
        
        ico,
        
        ico_doplnek,
        
        id,
        
        jmeno,
        
        nazev,
        
        prijmeni,
        
        rc6,
        
        rc7,
        
        titul_pred,
        
        titul_za,
    }
}
