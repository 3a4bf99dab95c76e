using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Win32;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Properties;

namespace RALRARIX.ISKN.Python
{
    /// <summary>
    /// Runs a Python script given as text by writing it to a temporary file and starting the
    /// configured interpreter on it.
    /// </summary>
    public class PythonExecuter
    {
        private string pythonExePath;

        /// <summary>
        /// Environment variable naming ArcGIS Pro's install folder where the registry is not available.
        /// </summary>
        public const string ProInstallDirVariable = "ARCGISPRO_INSTALLDIR";

        /// <summary>
        /// Runs scripts with ArcGIS Pro's Python (arcgispro-py3 under Pro's install folder).
        /// </summary>
        public PythonExecuter() : this(FindProPython())
        {
        }

        /// <summary>
        /// Pro's install folder is read from the registry on Windows, elsewhere from
        /// <see cref="ProInstallDirVariable"/>.
        /// </summary>
        private static string FindProPython()
        {
            string installDir = Environment.GetEnvironmentVariable(ProInstallDirVariable);
            if (OperatingSystem.IsWindows())
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ESRI\ArcGISPro"))
                {
                    if (key == null) throw new ISKNException(Resources.ERR_PRO_NOT_FOUND);
                    if (key.GetValue("Version") == null) throw new ISKNException(Resources.ERR_PRO_VERSION_MISSING);
                    installDir = key.GetValue("InstallDir") as string;
                }
            }
            if (string.IsNullOrEmpty(installDir)) throw new ISKNException(Resources.ERR_PRO_INSTALL_DIR_MISSING);
            return Path.Combine(installDir, "bin", "Python", "envs", "arcgispro-py3", "python.exe");
        }

        public PythonExecuter(string pythonExe)
        {
            pythonExePath = pythonExe;
        }

        public void Execute(string script)
        {
            string filePath = GetFilePath();

            try
            {
                WriteScript(filePath, script);
                // Any text on standard error counts as failure, so warnings printed there also
                // throw.
                string error = RunScript(filePath);
                if (!string.IsNullOrEmpty(error))
                    throw new Exception(error);
            }
            finally
            {
                // The temporary script is removed whether the run succeeded, failed or threw.
                DeleteScript(filePath);
            }
        }

        /// <summary>
        /// Generuje unikátní název skriptu v adreáři Temp profilu uživatele
        /// </summary>
        /// <returns>Cesta k souboru</returns>
        private string GetFilePath()
        {
            Random random = new Random();
            string filePath = String.Empty;

            do
            {
                string filename = String.Empty;

                // Six random digits give at most one million names; the loop below retries until
                // the path is not taken.
                for (int i = 0; i < 6; i++)
                {
                    filename = String.Format("{0}{1}", filename, random.Next(10));
                }

                filename = String.Format("{0}.py", filename);
                // Files go to the Temp folder under the user's local application data.
                filePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp"), filename);

            } while (File.Exists(filePath));

            return filePath;
        }

        /// <summary>
        /// Zapíše kód skriptu do daného souboru.
        /// </summary>
        /// <param name="filePath">Cesta k souboru</param>
        /// <param name="script">Kód skriptu</param>
        private void WriteScript(string filePath, string script)
        {
            // The Temp folder may not exist yet (outside Windows it is not made for the user).
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            using (StreamWriter sw = new StreamWriter(filePath))
            {
                sw.WriteLine(script);
            }
        }

        /// <summary>
        /// Spustí daný skript python.exe
        /// </summary>
        /// <param name="cmd">Cesta ke skriptu</param>
        /// <returns>Chyba</returns>
        private string RunScript(string cmd)
        {
            ProcessStartInfo proc = new ProcessStartInfo();
            proc.FileName = pythonExePath;
            // The path is quoted so folders with spaces stay one argument.
            proc.Arguments = String.Format(@"""{0}""", cmd);
            proc.UseShellExecute = false;
            proc.CreateNoWindow = false;
            proc.RedirectStandardOutput = true;
            proc.RedirectStandardError = true;
            // Error output is decoded as code page 1250, so other encodings may be garbled.
            proc.StandardErrorEncoding = Encoding.GetEncoding(1250);
            proc.StandardOutputEncoding = proc.StandardErrorEncoding;

            using (Process pro = Process.Start(proc))
            {
                // Standard output is read line by line in the background into ReportFromPython,
                // so reading standard error to the end cannot deadlock on a full output pipe.
                pro.OutputDataReceived += ReportFromPython;
                pro.BeginOutputReadLine();
                string error = pro.StandardError.ReadToEnd();
                // Waits for the last printed line as well as for the exit.
                pro.WaitForExit();
                return error;
            }
        }

        /// <summary>
        /// Receives one line the script printed.
        /// </summary>
        protected virtual void ReportFromPython(object sender, DataReceivedEventArgs e)
        {
        }

        private void DeleteScript(string filePath)
        {
            if (File.Exists(filePath))
                File.Delete(filePath);
        }
    }
}
