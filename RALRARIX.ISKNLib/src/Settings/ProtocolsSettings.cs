/*
 * Holds three protocol options, raises Changed whenever any of them is set, assigned or loaded,
 * and serialises them in a fixed order.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace RALRARIX.ISKNLib.Settings
{
	/// <summary>
	/// Object for saving and restoring protocols worker settings
	/// </summary>
	public class ProtocolsSettings
	{
		public event EventHandler Changed;

		// Protocols settings
		protected bool _ErrorsOnly = true;
		protected int _MaxErrors = 10000;		
		protected bool _UpdateProtocolAfterCancel = true;

		public ProtocolsSettings()
		{
		}

		protected void OnChanged(EventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}

		/// <summary>
		/// Raises Changed once after copying all three values, not once per field.
		/// </summary>
		public void Assign(ProtocolsSettings Source)
		{
			_ErrorsOnly = Source.ErrorsOnly;
			_MaxErrors = Source.MaxErrors;		
			_UpdateProtocolAfterCancel = Source.UpdateProtocolAfterCancel;
			OnChanged(new EventArgs());
		}

		/// <summary>
		/// Writes 6 bytes: a one-byte Boolean, a four-byte Int32 and another Boolean; Load must
		/// read the same types in the same order.
		/// </summary>
		public void Save(BinaryWriter Writer)
		{			
			Writer.Write(_ErrorsOnly);
			Writer.Write(_MaxErrors);			
			Writer.Write(_UpdateProtocolAfterCancel);
		}

		public void Load(BinaryReader Reader)
		{			
			_ErrorsOnly = Reader.ReadBoolean();
			_MaxErrors = Reader.ReadInt32();			
			_UpdateProtocolAfterCancel = Reader.ReadBoolean();
			OnChanged(new EventArgs());
		}

		public bool ErrorsOnly
		{
			get
			{
				return _ErrorsOnly;
			}
			// Changed fires on every assignment, even when the value does not change.
			set
			{
				_ErrorsOnly = value;
				OnChanged(new EventArgs());
			}
		}

		public int MaxErrors
		{
			get
			{
				return _MaxErrors;
			}
			set
			{
				_MaxErrors = value;
				OnChanged(new EventArgs());
			}
		}

		public bool UpdateProtocolAfterCancel
		{
			get
			{
				return _UpdateProtocolAfterCancel;
			}
			set
			{
				_UpdateProtocolAfterCancel = value;
				OnChanged(new EventArgs());
			}
		}
	}
}
