/*
 * A feature class linked to a line feature class through a relationship that can also use a second
 * key column. The constructor must be given the relationship, though it accepts null.
 */
namespace RALRARIX.ISKN.Geodatabase.Tables
{
    public class ISKNPolygonFeatureClass : ISKNFeatureClass
    {
        public readonly ISKNFeatureRelationship LineFeatureClassRelationship = null;

        public ISKNPolygonFeatureClass(string name, ISKNTable sourceTable, ISKNFeatureRelationship lineFeatureClassRelationship,string idFieldName = "ID") : base(name, sourceTable, idFieldName)
        {
            LineFeatureClassRelationship = lineFeatureClassRelationship;
        }
    }
}
