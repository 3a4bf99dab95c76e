using System;
using System.Globalization;
using System.Text;
using System.Collections;

namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// Class implements VFK data reader that also validates data and exports them to list of features.
	/// </summary>
	public class VfkExportingReader : VfkValidatingReader
	{
		#region Private Members

		private IVfkExporter _exporter;
		private ResultProtocol _resultProtocol;
		private ArrayList _tableNames;
        private bool _isBlockBeingExported;

        #endregion Private Members

        #region Constructors

        public VfkExportingReader(System.IO.Stream baseStream, Encoding encoding, NumberFormatInfo numberFormat, IVfkValidator validator, IVfkExporter exporter, ErrorProtocol errorProtocol, ResultProtocol resultProtocol, ArrayList tableNames)
			: base(baseStream, encoding, numberFormat, validator, errorProtocol)
		{
      _exporter = exporter;
			_exporter.ResultProtocol = resultProtocol;
			_resultProtocol = resultProtocol;
			_tableNames = tableNames;
		}

		public VfkExportingReader(string fileName, Encoding encoding, NumberFormatInfo numberFormat, IVfkValidator validator, IVfkExporter exporter, ErrorProtocol errorProtocol, ResultProtocol resultProtocol, ArrayList tableNames)
			: base(fileName, encoding, numberFormat, validator, errorProtocol)
		{
      _exporter = exporter;
			_exporter.ResultProtocol = resultProtocol;
			_resultProtocol = resultProtocol;
			_tableNames = tableNames;
		}
		#endregion Constructors

		#region Public Methods
		public IVfkExporter Exporter
		{
			get { return _exporter; }
			set { _exporter = value; }
		}

		/// <summary>
		/// Names of the blocks to be exported; null exports all blocks.
		/// </summary>
		public ArrayList TableNames
		{
			get { return _tableNames; }
			set { _tableNames = value; }
		}

    #endregion Public Methods
    #region Overrides

    /// <summary>
    /// Reads and exports next element from VFK file.
    /// </summary>
    /// <returns>true if data were read, false at end of file.</returns>
    public override bool Read()
		{
			if (Status == ReaderStatus.Initial)
			{
				_exporter.Init();
			}

			try
			{
				// Rows are exported only when the current block was chosen in OnStartBlock and the
				// read did not end in error.
				if (base.Read() && Status != ReaderStatus.Error && _isBlockBeingExported)
				{
					Export();
				}
			}
			catch(EDocument e)
			{
				// Document errors are reported through DoOnError instead of being thrown, so
				// reading can continue with the next sentence.
				_status = ReaderStatus.Error;
				DoOnError(e);
			}
			// At end of file this returns false even when the last sentence was exported.
			return !Eof;
		}

    /// <summary>
    /// Closes reader,
    /// </summary>
    override public void Dispose()
		{
			// The exporter is disposed before the stream is closed.
			_exporter.Dispose();
			base.Dispose();
		}
    #endregion

    #region Protected Methods

    /// <summary>
    /// Resets the object attributes.
    /// </summary>
    override protected void Reset()
    {
      base.Reset();
    }

    /// <summary>
    /// Adds the data to the Exporter class.
    /// </summary>
    protected virtual void Export()
    {
      _exporter.Export(Element, ContainsChanges, ContainsPersonalData);
    }

    /// <summary>
    /// Used to call exporter methods when there is a new block of sentences.
    /// </summary>
    /// <param name="blockElement">The block element.</param>
    override protected void OnStartBlock(VfkBlockElement blockElement)
		{
			base.OnStartBlock(blockElement);
      // Exporting is decided per block by caption; a null list selects every block, and the flag
      // stays set until the next block starts.
      _isBlockBeingExported = _tableNames == null || _tableNames.Contains(Caption);
      if (_isBlockBeingExported)
			{
				_exporter.BeginBlock(blockElement);
			}
		}

    /// <summary>
    /// Used to call exporter methods when there is a closed block of sentences.
    /// </summary>
    /// <param name="blockElement">The block element.</param>
    override protected void OnCloseBlock(VfkBlockElement blockElement)
		{
			base.OnCloseBlock(blockElement);
			try
			{
				// The flag here still belongs to the block being closed, because OnCloseBlock is
				// called inside GetParent, before OnStartBlock of the next block updates it.
				if (_isBlockBeingExported)
				{
					_exporter.EndBlock();
				}
			}
			catch(EISKNError e)
			{
				DoOnError(e);
			}
		}

    #endregion
  }
}
