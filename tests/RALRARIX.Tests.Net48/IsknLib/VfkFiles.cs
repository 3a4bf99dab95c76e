using System;
using System.Collections;
using System.IO;
using System.Text;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using RALRARIX.ISKNLib;
using RALRARIX.ISKNLib.Vfk;

namespace RALRARIX.Tests.Net48.IsknLib
{
    /// <summary>
    /// A temporary folder with the small VFK files the tests use (code page 1250, CRLF lines), and
    /// geodatabases made from them through ISKNLib's own classes.
    /// </summary>
    public sealed class VfkFiles : IDisposable
    {
        public static readonly Encoding Cp1250 = Encoding.GetEncoding(1250);

        public const string ParBlock = "&BPAR;ID N30;KMENOVE_CISLO_PAR N5;DRUH_POZEMKU T20;VYMERA_PARCELY N9;DATUM_VZNIKU D;STAV_DAT N2;POZNAMKA T100";

        // The reader makes a sentence that follows a block's rows a child of that block, so the
        // relationship (&R) follows the feature block, which has no rows.
        public static readonly string[] Template =
        {
            "&HVERZE;\"3.0\"",
            "&HVYTVORENO;\"01.01.2020 10:00:00\"",
            "&HCODEPAGE;\"EE8MSWIN1250\"",
            ParBlock,
            "&BOPSUB;ID N30;JMENO T100;STAV_DAT N2",
            "&CDRUPOZ;KOD N2;NAZEV T60",
            "&DDRUPOZ;2;\"orná půda\"",
            "&DDRUPOZ;14;\"ostatní plocha\"",
            "&FLHP_L;ID N30;PAR_ID_1 N30",
            "&RPAR_HP;PAR;HP_L;ID;PAR_ID_1",
            "&K",
        };

        public static readonly string[] Data =
        {
            "&HVERZE;\"3.0\"",
            "&HVYTVORENO;\"02.02.2021 08:00:00\"",
            "&HCODEPAGE;\"EE8MSWIN1250\"",
            "&HJMENO;\"Zkušební obec\"",
            ParBlock,
            "&DPAR;1001;12;\"orná půda\";350;\"15.03.2001 00:00:00\";0;\"řádek s \"\"uvozovkami\"\" a ; středníkem\"",
            "&DPAR;1002;13;\"zahrada\";1200;\"\";0;\"první řádek¤",
            "druhý řádek\"",
            "&BOPSUB;ID N30;JMENO T100;STAV_DAT N2",
            "&DOPSUB;5001;\"Novák Jan\";0",
            "&K",
        };

        public readonly string Folder;

        public VfkFiles()
        {
            Folder = Path.Combine(Path.GetTempPath(), "isknlib-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
        }

        public string PathOf(string name) => Path.Combine(Folder, name);

        /// <summary>Writes the lines as a VFK file: CRLF after each line, in the given encoding.</summary>
        public string Write(string name, string[] lines, Encoding encoding = null)
        {
            string path = PathOf(name);
            File.WriteAllBytes(path, (encoding ?? Cp1250).GetBytes(string.Join("\r\n", lines) + "\r\n"));
            return path;
        }

        public static IWorkspace CreateWorkspace(IWorkspaceFactory factory, string folder, string name) =>
            (IWorkspace)((IName)factory.Create(folder, name, null, 0)).Open();

        /// <summary>A file geodatabase with the classes of the template (CreateClass of each element).</summary>
        public IWorkspace CreateGdb(string name)
        {
            IWorkspace ws = CreateWorkspace(new FileGDBWorkspaceFactoryClass(), Folder, name);
            var template = new VfkDocument(Write("template.vfk", Template), null, null);
            foreach (VfkElement element in template.Elements)
                element.CreateClass((IFeatureWorkspace)ws, false, null, "", false);
            return ws;
        }

        /// <summary>The header of a VFK file, read as VfkDocument.DetectEncoding reads it.</summary>
        public static VfkHeader Header(string vfkFile)
        {
            using (var reader = new VfkReader(vfkFile, null, null))
            {
                var header = new VfkHeader(reader);
                header.LoadChildren(reader);
                return header;
            }
        }

        /// <summary>Imports a VFK file into the geodatabase as the exporting reader does it.</summary>
        public static ResultProtocol Import(IWorkspace ws, string vfkFile, ErrorProtocol errors = null)
        {
            var result = new ResultProtocol("Import");
            using (var reader = new VfkExportingReader(vfkFile, null, null, new VfkExportingValidator(), new GdbVfkExporter(ws),
                errors ?? new ErrorProtocol("Chyby"), result, null))
                while (reader.Read()) { }
            return result;
        }

        /// <summary>The values of one column of a table, in row order.</summary>
        public static ArrayList Column(IWorkspace ws, string table, string field, string where = null)
        {
            ITable t = ((IFeatureWorkspace)ws).OpenTable(table);
            int index = t.FindField(field);
            ICursor cursor = t.Search(where == null ? null : new QueryFilterClass { WhereClause = where }, false);
            var values = new ArrayList();
            for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
                values.Add(row.get_Value(index));
            return values;
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
