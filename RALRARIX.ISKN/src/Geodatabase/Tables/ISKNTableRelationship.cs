/*
 * An immutable record of a join between two tables, where Table1's column Table1Key1 matches
 * Table2's column Table2Key1. It holds names only and checks none of them.
 */
namespace RALRARIX.ISKN.Geodatabase.Tables
{
    public class ISKNTableRelationship 
    {
        public readonly string Table1;
        public readonly string Table1Key1;
        public readonly string Table2;
        public readonly string Table2Key1;

        public ISKNTableRelationship(string table1,string table1Key1,string table2,string table2Key1)
        {
            Table1 = table1;
            Table1Key1 = table1Key1;
            Table2 = table2;
            Table2Key1 = table2Key1;
        }
    }
}
