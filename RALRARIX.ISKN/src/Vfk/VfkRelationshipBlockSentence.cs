/*
 * Reads a relationship line as source table, destination table, source id field and destination id
 * field from segments 1 to 4, as in &RREL;A;B;ID_A;ID_B. Its base class skips field loading for R
 * blocks.
 */
using ArcGIS.Core.Geometry;

namespace RALRARIX.ISKN.Vfk
{
    public class VfkRelationshipBlockSentence : VfkBlockSentence
    {
        public readonly string SourceTableName;
        public readonly string DestTableName;
        public readonly string SourceIdField;
        public readonly string DestIdField;
        public VfkRelationshipBlockSentence(string content, int lineNumber) : base(content, lineNumber)
        {
            string[] parts = content.Split(VfkDocumentConstants.SEPARATOR_ATTRIBUTE);
            this.SourceTableName = parts[1];
            this.DestTableName = parts[2];
            this.SourceIdField = parts[3];
            this.DestIdField = parts[4];
        }
    }
}
