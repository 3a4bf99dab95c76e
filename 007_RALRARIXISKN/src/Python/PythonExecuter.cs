using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace RALRARIX.ISKN.Python
{
    /// <summary>
    /// Runs a Python script given as text by writing it to a temporary file and starting the
    /// configured interpreter on it.
    /// </summary>
    public class PythonExecuter
    {
        private string pythonExePath;

        public PythonExecuter()
        {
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
            proc.RedirectStandardOutput = false;
            proc.RedirectStandardError = true;
            // Error output is decoded as code page 1250, so other encodings may be garbled.
            proc.StandardErrorEncoding = Encoding.GetEncoding(1250);

            using (Process pro = Process.Start(proc))
            {
                // Standard output is not redirected, so reading only standard error to the end
                // cannot deadlock on a full output pipe.
                string error = pro.StandardError.ReadToEnd();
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
