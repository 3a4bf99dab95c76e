/*
 * A table whose rows hold coordinates, naming the X and Y columns alongside the inherited ID
 * column. Each of these names has a default.
 */
namespace RALRARIX.ISKN.Geodatabase.Tables
{
    public class ISKNPointTable : ISKNTable
    {
        public readonly string XFieldName;
        public readonly string YFieldName;

        public ISKNPointTable(string name, string id = "ID", string xFieldName = "SOURADNICE_Y", string yFieldName = "SOURADNICE_X") : base(name, id)
        {
            XFieldName = xFieldName;
            YFieldName = yFieldName;
        }
    }
}
