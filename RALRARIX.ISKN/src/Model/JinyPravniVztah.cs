/*
 * Reads the TYPRAV NAZEV from a joined row, with the column named prefix + table + field.
 */
using ArcGIS.Core.Data;

namespace RALRARIX.ISKN.Model
{
    public class JinyPravniVztah
    {
        public string Nazev;

        public JinyPravniVztah() { }

        public void Load(Row row, string prefix)
        {
            Nazev = Nemovitost.GetFieldValue(row, $"{prefix}{Tables.Tables.TYPRAV}.{Tables.TYPRAV.NAZEV}");
        }
    }
}
