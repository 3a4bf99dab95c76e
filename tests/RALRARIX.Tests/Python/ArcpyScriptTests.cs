using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.Properties;
using RALRARIX.ISKN.Python;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Tests.Iskn;
using Stubs.Gdb;
using Xunit;

namespace RALRARIX.Tests.Python
{
    /// <summary>
    /// Before-import, after-import and format run their generated arcpy scripts in ArcGIS Pro's
    /// Python: here the stand-in stubs/arcpy, working on the geodatabase's SQLite file.
    /// </summary>
    public class ArcpyScriptTests
    {
        private static readonly string TemplatePath = Path.Combine(IsknFiles.TemplateDir, "ISKN_5.0.vfk");

        /// <summary>
        /// Outside Windows the machine names Pro's install folder in a setting: unless it is set
        /// already, the stand-in's folder in this repository.
        /// </summary>
        [ModuleInitializer]
        internal static void PointAtProInstallFolder()
        {
            if (Environment.GetEnvironmentVariable(PythonExecuter.ProInstallDirVariable) != null) return;
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "arcpy"))) dir = dir.Parent;
            if (dir != null) Environment.SetEnvironmentVariable(PythonExecuter.ProInstallDirVariable, Path.Combine(dir.FullName, "stubs", "arcpy"));
        }

        /// <summary>Key fields of each template table that has any.</summary>
        internal static Dictionary<string, List<string>> KeyedTables(VfkDocument template) =>
            template.OfType<VfkBlockSentence>().Where(b => b.VfkBlockType == 'B' && b.Fields.Any(f => f.IsPrimaryKey))
                .ToDictionary(b => b.Name, b => b.Fields.Where(f => f.IsPrimaryKey).Select(f => f.Name).ToList());

        /// <summary>The index list of the stand-in's geodatabase: index name to its fields.</summary>
        internal static Dictionary<string, List<string>> Indexes(string gdb, string table)
        {
            using (var db = GdbDatabase.Open(gdb))
                return db.GetIndexes(table).ToDictionary(i => i.Name, i => i.Fields);
        }

        /// <summary>
        /// The runner's lines reach the protocol through Progress, posted to the thread pool: waits
        /// until the protocol holds the message (at most 30 s). A copy taken while a line is added
        /// may be torn (an exception, or an empty slot).
        /// </summary>
        private static async Task<bool> ProtocolGets(BaseAction action, string message)
        {
            for (int i = 0; i < 600; i++)
            {
                try
                {
                    if (action.Protocol.Items.ToArray().Any(item => item?.Message == message)) return true;
                }
                catch (ArgumentException) { }
                catch (InvalidOperationException) { }
                await Task.Delay(50);
            }
            return false;
        }

        private static List<VfkDocument> Documents(IsknFiles files, VfkDocument template) => new List<VfkDocument>
        {
            new VfkDocument(new VfkWriter(template, changes: false)
                .Table("KATUZE", new { KOD = 600001, OBCE_KOD = 500001, NAZEV = "Žďár" })
                .Save(files.PathOf("full_5.0.vfk")))
        };

        [Fact]
        public async Task AfterImport_CreatesKeyIndexesButNoRelationshipClassesUnderBasic_BeforeImportRemovesThem()
        {
            using (var files = new IsknFiles())
            {
                var template = IsknFiles.Template();
                var config = IsknFiles.Config(template);
                string gdb = await files.CreateGdb(template);
                var documents = Documents(files, template);
                var keyed = KeyedTables(template);

                var after = new ISKNAfterImportAction(gdb, config) { Template = new VfkDocument(TemplatePath), VfkDocuments = documents };
                await after.StartAsync();

                foreach (var table in keyed)
                    Assert.Equal(table.Value, Indexes(gdb, table.Key)[table.Key + "_PK_IDX"]);
                // The licence is Basic: the template's relationship classes are not made.
                Assert.Contains(template.OfType<VfkSentence>(), s => s.VfkBlockType == 'R');
                using (var db = GdbDatabase.Open(gdb))
                    Assert.Equal(0L, Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM GDB_Relationships")));
                // The script's status lines reach the action's protocol.
                Assert.True(await ProtocolGets(after, string.Format(Resources.STATUS_CREATE_INDEX, "PAR")));

                var before = new ISKNBeforeImportAction(gdb, config) { Template = new VfkDocument(TemplatePath), VfkDocuments = documents };
                await before.StartAsync();

                foreach (var table in keyed)
                    Assert.DoesNotContain(table.Key + "_PK_IDX", Indexes(gdb, table.Key).Keys);
                Assert.True(await ProtocolGets(before, string.Format(Resources.MSG_DELETING_ATT_INDEX, "PAR_PK_IDX", "PAR")));
                Assert.True(before.IsFinished && after.IsFinished);
            }
        }

        [Fact]
        public async Task AfterImport_FailingIndexStep_ReportsItsErrorLineAndTheScriptGoesOn()
        {
            using (var files = new IsknFiles())
            {
                var template = IsknFiles.Template();
                var config = IsknFiles.Config(template);
                string gdb = await files.CreateGdb(template);
                // PAR already has a key index whose name differs only in case: the action looks for
                // "PK_IDX" and asks again, the geodatabase refuses the name.
                using (var db = GdbDatabase.Open(gdb))
                    db.CreateIndex(new GdbIndex { Name = "par_pk_idx", Table = "PAR", Fields = { "ID" } });

                var after = new ISKNAfterImportAction(gdb, config) { Template = new VfkDocument(TemplatePath), VfkDocuments = Documents(files, template) };
                await after.StartAsync();

                Assert.True(await ProtocolGets(after, string.Format(Resources.ERR_CREATE_INDEX, "PAR")));
                Assert.Equal(new[] { "par_pk_idx" }, Indexes(gdb, "PAR").Keys);
                Assert.Contains("KATUZE_PK_IDX", Indexes(gdb, "KATUZE").Keys);
                Assert.Contains("HBPEJ_PK_IDX", Indexes(gdb, "HBPEJ").Keys);
                Assert.True(after.IsFinished);
            }
        }
    }
}
