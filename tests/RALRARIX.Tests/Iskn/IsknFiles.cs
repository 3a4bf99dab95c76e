using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core.Geoprocessing;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Vfk;
using Xunit;

namespace RALRARIX.Tests.Iskn
{
    /// <summary>
    /// Files the ISKN tests work on, in a folder of their own: the shipped template and Config.json
    /// (copied beside the test assembly as beside the add-in), geodatabases formatted from the
    /// template, and VFK data files the tests write.
    /// </summary>
    internal sealed class IsknFiles : IDisposable
    {
        public const string Version = "5.0";
        public static readonly string TemplateDir = Path.Combine(AppContext.BaseDirectory, "Templates");
        public static readonly string ConfigPath = Path.Combine(AppContext.BaseDirectory, "Config.json");

        /// <summary>
        /// The process hosting the add-in has the legacy code pages (1250, 28592) registered.
        /// </summary>
        [ModuleInitializer]
        internal static void RegisterCodePages() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        public readonly string Dir = Path.Combine(Path.GetTempPath(), "iskn-" + Guid.NewGuid().ToString("N"));

        public IsknFiles() => Directory.CreateDirectory(Dir);

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        public string PathOf(string name) => Path.Combine(Dir, name);

        /// <summary>The template of the version, loaded, as the settings pick it.</summary>
        public static VfkDocument Template() => ParametersLoader.GetAndLoadVfkTemplate(TemplateDir, Version, false);

        /// <summary>
        /// The shipped settings with the table and feature class lists merged with the template, as
        /// the settings view does after a geodatabase is chosen.
        /// </summary>
        public static ISKNParameters Config(VfkDocument template)
        {
            var config = ParametersLoader.LoadConfigFromFile(ConfigPath);
            config.ImportParams.TablesForImport = ParametersLoader.LoadTableParameters(config.ImportParams, template);
            config.VectorizeParams.FcForVectorization = ParametersLoader.LoadFeatureClassParameters(config.VectorizeParams, template);
            return config;
        }

        /// <summary>
        /// Creates a file geodatabase and the data model of the template through ISKNWorkspace, in
        /// the order of the format action: code list tables and their domains, then the tables and
        /// feature classes.
        /// </summary>
        public async Task<string> CreateGdb(VfkDocument template, string name = "iskn.gdb")
        {
            var result = await Geoprocessing.ExecuteToolAsync("management.CreateFileGDB", Geoprocessing.MakeValueArray(Dir, name));
            Assert.False(result.IsFailed);
            string path = PathOf(name);
            using (var workspace = new ISKNWorkspace(path, string.Empty))
            {
                var domains = new Dictionary<VfkBlockSentence, Dictionary<object, string>>();
                VfkBlockSentence domain = null;
                foreach (VfkSentence sentence in template)
                {
                    if (sentence.VfkBlockType == 'C')
                    {
                        domain = (VfkBlockSentence)sentence;
                        workspace.CreateTable(domain);
                        domains.Add(domain, new Dictionary<object, string>());
                    }
                    else if (sentence.VfkBlockType == 'D' && domain != null)
                        domains[domain].Add(((VfkDataSentence)sentence).Values[0], ((VfkDataSentence)sentence).Values[1]);
                    else
                        domain = null;
                }
                foreach (var pair in domains)
                    workspace.CreateDomain(pair.Key, pair.Value);

                foreach (VfkSentence sentence in template)
                {
                    if (sentence.VfkBlockType == 'B')
                        workspace.CreateTable((VfkBlockSentence)sentence);
                    else if (sentence.VfkBlockType == 'F')
                        workspace.CreateFeatureClass((VfkFeatureBlockSentence)sentence);
                }
            }
            return path;
        }

        /// <summary>Rows of a table or feature class, each as field name to value.</summary>
        public static List<Dictionary<string, object>> Rows(string gdbPath, string table, string where = null)
        {
            var rows = new List<Dictionary<string, object>>();
            using (var workspace = new ISKNWorkspace(gdbPath, string.Empty))
            using (var t = workspace.OpenTable(table))
            using (var cursor = t.Search(new QueryFilter { WhereClause = where }, false))
            {
                while (cursor.MoveNext())
                {
                    using (Row row = cursor.Current)
                        rows.Add(row.GetFields().ToDictionary(f => f.Name, f => row[f.Name]));
                }
            }
            return rows;
        }
    }

    /// <summary>
    /// Writes a VFK data file: the header, then for each table the template's block line and one
    /// data line per row, the values in the order of the block's fields. A row is an anonymous
    /// object whose properties name the fields; STAV_DAT and PRIZNAK_KONTEXTU default to a valid
    /// current row (0 and 3).
    /// </summary>
    internal sealed class VfkWriter
    {
        private readonly VfkDocument _template;
        private readonly StringBuilder _text = new StringBuilder();
        private readonly Encoding _encoding;

        public VfkWriter(VfkDocument template, bool changes, string codePage = "EE8MSWIN1250", int encoding = 1250)
        {
            _template = template;
            _encoding = Encoding.GetEncoding(encoding);
            _text.AppendLine("&HVERZE;\"" + IsknFiles.Version + "\"");
            _text.AppendLine("&HVYTVORENO;\"14.12.2024 10:30:00\"");
            _text.AppendLine("&HPUVOD;\"ISKN\"");
            _text.AppendLine("&HCODEPAGE;\"" + codePage + "\"");
            _text.AppendLine("&HSKUPINA;\"NEMO\";\"VLST\";\"PKMP\"");
            _text.AppendLine("&HJMENO;\"Test\"");
            _text.AppendLine("&HPLATNOST;\"01.12.2024 00:00:00\";\"14.12.2024 00:00:00\"");
            _text.AppendLine("&HZMENY;" + (changes ? 1 : 0));
            _text.AppendLine("&HOSOBDATA;0");
        }

        public VfkWriter Table(string name, params object[] rows)
        {
            var block = _template.OfType<VfkBlockSentence>().First(b => b.VfkBlockType == 'B' && b.Name == name);
            _text.AppendLine(block.Content);
            foreach (object row in rows)
            {
                var values = row.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(row));
                if (!values.ContainsKey("STAV_DAT")) values["STAV_DAT"] = 0;
                if (!values.ContainsKey("PRIZNAK_KONTEXTU")) values["PRIZNAK_KONTEXTU"] = 3;
                _text.AppendLine("&D" + name + ";" + string.Join(";", block.Fields.Select(f => Format(f, values.TryGetValue(f.Name, out object v) ? v : null))));
            }
            return this;
        }

        public string Save(string path)
        {
            File.WriteAllText(path, _text + "&K" + Environment.NewLine, _encoding);
            return path;
        }

        private static string Format(VfkField field, object value)
        {
            if (value == null) return string.Empty;
            if (field.DataType == FieldType.String) return "\"" + value.ToString().Replace("\"", "\"\"") + "\"";
            if (value is DateTime date) return "\"" + date.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\"";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
