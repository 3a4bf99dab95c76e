/*
 * Defines the exception raised by the identification module, with Czech message constants for a
 * missing map layer, parcel layer or cadastral area, a bad number format, and failures opening,
 * reading or searching the ISKN XML data. Each constructor hands its arguments unchanged to
 * EISKNError. The AMoreDescription forms carry extra detail that TToolBar.ShowError prints below
 * the message.
 */
using System;
using RALRARIX.ISKNLib;

namespace RALRARIX.ISKNView
{
  /// <summary>
  /// Chyby v modulu Identifikace
  /// </summary>
  public class EIdentification : EISKNError 
  {
    public const string EXC_IDNT_CANNOT_FIND_LAYER = "Nelze nalézt vrstvu v mapě.";
    public const string EXC_IDNT_CANNOT_FIND_GDB = "Nelze nalézt vrstvu parcel, nelze identifikovat geodatabázi.";
    public const string EXC_IDNT_CANNOT_FIND_KU = "Nelze nalézt zadané katastrální území.";
    public const string EXC_IDNT_INVALID_NUMBER_FORMAT = "Neplatný formát čísla.";
    //XML reader
    public const string EXC_IDNT_CANNOT_OPEN_XML = "Nelze otevřít XML dokument s daty ISKN.";
    public const string EXC_IDNT_XML_READ_ERROR = "Chyba při čtení XML dokumentu s daty ISKN.";
    public const string EXC_IDNT_CANNOT_FIND_XML_ELEMENT = "Nelze nalézt element v XML dokumentu s daty ISKN.";

    public EIdentification(System.String Message) : base(Message){}
    public EIdentification(System.String Message, System.Exception InnerException) : base(Message, InnerException){}
    public EIdentification(System.String Message, System.String AMoreDescription) : base(Message, AMoreDescription){}
    public EIdentification(System.String Message, System.String AMoreDescription, System.Exception InnerException) 
      : base(Message, AMoreDescription, InnerException){}
  }

}
