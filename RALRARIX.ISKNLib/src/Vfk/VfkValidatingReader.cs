/*
 * Extends VfkReader so each element it reads is validated against the given IVfkValidator. Read
 * calls the base reader, then the element's Validate. An EISKNError from either sets the status to
 * Warning or Error and goes to DoOnError, which writes it to the error protocol and raises
 * OnError. The error is rethrown only when there is neither a protocol nor a handler and it is not
 * a warning.
 */
using System;
using System.Text;
using System.IO;

namespace RALRARIX.ISKNLib.Vfk
{
  /// <summary>
  /// Implements validation for Vfk reader.
  /// </summary>
  public class VfkValidatingReader : VfkReader
  {
    public delegate void ValidationEventHandler(object sender, VfkValidationArgs args);

    /// <summary>
    /// Event, fired when error is encountered during reading document.
    /// </summary>
    public event ValidationEventHandler OnError;

    IVfkValidator validator;
    ErrorProtocol errorProtocol;

    public VfkValidatingReader(Stream baseStream, Encoding encoding, System.Globalization.NumberFormatInfo numberFormat, IVfkValidator validator, ErrorProtocol errorProtocol)
      : base(baseStream, encoding, numberFormat)
    {
      this.validator = validator;
      this.errorProtocol = errorProtocol;
      this.OnError = null;
    }

    public VfkValidatingReader(String fileName, Encoding encoding, System.Globalization.NumberFormatInfo numberFormat, IVfkValidator validator, ErrorProtocol errorProtocol)
      : base(fileName, encoding, numberFormat)
    {
      this.validator = validator;
      this.errorProtocol = errorProtocol;
      this.OnError = null;
    }

    /// <summary>
    /// Gets current validator
    /// </summary>
    public IVfkValidator Validator
    {
      get
      {
        return this.validator;
      }
    }

    /// <summary>
    /// Gets current error protocol
    /// </summary>
    public ErrorProtocol ErrorProtocol
    {
      get
      {
        return this.errorProtocol;
      }
      set
      {
        this.errorProtocol = value;
      }
    }

    /// <summary>
    /// Reads VFK element and validates it.
    /// </summary>
    /// <returns></returns>
    public override bool Read()
    {
      try
      {
        // Validation runs only when the base reader produced an element, so nothing is validated
        // past the end.
        if (base.Read()) Validate();
      }
      catch (EISKNError e)
      {
        if (e.Warning) _status = ReaderStatus.Warning;
        else _status = ReaderStatus.Error;
        DoOnError(e);
      }
      // Returns !Eof rather than the base result, so a caught error does not end a read loop; the
      // caller checks the status instead.
      return !Eof;
    }

    protected virtual void Validate()
    {
      this.Element.Validate(this.validator);
    }

    protected virtual void DoOnError(EISKNError e)
    {
      if (this.ErrorProtocol != null)
      {
        // Each error gets a new protocol line, and the object AddLine returns is handed to the
        // exception to fill in.
        e.GenerateProtocol(this.ErrorProtocol.AddLine(""));
      }
      if (this.OnError != null) OnError(this, new VfkValidationArgs(e));
      else if (this.ErrorProtocol == null && !e.Warning) throw e;
    }
  }

  /// <summary>
  /// Parameter for OnError event
  /// </summary>
  public class VfkValidationArgs : EventArgs
  {
    private EISKNError exception;

    public VfkValidationArgs(EISKNError exception)
    {
      this.exception = exception;
    }

    /// <summary>
    /// Exception for reporting error
    /// </summary>
    public EISKNError Exception
    {
      get
      {
        return this.exception;
      }
    }
  }
}
