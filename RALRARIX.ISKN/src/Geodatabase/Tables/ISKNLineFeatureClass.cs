/*
 * A feature class that adds a list of table relationships and an optional list of attribute names.
 * Both are stored by reference as passed, and Attributes stays null when omitted.
 */
using System.Collections.Generic;
namespace RALRARIX.ISKN.Geodatabase.Tables
{
    public class ISKNLineFeatureClass : ISKNFeatureClass
    {
        public readonly List<ISKNTableRelationship> LineTableRelationships = null;
        public readonly List<string> Attributes = null;
        public ISKNLineFeatureClass(string name, ISKNTable sourceTable,List<ISKNTableRelationship> lineTableRelationships,List<string> attributes=null, string idFieldName = "ID") : base(name,sourceTable, idFieldName) {
            LineTableRelationships = lineTableRelationships;
            Attributes = attributes;
        }
    }
}
