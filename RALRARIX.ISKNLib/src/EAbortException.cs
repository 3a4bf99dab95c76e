using System;

namespace RALRARIX.ISKNLib
{
  /// <summary>
  /// abort exception
  /// </summary>
  public class EAbortException : ApplicationException
  {
    /// <summary>
    /// konstruktor
    /// </summary>
    public EAbortException() : base("AbortRequested") { }
  }
}
