/*
 * Exercises the add-in's geodatabase actions (format, input check, delete data, unformat) end to
 * end on file geodatabases in a disposable IsknFiles folder. The helpers build on each other:
 * EmptyGdb creates a geodatabase with the CreateFileGDB_management tool, FormattedGdb runs the
 * format action on it, and Import writes a small VFK file and imports it into a formatted
 * geodatabase. Each action is built with the geodatabase path, a config made from the template and
 * a VfkDocument of the template file, then run with StartAsync. The tests read results back
 * through ISKNWorkspace, GdbDatabase and IsknFiles.Rows rather than through the actions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Desktop.Core.Geoprocessing;
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.ImportAddIn.Actions;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.Protocols;
using RALRARIX.Tests.Iskn;
using RALRARIX.Tests.Python;
using Stubs.Gdb;
using Xunit;

namespace RALRARIX.Tests.AddIn
{
    /// <summary>
    /// The add-in's own actions (RALRARIX.ISKN.ImportAddIn) on the stand-in geodatabase, created as MainViewModel's
    /// commands create them: each gets the geodatabase path, the settings and a fresh template.
    /// </summary>
    public class AddInActionTests
    {
        /// <summary>
        /// Template VFK file given to every action as its Template document.
        /// </summary>
        internal static readonly string TemplatePath = Path.Combine(IsknFiles.TemplateDir, "ISKN_5.0.vfk");

        /// <summary>An empty file geodatabase, made by the tool the pane runs for scratch geodatabases.</summary>
        internal static async Task<string> EmptyGdb(IsknFiles files, string name = "target.gdb")
        {
            // The tool takes the folder and the geodatabase name. A failed result fails the test
            // before the path is returned.
            var result = await Geoprocessing.ExecuteToolAsync("CreateFileGDB_management", Geoprocessing.MakeValueArray(files.Dir, name));
            Assert.False(result.IsFailed);
            return files.PathOf(name);
        }

        /// <summary>A geodatabase formatted by the format action (CreateDMCommand).</summary>
        internal static async Task<string> FormattedGdb(IsknFiles files, string name = "target.gdb")
        {
            string gdb = await EmptyGdb(files, name);
            await new ISKNFormatAction(gdb, IsknFiles.Config(IsknFiles.Template())) { Template = new VfkDocument(TemplatePath) }.StartAsync();
            return gdb;
        }

        /// <summary>Imports a VFK file with parcels, their boundaries and an owner (ImportCommand's import).</summary>
        internal static async Task<ISKNImportAction> Import(IsknFiles files, string gdb, string name, int firstId)
        {
            var template = IsknFiles.Template();
            // firstId shifts every ID and code, so several imports into one geodatabase do not
            // collide. For example, firstId 100 gives KATUZE KOD 600100, parcels 100 and 101, one
            // boundary HP joining them and one owner.
            string vfk = new VfkWriter(template, changes: false)
                .Table("KATUZE", new { KOD = 600000 + firstId, OBCE_KOD = 500001, NAZEV = "Území " + firstId })
                .Table("PAR", new { ID = firstId, PAR_TYPE = "PKN", KMENOVE_CISLO_PAR = 1 }, new { ID = firstId + 1, PAR_TYPE = "PKN", KMENOVE_CISLO_PAR = 2 })
                .Table("HP", new { ID = firstId, PAR_ID_1 = firstId, PAR_ID_2 = firstId + 1 })
                .Table("OPSUB", new { ID = firstId, OPSUB_TYPE = "OFO", PRIJMENI = "Novák" })
                .Save(files.PathOf(name));
            // Document is the generated file and Template the template file. The action is
            // returned so callers can read its protocol.
            var import = new ISKNImportAction(gdb, IsknFiles.Config(template)) { Document = new VfkDocument(vfk), Template = new VfkDocument(TemplatePath) };
            await import.StartAsync();
            return import;
        }

        /// <summary>
        /// A fresh action for each check, so flags from an earlier run never carry over.
        /// </summary>
        private static ISKNInputCheckAction InputCheck(string gdb) =>
            new ISKNInputCheckAction(gdb, IsknFiles.Config(IsknFiles.Template())) { Template = new VfkDocument(TemplatePath) };

        [Fact]
        public async Task Format_NewGdb_CreatesTablesDomainsLookupRowsAndMetadataButNoRelationshipClassesUnderBasic()
        {
            using (var files = new IsknFiles())
            {
                var template = IsknFiles.Template();
                string gdb = await EmptyGdb(files);
                var format = new ISKNFormatAction(gdb, IsknFiles.Config(template)) { Template = new VfkDocument(TemplatePath) };
                await format.StartAsync();

                Assert.Equal(ActionStatus.Finished, format.Status);
                using (var workspace = new ISKNWorkspace(gdb, string.Empty))
                {
                    // Block types B and C must exist as tables and F as feature classes. R
                    // relationship classes must not exist.
                    foreach (VfkSentence sentence in template)
                    {
                        if (sentence.VfkBlockType == 'B' || sentence.VfkBlockType == 'C')
                            Assert.True(workspace.TableExists(sentence.Name), sentence.Name);
                        else if (sentence.VfkBlockType == 'F')
                            Assert.True(workspace.FeatureClassExists(sentence.Name), sentence.Name);
                        else if (sentence.VfkBlockType == 'R')
                            Assert.False(workspace.RelationshipClassExists(sentence.Name), sentence.Name);
                    }
                }

                // Each code list is a table with its rows and a coded-value domain with the same codes.
                using (var db = GdbDatabase.Open(gdb))
                {
                    Assert.Equal(new[] { "DRUPOZ", "ISKN_DRUH_CISLOVANI_PARCEL", "TYPBUD" }, db.DomainNames());
                    var drupoz = db.GetDomain("DRUPOZ");
                    // Codes are converted to Int64 so the comparison does not depend on the stored
                    // code type.
                    Assert.Equal(new long[] { 2, 3, 4, 5, 6, 7, 10, 11, 13, 14 }, drupoz.Codes.Select(c => Convert.ToInt64(c.Code)));
                    Assert.Equal("orná půda", drupoz.Codes[0].Name);
                    Assert.Equal("DRUPOZ", db.GetDataset("PAR").Fields.Single(f => f.Name == "DRUPOZ_KOD").DomainName);
                }
                // The DRUPOZ table holds the same 10 rows as its domain has codes.
                Assert.Equal(10, IsknFiles.Rows(gdb, "DRUPOZ").Count);
                var typbud = IsknFiles.Rows(gdb, "TYPBUD").Single(r => Convert.ToInt64(r["KOD"]) == 1);
                Assert.Equal("č.p.", typbud["ZKRATKA"]);
                Assert.Equal(2, IsknFiles.Rows(gdb, "ISKN_DRUH_CISLOVANI_PARCEL").Count);

                // Formatting leaves exactly one metadata row, which records the action and version
                // 5.0.
                var metadata = IsknFiles.Rows(gdb, ISKNWorkspaceMetadata.Name).Single();
                Assert.Equal(ISKNWorkspaceMetadata.ActionTitleCreateDM, metadata["AKCE"]);
                Assert.Equal("5.0", metadata["VERZE"]);
                Assert.Empty(IsknFiles.Rows(gdb, "PAR"));

                // The key indexes are made by the generated arcpy script, run in Pro's Python (the
                // stand-in stubs/arcpy, which the module initializer in ArcpyScriptTests points at).
                foreach (var table in ArcpyScriptTests.KeyedTables(template))
                    Assert.Equal(table.Value, ArcpyScriptTests.Indexes(gdb, table.Key)[table.Key + "_PK_IDX"]);
            }
        }

        [Fact]
        public async Task InputCheck_SetsFlagsForMissingEmptyFormattedAndIncompleteGdb()
        {
            using (var files = new IsknFiles())
            {
                // No geodatabase: nothing else is looked at.
                var missing = InputCheck(files.PathOf("none.gdb"));
                await missing.StartAsync();
                Assert.False(missing.DoesGDBExist);

                // An empty geodatabase lacks every object of the template: the check fails, which is
                // how the pane learns that the data model is missing.
                var empty = InputCheck(await EmptyGdb(files, "empty.gdb"));
                // The action throws and ends Failed, yet its flags are still set and can be read.
                await Assert.ThrowsAsync<ISKNException>(() => empty.StartAsync());
                Assert.Equal(ActionStatus.Failed, empty.Status);
                Assert.True(empty.DoesGDBExist);
                Assert.False(empty.DoesContainISKNDM);

                string gdb = await FormattedGdb(files);
                var formatted = InputCheck(gdb);
                await formatted.StartAsync();
                Assert.True(formatted.DoesGDBExist && formatted.DoesContainISKNDM);
                // Formatted but not yet imported: the model is there, but no elements are.
                Assert.False(formatted.DoesContainISKNElements);

                // With boundaries imported the geodatabase holds ISKN elements.
                await Import(files, gdb, "a_5.0.vfk", 100);
                var withData = InputCheck(gdb);
                await withData.StartAsync();
                Assert.True(withData.DoesContainISKNElements);

                // One table gone: the model is incomplete and the missing table is named.
                using (var db = GdbDatabase.Open(gdb))
                    db.DeleteDataset("SBP");
                var incomplete = InputCheck(gdb);
                await Assert.ThrowsAsync<ISKNException>(() => incomplete.StartAsync());
                Assert.True(incomplete.DoesGDBExist);
                Assert.False(incomplete.DoesContainISKNDM || incomplete.DoesContainISKNElements);
                Assert.Contains(incomplete.Protocol.Items, i => i.Severity == ProtocolItemSeverity.Error && i.Message.Contains("SBP"));
            }
        }

        [Fact]
        public async Task DeleteData_EmptiesTablesButCodeListsAndMetadata_AndCountsTheRows()
        {
            using (var files = new IsknFiles())
            {
                string gdb = await FormattedGdb(files);
                await Import(files, gdb, "a_5.0.vfk", 100);
                // Counted before deleting, because the delete must leave the metadata rows
                // untouched.
                int metadataRows = IsknFiles.Rows(gdb, ISKNWorkspaceMetadata.Name).Count;

                var delete = new ISKNDeleteDataAction(gdb, IsknFiles.Config(IsknFiles.Template())) { Template = new VfkDocument(TemplatePath) };
                await delete.StartAsync();

                foreach (string table in new[] { "KATUZE", "PAR", "HP", "OPSUB" })
                    Assert.Empty(IsknFiles.Rows(gdb, table));
                Assert.Equal(10, IsknFiles.Rows(gdb, "DRUPOZ").Count);
                Assert.Equal(metadataRows, IsknFiles.Rows(gdb, ISKNWorkspaceMetadata.Name).Count);

                // One summary item per table, keyed by table name. BUD shows that tables without
                // rows still get an item; the metadata table gets none.
                var deleted = delete.Protocol.Items.OfType<SummaryProtocolItem>().ToDictionary(s => s.TableName, s => s.DeletedCount);
                Assert.Equal(2, deleted["PAR"]);
                Assert.Equal(1, deleted["HP"]);
                Assert.Equal(0, deleted["BUD"]);
                Assert.False(deleted.ContainsKey(ISKNWorkspaceMetadata.Name));
                // The total is 1 KATUZE + 2 PAR + 1 HP + 1 OPSUB = 5.
                Assert.Equal(5, delete.Protocol.TotalDeletedCount);
            }
        }

        [Fact]
        public async Task Unformat_RemovesTablesFeatureClassesAndDomainsOfTheTemplate()
        {
            using (var files = new IsknFiles())
            {
                string gdb = await FormattedGdb(files);

                var unformat = new ISKNUnformatAction(gdb, IsknFiles.Config(IsknFiles.Template())) { Template = new VfkDocument(TemplatePath) };
                await unformat.StartAsync();

                Assert.Equal(ActionStatus.Finished, unformat.Status);
                // Progress must reach its maximum once the action finishes.
                Assert.Equal(unformat.ProgressMaxValue, unformat.ProgressValue);
                using (var db = GdbDatabase.Open(gdb))
                {
                    // The geodatabase held only template objects, so nothing at all remains.
                    Assert.Empty(db.DatasetNames());
                    Assert.Empty(db.DomainNames());
                }
            }
        }
    }
}
