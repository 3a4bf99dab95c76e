/*
 * Exception for reader failures with an optional inner exception; READER_ERROR_STATE is a ready
 * message for a reader in error status.
 */
using System;

namespace RALRARIX.ISKNLib.Vfk
{
  public class VfkReaderException : System.ApplicationException
  {
    public const String READER_ERROR_STATE = "Cannot get data. Reader has error status.";

    public VfkReaderException(String Message) : base(Message) { }
    public VfkReaderException(String Message, System.Exception innerException) : base(Message, innerException) { }
  }
}
