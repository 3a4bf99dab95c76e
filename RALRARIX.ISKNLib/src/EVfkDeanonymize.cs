using System;

namespace RALRARIX.ISKNLib
{
  /// <summary>
  /// vyjimka pri anonymizaci a deanonymizaci
  /// </summary>
  public class EVfkDeanonymize : EISKNError
  {
    /// <summary>
    /// text chyby pro vyjimku - datovy blok nelze zapsat
    /// </summary>
    public const string EXC_WRT_COULD_NOT_WRITE = "Nebylo možné zapsat zpracovávaný prvek!";

    /// <summary>
    /// konstruktor
    /// </summary>
    /// <param name="Message">text vyjimky</param>
    public EVfkDeanonymize(String Message) : base(Message) { }

    /// <summary>
    /// konstruktor
    /// </summary>
    /// <param name="Message">text vyjimky</param>
    /// <param name="InnerException">puvodni vyjimka</param>
    public EVfkDeanonymize(String Message, System.Exception InnerException) : base(Message, InnerException) { }
  }
}
