/*
 * Runs each ISKNLib job end to end over the small VFK files and geodatabases that VfkFiles writes
 * into a fresh temporary folder. The jobs covered are reading, validating against a template or a
 * geodatabase, exporting to XML, creating a schema, writing edits back, importing with protocols,
 * copying into a working personal geodatabase, running SQL recipes, and saving settings. Most
 * inputs come from VfkFiles.Data and VfkFiles.Template, so the line numbers and values asserted
 * here follow the order of those arrays. xUnit makes one instance per test, so each test has its
 * own folder, deleted in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using RALRARIX.ISKNLib;
using RALRARIX.ISKNLib.Configs;
using RALRARIX.ISKNLib.Geodatabase;
using RALRARIX.ISKNLib.Settings;
using RALRARIX.ISKNLib.Vfk;
using RALRARIX.ISKNLib.Vfk.Writer;
using Xunit;

namespace RALRARIX.Tests.Net48.IsknLib
{
    /// <summary>The ISKNLib jobs, one test a job.</summary>
    public class IsknLibJobTests : IDisposable
    {
        /// <summary>
        /// Every file and geodatabase a test makes lives in this per-instance folder, so tests
        /// never see each other's output.
        /// </summary>
        private readonly VfkFiles files = new VfkFiles();

        public void Dispose() => files.Dispose();

        /// <summary>
        /// Looks up a block by caption, such as PAR or OPSUB, among the document's elements and
        /// casts it to a data block.
        /// </summary>
        private static VfkDataBlockElement Block(VfkDocument doc, string caption) =>
            (VfkDataBlockElement)doc.Find(caption, typeof(VfkDataBlockElement));

        [Fact]
        public void ReadsHeaderBlocksAndRows()
        {
            string file = files.Write("data.vfk", VfkFiles.Data);
            var doc = new VfkDocument(file, null, null);
            // The header is read on its own because the document's Elements hold only the blocks,
            // as the caption check below shows.
            VfkHeader header = VfkFiles.Header(file);

            // 3.0 comes from &HVERZE, and code page 1250 from the &HCODEPAGE value EE8MSWIN1250.
            Assert.Equal(3.0, header.DocumentVersion);
            Assert.Equal("Zkušební obec", header.Name);
            Assert.Equal(1250, header.DocumentEncoding.CodePage);
            Assert.Equal(new[] { "PAR", "OPSUB" }, doc.Elements.Select(e => e.Caption).ToArray());

            VfkDataBlockElement par = Block(doc, "PAR");
            // Field order follows the &BPAR sentence, so Fields[2] is DRUH_POZEMKU and Fields[6]
            // is POZNAMKA in the indexing below.
            Assert.Equal(new[] { "ID", "KMENOVE_CISLO_PAR", "DRUH_POZEMKU", "VYMERA_PARCELY", "DATUM_VZNIKU", "STAV_DAT", "POZNAMKA" },
                par.Fields.Select(f => f.Name).ToArray());
            Assert.Equal(2, par.Children.Length);
            var row = (VfkDataElement)par.Children[0];
            Assert.Same(par, row.DataBlock);
            // Values hold the raw text and FormatValue turns it into a typed value, so the N30 ID
            // comes back as the double 1001.0.
            Assert.Equal(1001.0, par.IDField.Type.FormatValue(row.Values[par.IDField.Index]));
            Assert.Equal("orná půda", par.Fields[2].Type.FormatValue(row.Values[2]));
            Assert.Equal(new DateTime(2001, 3, 15), row.CreationDate);
            // The second row's note spans two file lines joined by the continuation mark, and it
            // comes back with a CRLF inside.
            Assert.Equal("první řádek\r\ndruhý řádek", par.Fields[6].Type.FormatValue(par.Children[1].Values[6]));
        }

        [Fact]
        public void ValidatesAgainstTemplateAndGeodatabase()
        {
            string template = files.Write("template.vfk", VfkFiles.Template);
            string good = files.Write("data.vfk", VfkFiles.Data);
            string wrong = files.Write("wrong.vfk", VfkFiles.Data.Select(l => l.Replace("DRUH_POZEMKU T20", "DRUH_POZEMKU N5")).ToArray());
            IWorkspace gdb = files.CreateGdb("iskn.gdb");

            // Both validators must give the same verdicts. One compares against the template
            // document, the other against the classes CreateGdb built from that same template.
            var validators = new IVfkValidator[] { new TemplateVfkValidator(new VfkDocument(template, null, null), false), new GdbVfkValidator(gdb, false) };
            foreach (IVfkValidator validator in validators)
            {
                var clean = new ErrorProtocol("Kontrola");
                // Read is pulled until it returns false, and each fault found while reading is
                // recorded in the protocol passed in.
                using (var reader = new VfkValidatingReader(good, null, null, validator, clean))
                    while (reader.Read()) { }
                Assert.Equal(0, clean.Lines.Children.Count);

                var errors = new ErrorProtocol("Kontrola");
                using (var reader = new VfkValidatingReader(wrong, null, null, validator, errors))
                    while (reader.Read()) { }
                // There is exactly one fault. A type mismatch is an error, not a warning, and its
                // line number points at the changed &BPAR line.
                Assert.Equal(1, errors.ErrorsCount);
                var line = (ErrorProtocolItem)errors.Lines.Child(0);
                Assert.Equal("Nesouhlasí typ sloupce.", line.Text);
                Assert.False(line.Warning);
                Assert.Equal(5u, line.LineNum);
                // The field name is not in the item's Text, only in the protocol's full text.
                Assert.Contains("Název pole : 'DRUH_POZEMKU'", errors.ToString());
            }

            // The template's feature block (&F) against the feature class made from it: its OID and Shape are not in the block.
            var features = new ErrorProtocol("Kontrola");
            using (var reader = new VfkValidatingReader(template, null, null, new GdbVfkValidator(gdb, false), features))
                while (reader.Read()) { }
            Assert.Equal(0, features.Lines.Children.Count);
        }

        [Fact]
        public void ExportsToXml()
        {
            string xml = files.PathOf("data.xml");
            // Each Hashtable entry becomes an attribute of the XML root, as the Zdroj check shows.
            var root = new Hashtable { { "Zdroj", "data.vfk" } };
            using (var reader = new VfkExportingReader(files.Write("data.vfk", VfkFiles.Data), null, null, new VfkExportingValidator(),
                new XmlVfkExporter(root, xml), new ErrorProtocol("Chyby"), new ResultProtocol("Export"), null))
                while (reader.Read()) { }

            var doc = new XmlDocument();
            doc.Load(xml);
            Assert.Equal("data.vfk", doc.DocumentElement.GetAttribute("Zdroj"));
            // Element names are the sentence letter plus the caption: BPAR for the block, DPAR for
            // its rows and HJMENO for the header value.
            XmlElement par = (XmlElement)doc.DocumentElement.SelectSingleNode("BPAR");
            // The esriFieldType prefix is stripped before comparing, so the check passes with or
            // without it.
            Assert.Equal("String", ((XmlElement)par.SelectSingleNode("FIELD[@Name='DRUH_POZEMKU']")).GetAttribute("Type").Replace("esriFieldType", ""));
            XmlNodeList rows = par.SelectNodes("DPAR");
            Assert.Equal(2, rows.Count);
            Assert.Equal("řádek s \"uvozovkami\" a ; středníkem", ((XmlElement)rows[0]).GetAttribute("POZNAMKA"));
            // The second row's empty date is written as the text null.
            Assert.Equal("null", ((XmlElement)rows[1]).GetAttribute("DATUM_VZNIKU"));
            // The header value may keep its quotes and surrounding blanks, so both are trimmed
            // before comparing.
            Assert.Equal("Zkušební obec", doc.DocumentElement.SelectSingleNode("HJMENO").InnerText.Trim().Trim('"'));
        }

        [Fact]
        public void CreatesSchemaFromTemplateAndFillsDomainTable()
        {
            // CreateGdb runs CreateClass for every template element, so the table, the feature
            // class, the relationship class and the filled domain table all exist at once.
            IWorkspace gdb = files.CreateGdb("iskn.gdb");

            var workspace = (IWorkspace2)gdb;
            Assert.True(workspace.get_NameExists(esriDatasetType.esriDTTable, "PAR"));
            Assert.True(workspace.get_NameExists(esriDatasetType.esriDTFeatureClass, "HP_L"));
            // PAR_HP comes from the &R sentence, which links PAR.ID with HP_L.PAR_ID_1.
            Assert.True(workspace.get_NameExists(esriDatasetType.esriDTRelationshipClass, "PAR_HP"));
            ITable par = ((IFeatureWorkspace)gdb).OpenTable("PAR");
            Assert.Equal(esriFieldType.esriFieldTypeString, par.Fields.get_Field(par.FindField("DRUH_POZEMKU")).Type);
            Assert.Equal(20, par.Fields.get_Field(par.FindField("DRUH_POZEMKU")).Length);
            Assert.Equal(1, par.Indexes.IndexCount);
            // HP_L, made from an &F block, gets a geometry field named Shape although the block
            // lists only ID and PAR_ID_1.
            Assert.Equal("Shape", ((IFeatureWorkspace)gdb).OpenFeatureClass("HP_L").ShapeFieldName);

            // The &D rows of the &C block DRUPOZ become table rows in file order, and KOD N2
            // arrives as the short values 2 and 14.
            Assert.Equal(new object[] { (short)2, (short)14 }, VfkFiles.Column(gdb, "DRUPOZ", "KOD").ToArray());
            Assert.Equal(new object[] { "orná půda", "ostatní plocha" }, VfkFiles.Column(gdb, "DRUPOZ", "NAZEV").ToArray());
        }

        [Fact]
        public void WritesEditedValuesAndReadsThemAgain()
        {
            string input = files.Write("data.vfk", VfkFiles.Data);
            var doc = new VfkDocument(input, VfkFiles.Cp1250, null);
            VfkDataBlockElement opsub = Block(doc, "OPSUB");
            VfkElement owner = opsub.Children[0];
            // The owner's name is edited through NewParent and SetNewValues. InitNewFields is
            // called after the edit and before any export.
            owner.NewParent = opsub;
            owner.SetNewValues(new[] { "JMENO" }, new[] { "Dvořák Petr" });
            opsub.InitNewFields(null, VfkFiles.Cp1250);

            string output = files.PathOf("out.vfk");
            // Sentences are written in input order: the header first, then each block sentence
            // followed by its rows.
            using (var writer = new VfkWriter(output, VfkFiles.Cp1250))
            {
                foreach (VfkElement header in VfkFiles.Header(input).Children)
                    writer.Write(() => header.ExportToVfk(true) + "\r\n");
                foreach (VfkDataBlockElement block in doc.Elements)
                {
                    writer.Write(() => block.ExportToVfk(true) + "\r\n");
                    foreach (VfkElement row in block.Children)
                        writer.Write(() => row.ExportToVfk(true) + "\r\n");
                }
                // The loop never writes &K, yet the last check expects the saved file to end with
                // it.
                writer.RequestSaveFile();
            }

            // Reading the output back checks the round trip. Quoted semicolons, doubled quotes and
            // the continued note all survive, and Dvořák Petr replaces Novák Jan.
            var again = new VfkDocument(output, null, null);
            Assert.Equal("Zkušební obec", VfkFiles.Header(output).Name);
            VfkDataBlockElement par = Block(again, "PAR");
            Assert.Equal("řádek s \"uvozovkami\" a ; středníkem", par.Fields[6].Type.FormatValue(par.Children[0].Values[6]));
            Assert.Equal("první řádek\r\ndruhý řádek", par.Fields[6].Type.FormatValue(par.Children[1].Values[6]));
            VfkDataBlockElement owners = Block(again, "OPSUB");
            Assert.Equal("Dvořák Petr", owners.Fields[1].Type.FormatValue(owners.Children[0].Values[1]));
            Assert.EndsWith("&K", File.ReadAllText(output, VfkFiles.Cp1250).TrimEnd());
        }

        [Fact]
        public void WritesProtocolsAsText()
        {
            IWorkspace gdb = files.CreateGdb("iskn.gdb");
            ResultProtocol result = VfkFiles.Import(gdb, files.Write("data.vfk", VfkFiles.Data));
            // This is switched on before ToString, whose expected text includes the per-table
            // child lines.
            result.Lines.SetWriteLinesToChildren(true);

            // 3 agrees with the 2 PAR rows plus the 1 OPSUB row reported below.
            Assert.Equal(3, result.SuccessCount);
            // Line ends are normalised to LF, so only the tabs, separators and wording are
            // compared.
            Assert.Equal(
                "Import\n" +
                "\t------------------------------------------------------------\n" +
                "\tImport dat do tabulky 'PAR'\n" +
                "\t\t2 řádků úspěšně vloženo, 0 řádků odmítnuto.\n" +
                "\t------------------------------------------------------------\n" +
                "\tImport dat do tabulky 'OPSUB'\n" +
                "\t\t1 řádků úspěšně vloženo, 0 řádků odmítnuto.\n",
                result.ToString().Replace("\r\n", "\n"));
        }

        [Fact]
        public void WorkingPersonalGeodatabase()
        {
            IWorkspace source = files.CreateGdb("iskn.gdb");
            VfkFiles.Import(source, files.Write("data.vfk", VfkFiles.Data));
            string temp = files.PathOf("temp");
            Directory.CreateDirectory(temp);
            // TEMP is process-wide, so the old value is kept and restored in finally, even when an
            // assertion fails.
            string oldTemp = Environment.GetEnvironmentVariable("TEMP");
            Environment.SetEnvironmentVariable("TEMP", temp);
            try
            {
                Assert.True(WorkingPGDB.IsFileGeodatabase(source));
                var working = new WorkingPGDB();
                // The working .mdb is created under TEMP as ISKNTemp0.mdb, so redirecting TEMP
                // keeps it inside the test folder.
                Assert.Equal(Path.Combine(temp, "ISKNTemp0.mdb"), working.Workspace.PathName);
                Assert.False(WorkingPGDB.IsFileGeodatabase(working.Workspace));

                // The missing name NEEXISTUJE doesn't stop the copy. OPSUB isn't listed, so it
                // isn't copied.
                working.CopyTables(source, new ArrayList { "PAR", "HP_L", "NEEXISTUJE" });
                var copy = (IWorkspace2)working.Workspace;
                Assert.Equal(new object[] { 1001.0, 1002.0 }, VfkFiles.Column(working.Workspace, "PAR", "ID").ToArray());
                Assert.True(copy.get_NameExists(esriDatasetType.esriDTFeatureClass, "HP_L"));
                Assert.False(copy.get_NameExists(esriDatasetType.esriDTTable, "OPSUB"));

                // PAR, which is not in the keep list, is dropped; HP_L, which is, stays.
                working.Clear(new ArrayList { "HP_L" });
                Assert.False(copy.get_NameExists(esriDatasetType.esriDTTable, "PAR"));
                Assert.True(copy.get_NameExists(esriDatasetType.esriDTFeatureClass, "HP_L"));

                working.Delete();
                Assert.False(File.Exists(Path.Combine(temp, "ISKNTemp0.mdb")));
                Assert.Null(working.Workspace);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TEMP", oldTemp);
            }
        }

        [Fact]
        public void RunsSqlRecipeAndQueryIntoTempTable()
        {
            IWorkspace gdb = files.CreateGdb("iskn.gdb");
            VfkFiles.Import(gdb, files.Write("data.vfk", VfkFiles.Data));
            var recipe = new XmlDocument();
            // The recipe covers four cases: a query with a placeholder, a query whose target isn't
            // allowed, a query with no SQL, and a query whose SQL fails.
            recipe.LoadXml(
                "<Queries>" +
                "<Query name='Poznámka {ids}' target='PAR'><Source name='ids'/><SQL>UPDATE PAR SET POZNAMKA = 'kontrola' WHERE ID = {ids}</SQL></Query>" +
                "<Query name='Vlastníci' target='OPSUB'><SQL>DELETE FROM OPSUB</SQL></Query>" +
                "<Query name='Bez SQL' target='PAR'/>" +
                "<Query name='Chybný' target='PAR'><SQL>UPDATE NEEXISTUJE SET X = 1</SQL></Query>" +
                "</Queries>");
            var titles = new List<string>();
            var failed = new List<ExecutorErrorEventArgs>();
            using (var executor = new GDBSQLExecutor(gdb))
            {
                executor.ExecuteSQLEvent += (s, e) => titles.Add(e.Title);
                executor.SQLErrorEvent += (s, e) => failed.Add(e);
                // {ids} in the name and the SQL is filled from the ids entry, here 1002. Only PAR
                // is an allowed target, so the OPSUB query is skipped.
                executor.CreateQueries(new Dictionary<string, object> { { "ids", new List<int> { 1002 } } }, recipe, new List<string> { "PAR" });
                executor.Execute();
            }

            // ExecuteSQLEvent fires for Bez SQL, which has no statement, and for Chybný before it
            // fails. The skipped Vlastníci raises only SQLErrorEvent.
            Assert.Equal(new[] { "Poznámka 1002", "Bez SQL", "Chybný" }, titles);
            Assert.Equal(new[] { "Dotaz byl vynechán: Vlastníci", "Chybný" }, failed.Select(e => e.Title));
            Assert.Equal("UPDATE NEEXISTUJE SET X = 1", failed[1].SQLStatement);
            Assert.Equal(new object[] { "kontrola" }, VfkFiles.Column(gdb, "PAR", "POZNAMKA", "ID = 1002").ToArray());
            // OPSUB still has its single row because the DELETE never ran.
            Assert.Equal(1, VfkFiles.Column(gdb, "OPSUB", "ID").Count);

            var props = new ESRI.ArcGIS.esriSystem.PropertySet();
            props.SetProperty("DATABASE", gdb.PathName);
            // An SDE workspace opened with DATABASE set to the gdb path reaches the same data
            // through SQL.
            IWorkspace server = new SdeWorkspaceFactoryClass().Open(props, 0);
            // Only parcel 1002, with an area of 1200, exceeds 500; parcel 1001 has 350.
            var query = new GDBSQLQuery("CREATE TABLE VELKE_PARCELY AS SELECT ID, VYMERA_PARCELY FROM PAR WHERE VYMERA_PARCELY > 500", "VELKE_PARCELY");
            ITable big = query.ExecuteQuery(server);
            Assert.Equal(1, big.RowCount(null));
            // IDs are converted to Int32 so the check doesn't depend on the numeric type the SQL
            // copy stores.
            Assert.Equal(new object[] { 1002 }, VfkFiles.Column(server, "VELKE_PARCELY", "ID").ToArray().Select(Convert.ToInt32).Cast<object>().ToArray());
            // Close drops the created table, so opening it afterwards throws.
            query.Close();
            Assert.Throws<System.Runtime.InteropServices.COMException>(() => ((IFeatureWorkspace)server).OpenTable("VELKE_PARCELY"));
        }

        [Fact]
        public void SettingsRoundTripAndJsonConfiguration()
        {
            var settings = new GlobalSettings();
            settings.Environment.DefaultFolder = "C:\\Data";
            settings.Protocols.MaxErrors = 25;
            settings.Export.InsertAll = true;
            // The list is split on semicolons, trimmed and upper-cased, with empty parts dropped,
            // which gives OPSUB and LV.
            settings.Export.SetIgnoreAnonymStatesTblNames(" opsub;;Lv ");
            settings.Deanonym.WSDPName = "uzivatel";
            settings.Deanonym.MaxErrorCount = 3;
            string file = files.PathOf("options.dat");
            settings.Save(file);

            var loaded = new GlobalSettings();
            int changes = 0;
            loaded.DeanonymChanged += (s, e) => changes++;
            loaded.Load(file);
            Assert.Equal("C:\\Data", loaded.Environment.DefaultFolder);
            Assert.Equal(25, loaded.Protocols.MaxErrors);
            Assert.True(loaded.Export.InsertAll);
            Assert.Equal(new[] { "OPSUB", "LV" }, loaded.Export.IgnoreAnonymStatesTblNames);
            Assert.Equal("uzivatel", loaded.Deanonym.WSDPName);
            Assert.Equal(3, loaded.Deanonym.MaxErrorCount);
            // The handler was attached before Load, so the count shows Load raises DeanonymChanged
            // exactly once.
            Assert.Equal(1, changes);

            // The JSON gives only the captions and the field lists per version. Name, ID field and
            // thread count come from the file name and defaults.
            File.WriteAllText(files.PathOf("vfkDeanonym.json"), "{ \"mainCaptions\": [\"OPSUB\"], \"pseudoCaptionsAndNames\": { \"3.0\": { \"OPSUB\": [\"JMENO\"] }, \"default\": { \"OPSUB\": [\"PRIJMENI\"] } } }");
            VfkDeanonyConfig config = ConfigurationfileFactory.GetConfiguration<VfkDeanonyConfig>("vfkDeanonym.json", files.Folder);
            Assert.Equal("vfkDeanonym.json", config.Name);
            Assert.Equal("ID", config.TablesMainIdFieldName);
            Assert.Equal(2, config.CtiOsThreadsNum);
            Assert.Equal(new[] { "JMENO" }, config.GetPseudoCaptionAndNames("3.0")["OPSUB"]);
            // 5.1 has no entry of its own, so the default list is used.
            Assert.Equal(new[] { "PRIJMENI" }, config.GetPseudoCaptionAndNames("5.1")["OPSUB"]);
        }
    }
}
