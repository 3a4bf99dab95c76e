/*
 * Holds the element names of the ISKN XML data set and one helper that writes heading elements.
 * The names are grouped by record: cadastral area with municipality, district and region, parcel,
 * building, unit, owner, entitled subject, ownership restriction and BPEJ. Headings cover parts A
 * to F, with an extra B1. The XSLT templates rely on these exact strings, so renaming one here
 * without changing the XML and templates breaks lookups.
 */
using System;
using System.Xml;
using RALRARIX.ISKNLib;

namespace RALRARIX.ISKNView
{
  /// <summary>
  /// Konstanty pro práci s XML strukturou ISKN dat
  /// </summary>
  public class TXMLConstants
  {
    #region Konstanty
    /// <summary>
    /// Expected name of the document root. GenerateNadpisInXML appends its headings under whatever
    /// root Doc has.
    /// </summary>
    public const String RootElName = "NewDataSet";

    //nadpisy elementů
    public const String ANadpisElName  = "CastANadpis";
    /// <summary>
    /// Part B has a second heading, B1, so there are seven heading names in total.
    /// </summary>
    public const String BNadpisElName  = "CastBNadpis";
    public const String B1NadpisElName = "CastB1Nadpis";
    public const String CNadpisElName  = "CastCNadpis";
    public const String DNadpisElName  = "CastDNadpis";
    public const String ENadpisElName  = "CastENadpis";             
    public const String FNadpisElName  = "CastFNadpis";

    //element obsahující název sloupce pro prezentaci polí (pro XSLT)
    public const String ColumnNameElName = "columnname";
                     
    //element obsahující informace o katastrálním území
    public const String KUInfoElName = "InformaceOKatastralnimUzemi";
    public const String KUKodElName = "katuze.kod";
    public const String KUNazevElName = "katuze.nazev";

    public const String ObecKodElName = "obce.kod";
    public const String ObecNazevElName = "obce.nazev";
    public const String OkresKodElName = "okresy.kod";
    public const String OkresNazevElName = "okresy.nazev";
    public const String KrajKodElName = "kraje.kod";
    public const String KrajNazevElName = "kraje.nazev";

    //element obsahující informace o parcele
    public const String ParInfoElName = "InformaceOParcele";
    /// <summary>
    /// Differs from BDPParNumElName ("par.cislo_parcely"). Parcel records and BPEJ records use
    /// different element names for the parcel number.
    /// </summary>
    public const String ParCisloElName = "par.cislo_par";
    public const String ParVymeraElName = "par.vymera_parcely";
    public const String ParTypeElName = "par.par_type";
    public const String ParDruhCisElName = "par.druh_cislovani";
    public const String ParDruPozNazevElName = "drupoz.nazev";
    public const String ParZpuVyElName = "zpvypo.nazev";
    public const String ParIDElName = "par.id";
    public const String ParBudIDElName = "par.bud_id";
    public const String ParTelIDElName = "par.tel_id";
    public const String ParTelCisloElName = "par.cislo_tel";

    //element obsahující informace o budově
    public const String BudInfoElName = "InformaceOBudove";
    public const String BudCisloElName = "bud.cislo";
    public const String BudTypeElName = "typbud.nazev";
    public const String BudZpuVyElName = "zpvybu.nazev";
    /// <summary>
    /// Same string as ParIDElName. A lookup by this name alone cannot tell whether it sits in a
    /// parcel or a building record.
    /// </summary>
    public const String BudParIDElName = "par.id";
    public const String BudIDElName = "bud.id";
    public const String BudTelIDElName = "bud.tel_id";
    public const String BudNaParElName = "bud.na_parcele";
    /// <summary>
    /// A child element name inside the building record, separate from the JedInfoElName record
    /// element.
    /// </summary>
    public const String BudUnitsInfoElName = "bud.informace_o_jednotkach";

    //element obsahující informace o jednotce
    public const String JedInfoElName = "InformaceOJednotce";
    public const String JedCisloElName = "jed.cislo_jednotky";
    public const String JedZpuVyElName = "zpvyje.nazev";
    public const String JedPodilElName ="jed.podil"; 

    //element obsahující informace o vlastnících
    public const String VlaInfoElName = "InformaceOVlastnikovi";
    /// <summary>
    /// Separate from JedPodilElName: owner shares and unit shares use different element names.
    /// </summary>
    public const String VlaPodilElName = "vla.podil";
    public const String VlaIDElName = "vla.id";
    public const String VlaTelIDElName = "vla.tel_id";

    //element obsahující informace o oprávněných subjektech
    public const String OpSubIDElName = "opsub.id";
    public const String OpSubJmenoElName = "opsub.cele_jmeno";
    public const String OpSubIdentElName = "opsub.identifikator";
    public const String OpSubTypeElName = "opsub.opsub_type";
    public const String OpSubAdresaElName = "opsub.cela_adresa";  
    //číselník typů oprávněných subjektů
    public const String CharOsNazevElName = "charos.nazev";
    public const String CharOsOpSubTypeElName = "charos.opsub_type";
    
    //element obsahující informace o omezení vlastnických práv
    public const String JPVInfoElName = "InformaceOOmezeniVlastnickehoPrava";
    public const String JPVIDElName = "jpv.id";
    public const String JPVTelIDElName = "jpv.tel_id";
    public const String JPVTypElName = "jpv.typ_vztahu";
    public const String JPVPopisElName = "jpv.popis_pravniho_vztahu";
    /// <summary>
    /// A name used inside the restriction record, separate from the OpSub* field names listed
    /// below.
    /// </summary>
    public const String JPVOpSubInfoElName = "opsub.informace_o_opravnenem_subjektu";
    
    //element obsahující informace o BPEJ
    public const String BDPInfoElName = "InformaceOBPEJ";
    public const String BDPParNumElName = "par.cislo_parcely";
    public const String BDPParIDElName = "bdp.par_id";
    public const String BDPCodeElName = "bdp.bpej_kod";
    public const String BDPAreaElName = "bdp.vymera";
    #endregion 

    /// <summary>
    /// Appends to the root of Doc a heading element whose only child, columnname, repeats the
    /// heading name. For example, "CastANadpis" gives
    /// &lt;CastANadpis&gt;&lt;columnname&gt;CastANadpis&lt;/columnname&gt;&lt;/CastANadpis&gt;. Doc
    /// must already have a root element. Each call adds one more heading, so calling it twice with
    /// the same name produces two.
    /// </summary>
    public static void GenerateNadpisInXML(XmlDocument Doc, String NadpisElName)
    {
      XmlElement NadpisElement = Doc.CreateElement(NadpisElName);
      //vytvoříme element columnname        
      XmlElement ColumnNameElement = Doc.CreateElement(ColumnNameElName);
      // InnerText escapes the text, so the name is stored as plain character data.
      ColumnNameElement.InnerText = NadpisElName;
      //připojíme columnname jako poslední potomek
      NadpisElement.AppendChild(ColumnNameElement);
      // AppendChild adds the heading as the last child of the root, so headings appear in the
      // order they are generated.
      Doc.DocumentElement.AppendChild(NadpisElement);
    }
  }
}
