/*
 * Represents one VFK file on disk and its parsed sentences. The constructor checks that the file
 * exists and has a .vfk extension, then derives the display name. LoadHeader reads the leading &H
 * lines into Header, and Load streams the rest of the file through VfkSentenceEnumerator into an
 * in-memory list. Once that list holds sentences, enumerating the document walks the list instead
 * of rereading the file. The header must be read before streaming so that its Encoding is set.
 */
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Properties;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace RALRARIX.ISKN.Vfk
{
    [JsonObject]
    public class VfkDocument : IEnumerable<VfkSentence>
    {
        [JsonProperty]
        private IList<VfkSentence> _sentences = null;
        public bool IsLoaded => this._sentences != null;
        /// <summary>
        /// Returns -1 before Load; both -1 and 0 make GetEnumerator stream from the file.
        /// </summary>
        public int SentenceCount => this._sentences != null ? this._sentences.Count : -1;

        [JsonIgnore]
        public string FilePath { get; set; }
        [JsonIgnore]
        public string Name { get; }
        [JsonIgnore]
        public string DisplayName { get; }

        public readonly VfkHeader Header = new VfkHeader();

        public VfkDocument(string file)
        {
            this.FilePath = file;
            if (File.Exists(file))
            {

                FileInfo info = new FileInfo(file);
                if (!string.Equals(info.Extension, ".vfk", StringComparison.OrdinalIgnoreCase)) throw new Exception(string.Format(Resources.CONSOLE_VFK_FILE_WRONG_EXTENSION, file));

                this.Name = info.Name.Replace(info.Extension, "");
                // Keeps only the digits and dots of the name, so a name 600016_GP gives 600016,
                // which then gets _GP appended below.
                this.DisplayName = new string(this.Name.Where(c => Char.IsDigit(c) || c == '.').ToArray());

               // generalizace vfk
                if(this.Name.Contains("_GP")) DisplayName = DisplayName + "_GP";

            }
            else throw new ISKNException(string.Format(Resources.CONSOLE_VFK_FILE_NOT_EXISTS, file), null, null, -1);
            
             
        }

        public void LoadHeader()
        {
            using (StreamReader reader = new StreamReader(this.FilePath))
            {
                string line = null;
                int lineNumber = 0;
                while ((line = reader.ReadLine()) != null)
                {
                    lineNumber++;
                    // This reader uses no explicit encoding, since the code page is known only
                    // after the CODEPAGE line is parsed. Reading stops at the first line without
                    // &H, so only the leading run of header lines is parsed.
                    if (line.Contains($"{VfkDocumentConstants.CHAR_LEADING_ELEMENT}{VfkDocumentConstants.MARK_HEADER}")) this.Header.LoadProperty(line, lineNumber);
                    else break;
                }
            }
        }

        public void Load()
        {
            this.LoadHeader();
            // The list is created empty before the loop, so SentenceCount is 0 and enumerating
            // this document reads from the file rather than from the list.
            this._sentences = new List<VfkSentence>();

            foreach (VfkSentence item in this)
            {
                // Each item is added under its marker. The enumerator stops at &K, so the K case
                // never adds anything, and unmatched markers are dropped.
                switch (item.VfkBlockType)
                {
                    case VfkDocumentConstants.MARK_BLOCK:
                        this._sentences.Add(item as VfkBlockSentence);
                        break;
                    case VfkDocumentConstants.MARK_FEATURE:   // kod musi byt vzdy v poradi F,R,C,D
                        this._sentences.Add(item as VfkFeatureBlockSentence);
                        break;
                    case VfkDocumentConstants.MARK_RELATIONSHIP:
                        this._sentences.Add(item as VfkRelationshipBlockSentence);
                        break;
                    case VfkDocumentConstants.MARK_DOMAIN:
                        this._sentences.Add(item as VfkDomainBlockSentence);
                        break;
                    case VfkDocumentConstants.MARK_DATA:
                        this._sentences.Add(item as VfkDataSentence);
                        break;
                    case VfkDocumentConstants.MARK_END:

                        break;
                    default:
                        break;
                }
            }
            // Appends one extra block built from ISKNWorkspaceMetadata.VfkSentence after all file
            // sentences; its line number is -1 because it is not read from the file.
            this._sentences.Add(new VfkBlockSentence(ISKNWorkspaceMetadata.VfkSentence, -1));

            // Overwrites the header version with the first number.number found in the file name,
            // so data_5.4.vfk gives 5.4, replacing any value read from the VERZE line.
            string version = Regex.Match(Path.GetFileName(this.FilePath), @"\d+[.]\d+").Value;   // otevírat více souborů různých verzí
            this.Header.Version = version;
        }


        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        public IEnumerator<VfkSentence> GetEnumerator()
        {
            if (this.SentenceCount > 0) return this._sentences.GetEnumerator();

            else return new VfkSentenceEnumerator(this.FilePath, this.Header.Encoding);
        }
    }
}
