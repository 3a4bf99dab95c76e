/*
 * Reads a VFK file line by line and yields one typed sentence per logical line. The first MoveNext
 * skips the header up to the first &B line. Later calls join lines ending in ¤ with the next line
 * and build each result as a block, feature, relationship, domain or data sentence according to
 * its &-prefix. Enumeration ends at a &K line or at the end of the file, and the reader is then
 * disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace RALRARIX.ISKN.Vfk
{
    public class VfkSentenceEnumerator : IEnumerator<VfkSentence>
    {
        private VfkSentence _current;
        private StreamReader _reader;
        private int _lineNumber = 0;
        private bool _wasHeaderRead = false;
        private readonly string _filePath;
        private readonly Encoding _encoding;


        public VfkSentenceEnumerator(string filePath, Encoding encoding)
        {
            this._filePath = filePath;
            this._encoding = encoding;
            // The reader opens here, so the file stays open until the enumeration finishes or
            // Dispose is called.
            this._reader = new StreamReader(filePath, encoding);
        }

        public VfkSentence Current => this._current;
        object IEnumerator.Current => this._current;

        public bool MoveNext()
        {
            this._current = this.Read();
            if (this._current == null)
            {
                // Closes the file as soon as no sentence remains.
                this._reader.Dispose();
                return false;
            }
            else return true;
        }

        public void Dispose()
        {
            this._reader.Dispose();
        }

        public void Reset()
        {
            this._reader.Dispose();
            this._reader = new StreamReader(this._filePath, this._encoding);
            // Clearing the flag makes the next Read skip the header again from the top of the
            // reopened file.
            this._wasHeaderRead = false;
        }


        private VfkSentence Read()
        {
            string line = this._reader.ReadLine();
            this._lineNumber++;
            if (line == null) return null;
            if (!this._wasHeaderRead)
            {
                // Header lines are skipped here because VfkDocument.LoadHeader parses them; the
                // line that ends the loop is the first &B line and is processed below.
                while (!(line = this._reader.ReadLine()).StartsWith(VfkDocumentConstants.CHAR_LEADING_ELEMENT.ToString() + VfkDocumentConstants.MARK_BLOCK.ToString()))
                {
                    this._lineNumber++;
                }
                this._lineNumber++;
                this._wasHeaderRead = true;
            }

            //end file
            if (line.StartsWith(VfkDocumentConstants.CHAR_LEADING_ELEMENT.ToString() + VfkDocumentConstants.MARK_END.ToString())) return null;

            //new line
            while (line.Last() == VfkDocumentConstants.CHAR_NEW_LINE)
            {
                // Drops the trailing ¤ and appends the next physical line, so the sentence carries
                // the number of its last physical line.
                line = line.Remove(line.Length - 1, 1);
                line += this._reader.ReadLine();
                this._lineNumber++;
            }

            //block
            if (line.StartsWith(VfkDocumentConstants.CHAR_LEADING_ELEMENT.ToString() + VfkDocumentConstants.MARK_BLOCK.ToString())) this._current = new VfkBlockSentence(line, this._lineNumber);

            //feature
            else if (line.StartsWith(VfkDocumentConstants.CHAR_LEADING_ELEMENT.ToString() + VfkDocumentConstants.MARK_FEATURE.ToString())) this._current = new VfkFeatureBlockSentence(line, this._lineNumber);

            //relationship
            else if (line.StartsWith(VfkDocumentConstants.CHAR_LEADING_ELEMENT.ToString() + VfkDocumentConstants.MARK_RELATIONSHIP.ToString())) this._current = new VfkRelationshipBlockSentence(line, this._lineNumber);

            //domain
            else if (line.StartsWith(VfkDocumentConstants.CHAR_LEADING_ELEMENT.ToString() + VfkDocumentConstants.MARK_DOMAIN.ToString())) this._current = new VfkDomainBlockSentence(line, this._lineNumber);

            //data
            else if (line.StartsWith(VfkDocumentConstants.CHAR_LEADING_ELEMENT.ToString() + VfkDocumentConstants.MARK_DATA.ToString())) this._current = new VfkDataSentence(line, this._lineNumber);

            return this._current;
        }
    }
}
