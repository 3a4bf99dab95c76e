/*
 * Tests the import chain on geodatabases formatted from the template: ISKNBeforeImportAction,
 * ISKNImportAction and ISKNDuplicityCheckAction. VfkWriter builds the VFK files, and its changes
 * flag writes a change file instead of a full-state file. The tests check the imported rows and
 * their types, the metadata row, and the per-table summary counts. They also check that SkipError
 * skips a row with an invalid data state and imports the rest. Before-import refuses a change file
 * under this configuration and a batch that mixes full-state and change files, and the duplicity
 * check deletes duplicate rows according to each table's key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Properties;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Protocols;
using Xunit;

namespace RALRARIX.Tests.Iskn
{
    /// <summary>
    /// Tests the import, before-import and duplicity-check actions on geodatabases that IsknFiles
    /// creates from the template.
    /// </summary>
    public class ImportTests
    {
        /// <summary>
        /// Each action gets a fresh VfkDocument of this template file as its Template.
        /// </summary>
        private static readonly string TemplatePath = Path.Combine(IsknFiles.TemplateDir, "ISKN_5.0.vfk");

        /// <summary>
        /// This returns the writer unsaved, so each test saves it under its own path. PAR 1001
        /// lacks PODDELENI_CISLA_PAR, and PAR 1002 lacks DATUM_VZNIKU and VYMERA_PARCELY.
        /// </summary>
        private static VfkWriter FullState(VfkDocument template) => new VfkWriter(template, changes: false)
            .Table("KATUZE", new { KOD = 600001, OBCE_KOD = 500001, NAZEV = "Žďár" })
            .Table("PAR",
                new { ID = 1001, DATUM_VZNIKU = new DateTime(2020, 5, 4), PAR_TYPE = "PKN", KATUZE_KOD = 600001, KMENOVE_CISLO_PAR = 12, VYMERA_PARCELY = 530 },
                new { ID = 1002, PAR_TYPE = "PKN", KATUZE_KOD = 600001, KMENOVE_CISLO_PAR = 12, PODDELENI_CISLA_PAR = 3 })
            .Table("OPSUB", new { ID = 7001, OPSUB_TYPE = "OFO", JMENO = "Jan", PRIJMENI = "Novák" })
            .Table("SOBR", new { ID = 1, SOURADNICE_Y = 745123.45, SOURADNICE_X = 1045678.9 })
            .Table("SPOM", new { POM_ID = 5, PORADOVE_CISLO_BODU = 1, SOURADNICE_Y = 745000.0, SOURADNICE_X = 1045000.0, PARAMETRY_SPOJENI = "3" });

        [Fact]
        public async Task Import_FullStateFile_WritesRowsMetadataAndTotals()
        {
            using (var files = new IsknFiles())
            {
                var template = IsknFiles.Template();
                var config = IsknFiles.Config(template);
                string gdb = await files.CreateGdb(template);
                // The before-import action gets the whole list and the import gets its single
                // element, so both read the same document.
                var documents = new List<VfkDocument> { new VfkDocument(FullState(template).Save(files.PathOf("full_5.0.vfk"))) };

                // Before-import runs first over the whole batch, as it does before the imports in
                // the pane.
                var before = new ISKNBeforeImportAction(gdb, config) { Template = new VfkDocument(TemplatePath), VfkDocuments = documents };
                await before.StartAsync();
                var import = new ISKNImportAction(gdb, config) { Document = documents[0], Template = new VfkDocument(TemplatePath) };
                await import.StartAsync();

                var par = IsknFiles.Rows(gdb, "PAR").OrderBy(r => Convert.ToInt64(r["ID"])).ToList();
                Assert.Equal(2, par.Count);
                Assert.Equal(new DateTime(2020, 5, 4), par[0]["DATUM_VZNIKU"]);
                Assert.Equal(530, Convert.ToInt32(par[0]["VYMERA_PARCELY"]));
                // A column missing from a VFK row is stored as null.
                Assert.Null(par[0]["PODDELENI_CISLA_PAR"]);
                Assert.Equal(3, Convert.ToInt32(par[1]["PODDELENI_CISLA_PAR"]));
                Assert.Equal("Žďár", IsknFiles.Rows(gdb, "KATUZE").Single()["NAZEV"]);
                Assert.Equal("Novák", IsknFiles.Rows(gdb, "OPSUB").Single()["PRIJMENI"]);
                Assert.Equal(1045678.9, (double)IsknFiles.Rows(gdb, "SOBR").Single()["SOURADNICE_X"]);
                Assert.Single(IsknFiles.Rows(gdb, "SPOM"));

                // Single() checks that the two actions together wrote exactly one metadata row,
                // the import's.
                var metadata = IsknFiles.Rows(gdb, ISKNWorkspaceMetadata.Name).Single();
                Assert.Equal(ISKNWorkspaceMetadata.ActionTitleImport, metadata["AKCE"]);
                Assert.Equal(ISKNWorkspaceMetadata.Success, metadata["STAV_AKCE"]);
                Assert.Equal("5.0", metadata["VERZE"]);
                Assert.Equal("NEMO, VLST, PKMP", metadata["SKUPINA"]);
                Assert.Equal(new DateTime(2024, 12, 1), metadata["PLATNOST_OD"]);

                // There is one summary item per table, the metadata table included, so the total
                // inserted count is their sum.
                var summaries = import.Protocol.Items.OfType<SummaryProtocolItem>().ToDictionary(s => s.TableName, s => s.InsertedCount);
                Assert.Equal(2, summaries["PAR"]);
                Assert.Equal(1, summaries["SOBR"]);
                Assert.Equal(1, summaries[ISKNWorkspaceMetadata.Name]);
                Assert.Equal(summaries.Values.Sum(), import.Protocol.TotalInsertedCount);
                Assert.Equal(0, import.Protocol.TotalErrorCount);
                Assert.True(import.IsFinished && !import.IsFailed);
            }
        }

        [Fact]
        public async Task Import_WithSkipError_ReportsRowOfInvalidDataStateAndImportsTheRest()
        {
            using (var files = new IsknFiles())
            {
                var template = IsknFiles.Template();
                var config = IsknFiles.Config(template);
                // SkipError makes the import report the bad row and go on with the next rows.
                config.ImportParams.SkipError = true;
                string gdb = await files.CreateGdb(template);
                // Only row 2 sets STAV_DAT, and its value 7 is the invalid data state. Rows 1 and
                // 3 leave it out.
                string vfk = new VfkWriter(template, changes: false)
                    .Table("SOBR",
                        new { ID = 1, SOURADNICE_Y = 1.0, SOURADNICE_X = 2.0 },
                        new { ID = 2, STAV_DAT = 7, SOURADNICE_Y = 1.0, SOURADNICE_X = 2.0 },
                        new { ID = 3, SOURADNICE_Y = 1.0, SOURADNICE_X = 2.0 })
                    .Save(files.PathOf("full_5.0.vfk"));

                var import = new ISKNImportAction(gdb, config) { Document = new VfkDocument(vfk), Template = new VfkDocument(TemplatePath) };
                await import.StartAsync();

                // Row 2 is missing, and the rows before and after it were imported.
                Assert.Equal(new long[] { 1, 3 }, IsknFiles.Rows(gdb, "SOBR").Select(r => Convert.ToInt64(r["ID"])).OrderBy(i => i));
                // The skipped row counts as one error in the totals.
                Assert.Equal(1, import.Protocol.TotalErrorCount);
                Assert.Contains(import.Protocol.Items, i => i.Severity == ProtocolItemSeverity.Error && i.Message.Contains(Resources.STATUS_IMPORT_NOT_VALID_DATASTATE));
            }
        }

        [Fact]
        public async Task BeforeImport_RefusesChangeFilesUnderTheFreeLicenceAndMixedBatches()
        {
            using (var files = new IsknFiles())
            {
                var template = IsknFiles.Template();
                var config = IsknFiles.Config(template);
                string gdb = await files.CreateGdb(template);
                // changes: true writes a change file instead of a full-state file.
                string change = new VfkWriter(template, changes: true)
                    .Table("KATUZE", new { KOD = 600001, OBCE_KOD = 500001, NAZEV = "Žďár" })
                    .Save(files.PathOf("change_5.0.vfk"));
                string full = FullState(template).Save(files.PathOf("full_5.0.vfk"));

                // A batch made only of the change file is refused under this configuration with
                // the free-licence error.
                var refused = new ISKNBeforeImportAction(gdb, config) { Template = new VfkDocument(TemplatePath), VfkDocuments = new List<VfkDocument> { new VfkDocument(change) } };
                await Assert.ThrowsAsync<ISKNException>(() => refused.StartAsync());
                Assert.True(refused.IsFailed);
                Assert.Contains(refused.Protocol.Items, i => i.Severity == ProtocolItemSeverity.Error && i.Message == Resources.ERR_FREE_LICENSE_UPDATE);

                // A batch that mixes a full-state file with a change file is refused with the
                // file-mix error.
                var mixed = new ISKNBeforeImportAction(gdb, config) { Template = new VfkDocument(TemplatePath), VfkDocuments = new List<VfkDocument> { new VfkDocument(full), new VfkDocument(change) } };
                await Assert.ThrowsAsync<ISKNException>(() => mixed.StartAsync());
                Assert.Contains(mixed.Protocol.Items, i => i.Message == Resources.ERR_VFK_FILE_MIX);

                // Neither refused batch wrote any rows.
                Assert.Empty(IsknFiles.Rows(gdb, "KATUZE"));
            }
        }

        [Fact]
        public async Task DuplicityCheck_DeletesLaterRowsWithTheSameKeyAndKeepsTheRest()
        {
            using (var files = new IsknFiles())
            {
                var template = IsknFiles.Template();
                var config = IsknFiles.Config(template);
                string gdb = await files.CreateGdb(template);
                // Each table has one duplicate: KATUZE by its key KOD, BDP by its two-field key,
                // and SBP by all of its fields.
                var document = new VfkDocument(new VfkWriter(template, changes: false)
                    .Table("KATUZE",
                        new { KOD = 600001, OBCE_KOD = 500001, NAZEV = "A" },
                        new { KOD = 600002, OBCE_KOD = 500001, NAZEV = "B" },
                        new { KOD = 600001, OBCE_KOD = 500001, NAZEV = "A" })
                    .Table("BDP",
                        new { BPEJ_KOD = "12345", PAR_ID = 1001, VYMERA = 10 },
                        new { BPEJ_KOD = "12345", PAR_ID = 1002, VYMERA = 20 },
                        new { BPEJ_KOD = "12345", PAR_ID = 1001, VYMERA = 30 })
                    .Table("SBP",
                        new { BP_ID = 1, PORADOVE_CISLO_BODU = 1, HP_ID = 9, PARAMETRY_SPOJENI = "3" },
                        new { BP_ID = 1, PORADOVE_CISLO_BODU = 1, HP_ID = 9, PARAMETRY_SPOJENI = "3" },
                        new { BP_ID = 2, PORADOVE_CISLO_BODU = 2, HP_ID = 9, PARAMETRY_SPOJENI = "3" })
                    .Save(files.PathOf("full_5.0.vfk")));
                // The import writes all rows, duplicates included, so the check has something to
                // delete.
                await new ISKNImportAction(gdb, config) { Document = document, Template = new VfkDocument(TemplatePath) }.StartAsync();

                var check = new ISKNDuplicityCheckAction(gdb, config) { Document = document, Template = new VfkDocument(TemplatePath) };
                await check.StartAsync();

                // The third KATUZE row repeats KOD 600001, so it is deleted and the two distinct
                // codes remain.
                Assert.Equal(new long[] { 600001, 600002 }, IsknFiles.Rows(gdb, "KATUZE").Select(r => Convert.ToInt64(r["KOD"])).OrderBy(k => k));
                // The key of BDP is its two fields: rows alike in both are duplicates.
                Assert.Equal(new long[] { 1001, 1002 }, IsknFiles.Rows(gdb, "BDP").Select(r => Convert.ToInt64(r["PAR_ID"])).OrderBy(k => k));
                // SBP has no key: only rows alike in every field are duplicates.
                Assert.Equal(new long[] { 1, 2 }, IsknFiles.Rows(gdb, "SBP").Select(r => Convert.ToInt64(r["BP_ID"])).OrderBy(k => k));
                // The three deletions are one row each from KATUZE, BDP and SBP.
                Assert.Equal(3, check.Protocol.TotalDeletedCount);
            }
        }
    }
}
