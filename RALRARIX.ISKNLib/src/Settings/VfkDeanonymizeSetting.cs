/*
 * Holds the settings for the ctiOS service of WSDP used in VFK deanonymization, and how errors are
 * handled. Every property setter, Assign and Load raise Changed, so a listener sees each change.
 * Save and Load turn the seven values into a binary stream and back. Both must keep the same order
 * and types.
 */
using System;
using System.IO;

namespace RALRARIX.ISKNLib.Settings
{
	/// <summary>
	/// Object for saving and restoring VFK deanonymization settings (the ctiOS service of WSDP and how
	/// its errors are handled)
	/// </summary>
	public class VfkDeanonymizeSetting
	{
		public event EventHandler Changed;

		protected bool _SkipError = false;
		protected int _MaxErrorCount = 0;
		protected bool _SkipDeanonymRows = false;
		protected string _WSDPName = "";
		protected string _WSDPPassword = "";
		protected string _WSDPServiceUrl = "";
		protected string _DeanonymPurpose = "";

		public VfkDeanonymizeSetting()
		{
		}

		/// <summary>
		/// Raising Changed with no subscribers does nothing, because of the null check.
		/// </summary>
		protected void OnChanged(EventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}

		/// <summary>
		/// Copies the values straight into the fields rather than through the setters, so Changed
		/// is raised once instead of seven times.
		/// </summary>
		public void Assign(VfkDeanonymizeSetting Source)
		{
			_SkipError = Source.SkipError;
			_MaxErrorCount = Source.MaxErrorCount;
			_SkipDeanonymRows = Source.SkipDeanonymRows;
			_WSDPName = Source.WSDPName;
			_WSDPPassword = Source.WSDPPassword;
			_WSDPServiceUrl = Source.WSDPServiceUrl;
			_DeanonymPurpose = Source.DeanonymPurpose;
			OnChanged(new EventArgs());
		}

		/// <summary>
		/// Writes the fixed order: bool, int, bool, then four strings. Adding a value means putting
		/// it in the same place here and in Load, or streams written before the change will be
		/// misread.
		/// </summary>
		public void Save(BinaryWriter Writer)
		{
			Writer.Write(_SkipError);
			Writer.Write(_MaxErrorCount);
			Writer.Write(_SkipDeanonymRows);
			Writer.Write(_WSDPName);
			Writer.Write(_WSDPPassword);
			Writer.Write(_WSDPServiceUrl);
			Writer.Write(_DeanonymPurpose);
		}

		public void Load(BinaryReader Reader)
		{
			_SkipError = Reader.ReadBoolean();
			_MaxErrorCount = Reader.ReadInt32();
			_SkipDeanonymRows = Reader.ReadBoolean();
			// Save writes each string with a length prefix, and ReadString reads that prefix back.
			_WSDPName = Reader.ReadString();
			_WSDPPassword = Reader.ReadString();
			_WSDPServiceUrl = Reader.ReadString();
			_DeanonymPurpose = Reader.ReadString();
			// Raised once, after all seven values are read, so listeners never see a half-loaded
			// state.
			OnChanged(new EventArgs());
		}

		public bool SkipError
		{
			get { return _SkipError; }
			set { _SkipError = value; OnChanged(new EventArgs()); }
		}

		public int MaxErrorCount
		{
			get { return _MaxErrorCount; }
			set { _MaxErrorCount = value; OnChanged(new EventArgs()); }
		}

		public bool SkipDeanonymRows
		{
			get { return _SkipDeanonymRows; }
			set { _SkipDeanonymRows = value; OnChanged(new EventArgs()); }
		}

		public string WSDPName
		{
			get { return _WSDPName; }
			set { _WSDPName = value; OnChanged(new EventArgs()); }
		}

		public string WSDPPassword
		{
			get { return _WSDPPassword; }
			set { _WSDPPassword = value; OnChanged(new EventArgs()); }
		}

		public string WSDPServiceUrl
		{
			get { return _WSDPServiceUrl; }
			set { _WSDPServiceUrl = value; OnChanged(new EventArgs()); }
		}

		public string DeanonymPurpose
		{
			get { return _DeanonymPurpose; }
			set { _DeanonymPurpose = value; OnChanged(new EventArgs()); }
		}
	}
}
