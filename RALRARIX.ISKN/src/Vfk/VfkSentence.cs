/*
 * Base for every parsed line. It keeps the raw text and line number and splits the block type
 * letter and the sentence name off the first segment.
 */
using System.Linq;

namespace RALRARIX.ISKN.Vfk
{
    public class VfkSentence
    {
        public readonly string Name;
        public readonly char VfkBlockType;
        public readonly string Content;
        public readonly int LineNumber;

        public VfkSentence(string content, int lineNumber)
        {
            this.Content = content;
            this.LineNumber = lineNumber;
            this.Name = this.GetSentenceName(out VfkBlockType);
        }

        private string GetSentenceName(out char VfkBlockType)
        {
            string name = this.Content.Split(VfkDocumentConstants.SEPARATOR_ATTRIBUTE).ElementAt(0);
            // Strips ¤ and & from both ends, so &BPAR gives type B and name PAR. For &FOXY both F
            // and the geometry letter are removed, leaving XY.
            name = name.Trim(VfkDocumentConstants.CHAR_NEW_LINE).Trim(VfkDocumentConstants.CHAR_LEADING_ELEMENT);
            VfkBlockType = name.ElementAt(0);
            if (VfkBlockType == VfkDocumentConstants.MARK_FEATURE) return name.Remove(0, 2);

            else return name.Remove(0, 1);
        }
    }
}
