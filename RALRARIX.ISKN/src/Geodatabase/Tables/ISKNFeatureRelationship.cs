/*
 * Extends a two-table join with an optional second key column on Table2, which stays null when it
 * is not given.
 */
namespace RALRARIX.ISKN.Geodatabase.Tables
{
    public class ISKNFeatureRelationship : ISKNTableRelationship
    {
        public readonly string Table2Key2;

        public ISKNFeatureRelationship(string table1, string table1Key1, string table2, string table2Key1,string table2Key2=null) : base(table1, table1Key1, table2, table2Key1)
        {
            Table2Key2 = table2Key2;
        }
    }
}
