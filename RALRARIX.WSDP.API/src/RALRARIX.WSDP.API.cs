#region XSD schema

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZE
{

    private uint kATUZE_KODField;

    private string kATUZE_KOD_PUVField;

    private InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEPARCELNI_CISLO pARCELNI_CISLOField;

    private string dIL_PARCELYField;

    private InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEPUVODNI_KU pUVODNI_KUField;

    private string tYPField;

    private InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEPARCELA_KN pARCELA_KNField;

    private uint vYMERA_PARCELYField;

    private RizeniType rIZENIField;

    private InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEPLOMBA_RIZENI_ZE[] pLOMBY_RIZENI_ZEField;

    private InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEVLASTNICTVI vLASTNICTVIField;

    private InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEBDP_ZE[] bONITY_ZEField;

    /// <remarks/>
    public uint KATUZE_KOD
    {
        get
        {
            return this.kATUZE_KODField;
        }
        set
        {
            this.kATUZE_KODField = value;
        }
    }

    /// <remarks/>
    public string KATUZE_KOD_PUV
    {
        get
        {
            return this.kATUZE_KOD_PUVField;
        }
        set
        {
            this.kATUZE_KOD_PUVField = value;
        }
    }

    /// <remarks/>
    public InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEPARCELNI_CISLO PARCELNI_CISLO
    {
        get
        {
            return this.pARCELNI_CISLOField;
        }
        set
        {
            this.pARCELNI_CISLOField = value;
        }
    }

    /// <remarks/>
    public string DIL_PARCELY
    {
        get
        {
            return this.dIL_PARCELYField;
        }
        set
        {
            this.dIL_PARCELYField = value;
        }
    }

    /// <remarks/>
    public InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEPUVODNI_KU PUVODNI_KU
    {
        get
        {
            return this.pUVODNI_KUField;
        }
        set
        {
            this.pUVODNI_KUField = value;
        }
    }

    /// <remarks/>
    public string TYP
    {
        get
        {
            return this.tYPField;
        }
        set
        {
            this.tYPField = value;
        }
    }

    /// <remarks/>
    public InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEPARCELA_KN PARCELA_KN
    {
        get
        {
            return this.pARCELA_KNField;
        }
        set
        {
            this.pARCELA_KNField = value;
        }
    }

    /// <remarks/>
    public uint VYMERA_PARCELY
    {
        get
        {
            return this.vYMERA_PARCELYField;
        }
        set
        {
            this.vYMERA_PARCELYField = value;
        }
    }

    /// <remarks/>
    public RizeniType RIZENI
    {
        get
        {
            return this.rIZENIField;
        }
        set
        {
            this.rIZENIField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("PLOMBA_RIZENI_ZE", IsNullable = false)]
    public InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEPLOMBA_RIZENI_ZE[] PLOMBY_RIZENI_ZE
    {
        get
        {
            return this.pLOMBY_RIZENI_ZEField;
        }
        set
        {
            this.pLOMBY_RIZENI_ZEField = value;
        }
    }

    /// <remarks/>
    public InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEVLASTNICTVI VLASTNICTVI
    {
        get
        {
            return this.vLASTNICTVIField;
        }
        set
        {
            this.vLASTNICTVIField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("BDP_ZE", IsNullable = false)]
    public InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEBDP_ZE[] BONITY_ZE
    {
        get
        {
            return this.bONITY_ZEField;
        }
        set
        {
            this.bONITY_ZEField = value;
        }
    }
}
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.Serializable]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEVLASTNICTVISUBJEKT
{

    private InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEVLASTNICTVISUBJEKTVLA_IDENT vLA_IDENTField;

    private PodilType pODILField;

    private string tYPRAV_NAZEVField;

    private CHAROS_TYPE cHAROSField;

    private InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEVLASTNICTVISUBJEKTVLA_IDENT2[] vLA_IDENT2Field;

    public InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEVLASTNICTVISUBJEKTVLA_IDENT VLA_IDENT
    {
        get
        {
            return this.vLA_IDENTField;
        }
        set
        {
            this.vLA_IDENTField = value;
        }
    }

    /// <remarks/>
    public PodilType PODIL
    {
        get
        {
            return this.pODILField;
        }
        set
        {
            this.pODILField = value;
        }
    }

    /// <remarks/>
    public string TYPRAV_NAZEV
    {
        get
        {
            return this.tYPRAV_NAZEVField;
        }
        set
        {
            this.tYPRAV_NAZEVField = value;
        }
    }

    /// <remarks/>
    public CHAROS_TYPE CHAROS
    {
        get
        {
            return this.cHAROSField;
        }
        set
        {
            this.cHAROSField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("VLA_IDENT2")]
    public InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEVLASTNICTVISUBJEKTVLA_IDENT2[] VLA_IDENT2
    {
        get
        {
            return this.vLA_IDENT2Field;
        }
        set
        {
            this.vLA_IDENT2Field = value;
        }
    }
}
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.Serializable]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEVLASTNICTVISUBJEKTVLA_IDENT
{

    private object[] itemsField;

    [System.Xml.Serialization.XmlElementAttribute("jednotka", typeof(JednotkaType))]
    [System.Xml.Serialization.XmlElementAttribute("oprav_subjekt", typeof(OpsubIdentType))]
    [System.Xml.Serialization.XmlElementAttribute("parcela", typeof(ParcelaType))]
    [System.Xml.Serialization.XmlElementAttribute("pravo_stavby", typeof(PravoStavbyType))]
    [System.Xml.Serialization.XmlElementAttribute("stavba", typeof(StavbaType))]
    public object[] Items
    {
        get
        {
            return this.itemsField;
        }
        set
        {
            this.itemsField = value;
        }
    }
}
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.Serializable]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class InformaceOParcelachKATASTRYKATASTRZDROJEZDROJPARCELA_ZEVLASTNICTVISUBJEKTVLA_IDENT2
{

    private object[] itemsField;

    [System.Xml.Serialization.XmlElementAttribute("jednotka", typeof(JednotkaType))]
    [System.Xml.Serialization.XmlElementAttribute("oprav_subjekt", typeof(OpsubIdentType))]
    [System.Xml.Serialization.XmlElementAttribute("parcela", typeof(ParcelaType))]
    [System.Xml.Serialization.XmlElementAttribute("pravo_stavby", typeof(PravoStavbyType))]
    [System.Xml.Serialization.XmlElementAttribute("stavba", typeof(StavbaType))]
    public object[] Items
    {
        get
        {
            return this.itemsField;
        }
        set
        {
            this.itemsField = value;
        }
    }
}
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.Serializable]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVISUBJEKT
{

    private InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVISUBJEKTVLA_IDENT vLA_IDENTField;

    private PodilType pODILField;

    private string tYPRAV_NAZEVField;

    private CHAROS_TYPE cHAROSField;

    private InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVISUBJEKTVLA_IDENT2[] vLA_IDENT2Field;

    /// <remarks/>
    public InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVISUBJEKTVLA_IDENT VLA_IDENT
    {
        get
        {
            return this.vLA_IDENTField;
        }
        set
        {
            this.vLA_IDENTField = value;
        }
    }

    /// <remarks/>
    public PodilType PODIL
    {
        get
        {
            return this.pODILField;
        }
        set
        {
            this.pODILField = value;
        }
    }

    /// <remarks/>
    public string TYPRAV_NAZEV
    {
        get
        {
            return this.tYPRAV_NAZEVField;
        }
        set
        {
            this.tYPRAV_NAZEVField = value;
        }
    }

    /// <remarks/>
    public CHAROS_TYPE CHAROS
    {
        get
        {
            return this.cHAROSField;
        }
        set
        {
            this.cHAROSField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("VLA_IDENT2")]
    public InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVISUBJEKTVLA_IDENT2[] VLA_IDENT2
    {
        get
        {
            return this.vLA_IDENT2Field;
        }
        set
        {
            this.vLA_IDENT2Field = value;
        }
    }
}
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.Serializable]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVISUBJEKTVLA_IDENT
{

    private object[] itemsField;

    [System.Xml.Serialization.XmlElementAttribute("jednotka", typeof(JednotkaType))]
    [System.Xml.Serialization.XmlElementAttribute("oprav_subjekt", typeof(OpsubIdentType))]
    [System.Xml.Serialization.XmlElementAttribute("parcela", typeof(ParcelaType))]
    [System.Xml.Serialization.XmlElementAttribute("pravo_stavby", typeof(PravoStavbyType))]
    [System.Xml.Serialization.XmlElementAttribute("stavba", typeof(StavbaType))]
    public object[] Items
    {
        get
        {
            return this.itemsField;
        }
        set
        {
            this.itemsField = value;
        }
    }
}
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.Serializable]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVISUBJEKTVLA_IDENT2
{

    private object[] itemsField;

    [System.Xml.Serialization.XmlElementAttribute("jednotka", typeof(JednotkaType))]
    [System.Xml.Serialization.XmlElementAttribute("oprav_subjekt", typeof(OpsubIdentType))]
    [System.Xml.Serialization.XmlElementAttribute("parcela", typeof(ParcelaType))]
    [System.Xml.Serialization.XmlElementAttribute("pravo_stavby", typeof(PravoStavbyType))]
    [System.Xml.Serialization.XmlElementAttribute("stavba", typeof(StavbaType))]
    public object[] Items
    {
        get
        {
            return this.itemsField;
        }
        set
        {
            this.itemsField = value;
        }
    }
}
#endregion
