using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Globalization;

namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// Implements data reader for VFK format. Serves as a bases for derived classes.
	/// </summary>
	public class VfkReader : IDisposable
	{
		#region Types
		/// <summary>
		/// An enumeration denoting reader status.
		/// </summary>
		public enum ReaderStatus
		{
			/// <summary>
			/// The reader was not used yet.
			/// </summary>
			Initial,
			/// <summary>
			/// An element was just read.
			/// </summary>
			Read,
			/// <summary>
			/// The input stream was closed.
			/// </summary>
			Closed,
			/// <summary>
			/// The end of file was reached.
			/// </summary>
			EndOfFile,
			/// <summary>
			/// An error has been encountered.
			/// </summary>
			Error,
			/// <summary>
			/// A warning has been encountered.
			/// </summary>
			Warning
		}
		#endregion Types

		#region Protected Members
		/// <summary>
		/// Stream containing input data.
		/// </summary>
		protected Stream _baseStream;
		/// <summary>
		/// Buffered Stream around input data to enable read by line.
		/// </summary>
		protected Stream _bufferedStream;
		/// <summary>
		/// The encoding of characters in the input stream.
		/// </summary>
		protected System.Text.Encoding _encoding;
		/// <summary>
		/// The information that changes are contained in data source.
		/// </summary>
		protected bool _containsChanges;
		/// <summary>
		/// The object defining format of numbers in the input stream.
		/// </summary>
		protected NumberFormatInfo _numberFormat;
		/// <summary>
		/// The current sentence being read.
		/// </summary>
		protected string _sentence;
		/// <summary>
		/// The element number of the current sentence being read.
		/// </summary>
		protected uint _sentenceNumber;
		/// <summary>
		/// The number of the total last line of the element in the current sentence.
		/// </summary>
		protected uint _lineNumber;
		/// <summary>
		/// The position of the current sentence in the input stream.
		/// </summary>
		protected long _filePosition;
		/// <summary>
		/// The number of the total first line of the element in the current sentence.
		/// </summary>
		protected uint _firstLineNumber;
		/// <summary>
		/// The position of the first non-whitespace character of the current sentence
		/// in the input stream.
		/// </summary>
		protected long _firstFilePosition;
		/// <summary>
		/// The value indicating that reader should try to detect the encoding
		/// from headers in VFK file.
		/// </summary>
		private bool _detectEncoding;
		/// <summary>
		/// Represents the current status of the reader.
		/// </summary>
		protected ReaderStatus _status;
		/// <summary>
		/// The element on current read position.
		/// </summary>
		protected VfkElement _element;
		/// <summary>
		/// List of parent elements for current element.
		/// </summary>
		protected ArrayList _parents;
		#endregion Protected Members

		#region Public Members

    /// <summary>
    /// Indicates that empty strings should be formatted to null.
    /// </summary>
    public bool FormatEmptyStringToNull;

    /// <summary>
    /// Event handler for predefining actions at begining of a block.
    /// </summary>
    public event EventHandler OnBeginBlock;

    /// <summary>
    /// Event handler for predefining actions at end of a block.
    /// </summary>
    public event EventHandler OnEndBlock;
    #endregion Public Members

    #region Private Members
	protected bool _containsPersonalData = true;

    #endregion Private Members

    #region Constructors

    /// <summary>
    /// Creates new empty reader.
    /// You can set base stream and/or encoding later.
    /// </summary>
    /// <param name="encoding">The encoding of the inpu stream or null if it should be detected from VFK header.</param>
    /// <param name="numberFormat">Format of numbers in VFK data.</param>
    public VfkReader(Encoding encoding, NumberFormatInfo numberFormat)
		{
			_encoding = encoding;
			_numberFormat = numberFormat;
			// A null encoding switches on detection from the CODEPAGE header and falls back to the
			// system default until that header is read.
			_detectEncoding = (_encoding == null);
			this.FormatEmptyStringToNull = true;
			ResetNumberFormatAndEncoding();
		}

    /// <summary>
    /// Creates new reader for specified file.
    /// </summary>
    /// <param name="baseStream">Stream containing the input data.</param>
    /// <param name="encoding">The encoding of the inpu stream or null if it should be detected from VFK header.</param>
    /// <param name="numberFormat">Format of numbers in VFK data.</param>
    public VfkReader(Stream baseStream, Encoding encoding, NumberFormatInfo numberFormat)
		{
			_baseStream = baseStream;
			_encoding = encoding;
			_numberFormat = numberFormat;
			_detectEncoding = (_encoding == null);
			FormatEmptyStringToNull = true;
			// Stream input is buffered; file input is read straight from the FileStream.
			_bufferedStream = new BufferedStream(_baseStream);
      OnBeginBlock = OnEndBlock = null;
			Reset();
		}

    /// <summary>
    /// Creates new reader for specified file.
    /// </summary>
    /// <param name="fileName">Name of the file with the input data.</param>
    /// <param name="encoding">The encoding of the inpu stream or null if it should be detected from VFK header.</param>
    /// <param name="numberFormat">Format of numbers in VFK data.</param>
    public VfkReader(string fileName, Encoding encoding, NumberFormatInfo numberFormat)
		{
			_baseStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			_encoding = encoding;
			_numberFormat = numberFormat;
			_detectEncoding = (_encoding == null);
			FormatEmptyStringToNull = true;
			_bufferedStream = _baseStream;
      OnBeginBlock = OnEndBlock = null;
      Reset();
		}
		#endregion Constructors

		#region Public Methods

    /// <summary>
    /// Stream containing input data.
    /// </summary>
    public Stream BaseStream
		{
			get { return _baseStream; }
		}
		/// <summary>
		/// The encoding of characters in the input stream.
		/// </summary>
		public Encoding CurrentEncoding
		{
			get { return _encoding; }
		}

		/// <summary>
		/// The object defining format of numbers in the input stream.
		/// </summary>
		public NumberFormatInfo NumberFormat
		{
			get { return _numberFormat; }
		}

    /// <summary>
    /// The current sentence being read.
    /// </summary>
    public string Sentence
		{
			get { return _sentence; }
		}

    /// <summary>
    /// The element number of the current sentence being read.
    /// </summary>
    public uint SentenceNumber
		{
			get { return _sentenceNumber; }
		}

    /// <summary>
    /// The number of the total last line of the element in the current sentence.
    /// </summary>
    public uint LineNumber
		{
			get { return _lineNumber; }
		}

    /// <summary>
    /// The position of the current sentence in the input stream.
    /// </summary>
    public long FilePosition
		{
			get { return _filePosition; }
		}

    /// <summary>
    /// The number of the total first line of the element in the current sentence.
    /// </summary>
    public uint FirstLineNumber
		{
			get { return _firstLineNumber; }
		}

    /// <summary>
    /// The position of the first non-whitespace character of the current sentence
    /// in the input stream.
    /// </summary>
    public long FirstFilePosition
		{
			get { return _firstFilePosition; }
		}

    /// <summary>
    /// Represents the current status of the reader.
    /// </summary>
    /// <seealso cref="ReaderStatus" />
    public ReaderStatus Status
		{
			get { return _status; }
		}
		/// <summary>
		/// Value that checks if Reader reached end.
		/// </summary>
		public bool Eof
		{
			get { return _status == ReaderStatus.EndOfFile; }
		}

    /// <summary>
    /// The element on current read position.
    /// </summary>
    public VfkElement Element
		{
			get
			{
				CheckStatus();
				return (VfkElement)_element;
			}
		}

    /// <summary>
    /// The parent element of current element or null if current element does not have a parent.
    /// </summary>
    public VfkElement Parent
		{
			get { return Element.Parent; }
		}

    /// <summary>
    /// The caption of current element or null if current element does not have a caption.
    /// </summary>
    public string Caption
		{
			get { return Element.Caption; }
		}

    /// <summary>
    /// Is true if current element contains attribute values.
    /// </summary>
    public bool HasValues
		{
			get { return Values.Length != 0; }
		}

    /// <summary>
    /// The attribute values of current element or empty array if current element does not have any attributes.
    /// </summary>
    public string[] Values
		{
			get { return Element.Values; }
		}

    /// <summary>
    /// The attribute value of current element or empty array if current element does not have any attributes.
    /// </summary>
    public string this[int index]
		{
			get { return Values[index]; }
		}

    /// <summary>
    /// Reads next element form input data.
    /// </summary>
    /// <returns>True if element was successfully read; false if no new data could be received.</returns>
    virtual public bool Read()
		{
      _status = ReaderStatus.Read;
			try
			{
				_sentence = ReadSentence();
        // Only an empty sentence at the end of the stream counts as end of file; an empty sentence
        // elsewhere fails the syntax check.
        if (_sentence.Length == 0 && _bufferedStream.Position == _bufferedStream.Length)
        {
          _element = null;
          _status = ReaderStatus.EndOfFile;
					ForceCloseBlocks();
					return false;
        }
        CheckSentenceSyntax();

        // A 'K' mark gives null and ends reading as end of file.
        _element = CreateElement(_sentence[1]);
				if (_element == null)
				{
					_status = ReaderStatus.EndOfFile;
					ForceCloseBlocks();
				}
				else
				{
					// Slot 0 always holds the current element, and slot 1 holds the open block, if
					// any.
					_parents[0] = _element;
					if (_element is VfkHeaderElement)
					{
						if (_detectEncoding)
						{
							// The encoding changes right after the CODEPAGE line, so every
							// following byte is decoded with it.
							DetermineEncoding();
						}
            DetermineContainsChanges();
						DetermineContainsPersonalData();
					}
				}
				if(_element is VfkBlockElement)
				{
					OnStartBlock((VfkBlockElement)_element);
				}
			}
			catch(Exception)
			{
        _status = ReaderStatus.Error;
				throw;
			}
      return !Eof;
    }
    /// <summary>
    /// The information that changes are contained in data source.
    /// </summary>
    public bool ContainsChanges
    {
        get { return this._containsChanges; }
    }

	  public bool ContainsPersonalData
	  {
		  get
		  {
			  return this._containsPersonalData;
		  }
	  }

    /// <summary>
    /// Closes the input stream.
    /// </summary>
    public void Close()
		{
			Dispose();
			_status = ReaderStatus.Closed;
		}
		/// <summary>
		/// Implements GC cleanup.
		/// </summary>
		virtual public void Dispose()
		{
			if (_bufferedStream != null)
			{
				_bufferedStream.Close();
			}
		}

    /// <summary>
    /// Gets next sentence element.
    /// </summary>
    /// <param name="sentence">Input sentence.</param>
    /// <param name="index">The character position to begin with.</param>
    /// <param name="separator">The element separator.</param>
    /// <returns>Next element or <code>null</code> at the end.</returns>
    public static string ReadWord(string sentence, ref int index, char separator)
		{
			// Returns null only when the index is at or past the end, so an empty field between
			// two ';' still gives "".
			if (index >= sentence.Length)
			{
				return null;
			}
			// Separators inside quotes are kept; a doubled quote is kept as two characters and
			// does not close the string.
			bool stringFlag = false;
			string result = "";
			while ((index < sentence.Length) && (sentence[index] != separator || stringFlag))
			{
				result += sentence[index];
				if (sentence[index] == '"')
				{
					if (!stringFlag)
					{
						stringFlag = true;
					}
					else
					{
						// Skipping the second quote here means both quotes of a doubled pair have
						// already been appended.
						if ((index + 1 < sentence.Length) && (sentence[index + 1] == '"'))
						{
							index++;
						}
						else
						{
							stringFlag = false;
						}
					}
				}
				index++;
			}
			return result;
		}
		#endregion Public Methods

		#region Protected Methods

		/// <summary>
		/// Resets the object attributes.
		/// </summary>
		virtual protected void Reset()
		{
			_status = ReaderStatus.Initial;
			_sentence = null;
			_element = null;
			_sentenceNumber = 0;
			_lineNumber = _firstLineNumber = 1;
			_filePosition = _firstFilePosition = 0;
			_parents = new ArrayList(5);
			// Slot 0 starts empty to hold the current element.
			_parents.Add(null);
			ResetNumberFormatAndEncoding();
		}

    /// <summary>
    /// Sets the number format info to the default value.
    /// </summary>
    virtual protected void ResetNumberFormatAndEncoding()
		{
			if (_numberFormat == null)
			{
				_numberFormat = new NumberFormatInfo();
				_numberFormat.NumberDecimalSeparator = ".";
				_numberFormat.NumberGroupSeparator = "";
			}
			if (_encoding == null)
			{
				_encoding = System.Text.Encoding.Default;
			}
		}

    /// <summary>
    /// Returns the hierarchy of the element.
    /// </summary>
    /// <param name="index">Element index.</param>
    protected VfkElement ParentElement(int index)
		{
			return ((VfkElement)_parents[index]);
		}

    /// <summary>
    /// Checks if reader is ready for reading.
    /// </summary>
    /// <exception cref="VfkReaderException">This reader is not in working status.</exception>
    protected void CheckStatus()
		{
			if (Status == ReaderStatus.Error)
			{
				throw new VfkReaderException("Cannot get data. Reader has error status.");
			}
		}

    /// <summary>
    /// Reads next sentence from data input and sets the parameters accordingly.
    /// </summary>
    /// <returns>Sentence as string.</returns>
    protected string ReadSentence()
    {
      string result = "";
      int characterInt;
      char c;
      bool delim = false, white = true;
      _sentenceNumber++;
      _filePosition = _firstFilePosition = _bufferedStream.Position;
      _firstLineNumber = LineNumber;
      while ((characterInt = _bufferedStream.ReadByte()) != -1)
      {
        // Each byte is decoded on its own, so this works only with single-byte encodings such as
        // code pages 1250 and 28592.
        c = _encoding.GetChars(new Byte[] { (Byte)characterInt })[0];
        // A '¤' marks a continuation; when it follows a line break, the rest of that line is
        // skipped and the sentence carries on past the next line break.
        if (c == '¤')
        {
          if (result.EndsWith("\r\n"))
          {
            String s = "";
            while (!s.EndsWith("\r\n"))
            {
              int nextByte = _bufferedStream.ReadByte();
              if (nextByte == -1)
              {
                break;
              }
              s += _encoding.GetChars(new Byte[] { (Byte)nextByte })[0];
              _filePosition++;
            }
          }
          // The mark stops the next line break from ending the sentence.
          delim = true;
        }
        else
        {
          result += c;
        }
        // Leading whitespace moves the first file position, so it points at the first visible
        // character.
        if (char.IsWhiteSpace(c))
        {
          if (white)
          {
            _firstFilePosition++;
          }
        }
        else
        {
          white = false;
        }
        if (result.EndsWith("\r\n"))
        {
          _lineNumber++;
          if (delim)
          {
            delim = false;
          }
          else if ((result = result.Trim()).Length > 0)
          {
            break;
          }
        }
        _filePosition++;
      }
      return result;
    }

    /// <summary>
    /// Validates the sentence.
    /// </summary>
    /// <exception cref="EDocument"/>
    protected void CheckSentenceSyntax()
		{
			if (_sentence == null || _sentence.Length == 0 || _sentence[0] != '&' )
			{
				throw new EDocument("Chybí začátek věty.", SentenceNumber, LineNumber, FilePosition, _sentence);
			}
			if (_sentence.Length < 2)
			{
				throw new EDocument("Chybí kód elementu.", SentenceNumber, LineNumber, FilePosition, Sentence);
			}
		}

    /// <summary>
    /// Creates element according to element mark.
    /// </summary>
    /// <param name="elementMark">Element character code.</param>
    /// <returns>The created element.</returns>
    protected VfkElement CreateElement(char elementMark)
		{
			switch (elementMark)
			{
				case 'H':
					return new VfkHeaderElement(this);
				case 'B':
					return new VfkDataBlockElement(this);
				case 'D':
					return new VfkDataElement(this);
				case 'F':
					return new VfkFeatureBlockElement(this);
				case 'R':
					return new VfkRelationshipElement(this);
				case 'C':
					return new VfkDomainBlockElement(this);
				case 'K':
					return null;
				default:
					throw new EDocument("Neznámý nebo nesprávně umístěný element.", SentenceNumber, LineNumber,FilePosition, Sentence); ;
			}
		}

		/// <summary>
		/// Virtual method called when beginning of a block is encountered.
		/// </summary>
		/// <param name="blockElement">Element starting a block.</param>
		virtual protected void OnStartBlock(VfkBlockElement blockElement)
		{
      if (OnBeginBlock != null)
      {
        OnBeginBlock(this, new EventArgs());
      }
    }

		/// <summary>
		/// Virtual method called when end of a block is encountered.
		/// </summary>
		/// <param name="blockElement">Last element of a block.</param>
		virtual protected void OnCloseBlock(VfkBlockElement blockElement)
		{
      if (OnEndBlock != null)
      {
        OnEndBlock(this, new EventArgs());
      }
		}

    internal VfkElement GetParent(VfkElement element)
		{
			_element = element;

			// The first row after a block header with the same caption pushes the block down to
			// slot 1 so it becomes the parent.
			if (_parents.Count == 1 && _parents[0] is VfkBlockElement && !(element is VfkBlockElement) && ((VfkElement)ParentElement(0)).Caption == element.Caption)
			{
				_parents.Insert(0, null);
			}
			else if (_parents.Count > 1 && element is VfkBlockElement)
			{
				OnCloseBlock((VfkBlockElement)_parents[1]);
				// pop parent if element is block
				_parents.RemoveAt(0);
			}
			else if (_parents[0] is VfkBlockElement)
			{
				OnCloseBlock((VfkBlockElement)_parents[0]);
			}
			return (_parents.Count > 1 ? (VfkElement)_parents[1] : null);
		}
    #endregion Protected Methods
    #region Private Methods

    private void ForceCloseBlocks()
    {
      // Closes every block still held in the parent list when reading ends.
      for (int i = 0; i < _parents.Count; i++)
      {
        if (_parents[i] is VfkBlockElement)
        {
          OnCloseBlock((VfkBlockElement)_parents[i]);
        }
      }
    }

    private void DetermineEncoding()
		{
			VfkHeaderElement headerElement = (VfkHeaderElement)Element;
			if (headerElement.Caption == "CODEPAGE")
			{
				try
				{
					_encoding = Encoding.GetEncoding(VfkHeader.GetCodePage(headerElement.Values[0].Trim('"')));
				}
				catch (Exception)
				{
					_encoding = System.Text.Encoding.Default;
				}
			}
		}

    private void DetermineContainsChanges()
    {
        VfkHeaderElement headerElement = (VfkHeaderElement)Element;
        if (headerElement.Caption == "ZMENY")
        {
            // Throws when ZMENY has no values; Read turns this into the Error status.
            this._containsChanges = headerElement.Values[0].Trim('"') == "1";
        }
    }

		private void DetermineContainsPersonalData()
		{
			VfkHeaderElement headerElement = (VfkHeaderElement)Element;
			if (headerElement.Caption == "OSOBDATA")
			{
				_containsPersonalData = headerElement.Values[0].Trim('"') == "1";
			}
		}
    #endregion Private Methods
  }
}
