/*
 * A table description, named and keyed by an ID column, that also holds a reference to the table
 * it is built from.
 */
namespace RALRARIX.ISKN.Geodatabase.Tables
{
    public class ISKNFeatureClass : ISKNTable
    {
        public readonly ISKNTable SourceTable = null;
        
        public ISKNFeatureClass(string name,ISKNTable sourceTable, string idFieldName = "ID") : base(name, idFieldName)
        {
            SourceTable = sourceTable;
        }
    }
}
