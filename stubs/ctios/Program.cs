// Stands for the cadastre's ctiOS web service as a program: starts CtiOsServer and runs until stopped.
// dotnet run --project stubs/ctios -- --persons FILE --user NAME --password PW [--port N] [--cert DIR]
using System;
using System.Collections.Generic;

namespace Stubs.CtiOs
{
    static class Program
    {
        static int Main(string[] args)
        {
            var opt = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2) opt[args[i].TrimStart('-')] = args[i + 1];
            if (!opt.ContainsKey("persons") || !opt.ContainsKey("user") || !opt.ContainsKey("password"))
            {
                Console.Error.WriteLine("usage: --persons FILE --user NAME --password PW [--port N (8443)] [--cert DIR (stubs/ctios/cert)]");
                return 2;
            }
            string certDir = opt.TryGetValue("cert", out var c) ? c
                : CtiOsServer.FindCertDirectory(Environment.CurrentDirectory) ?? CtiOsServer.FindCertDirectory(AppContext.BaseDirectory);
            int port = opt.TryGetValue("port", out var p) ? int.Parse(p) : 8443;
            using var server = CtiOsServer.Start(opt["persons"], opt["user"], opt["password"], port, certDir);
            Console.WriteLine("ctiOS stand-in: " + server.Url + " (Ctrl+C stops it)");
            server.WaitForShutdown();
            return 0;
        }
    }
}
