using System;
using System.Linq;
using System.Text;
using System.IO;

namespace RALRARIX.ISKNLib.Vfk.Writer {
  /// <summary>
  /// Buffers lines in memory and only puts them into the file when a save is requested, so the
  /// lines since the last save can be thrown away.
  /// </summary>
  public class VfkWriter : IDisposable {
    public delegate String ExportToVfkDelegate();

    public enum WriterStatus {
      /// <summary>
      ///Inicializován. Bez dat v bufferu. 
      /// </summary>
      Initial = 0,

      /// <summary>
      /// Zapsána alespoň jedna řádka dat do bufferu. Nezapsán požadavek na uložení ani zrušení.
      /// </summary>
      BufferWriten = 1,

      /// <summary>
      /// Odeslán požadavek na uložení. Bez změny v bufferu (není nic k zápisu).
      /// </summary>
      ShouldSave = 2,

      /// <summary>
      /// Odeslán požadavek na uložení. Změna v bufferu (něco je k zápisu).
      /// </summary>
      ShouldSaveBufferWriten = 3,

      /// <summary>
      /// Warning, Error and Closed sit above the buffer states, so Terminate can test Closed with
      /// &gt;=.
      /// </summary>
      Warning = 8,
      Error = 16,
      Closed = 64
    }

    protected WriterStatus _status;
    protected StreamWriter _baseWriter;
    protected StringBuilder _stringBuffer;
    protected readonly String _filePath;
    protected Encoding _encoding;

    public VfkWriter(String filePath, Encoding encoding) {
      this._filePath = filePath;
      this._encoding = encoding;
      // Error until the file opens, so a failed open leaves a writer that rejects every write.
      this._status = WriterStatus.Error;

      Initialiaze();
    }

    public virtual Boolean Write(ExportToVfkDelegate vfkExport) {
      return WriteLine(vfkExport());
    }

    protected Boolean WriteLine(String text) {
      // Returns false rather than throwing once the writer has failed or closed.
      if (_status == WriterStatus.Error || _status == WriterStatus.Closed) {
        return false;
      }
      try {
        // Each call gives exactly one line: a missing newline is added, an existing one is kept.
        if (!text.EndsWith(Environment.NewLine))
          text += Environment.NewLine;

        if (_status == WriterStatus.Initial || _status == WriterStatus.BufferWriten) {
          _stringBuffer.Append(text);
          _status = WriterStatus.BufferWriten;
        }
        else if (_status == WriterStatus.ShouldSave || _status == WriterStatus.ShouldSaveBufferWriten) {
          _stringBuffer.Append(text);
          _status = WriterStatus.ShouldSaveBufferWriten;
        }
        else {
          _status = WriterStatus.Error;
          return false;
        }
        return true;
      }
      catch (Exception) {
        _status = WriterStatus.Error;
        throw;
      }
    }

    #region Public Accessors
    /// <summary>
    /// Vloží buffer nezapsaných dat do souboru a nastaví stav ShouldSave.
    /// Pokud nejsou žádná nezapsaná data, nic se nevkládá a vrací se false.
    /// </summary>
    /// <returns></returns>
    public Boolean RequestSaveFile() {
      // Only moves data when something is buffered; in Initial or ShouldSave it returns false and
      // the file is unchanged.
      if (_status == WriterStatus.BufferWriten || _status == VfkWriter.WriterStatus.ShouldSaveBufferWriten) {
        try {
          _baseWriter.Write(_stringBuffer.ToString());
          _stringBuffer.Clear();
          _stringBuffer = new StringBuilder(500);
          _status = VfkWriter.WriterStatus.ShouldSave;
          Flush();
          return true;
        }
        catch (Exception) {
          _status = WriterStatus.Error;
          throw;
        }
      }
      return false;
    }

    /// <summary>
    /// Zahodí nezapsané buffery. 
    /// 
    /// Pokud již bylo požadováno uložení (ShouldSaveBufferWriten),
    /// je smazán buffer a stav se vrací na ShouldSave.
    /// </summary>
    /// <returns></returns>
    public Boolean RequestClearBuffer() {
      try {
        if (_status == WriterStatus.BufferWriten) {
          _stringBuffer.Clear();
          _status = WriterStatus.Initial;
          return true;
        }
        if (_status == WriterStatus.ShouldSaveBufferWriten) {
          _stringBuffer.Clear();
          _status = WriterStatus.ShouldSave;
          return true;
        }
        return false;
      }
      catch (Exception) {
        _status = WriterStatus.Error;
        throw;
      }
    }
    #endregion Public Accessors

    /// <summary>
    /// Init a new file
    /// </summary>
    protected void Initialiaze() {
      // A null encoding falls back to the system ANSI code page.
      if (_encoding == null)
        _encoding = Encoding.Default;

      // Calling this again closes the current file first, and the new StreamWriter then overwrites
      // the file.
      if (_baseWriter != null)
        Terminate();

      _stringBuffer = new StringBuilder(500);
      _baseWriter = new StreamWriter(_filePath, false, _encoding);

      _status = WriterStatus.Initial;
    }

    #region Destructors

    /// <summary>
    /// Appends the "&amp;K" end line only if at least one save was requested; lines buffered but
    /// not saved are thrown away.
    /// </summary>
    public void Terminate() {
      if (_status >= WriterStatus.Closed)
        return;

      if (_status == WriterStatus.ShouldSave || _status == VfkWriter.WriterStatus.ShouldSaveBufferWriten) {
        try {
          _baseWriter.WriteLine("&K");
        }
        catch {
        }
      }
      _stringBuffer.Clear();
      _stringBuffer = null;
      Flush();
      // The length is read before closing because the stream cannot be read after Close.
      Boolean isFileEmpty = _baseWriter.BaseStream.Length <= 0;

      _baseWriter.Close();
      _status = WriterStatus.Closed;

      _baseWriter.Dispose();
      _baseWriter = null;

      // A file that never got any data is deleted, so an unused writer leaves no empty file
      // behind.
      if (File.Exists(_filePath) & isFileEmpty) {
        File.Delete(_filePath);
      }
    }

    /// <summary>
    /// Vloží buffer do souboru.
    /// </summary>
    public void Flush() {
      _baseWriter.Flush();
    }

    #region IDisposable Support
    private Boolean disposedValue = false; // To detect redundant calls

    protected virtual void Dispose(Boolean disposing) {
      if (!disposedValue) {
        if (disposing) {
          Terminate();
        }
        disposedValue = true;
      }
    }

    public void Dispose() {
      Dispose(true);
    }
    #endregion
    #endregion Destructors
  }
}
