/*
 * A feature class that may carry one table relationship to its point data. The relationship stays
 * null unless it is passed to the constructor.
 */
namespace RALRARIX.ISKN.Geodatabase.Tables
{
    public class ISKNPointFeatureClass : ISKNFeatureClass
    {
        public readonly ISKNTableRelationship PointTableRelationship = null;
        
        public ISKNPointFeatureClass(string name, ISKNTable sourceTable, ISKNTableRelationship pointTableRelationship =null, string idFieldName = "ID") : base(name, sourceTable, idFieldName)
        {
            PointTableRelationship = pointTableRelationship;
        }
    }
}
