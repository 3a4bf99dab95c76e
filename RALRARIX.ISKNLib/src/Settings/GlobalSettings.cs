/*
 * Holds the application settings in four sub-objects and keeps them in one binary file under the
 * user's local application data folder. Each sub-object's Changed event is re-raised as a matching
 * event here, so listeners subscribe to one object. The file holds the executing assembly's
 * version string, then the four sections in a fixed order that Save and Load must share. A file
 * whose stored version differs from the running assembly's is skipped, and fresh default
 * sub-objects replace the current ones.
 */
using System;
using System.IO;
using System.Reflection;
using RALRARIX.RALRARIXSystem;
using RALRARIX.ISKNLib.Vfk;

namespace RALRARIX.ISKNLib.Settings
{
	/// <summary>
	/// Object for saving and restoring general application settings
	/// </summary>
	public class GlobalSettings
	{
		// VfkDocument - TEMPLATE.VFK
		public const string ERR_OPEN_TEMPLATE_VFK_FAILED = "Nepodařilo se otevřít šablonu {0}. Zkontrolujte nastavení v menu Nástroje > Možnosti > Formátování a případně použijte tlačítko 'Výchozí'.";
		// FGDB 
		public const string ERR_OPEN_TEMPLATE_GDB_FAILED = "Nepodařilo se otevřít šablonu geodatabáze {0}. Zkontrolujte nastavení v menu Nástroje > Možnosti > Formátování a případně použijte tlačítko 'Výchozí'.";

		/// <summary>
		/// Compared with the string at the start of the options file, so a file written by any
		/// other assembly version is not loaded.
		/// </summary>
		public static readonly string SETTING_VERSION = Assembly.GetExecutingAssembly().GetName().Version.ToString();

		private const string PRODUCT_NAME = "ISKN Studio";
		private const string COMPANY_NAME = "RALRARIX PRAHA";
		public const string OPTIONS_FILE_NAME = "options.dat";

		// Environment settings
		protected EnvironmentSettings _Environment;
		// Protocols worker settings
		protected ProtocolsSettings _Protocols;
		// VFK Export settings
		protected VfkExportSettings _Export;

		protected VfkDeanonymizeSetting _Deanonym;

		public event EventHandler EnvironmentChanged;
		public event EventHandler ProtocolsChanged;
		public event EventHandler ExportChanged;
		public event EventHandler DeanonymChanged;

		public GlobalSettings()
		{
			InitDefaultValues();
		}

		/// <summary>
		/// Unhooks the old sub-objects before replacing them, so discarded instances stop
		/// forwarding Changed here. References a caller took earlier from Environment, Protocols,
		/// Export or Deanonym no longer belong to these settings afterwards. This method raises
		/// none of this class's events itself.
		/// </summary>
		protected void InitDefaultValues()
		{
			if (_Environment != null)
			{
				_Environment.Changed -= Environment_Changed;
				_Environment = null;
			}
			if (_Protocols != null)
			{
				_Protocols.Changed -= Protocols_Changed;
				_Protocols = null;
			}			
			if (_Export != null)
			{
				_Export.Changed -= Export_Changed;
				_Export = null;
			}
			if (_Deanonym != null)
			{
				_Deanonym.Changed -= Deanonym_Changed;
				_Deanonym = null;
			}
			_Environment = new EnvironmentSettings();
			_Protocols = new ProtocolsSettings();
			_Export = new VfkExportSettings();
			_Deanonym = new VfkDeanonymizeSetting();
			_Environment.Changed += Environment_Changed;
			_Protocols.Changed += Protocols_Changed;			
			_Export.Changed += Export_Changed;
			_Deanonym.Changed += Deanonym_Changed;
		}

		protected void OnEnvironmentChanged(EventArgs e)
		{
			if (EnvironmentChanged != null)
				EnvironmentChanged(this, e);
		}

		protected void OnProtocolsChanged(EventArgs e)
		{
			if (ProtocolsChanged != null)
				ProtocolsChanged(this, e);
		}

		protected void OnExportChanged(EventArgs e)
		{
			if (ExportChanged != null)
				ExportChanged(this, e);
		}

		protected void OnDeanonymChanged(EventArgs e)
		{
			if (DeanonymChanged != null)
				DeanonymChanged(this, e);
		}

		/// <summary>
		/// Copies values through each sub-object's Assign instead of swapping instances, so
		/// references already handed out stay current; Source must not be null.
		/// </summary>
		public void Assign(GlobalSettings Source)
		{
			//Application
			_Environment.Assign(Source.Environment);
			_Protocols.Assign(Source.Protocols);
			_Export.Assign(Source.Export);
			_Deanonym.Assign(Source.Deanonym);
		}

		public static string LocalAppDataFolder
		{
			get
			{
				// System.Environment is spelled out because the Environment property of this class
				// hides that type here.
				return System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\" + COMPANY_NAME + @"\" + PRODUCT_NAME;
			}
		}

		public static string ConfigFilePath
		{
			get
			{
				return Path.Combine(LocalAppDataFolder, OPTIONS_FILE_NAME);
			}
		}

