/*
 * A point table that also names the column ordering the points within a line and the column
 * holding connection parameters, plus an optional relationship to a point table. Every column name
 * has a default, so only the table name is required.
 */
namespace RALRARIX.ISKN.Geodatabase.Tables
{
    public class ISKNLineTable : ISKNPointTable
    {   
        public readonly string OrderFieldName;
        public readonly string ConnectionTypeFieldName;
        public readonly ISKNTableRelationship PointTableRelationship = null;

        public ISKNLineTable(string name,  string id = "ID", string xFieldName = "SOURADNICE_Y", string yFieldName = "SOURADNICE_X", string orderFieldName= "PORADOVE_CISLO_BODU",string connectionTypeFieldName= "PARAMETRY_SPOJENI", ISKNTableRelationship pointTableRelationship =null) : base(name, id,xFieldName,yFieldName)
        {   
            OrderFieldName = orderFieldName;
            ConnectionTypeFieldName = connectionTypeFieldName;
            PointTableRelationship = pointTableRelationship;
        }
    }
}
