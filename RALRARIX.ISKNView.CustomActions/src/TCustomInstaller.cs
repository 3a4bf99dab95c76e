/*
 * Registers the installed COM library by running regasm when setup installs it, and unregisters it
 * on uninstall, with both paths built from the setup's targetdir parameter.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace RALRARIX.ISKNView.CustomActions
{
    /// <summary>
    /// Marking the class with RunInstaller(true) lets the setup's installer custom actions find and
    /// run it.
    /// </summary>
    [RunInstaller(true)]
    public class TCustomInstaller :Installer
    {
        public TCustomInstaller()
        {
        }
        /// <summary>
        /// Override the 'Install' method for your installer
        /// </summary>
        /// <param name="stateSaver"></param>
        public override void Install(IDictionary stateSaver)
        {
            string vlRegasmPath = RuntimeEnvironment.GetRuntimeDirectory() + "regasm.exe";
            string vlTargetdir = Context.Parameters["targetdir"];
            // The targetdir value must end with a path separator, because the file name is
            // appended directly.
            string vlAssemblypath = vlTargetdir + "RALRARIX.ISKNView.dll";

            // Quoting keeps a path with spaces as one argument, and /codebase records the DLL's
            // file location for COM clients.
            string nargs = "\"" + vlAssemblypath + "\"" + " /codebase";
            using (Process vlProcess = Process.Start(vlRegasmPath, nargs))
            {
                vlProcess.WaitForExit();
                // A nonzero exit throws, which makes setup fail this install step.
                if (vlProcess.ExitCode != 0)
                    throw new InstallException("regasm exited with code " + vlProcess.ExitCode);
            }

        }
        public override void Uninstall(IDictionary savedState)
        {
            string vlRegasmPath = RuntimeEnvironment.GetRuntimeDirectory() + "regasm.exe";
            string vlTargetdir = Context.Parameters["targetdir"];
            string vlAssemblypath = vlTargetdir + "RALRARIX.ISKNView.dll";

            string nargs = "\"" + vlAssemblypath + "\"" + " /unregister";
            using (Process vlProcess = Process.Start(vlRegasmPath, nargs))
            {
                // The exit code is not checked here, so uninstall goes on even if unregistering
                // fails.
                vlProcess.WaitForExit();
            }

        }
    }
}
