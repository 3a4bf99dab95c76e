/*
 * Holds one land-quality record; Load reads area and code from columns named prefix + "BDP." +
 * column, so prefix "P_" reads "P_BDP.VYMERA", with null as fallback.
 */
using ArcGIS.Core.Data;

namespace RALRARIX.ISKN.Model {
    public class BonitniDil {
        public string Vymera = null;
        public string BpejKod = null;

        public BonitniDil() {

        }

        public void Load(Row row, string prefix) {
            Vymera = Nemovitost.GetFieldValue(row, string.Format("{0}.{1}", prefix + "BDP", "VYMERA"), null);
            BpejKod = Nemovitost.GetFieldValue(row, string.Format("{0}.{1}", prefix + "BDP", "BPEJ_KOD"), null);
            
        }
    }
}
