// Stands for ArcGIS Pro's geoprocessing (ArcGIS.Desktop.Core.Geoprocessing) with the tools the ISKN
// add-in runs, done on the stand-in geodatabase (Stubs.Gdb): CreateFileGDB (folder, name), Copy of a
// whole geodatabase (input, output) and Append of the rows of one or more tables (inputs separated
// by ';', target) into a table with the same field names. A tool that fails gives IsFailed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Stubs.Gdb;

namespace ArcGIS.Desktop.Core.Geoprocessing
{
    public interface IGPResult
    {
        bool IsFailed { get; }
    }

    [Flags]
    public enum GPExecuteToolFlags { Default = 0, AddOutputsToMap = 1, RefreshProjectItems = 2 }

    public delegate void GPToolExecuteEventHandler(string eventName, object o);

    public static class Geoprocessing
    {
        public static IReadOnlyList<string> MakeValueArray(params object[] args) =>
            args.Select(a => a == null ? "" : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)).ToList();

        public static Task<IGPResult> ExecuteToolAsync(string toolPath, IEnumerable<string> values, IEnumerable<KeyValuePair<string, string>> environments = null,
            CancelableProgressor cancelableProgressor = null, GPToolExecuteEventHandler callback = null, GPExecuteToolFlags flags = GPExecuteToolFlags.Default)
        {
            var v = values.ToList();
            // The environments, progressor, callback and flags are ignored here, unlike ArcGIS
            // Pro, which applies the environments, reports progress and cancels through the
            // progressor, sends tool events to the callback and adds outputs to the map when the
            // flags ask for it.
            return Task.Run<IGPResult>(() =>
            {
                try
                {
                    // "CreateFileGDB_management" and "management.CreateFileGDB" name the same tool.
                    var name = toolPath.Contains("_") ? toolPath.Substring(0, toolPath.LastIndexOf('_')) : toolPath.Substring(toolPath.LastIndexOf('.') + 1);
                    switch (name.ToLowerInvariant())
                    {
                        case "createfilegdb": CreateFileGdb(v[0], v[1]); break;
                        case "copy": Copy(v[0], v[1]); break;
                        case "append": Append(v[0].Split(';').Select(s => s.Trim().Trim('\'', '"')), v[1]); break;
                        default: throw new NotSupportedException("The stand-in has no tool " + toolPath + ".");
                    }
                    return new Result(false);
                }
                catch (Exception e)
                {
                    Trace.TraceError(toolPath + ": " + e.Message);
                    return new Result(true);
                }
            });
        }

        static void CreateFileGdb(string folder, string name)
        {
            if (!name.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase)) name += ".gdb";
            GdbDatabase.Create(Path.Combine(folder, name)).Dispose();
        }

        static void Copy(string input, string output)
        {
            if (!GdbDatabase.Exists(input)) throw new FileNotFoundException("Not a geodatabase: " + input);
            if (File.Exists(output) || Directory.Exists(output)) throw new IOException(output + " already exists.");
            if (Directory.Exists(input))
            {
                Directory.CreateDirectory(output);
                foreach (var f in Directory.GetFiles(input)) File.Copy(f, Path.Combine(output, Path.GetFileName(f)));
            }
            else File.Copy(input, output);
        }

        static void Append(IEnumerable<string> inputs, string target)
        {
            var (targetGdb, targetName) = Split(target);
            using (var to = GdbDatabase.Open(targetGdb))
            {
                var targetDs = to.GetDataset(targetName) ?? throw new InvalidOperationException("No table " + target);
                using (var tx = to.BeginTransaction())
                {
                    foreach (var input in inputs)
                    {
                        var (inGdb, inName) = Split(input);
                        using (var from = GdbDatabase.Open(inGdb))
                        {
                            var ds = from.GetDataset(inName) ?? throw new InvalidOperationException("No table " + input);
                            // Only fields whose names are in both tables are copied, and any value
                            // after the target is not read, unlike ArcGIS Pro's Append, whose
                            // default schema test fails when the schemas differ.
                            var names = ds.Fields.Where(f => f.Type != GdbFieldType.OID && targetDs.FindField(f.Name) != null).Select(f => f.Name).ToList();
                            using (var r = from.Select(inName, string.Join(", ", names.Select(GdbDatabase.Q))))
                                while (r.Read())
                                    to.Insert(targetDs.Name, names.Select((n, i) => (n, v: r.GetValue(i))).ToDictionary(x => x.n, x => x.v));
                        }
                    }
                    tx.Commit();
                }
            }
        }

        /// <summary>A dataset path: the geodatabase that holds it and the dataset's name.</summary>
        static (string, string) Split(string path)
        {
            var gdb = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(gdb) || !GdbDatabase.Exists(gdb)) throw new FileNotFoundException("Not a dataset of a geodatabase: " + path);
            return (gdb, Path.GetFileName(path));
        }

        sealed class Result : IGPResult
        {
            internal Result(bool failed) { IsFailed = failed; }
            public bool IsFailed { get; }
        }
    }
}
