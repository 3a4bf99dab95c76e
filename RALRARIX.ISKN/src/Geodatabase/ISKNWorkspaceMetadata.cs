/*
 * Holds the names and VFK text for the metadata table that records each action run on the
 * workspace, and builds the data line for one record. VfkSentence declares the table's twelve
 * fields with their type codes. CreateDataSentence writes values in that field order, and
 * ISKNWorkspace reads them back by field name.
 */
using RALRARIX.ISKN.Vfk;
using System;
using System.Globalization;
using System.Linq;

namespace RALRARIX.ISKN.Geodatabase
{
  public static class ISKNWorkspaceMetadata
  {
    /// <summary>
    /// Appended to the type letter in VfkSentence, so 'T' + "255" gives "T255" and 'N' + "1" gives
    /// "N1".
    /// </summary>
    static string _charFieldLength = "255";
    static string _longFieldLength = "1";
    public static readonly string Name = "ISKN_METADATA";
    public static readonly char Type = 'B';
    public static readonly string DeanonymPurposeField = "UCEL_DEANONYMIZACE";
    public static readonly string DeanonymUserField = "UZIVATEL";
    public static readonly string ActionTitleField = "AKCE";
    public static readonly string ActionTimeField = "CAS_SPUSTENI";
    public static readonly string ActionStateField = "STAV_AKCE";
    public static readonly string GpTemplateField = "GEOMETRICKE_PLANY";
    public static readonly string ActionTitleCreateDM = "CreateDM";
    public static readonly string ActionTitleImport = "Import";
    public static readonly string ActionTitleCreateGeom = "CreateGeom";
    public static readonly string ActionTitleDeanonym = "Deanonym";
    public static readonly string Success = "OK";
    public static readonly string Fail = "Fail";
    public static readonly int NumericTrue = 1;
    public static readonly int NumericFalse = 0;

    /// <summary>
    /// Each field is written as name, space and type code, separated by ';'. For example the first
    /// one is "VERZE T255". Fields of type 'D' carry no length.
    /// </summary>
    public static readonly string VfkSentence = "&B" + Name + ';' + "VERZE" + ' ' + 'T' + _charFieldLength
        + ';' + GpTemplateField + ' ' + 'N' + _longFieldLength
        + ';' + ActionTitleField + ' ' + 'T' + _charFieldLength
        + ';' + ActionTimeField + ' ' + 'D'
        + ';' + ActionStateField + ' ' + 'T' + _charFieldLength
        + ';' + "VYTVORENO" + ' ' + 'D'
        + ';' + "SKUPINA" + ' ' + 'T' + _charFieldLength
        + ';' + "PLATNOST_OD" + ' ' + 'D'
        + ';' + "PLATNOST_DO" + ' ' + 'D'
        + ';' + "ZMENY" + ' ' + 'N' + _longFieldLength
        + ';' + DeanonymPurposeField + ' ' + 'T' + _charFieldLength
        + ';' + DeanonymUserField + ' ' + 'T' + _charFieldLength;

    public static readonly string VfkDataSentenceName = "&D" + Name + ';';

    /// <summary>
    /// Values follow the field order of VfkSentence; the two deanonymization fields get no value
    /// here.
    /// </summary>
    public static VfkDataSentence CreateDataSentence(VfkHeader header, string actionTitle, DateTime actionTime, bool doesFailed, bool? gp = null)
    {
      int? gpVal = NumericFalse;
      
      // A null gp leaves gpVal null, which turns into an empty value in the output. true gives 1
      // and false gives 0.
      if (gp == null) gpVal = null;
      else if (gp == true) gpVal = NumericTrue;

      int? changeVfkVal = (header.HasChanges ? NumericTrue : NumericFalse);
      
      // The changes flag is left empty for the CreateDM action, whatever the header says.
      if (actionTitle == ISKNWorkspaceMetadata.ActionTitleCreateDM) changeVfkVal = null;
      string resVal = (doesFailed ? Fail : Success);

      string groups = "";
      if (header.Groups != null) groups = string.Join(", ", header.Groups.ToArray());

      // Text values are written as "value"; while the GP and changes numbers are unquoted.
      // Example: ..."ver";1;"Import";...;0. The final changes value has no trailing separator.
      string quotedVal = '"' + "{0}" + '"' + ';';
      // Dates use cs-CZ formatting. A header date equal to DateTime.MinValue is written as an
      // empty value.
      string vfkVal = ISKNWorkspaceMetadata.VfkDataSentenceName
          + string.Format(quotedVal, header.Version) + gpVal + ';'
          + string.Format(quotedVal, actionTitle)
          + string.Format(quotedVal, actionTime.ToString(CultureInfo.GetCultureInfo("cs-CZ")))
          + string.Format(quotedVal, resVal)
          + string.Format(quotedVal, header.Created == DateTime.MinValue ? string.Empty : header.Created.ToString(CultureInfo.GetCultureInfo("cs-CZ")))
          + string.Format(quotedVal, groups)
          + string.Format(quotedVal, header.ValidFrom == DateTime.MinValue ? string.Empty : header.ValidFrom.ToString(CultureInfo.GetCultureInfo("cs-CZ")))
          + string.Format(quotedVal, header.ValidTo == DateTime.MinValue ? string.Empty : header.ValidTo.ToString(CultureInfo.GetCultureInfo("cs-CZ")))
          + changeVfkVal;
      return new VfkDataSentence(vfkVal, -1);
    }
  }
}
