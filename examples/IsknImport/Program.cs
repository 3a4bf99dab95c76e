// The library example: imports VFK files into a file geodatabase with the actions of the ISKN
// Import add-in, created with the same parameters as the pane's commands (MainViewModel) and run
// through the pane's ProcessViewModel. The settings (SettingsViewModel) read the templates and the
// Config.json shipped beside the add-in (or the settings saved from the pane, when there are any).
// Each action's protocol is printed when the action ends. ArcGIS Pro's Python must be findable
// (outside Windows: ARCGISPRO_INSTALLDIR, here stubs/arcpy).
//
//   IsknImport <target.gdb> <file.vfk>... [--parallel] [--vectorize] [--deanonymize]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ArcGIS.Desktop.Core.Geoprocessing;
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.ImportAddIn.Actions;
using RALRARIX.ISKN.ImportAddIn.ViewModels;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Protocols;

namespace IsknImport
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // ArcGIS Pro runs the view models' continuations on its one UI thread; so does this host.
            var host = new HostSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(host);
            return host.Run(Run(args));
        }

        private static async Task<int> Run(string[] args)
        {
            // The host of the add-in provides the legacy code pages of the VFK files.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            var files = args.Where(a => !a.StartsWith("--")).Select(Path.GetFullPath).ToList();
            if (files.Count < 2)
            {
                Console.Error.WriteLine("IsknImport <target.gdb> <file.vfk>... [--parallel] [--vectorize] [--deanonymize]");
                return 2;
            }
            string gdbPath = files[0];

            var settings = new SettingsViewModel();
            var process = new ProcessViewModel();
            process.Protocols.CollectionChanged += PrintProtocol;

            // The pane chooses an existing geodatabase; here a missing one is created first.
            if (!Directory.Exists(gdbPath) && !File.Exists(gdbPath))
                await CreateFileGdb(gdbPath);

            settings.GdbPath = gdbPath;
            foreach (string file in files.Skip(1))
                settings.VfkDocuments.Add(file);
            settings.DoVectorize = args.Contains("--vectorize");
            settings.DoDeanonymize = args.Contains("--deanonymize");
            if (args.Contains("--parallel"))
            {
                settings.Config.ImportParams.DoParalelImport = true;
                settings.Config.ImportParams.ScratchFolder = Directory.CreateTempSubdirectory("iskn-scratch-").FullName;
                Console.WriteLine("Scratch folder: " + settings.Config.ImportParams.ScratchFolder);
            }

            ISKNInputCheckAction lastCheck = null;
            try
            {
                // The geodatabase was chosen (SettingsChangedHandler, "GdbPathExists").
                bool containsDM = await settings.SetUsedTemplate() && (await PerformInputChecks(settings, process)).DoesContainISKNDM;

                // The import page (OnShowImportPageExecute): the data model must match the
                // documents, or it is created from the template.
                if (containsDM)
                {
                    if (!await settings.IsDocumentVersionIdentical())
                    {
                        Console.Error.WriteLine(RALRARIX.ISKN.Properties.Resources.ERR_MSG_VFK_GDB_VERSIO);
                        return 1;
                    }
                }
                else
                {
                    var format = new ISKNFormatAction(settings.GdbPath, settings.Config)
                    {
                        Template = new VfkDocument(settings.SelectedTemplate.FilePath)
                    };
                    process.Actions.Add(format);
                    if (!await process.StartAction(format))
                        return 1;
                }
                await settings.LoadFcAndTablesFromDM();

                // The import (OnImportExecute), then de-anonymisation (OnDeanonymizeExecute) when
                // asked for, and the checks that refresh the pane's commands.
                await Import(settings, process);
                if (settings.DoDeanonymize)
                {
                    process.Actions.Add(new ISKNDeanonymizeAction(settings.GdbPath, settings.Config)
                    {
                        Template = new VfkDocument(settings.SelectedTemplate.FilePath)
                    });
                    await process.ProcessActions();
                }
                lastCheck = await PerformInputChecks(settings, process);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message + (ex.InnerException != null ? Environment.NewLine + ex.InnerException.Message : ""));
                return 1;
            }

            Console.WriteLine("Inserted {0}, updated {1}, deleted {2}, errors {3}: {4}",
                process.SummaryProtocol.TotalInsertedCount, process.SummaryProtocol.TotalUpdatedCount,
                process.SummaryProtocol.TotalDeletedCount, process.SummaryProtocol.TotalErrorCount, gdbPath);
            // A failed first check only tells that the data model was missing or incomplete.
            return process.Actions.All(a => a.Status == RALRARIX.Pro.Components.Actions.ActionStatus.Finished
                                            || a is ISKNInputCheckAction && a != lastCheck) ? 0 : 1;
        }

        /// <summary>As MainViewModel.PerformInputChecks.</summary>
        private static async Task<ISKNInputCheckAction> PerformInputChecks(SettingsViewModel settings, ProcessViewModel process)
        {
            var action = new ISKNInputCheckAction(settings.GdbPath, settings.Config)
            {
                Template = new VfkDocument(settings.SelectedTemplate.FilePath)
            };
            process.Actions.Add(action);
            await process.ProcessActions();
            return action;
        }

        /// <summary>As MainViewModel.OnImportExecute.</summary>
        private static async Task Import(SettingsViewModel settings, ProcessViewModel process)
        {
            var documents = settings.VfkDocuments.Select(x => new VfkDocument(x)).ToList();
            ISKNAction action = new ISKNBeforeImportAction(settings.GdbPath, settings.Config)
            {
                Template = settings.SelectedTemplate,
                VfkDocuments = documents
            };
            process.Actions.Add(action);

            if (settings.Config.ImportParams.DoParalelImport)
            {
                var fgdbPaths = await CreateFGDBAndFormat(settings, process);
                await process.ProcessBackgroundActions();
                process.Actions.Add(new ISKNMergeDataAction(settings.GdbPath, settings.Config)
                {
                    Template = new VfkDocument(settings.SelectedTemplate.FilePath),
                    FGDBPaths = fgdbPaths
                });
            }
            else
            {
                foreach (var document in documents)
                {
                    process.Actions.Add(new ISKNImportAction(settings.GdbPath, settings.Config)
                    {
                        Document = document,
                        Template = settings.SelectedTemplate
                    });
                }
            }

            process.Actions.Add(new ISKNAfterImportAction(settings.GdbPath, settings.Config)
            {
                Template = settings.SelectedTemplate,
                VfkDocuments = documents
            });
            process.Actions.Add(new ISKNDuplicityCheckAction(settings.GdbPath, settings.Config)
            {
                Document = documents.ElementAt(0),
                Template = new VfkDocument(settings.SelectedTemplate.FilePath)
            });
            if (settings.DoVectorize)
                process.Actions.Add(new ISKNVectorizeAction(settings.GdbPath, settings.Config));

            await process.ProcessActions();
        }

        /// <summary>
        /// As MainViewModel.CreateFGDBAndFormat: one scratch geodatabase formatted from the template,
        /// a copy of it for every further document, one queued import per scratch geodatabase.
        /// </summary>
        private static async Task<List<string>> CreateFGDBAndFormat(SettingsViewModel settings, ProcessViewModel process)
        {
            var fgdbPaths = new List<string>();
            string originalPath = ScratchPath(settings, fgdbPaths);
            await CreateFileGdb(originalPath);

            process.Actions.Add(new ISKNFormatAction(originalPath, settings.Config)
            {
                Template = new VfkDocument(settings.SelectedTemplate.FilePath)
            });
            await process.ProcessActions();

            for (int i = 0; i < settings.VfkDocuments.Count; i++)
            {
                string trgPath = originalPath;
                if (i > 0)
                {
                    trgPath = ScratchPath(settings, fgdbPaths);
                    await RunTool("Copy_management", originalPath, trgPath);
                }
                process.Actions.Add(new ISKNImportAction(trgPath, settings.Config)
                {
                    Document = new VfkDocument(settings.VfkDocuments.ElementAt(i)),
                    Template = settings.SelectedTemplate
                });
            }
            return fgdbPaths;
        }

        private static string ScratchPath(SettingsViewModel settings, List<string> paths)
        {
            string path = Path.Combine(settings.Config.ImportParams.ScratchFolder, "scratch" + paths.Count + ".gdb");
            paths.Add(path);
            return path;
        }

        private static Task CreateFileGdb(string path) =>
            RunTool("CreateFileGDB_management", Path.GetDirectoryName(path), Path.GetFileName(path));

        private static async Task RunTool(string tool, params object[] values)
        {
            var result = await Geoprocessing.ExecuteToolAsync(tool, Geoprocessing.MakeValueArray(values));
            if (result.IsFailed)
                throw new IOException(tool + " failed: " + string.Join(", ", values));
        }

        /// <summary>The host's UI thread: runs what is posted to it one by one on the thread that calls Run.</summary>
        private sealed class HostSynchronizationContext : SynchronizationContext
        {
            private readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

            public int Run(Task<int> task)
            {
                task.ContinueWith(_ => Post(state => { }, null), TaskScheduler.Default);
                while (!task.IsCompleted)
                {
                    var (callback, state) = queue.Take();
                    callback(state);
                }
                return task.GetAwaiter().GetResult();
            }
        }

        private static void PrintProtocol(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Add)
                return;
            foreach (Protocol protocol in e.NewItems)
            {
                Console.WriteLine("== " + protocol.ActionTitle);
                foreach (var item in protocol.Items)
                    Console.WriteLine("  " + item);
            }
        }
    }
}
