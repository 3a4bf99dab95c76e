/*
 * Holds the export options: eight Boolean flags and a list of table names, each raising Changed
 * when set, assigned or loaded. The table-name list is stored as one semicolon-joined string, and
 * SetIgnoreAnonymStatesTblNames parses such a string back into trimmed upper-case names. Save and
 * Load must keep the same field order, because the stream has no field markers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RALRARIX.ISKNLib.Settings
{
	/// <summary>
	/// Object for saving and restoring VfkExport settings
	/// </summary>
	public class VfkExportSettings
	{
		public event EventHandler Changed;

		// VfkExport settings

		protected bool _FormatZeroStringToNull = true;
		protected bool _IgnoreHistoricalSentences = true;
		protected bool _IgnoreDeleteSentences = false;
		protected bool _UnknownSentencesAsInsert = true;
		protected bool _InsertAll = false;

		/// <summary>
		/// Uzavrit primitiva typu polygon
		/// </summary>
		protected bool _AutoClosePolygons = true;

		protected bool _CorrectMistypedDates = true;

		protected bool _RequireRecordUniqueness = true;

		/// <summary>
		/// The default list has a single entry; an empty array means no names.
		/// </summary>
		protected string[] _IgnoreAnonymStatesTblNames = { "OPSUB" };

		public VfkExportSettings()
		{
		}

		protected void OnChanged(EventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}

		public void Assign(VfkExportSettings Source)
		{
			_FormatZeroStringToNull = Source.FormatZeroStringtoNull;
			_IgnoreHistoricalSentences = Source.IgnoreHistoricalSentences;
			_IgnoreDeleteSentences = Source.IgnoreDeleteSentences;
			_UnknownSentencesAsInsert = Source.UnknownSentencesAsInsert;
			_InsertAll = Source.InsertAll;
			_AutoClosePolygons = Source.AutoClosePolygons;
			_CorrectMistypedDates = Source.CorrectMistypedDates;
			_RequireRecordUniqueness = Source.RequireRecordUniqueness;
			// Copies the array reference, so both objects then share one array instance; changing
			// an element through one is visible through the other.
			_IgnoreAnonymStatesTblNames = Source._IgnoreAnonymStatesTblNames;
			OnChanged(new EventArgs());
		}

		/// <summary>
		/// Writes eight one-byte Booleans followed by the names as a length-prefixed string, for
		/// example "OPSUB" for the default list or "" for an empty one.
		/// </summary>
		public void Save(BinaryWriter Writer)
		{
			Writer.Write(_FormatZeroStringToNull);
			Writer.Write(_IgnoreHistoricalSentences);
			Writer.Write(_IgnoreDeleteSentences);
			Writer.Write(_UnknownSentencesAsInsert);
			Writer.Write(_InsertAll);
			Writer.Write(_AutoClosePolygons);
			Writer.Write(_CorrectMistypedDates);
			Writer.Write(_RequireRecordUniqueness);
			Writer.Write(GetIgnoreAnonymStatesTblNames());
		}

		public void Load(BinaryReader Reader)
		{
			_FormatZeroStringToNull = Reader.ReadBoolean();
			_IgnoreHistoricalSentences = Reader.ReadBoolean();
			_IgnoreDeleteSentences = Reader.ReadBoolean();
			_UnknownSentencesAsInsert = Reader.ReadBoolean();
			_InsertAll = Reader.ReadBoolean();
			_AutoClosePolygons = Reader.ReadBoolean();
			_CorrectMistypedDates = Reader.ReadBoolean();
			_RequireRecordUniqueness = Reader.ReadBoolean();
			// The setter used inside SetIgnoreAnonymStatesTblNames already raises Changed, so one
			// Load raises Changed twice: once here and once at the end.
			SetIgnoreAnonymStatesTblNames(Reader.ReadString());
			OnChanged(new EventArgs());
		}

		public bool FormatZeroStringtoNull
		{
			get
			{
				return _FormatZeroStringToNull;
			}
			set
			{
				_FormatZeroStringToNull = value;
				OnChanged(new EventArgs());
			}
		}

		public bool IgnoreHistoricalSentences
		{
			get
			{
				return _IgnoreHistoricalSentences;
			}
			set
			{
				_IgnoreHistoricalSentences = value;
				OnChanged(new EventArgs());
			}
		}

		public bool IgnoreDeleteSentences
		{
			get
			{
				return _IgnoreDeleteSentences;
			}
			set
			{
				_IgnoreDeleteSentences = value;
				OnChanged(new EventArgs());
			}
		}

		public bool UnknownSentencesAsInsert
		{
			get
			{
				return _UnknownSentencesAsInsert;
			}
			set
			{
				_UnknownSentencesAsInsert = value;
				OnChanged(new EventArgs());
			}
		}

		public bool InsertAll
		{
			get
			{
				return _InsertAll;
			}
			set
			{
				_InsertAll = value;
				OnChanged(new EventArgs());
			}
		}

		/// <summary>
		/// Uzavrit primitiva typu polygon
		/// </summary>
		public bool AutoClosePolygons
		{
			get
			{
				return _AutoClosePolygons;
			}
			set
			{
				_AutoClosePolygons = value;
				OnChanged(new EventArgs());
			}
		}

		public bool CorrectMistypedDates
		{
			get
			{
				return _CorrectMistypedDates;
			}
			set
			{
				_CorrectMistypedDates = value;
				OnChanged(new EventArgs());
			}
		}

		public bool RequireRecordUniqueness
		{
			get
			{
				return _RequireRecordUniqueness;
			}
			set
			{
				_RequireRecordUniqueness = value;
				OnChanged(new EventArgs());
			}
		}

		public string[] IgnoreAnonymStatesTblNames
		{
			get => _IgnoreAnonymStatesTblNames;
			set
			{
				_IgnoreAnonymStatesTblNames = value;
				OnChanged(new EventArgs());
			}
		}

		public string GetIgnoreAnonymStatesTblNames()
		{
			// For { "OPSUB", "X" } this returns "OPSUB;X"; an empty array gives "".
			return string.Join(";", IgnoreAnonymStatesTblNames);
		}

		/// <summary>
		/// Always assigns through the IgnoreAnonymStatesTblNames setter, so each call raises
		/// Changed once. Null or "" yields an empty array. Example: " opsub; ;x " splits into "
		/// opsub", " ", "x "; trimming drops the blank piece, and upper-casing gives { "OPSUB", "X"
		/// }.
		/// </summary>
		public void SetIgnoreAnonymStatesTblNames(string value)
		{
			if (value == null)
			{
				IgnoreAnonymStatesTblNames = new string[] { };
				return;
			}

			value.Trim();
			// A whitespace-only string passes this check; the loop below then trims every piece to
			// empty, and the result is an empty array.
			if (string.IsNullOrEmpty(value))
			{
				IgnoreAnonymStatesTblNames = new string[] { };
				return;
			}

			// Splitting on ';' keeps empty pieces, so "A;;B" gives three parts, and the empty
			// middle one is skipped below.
			var splitted = value.Split(new char[] { ';' });

			var list = new List<string>();
			for (var i = 0; i < splitted.Length; i++)
			{
				splitted[i] = splitted[i].Trim();
				if(!string.IsNullOrEmpty(splitted[i]))
					list.Add(splitted[i].ToUpper());
			}
			IgnoreAnonymStatesTblNames = list.ToArray();
		}
	}
}
