/*
 * Checks how VfkDocument reads a file. The first test writes a file in code page 1250 with doubled
 * quotes, empty values and a value continued across a line break, then reads back its header and
 * sentences. The second test checks what the constructor and LoadHeader refuse.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Vfk;
using Xunit;

namespace RALRARIX.Tests.Iskn
{
    public class VfkDocumentTests
    {
        [Fact]
        public void Load_ReadsHeaderInItsCodePageAndJoinsContinuedLines()
        {
            using (var files = new IsknFiles())
            {
                string path = files.PathOf("KN_600001_5.0.vfk");
                // The file is written in code page 1250 to match its EE8MSWIN1250 header, so the
                // Czech letters read back only if that header chooses the decoding.
                File.WriteAllText(path, string.Join("\r\n",
                    "&HVERZE;\"5.0\"",
                    "&HVYTVORENO;\"14.12.2024 10:30:00\"",
                    "&HCODEPAGE;\"EE8MSWIN1250\"",
                    "&HSKUPINA;\"NEMO\";\"VLST\"",
                    "&HPLATNOST;\"01.12.2024 00:00:00\";\"14.12.2024 00:00:00\"",
                    "&HZMENY;0",
                    "&HOSOBDATA;1",
                    "&BKATUZE;KOD N6 I;OBCE_KOD N6;NAZEV T48",
                    "&DKATUZE;600001;500001;\"Žďár \"\"Horní\"\"\"",
                    "&DKATUZE;600002;;\"Dlouhá ¤",
                    "Lhota\"",
                    "&DKATUZE;600003;500003;\"\"",
                    "&K", ""), Encoding.GetEncoding(1250));

                var document = new VfkDocument(path);
                document.Load();

                // The encoding follows from the HCODEPAGE line, and the other header values come
                // from their own H lines.
                Assert.Equal(1250, document.Header.Encoding.CodePage);
                Assert.Equal("5.0", document.Header.Version);
                Assert.Equal(new DateTime(2024, 12, 14, 10, 30, 0), document.Header.Created);
                Assert.Equal(new[] { "NEMO", "VLST" }, document.Header.Groups);
                Assert.Equal(new DateTime(2024, 12, 1), document.Header.ValidFrom);
                Assert.False(document.Header.HasChanges);
                Assert.True(document.Header.HasPersonalData);

                var sentences = document.ToList();
                var block = Assert.IsType<VfkBlockSentence>(sentences[0]);
                Assert.Equal(new[] { "KOD", "OBCE_KOD", "NAZEV" }, block.Fields.Select(f => f.Name));
                // KOD, the only field declared with a trailing I, is expected to be the primary
                // key.
                Assert.True(block.Fields[0].IsPrimaryKey);
                var rows = sentences.OfType<VfkDataSentence>().ToList();
                Assert.Equal(3, rows.Count);
                // Doubled quotes inside a quoted value come back as one quote.
                Assert.Equal(new[] { "600001", "500001", "Žďár \"Horní\"" }, rows[0].Values);
                // An empty value becomes null. The line ending in ¤ is joined to the next, with
                // the ¤ dropped and the space before it kept.
                Assert.Equal(new[] { "600002", null, "Dlouhá Lhota" }, rows[1].Values);
                // The count of 12 covers physical lines in the file, the continuation line
                // included.
                Assert.Equal(12, rows[2].LineNumber);
                // A quoted empty string also reads as null.
                Assert.Null(rows[2].Values[2]);
                // The metadata table of the workspace is added after the file's own blocks.
                Assert.Equal(ISKNWorkspaceMetadata.Name, sentences.Last().Name);
            }
        }

        [Fact]
        public void Header_RefusesUnknownCodePageAndFileWithoutVfkExtension()
        {
            using (var files = new IsknFiles())
            {
                string path = files.PathOf("bad.vfk");
                File.WriteAllText(path, "&HCODEPAGE;\"EBCDIC\"\r\n&K\r\n");
                // An unknown code page is refused with ISKNException when the header is read.
                Assert.Throws<ISKNException>(() => new VfkDocument(path).LoadHeader());

                string txt = files.PathOf("data.txt");
                File.WriteAllText(txt, "&K");
                // A file without the .vfk extension is refused in the constructor itself, before
                // any loading.
                Assert.ThrowsAny<Exception>(() => new VfkDocument(txt));
                // A missing .vfk file also fails in the constructor, with ISKNException.
                Assert.Throws<ISKNException>(() => new VfkDocument(files.PathOf("missing.vfk")));
            }
        }
    }
}
