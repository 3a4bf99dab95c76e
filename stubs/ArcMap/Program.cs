// The ArcMap stand-in's start: ArcMap <geodatabase> [--click X Y [--exit]]
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Stubs.ArcMap
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // With no arguments it prints the usage and returns 2, whereas ArcMap itself starts
            // with an empty map.
            if (args.Length == 0)
            {
                Console.Error.WriteLine("ArcMap <geodatabase (.gdb folder or .mdb file)> [--click X Y [--exit]]");
                return 2;
            }
            Application.EnableVisualStyles();
            var host = new ArcMapHost(args[0]);
            int click = Array.IndexOf(args, "--click");
            bool exit = Array.IndexOf(args, "--exit") >= 0;
            if (click > 0)
                host.Window.Shown += (s, e) => host.Window.BeginInvoke((Action)(() =>
                {
                    host.Click(double.Parse(args[click + 1], CultureInfo.InvariantCulture), double.Parse(args[click + 2], CultureInfo.InvariantCulture));
                    Application.DoEvents();
                    Console.Write(MainForm.DumpOpenWindows());
                    if (exit) Application.Exit();
                }));
            Application.Run(host.Window);
            return 0;
        }
    }
}
