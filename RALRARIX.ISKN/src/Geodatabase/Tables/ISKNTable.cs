/*
 * The base description of a table: its name and its ID column name, which defaults to "ID".
 */
namespace RALRARIX.ISKN.Geodatabase.Tables
{
    public class ISKNTable
    {
        public readonly string Name;
        public readonly string IdFieldName;

        public ISKNTable(string name, string id = "ID")
        {
            Name = name;
            IdFieldName = id;
        }
    }
}
