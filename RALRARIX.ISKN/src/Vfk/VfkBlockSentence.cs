/*
 * Parses a block definition line into field definitions. The base class reads the name and block
 * type, then every segment after the first semicolon becomes a VfkField. Relationship blocks skip
 * this and keep an empty list.
 */
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Properties;
using System.Collections.Generic;

namespace RALRARIX.ISKN.Vfk
{
    public class VfkBlockSentence : VfkSentence
    {
        public readonly List<VfkField> Fields = new List<VfkField>();

        public VfkBlockSentence(string content, int lineNumber)
            : base(content, lineNumber)
        {
            if (this.VfkBlockType != VfkDocumentConstants.MARK_RELATIONSHIP) this.Fields = this.LoadVfkFields();
        }

        public List<VfkField> LoadVfkFields()
        {
            List<VfkField> result = new List<VfkField>();
            string[] fieldRows = this.Content.Split(VfkDocumentConstants.SEPARATOR_ATTRIBUTE);
            // Index 0 is the block header such as &BPAR, so fields start at index 1.
            for (int fI = 1; fI < fieldRows.Length; fI++)
            {
                result.Add(new VfkField(fieldRows[fI], lineNumber: this.LineNumber));
            }

            return result;
        }

    }
}
