/*
 * Tests how ProcessViewModel runs the actions queued in its Actions list. The first test formats
 * one scratch geodatabase and copies it, imports one VFK file into each scratch copy, then merges
 * both copies into a formatted target and checks the rows and the merge's per-table counts. The
 * second test queues an import, a delete, an input check that fails and a second delete. It checks
 * that the action after the failure ends Skipped and that Protocols holds only the protocols of
 * the actions that ran. It also checks that SummaryProtocol adds up their totals. Each test keeps
 * its files in an IsknFiles that is disposed when the test ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Desktop.Core.Geoprocessing;
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.ImportAddIn.Actions;
using RALRARIX.ISKN.ImportAddIn.ViewModels;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Tests.Iskn;
using Xunit;

namespace RALRARIX.Tests.AddIn
{
    /// <summary>
    /// The pane's action queue (ProcessViewModel) with the actions MainViewModel puts into it.
    /// </summary>
    public class ProcessTests
    {
        [Fact]
        public async Task ParallelImport_ImportsEachFileIntoAScratchGdbAndMergesThemIntoTheTarget()
        {
            using (var files = new IsknFiles())
            {
                var template = IsknFiles.Template();
                var config = IsknFiles.Config(template);
                // The target already carries the data model and only receives rows through the
                // merge at the end.
                string target = await AddInActionTests.FormattedGdb(files);
                var settingsTemplate = new VfkDocument(AddInActionTests.TemplatePath);
                // File a holds PAR 100 and 101, and file b holds PAR 200 and OPSUB 7. The merge
                // should therefore insert three PAR rows and one OPSUB row.
                var documents = new[]
                {
                    new VfkWriter(template, changes: false).Table("PAR", new { ID = 100 }, new { ID = 101 }).Save(files.PathOf("a_5.0.vfk")),
                    new VfkWriter(template, changes: false).Table("PAR", new { ID = 200 }).Table("OPSUB", new { ID = 7 }).Save(files.PathOf("b_5.0.vfk")),
                };
                var process = new ProcessViewModel();

                // As MainViewModel.CreateFGDBAndFormat: one scratch geodatabase formatted, copied for
                // the second file, one import per scratch geodatabase sharing the settings' template.
                var scratch = new List<string> { await AddInActionTests.EmptyGdb(files, "scratch1.gdb"), files.PathOf("scratch2.gdb") };
                // Only scratch[0] is formatted, so the copy made from it already carries the
                // formatted model.
                process.Actions.Add(new ISKNFormatAction(scratch[0], config) { Template = new VfkDocument(AddInActionTests.TemplatePath) });
                await process.ProcessActions();
                // The copy must wait for the format to finish, which is why ProcessActions is
                // awaited first.
                Assert.False((await Geoprocessing.ExecuteToolAsync("Copy_management", Geoprocessing.MakeValueArray(scratch[0], scratch[1]))).IsFailed);
                // Index i pairs document i with scratch geodatabase i, so each file is written to
                // a geodatabase of its own.
                for (int i = 0; i < documents.Length; i++)
                    process.Actions.Add(new ISKNImportAction(scratch[i], config) { Document = new VfkDocument(documents[i]), Template = settingsTemplate });

                // The merge is queued only after this await, because it reads the rows the imports
                // write into the scratch geodatabases.
                await process.ProcessBackgroundActions();
                // FGDBPaths is the same list the imports used, so both scratch geodatabases are
                // merge sources.
                var merge = new ISKNMergeDataAction(target, config) { Template = new VfkDocument(AddInActionTests.TemplatePath), FGDBPaths = scratch };
                process.Actions.Add(merge);
                await process.ProcessActions();

                // Four actions are checked here: the format, the two imports and the merge.
                Assert.All(process.Actions, a => Assert.Equal(ActionStatus.Finished, a.Status));
                Assert.Equal(new long[] { 100, 101 }, IsknFiles.Rows(scratch[0], "PAR").Select(r => Convert.ToInt64(r["ID"])).OrderBy(x => x));
                // Each scratch geodatabase holds only the rows of its own file, so the merge
                // cannot have read one file twice.
                Assert.Equal(new long[] { 200 }, IsknFiles.Rows(scratch[1], "PAR").Select(r => Convert.ToInt64(r["ID"])));
                Assert.Equal(new long[] { 100, 101, 200 }, IsknFiles.Rows(target, "PAR").Select(r => Convert.ToInt64(r["ID"])).OrderBy(x => x));
                Assert.Single(IsknFiles.Rows(target, "OPSUB"));
                // ToDictionary would throw if the merge reported two summary items for one table.
                var merged = merge.Protocol.Items.OfType<RALRARIX.Pro.Components.Protocols.SummaryProtocolItem>().ToDictionary(s => s.TableName, s => s.InsertedCount);
                Assert.Equal(3, merged["PAR"]);
                Assert.Equal(1, merged["OPSUB"]);
                // There is one protocol for each action that ran: the format, two imports and the
                // merge.
                Assert.Equal(4, process.Protocols.Count);
            }
        }

        [Fact]
        public async Task ProcessActions_SkipsTheQueueAfterAFailedAction_AndSumsTheProtocolTotals()
        {
            using (var files = new IsknFiles())
            {
                string gdb = await AddInActionTests.FormattedGdb(files);
                string vfk = new VfkWriter(IsknFiles.Template(), changes: false).Table("PAR", new { ID = 1 }, new { ID = 2 }).Save(files.PathOf("a_5.0.vfk"));
                var config = IsknFiles.Config(IsknFiles.Template());
                var process = new ProcessViewModel();

                ISKNAction import = new ISKNImportAction(gdb, config) { Document = new VfkDocument(vfk), Template = new VfkDocument(AddInActionTests.TemplatePath) };
                ISKNAction delete = new ISKNDeleteDataAction(gdb, config) { Template = new VfkDocument(AddInActionTests.TemplatePath) };
                // The input check of a geodatabase without the data model fails.
                ISKNAction check = new ISKNInputCheckAction(await AddInActionTests.EmptyGdb(files, "empty.gdb"), config) { Template = new VfkDocument(AddInActionTests.TemplatePath) };
                ISKNAction deleteAgain = new ISKNDeleteDataAction(gdb, config) { Template = new VfkDocument(AddInActionTests.TemplatePath) };
                // The order matters: the failing check is third, so only deleteAgain comes after
                // the failure.
                foreach (var action in new[] { import, delete, check, deleteAgain })
                    process.Actions.Add(action);

                await process.ProcessActions();
                // The second call changes nothing: the statuses and the three protocols asserted
                // below are those left by the first call.
                await process.ProcessActions();

                Assert.Equal(new[] { ActionStatus.Finished, ActionStatus.Finished, ActionStatus.Failed, ActionStatus.Skipped }, process.Actions.Select(a => a.Status));
                // The skipped action contributes no protocol, and the protocols keep the order of
                // the queue.
                Assert.Equal(new[] { import.Protocol, delete.Protocol, check.Protocol }, process.Protocols);
                Assert.Equal(import.Protocol.TotalInsertedCount, process.SummaryProtocol.TotalInsertedCount);
                // Three is the import's own total, which matches the two PAR rows plus the one
                // metadata row an import reports.
                Assert.Equal(3, process.SummaryProtocol.TotalInsertedCount);
                // Only the first delete ran, so the second one adds nothing to this count.
                Assert.Equal(2, process.SummaryProtocol.TotalDeletedCount);
                Assert.True(process.HasTotalCount && process.HasActions);
            }
        }
    }
}