		/// <summary>
		/// Save settings to default config file path. Directory will be created if not exists.
		/// </summary>
		public void Save()
		{
			if (!Directory.Exists(LocalAppDataFolder))
			{
				Directory.CreateDirectory(LocalAppDataFolder);				
			}
			Save(ConfigFilePath);
		}

		/// <summary>
		/// Save settings to binary stream
		/// </summary>
		public void Save(BinaryWriter Writer)
		{
			//Application
			_Environment.Save(Writer);
			// Order must mirror Load(BinaryReader): the stream has no section markers, so each
			// section reads its bytes by position.
			_Protocols.Save(Writer);			
			_Export.Save(Writer);
			_Deanonym.Save(Writer);
		}

		/// <summary>
		/// Save settings to binary file
		/// </summary>
		public void Save(string Filename)
		{
			BinaryWriter Writer = null;
			try
			{
				// FileMode.Create overwrites an existing file. Only IOException is rewrapped with
				// the path in the message; others, such as UnauthorizedAccessException, propagate
				// unchanged.
				Writer = new BinaryWriter(new FileStream(Filename, FileMode.Create, FileAccess.Write));
				// Written as a length-prefixed string, which SettingVersionAreSame reads back with
				// ReadString.
				Writer.Write(SETTING_VERSION);
				Save(Writer);
			}
			catch (IOException E)
			{
				throw new ApplicationException("Nelze uložit nastavení. " + TIOOperations.GetIOErrorMessage(E) + "\n\"" + Filename + "\"");
			}
			finally
			{
				if (Writer != null)
					Writer.Close();
			}
		}

		/// <summary>
		/// Load settings
		/// </summary>
		public void Load()
		{
			// Every exception is swallowed, so a missing or unreadable file leaves the settings
			// unchanged except for any sections already read before the failure.
			try
			{
				Load(Path.Combine(LocalAppDataFolder, OPTIONS_FILE_NAME));
			}
			catch
			{

			}
		}

		/// <summary>
		/// Load settings from binary stream
		/// </summary>
		public void Load(BinaryReader Reader)
		{
			//Application						
			_Environment.Load(Reader);
			_Protocols.Load(Reader);			
			_Export.Load(Reader);
			_Deanonym.Load(Reader);
		}

		/// <summary>
		/// Load settings from binary file
		/// </summary>
		public void Load(string Filename)
		{
			BinaryReader Reader = null;
			try
			{
				Reader = new BinaryReader(new FileStream(Filename, FileMode.Open, FileAccess.Read));
				// On a mismatch nothing more is read, and defaults replace all four sub-objects.
				if (SettingVersionAreSame(Reader))
					Load(Reader);
				else
					InitDefaultValues();
			}
			catch (IOException E)
			{
				throw new ApplicationException("Nelze načíst nastavení. " + TIOOperations.GetIOErrorMessage(E) + "\n\"" + Filename + "\"");
			}
			finally
			{
				if (Reader != null)
					Reader.Close();
			}
		}

		/// <summary>
		/// A read failure, such as an empty file ending before any string, returns false instead of
		/// throwing; an empty stored string is also treated as a mismatch.
		/// </summary>
		protected bool SettingVersionAreSame(BinaryReader reader)
		{
			string version = null;
			try
			{
				version = reader.ReadString();
			}
			catch
			{
				return false;
			}
			if (string.IsNullOrEmpty(version))
				return false;

			return version == SETTING_VERSION;
		}

		/// <summary>
		/// Return cloned instance of object TEMPLATE.VFK. Encoding and NumberFormatInfo properties are not set.
		/// </summary>
		/// <returns></returns>
		public VfkDocument GetTemplateDocument()
		{
			try
			{
				// Environment here is the settings property, and the shared Export instance itself
				// is assigned to the document.
				var ret = new VfkDocument(Environment.TemplateVFKFilename(), null, null)
				{
					ExportSettings = Export,
				};
				ret.DetectEncoding();
				return ret;
			}
			catch (Exception)
			{
				// Any failure while opening the template or detecting its encoding is reported as
				// one Exception naming the template file path.
				throw new Exception(string.Format(ERR_OPEN_TEMPLATE_VFK_FAILED, Environment.TemplateVFKFilename()));
			}
		}

		#region GlobalSettings events handlers

		/// <summary>
		/// Forwarded with this object as sender and a new EventArgs, replacing the sub-object's
		/// sender and arguments.
		/// </summary>
		private void Environment_Changed(object sender, EventArgs e)
		{
			OnEnvironmentChanged(new EventArgs());
		}

		private void Protocols_Changed(object sender, EventArgs e)
		{
			OnProtocolsChanged(new EventArgs());
		}

		private void Export_Changed(object sender, EventArgs e)
		{
			OnExportChanged(new EventArgs());
		}

		private void Deanonym_Changed(object sender, EventArgs e)
		{
			OnDeanonymChanged(new EventArgs());
		}

		#endregion

		#region GlobalSettings object references

		public EnvironmentSettings Environment
		{
			get
			{
				return _Environment;
			}
		}

		public ProtocolsSettings Protocols
		{
			get
			{
				return _Protocols;
			}
		}

		public VfkExportSettings Export
		{
			get
			{
				return _Export;
			}
		}

		public VfkDeanonymizeSetting Deanonym
		{
			get { return _Deanonym; }
		}

		#endregion

	}
}
