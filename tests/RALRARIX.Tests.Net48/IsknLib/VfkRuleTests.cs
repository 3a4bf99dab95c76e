/*
 * Pins the VFK format rules the jobs rely on, one rule per test. It covers how type identifiers
 * map to geodatabase field types, how values parse under a number format, and how template checks
 * grade size and type differences. It also covers how quoted words, continued lines and code pages
 * are read, how data-state fields are read, and how an import fails on a bad value. Type tests use
 * a bare reader that only supplies the number format, while file tests write small VFK files
 * through VfkFiles.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Geodatabase;
using RALRARIX.ISKNLib;
using RALRARIX.ISKNLib.Vfk;
using Xunit;

namespace RALRARIX.Tests.Net48.IsknLib
{
    /// <summary>The rules of the VFK format that the ISKNLib jobs rest on.</summary>
    public class VfkRuleTests : IDisposable
    {
        private readonly VfkFiles files = new VfkFiles();

        public void Dispose() => files.Dispose();

        /// <summary>
        /// This reader has no file and no encoding; CreateDocType uses it only for its number
        /// format.
        /// </summary>
        private static VfkReader FormatReader(string decimalSeparator = ".") =>
            new VfkReader((Encoding)null, new NumberFormatInfo { NumberDecimalSeparator = decimalSeparator });

        /// <summary>
        /// Writes rule.vfk, overwriting any earlier one, then returns the block with that caption.
        /// </summary>
        private VfkDataBlockElement ReadBlock(string[] lines, string caption, Encoding encoding = null) =>
            (VfkDataBlockElement)new VfkDocument(files.Write("rule.vfk", lines, encoding), null, null).Find(caption, typeof(VfkDataBlockElement));

        /// <summary>
        /// Without a scale, precision 4 gives a small integer, 5 to 9 an integer and 10 a double.
        /// With a scale, 7.3 gives a single and 10.2 a double.
        /// </summary>
        [Theory]
        [InlineData("N10", esriFieldType.esriFieldTypeDouble, 10, 0)]
        [InlineData("N9", esriFieldType.esriFieldTypeInteger, 9, 0)]
        [InlineData("N5", esriFieldType.esriFieldTypeInteger, 5, 0)]
        [InlineData("N4", esriFieldType.esriFieldTypeSmallInteger, 4, 0)]
        [InlineData("N10.2", esriFieldType.esriFieldTypeDouble, 10, 2)]
        [InlineData("N7.3", esriFieldType.esriFieldTypeSingle, 7, 3)]
        public void NumericTypesTakePrecisionAndScaleFromTheIdentifier(string identifier, esriFieldType type, int precision, int scale)
        {
            var numeric = (VfkNumericType)VfkFieldType.CreateDocType(FormatReader(), identifier);
            Assert.Equal(type, numeric.esriType);
            Assert.Equal(precision, numeric.Precision);
            Assert.Equal(scale, numeric.Scale);
            Assert.Equal(0, numeric.Length);
        }

        [Fact]
        public void TextAndDateTypes()
        {
            VfkFieldType text = VfkFieldType.CreateDocType(FormatReader(), "T50");
            Assert.Equal(esriFieldType.esriFieldTypeString, text.esriType);
            Assert.Equal(50, text.Length);
            VfkFieldType date = VfkFieldType.CreateDocType(FormatReader(), "D");
            Assert.Equal(esriFieldType.esriFieldTypeDate, date.esriType);
            // Dates are quoted as day.month.year hour:minute:second, and an empty quoted date
            // gives null.
            Assert.Equal(new DateTime(2001, 3, 15, 8, 30, 0), date.FormatValue("\"15.03.2001 08:30:00\""));
            Assert.Null(date.FormatValue("\"\""));
        }

        [Theory]
        [InlineData("", "Chybí identifikátor typu sloupce.", "")]
        [InlineData("X5", "Neplatný typ sloupce.", "Nalezený výraz : 'X5'")]
        [InlineData("Nx", "Neplatný typ sloupce.", "")]
        [InlineData("T", "Neplatný typ sloupce.", "")]
        [InlineData("Tab", "Neplatný typ sloupce.", "")]
        public void InvalidTypeIdentifiersAreErrors(string identifier, string message, string more)
        {
            // Only the unknown letter X puts the found expression into MoreDescription; the other
            // cases leave it blank.
            var e = Assert.Throws<EISKNError>(() => VfkFieldType.CreateDocType(FormatReader(), identifier));
            Assert.Equal(message, e.Message);
            Assert.Equal(more, e.MoreDescription.Trim());
        }

        [Fact]
        public void NumbersFollowTheReadersNumberFormat()
        {
            Assert.Equal(12.5, VfkFieldType.CreateDocType(FormatReader(), "N10.2").FormatValue("12.5"));
            // The separator in both the identifier and the value follows the reader's decimal
            // separator.
            Assert.Equal(12.5, VfkFieldType.CreateDocType(FormatReader(","), "N10,2").FormatValue("12,5"));
            Assert.Null(VfkFieldType.CreateDocType(FormatReader(), "N5").FormatValue(""));
            // An empty value gives null, but a non-numeric one throws FormatException.
            Assert.Throws<FormatException>(() => VfkFieldType.CreateDocType(FormatReader(), "N5").FormatValue("12a"));
        }

        [Fact]
        public void SizeDifferencesAreWarningsAndOnlyWithoutOnlyErrors()
        {
            VfkReader r = FormatReader();
            // The bool decides whether warnings are thrown. With false, a precision of 5 against
            // the template's 6 throws; with true, the same check passes.
            var smaller = Assert.Throws<EISKNError>(() => VfkFieldType.CreateDocType(r, "N5").Check(VfkFieldType.CreateDocType(r, "N6"), false));
            Assert.True(smaller.Warning);
            Assert.Equal("Přesnost nebo měřítko sloupce je menší než v šabloně.", smaller.Message);
            VfkFieldType.CreateDocType(r, "N5").Check(VfkFieldType.CreateDocType(r, "N6"), true);

            var longer = Assert.Throws<EISKNError>(() => VfkFieldType.CreateDocType(r, "T30").Check(VfkFieldType.CreateDocType(r, "T20"), false));
            Assert.True(longer.Warning);
            Assert.Equal("Velikost sloupce je větší než v šabloně.", longer.Message);

            // A type change is an error and is thrown even when warnings are suppressed.
            var type = Assert.Throws<EISKNError>(() => VfkFieldType.CreateDocType(r, "T30").Check(VfkFieldType.CreateDocType(r, "D"), true));
            Assert.False(type.Warning);
        }

        [Fact]
        public void QuotedValuesKeepSeparatorsAndCollapseDoubledQuotes()
        {
            string sentence = "\"a;b\";\"c\"\"d\";;7";
            int index = 0;
            var words = new System.Collections.Generic.List<string>();
            string word;
            // ReadWord returns the text from index up to the separator, or null past the end. The
            // caller steps over the separator itself.
            while ((word = VfkReader.ReadWord(sentence, ref index, ';')) != null)
            {
                words.Add(word);
                index++;
            }
            // Raw words keep their outer quotes and inner semicolons, doubled quotes already
            // collapse to one, and ;; gives an empty word.
            Assert.Equal(new[] { "\"a;b\"", "\"c\"d\"", "", "7" }, words);

            VfkDataBlockElement block = ReadBlock(new[] { "&HCODEPAGE;\"EE8MSWIN1250\"", "&BX;A T10;B T10;C N5", "&DX;\"a;b\";\"c\"\"d\";7", "&K" }, "X");
            VfkElement row = block.Children[0];
            Assert.Equal("a;b", block.Fields[0].Type.FormatValue(row.Values[0]));
            Assert.Equal("c\"d", block.Fields[1].Type.FormatValue(row.Values[1]));
            // Export doubles the inner quote again and rebuilds the original sentence.
            Assert.Equal("&DX;\"a;b\";\"c\"\"d\";7", row.ExportToVfk());
        }

        [Fact]
        public void ContinuationMarkKeepsTheLineBreakInTheValue()
        {
            var doc = new VfkDocument(files.Write("data.vfk", VfkFiles.Data), null, null);
            var par = (VfkDataBlockElement)doc.Find("PAR", typeof(VfkDataBlockElement));
            VfkElement second = par.Children[1];
            Assert.Equal("\"první řádek\r\ndruhý řádek\"", second.Values[6]);
            Assert.Equal(7u, second.LineNumber);
            Assert.Equal(9u, doc.Find("OPSUB", typeof(VfkDataBlockElement)).LineNumber);
            // Export puts the mark back before the CRLF. Splitting into at most 8 parts keeps the
            // whole note, the seventh value after &DPAR, in part 7.
            Assert.Equal("\"první řádek¤\r\ndruhý řádek\"", second.ExportToVfk().Split(new[] { ';' }, 8)[7]);
        }

        [Theory]
        [InlineData("EE8MSWIN1250", 1250)]
        [InlineData("WE8ISO8859P2", 28592)]
        public void CodePageHeaderSwitchesTheEncoding(string codePage, int encoding)
        {
            string[] lines = { "&HVERZE;\"3.0\"", "&HCODEPAGE;\"" + codePage + "\"", "&BOPSUB;JMENO T30", "&DOPSUB;\"Šťastný Řehoř\"", "&K" };
            string file = files.Write("cp.vfk", lines, Encoding.GetEncoding(encoding));

            var doc = new VfkDocument(file, null, null);
            doc.DetectEncoding();
            Assert.Equal(encoding, VfkFiles.Header(file).DocumentEncoding.CodePage);
            // The Czech letters read back only if the reader switched to the header's code page.
            Assert.Equal("\"Šťastný Řehoř\"", doc.Elements[0] is VfkDataBlockElement b ? b.Children[0].Values[0] : null);
        }

        [Fact]
        public void DataStateAndChangesContextReadTheirOwnFields()
        {
            VfkDataBlockElement state = ReadBlock(new[] { "&HCODEPAGE;\"EE8MSWIN1250\"", "&BX;ID N5;STAV_DAT N2", "&DX;1;3", "&K" }, "X");
            var row = (VfkDataElement)state.Children[0];
            Assert.Equal(VfkDataState.DELETED, row.DataState);
            Assert.Equal(VfkChangesContext.VALIDATE, row.ChangesContext);

            VfkDataBlockElement context = ReadBlock(new[] { "&HCODEPAGE;\"EE8MSWIN1250\"", "&BX;ID N5;PRIZNAK_KONTEXTU N1", "&DX;1;2", "&K" }, "X");
            row = (VfkDataElement)context.Children[0];
            Assert.Equal(VfkDataState.PRESENT, row.DataState);
            // Without a STAV_DAT field the row is PRESENT, and PRIZNAK_KONTEXTU 2 gives PRESERVE.
            Assert.Equal(VfkChangesContext.PRESERVE, row.ChangesContext);
        }

        [Fact]
        public void ImportRejectsAValueItsColumnCannotHold()
        {
            IWorkspace gdb = files.CreateGdb("iskn.gdb");
            string bad = files.Write("bad.vfk", VfkFiles.Data.Select(l => l.Replace(";350;", ";tři sta;")).ToArray());

            // The import throws instead of recording the bad value in the error protocol.
            var e = Assert.Throws<EDataElement>(() => VfkFiles.Import(gdb, bad));
            Assert.Equal("Neplatná hodnota dat řádku.", e.Message);
            Assert.Contains("Hodnota dat : 'tři sta'", e.MoreDescription);
            Assert.Contains("Název pole : VYMERA_PARCELY", e.MoreDescription);
            var errors = new ErrorProtocol("Chyby");
            e.GenerateProtocol(errors.AddLine(""));
            Assert.Contains("Číslo řádku : 6", errors.ToString());
        }
    }
}
