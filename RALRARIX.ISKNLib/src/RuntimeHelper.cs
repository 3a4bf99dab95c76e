/*
 * Stores a chosen ArcGIS license level as a single LICENSE=value line in an ini file under the
 * local application data folder, reads it back and turns it into an ArcGIS product-code checkout.
 * BindRuntime binds the Desktop runtime, which ArcObjects needs before an AoInitialize object is
 * created, so it goes before CheckOutLicense. The parameterless CheckOutLicense passes the result
 * of ReadLicenseLevel to the string overload. A missing ini file therefore gives a Basic checkout,
 * while a file without the key throws.
 */
using ESRI.ArcGIS;
using ESRI.ArcGIS.esriSystem;
using Microsoft.Win32;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace RALRARIX.ISKNLib
{
	public static class RuntimeHelper
	{
		private const string INI_FILE_NAME = "ISKNStudio.ini";
		private const string LICENSE_KEY_STRING = "LICENSE";

        private const string EXC_INI_KEY_NOT_FOUND = "Nebyl nalezen požadovaný klíč v inicializačním souboru: {0}"; 
        private const string EXC_INVALID_LICENSE_VALUE = "Neplatná hodnota úrovně licence.";

        private const string EXC_NOT_LICENSED = "Nemáte potřebnou licenci pro tuto aplikaci.";
        private const string EXC_LICENSE_UNAVAILABLE = "Nedostatek licencí pro spuštění aplikace.";
        private const string EXC_LICENSE_FAILURE = "Neočekávaná chyba při získání licence. Kontaktujte svého administrátora.";
        private const string EXC_LICENSE_CHECKED_OUT = "Nepodařilo se získat licenci. Aplikaci nelze spustit.";
        private const string EXC_BIND_RUNTIME_FAILED = "Běhové prostředí ArcGIS Desktop není k dispozici. Aplikace bude ukončena.";

		public const string LICENSE_VALUE_BASIC = "Basic";
		public const string LICENSE_VALUE_STANDARD = "Standard";
		public const string LICENSE_VALUE_ADVANCED = "Advanced";

		#region Permanent license functions
		/// <summary>
		/// Scans the ini file line by line for the first key equal to LICENSE, ignoring case, and
		/// returns the text after the first '=' unchanged. Returns Basic when the file does not
		/// exist and throws ApplicationException when the file ends without the key.
		/// </summary>
		public static string ReadLicenseLevel()
		{
			StreamReader sr = null;

			try {
				string iniDir = Settings.GlobalSettings.LocalAppDataFolder;

				if (File.Exists(Path.Combine(iniDir, INI_FILE_NAME))) {
                    sr = new StreamReader(Path.Combine(iniDir, INI_FILE_NAME));
			
					string lickey = null;

					string ini_key = "";
					string text_line;

					do {
						text_line = sr.ReadLine();

						try {
							if (text_line != null) {
								// For a line with no '=', IndexOf gives -1 and Substring throws;
								// the empty catch swallows this, so the line is skipped and
								// ini_key keeps its previous value. Example: "license=Standard"
								// gives the key "license" and the value "Standard".
								int ind1 = text_line.IndexOf('=');
								ini_key = text_line.Substring(0, ind1);
								lickey = text_line.Substring(ind1+1, text_line.Length-ind1-1);
                            }
						} catch (Exception) { }
						
					} while ((text_line != null) && (ini_key.ToUpper() != LICENSE_KEY_STRING.ToUpper()));

					// A null line means the end of the file was reached without finding the
					// LICENSE key.
					if (text_line == null)
					{
                        throw new ApplicationException(string.Format(EXC_INI_KEY_NOT_FOUND, LICENSE_KEY_STRING));
					}
					return lickey;
				}
				else {
					return LICENSE_VALUE_BASIC;
				}
			}
			finally
			{
				if (sr != null)
					sr.Close();
      }
		}

		/// <summary>
		/// Creates the folder if needed and overwrites the whole ini file with one line, e.g.
		/// "LICENSE=Advanced".
		/// </summary>
		public static void WriteLicenseLevel(string license)
		{
			StreamWriter sw = null;

			try
			{
				string iniDir = Settings.GlobalSettings.LocalAppDataFolder;
				if (!Directory.Exists(iniDir))
					Directory.CreateDirectory(iniDir);

				sw = new StreamWriter(Path.Combine(iniDir, INI_FILE_NAME));
				sw.WriteLine("{0}={1}", LICENSE_KEY_STRING, license);
			}
			finally
			{
				if (sw != null)
					sw.Close();
			}
		}
		#endregion

		#region Basic runtime functions

		/// <summary>
		/// Performs a license checkout operation using the read license type.
		/// </summary>
		public static IAoInitialize CheckOutLicense()
		{
			return CheckOutLicense(ReadLicenseLevel());
		}

		/// <summary>
		/// Performs a license checkouts using the license string.
		/// </summary>
		/// <param name="license">license string LICENSE_VALUE_BASIC, LICENSE_VALUE_STANDARD, LICENSE_VALUE_ADVANCED</param>
		/// <returns></returns>
		public static IAoInitialize CheckOutLicense(string license)
		{
			IAoInitialize aoi = new AoInitializeClass();

			esriLicenseProductCode productCode = esriLicenseProductCode.esriLicenseProductCodeBasic;

			// Matching is exact and case-sensitive, so "standard" or any unknown text falls to the
			// default Basic product code.
			switch (license)
			{
				case LICENSE_VALUE_BASIC:
					productCode = esriLicenseProductCode.esriLicenseProductCodeBasic;
					break;
				case LICENSE_VALUE_STANDARD:
					productCode = esriLicenseProductCode.esriLicenseProductCodeStandard;
					break;
				case LICENSE_VALUE_ADVANCED:
					productCode = esriLicenseProductCode.esriLicenseProductCodeAdvanced;
					break;
				default:
					productCode = esriLicenseProductCode.esriLicenseProductCodeBasic;
					break;
			}

			// Initialize is called only when the product is reported available; the listed
			// statuses that block a checkout become ApplicationExceptions with Czech messages.
			esriLicenseStatus licenseStatus = aoi.IsProductCodeAvailable(productCode);
			switch (licenseStatus)
			{
				case esriLicenseStatus.esriLicenseAvailable:
					licenseStatus = aoi.Initialize(productCode);
					break;
				case esriLicenseStatus.esriLicenseNotLicensed:
                    throw new ApplicationException(EXC_NOT_LICENSED);
				case esriLicenseStatus.esriLicenseUnavailable:
                    throw new ApplicationException(EXC_LICENSE_UNAVAILABLE);
				case esriLicenseStatus.esriLicenseFailure:
                    throw new ApplicationException(EXC_LICENSE_FAILURE);
				case esriLicenseStatus.esriLicenseCheckedOut:
                    throw new ApplicationException(EXC_LICENSE_CHECKED_OUT);
			}

			return aoi;
		}

		#endregion

		/// <summary>
		/// Binds the runtime. This operation tells .NET where ArcGIS files are located, which might be
		/// different for different products (Desktop, Engine, Server). Also verifies the files are present.
		/// </summary>
		public static void BindRuntime() {
			if (!RuntimeManager.Bind(ProductCode.Desktop)) {
                throw new ApplicationException(EXC_BIND_RUNTIME_FAILED);
			}
		}
	}
}
