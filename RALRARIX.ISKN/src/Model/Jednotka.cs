/*
 * Holds one unit's share and usage codes, read from a joined row whose columns are named prefix +
 * JED table + field.
 */
using ArcGIS.Core.Data;
using System;


namespace RALRARIX.ISKN.Model
{
    public class Jednotka
    {
        public string CisloJednotky;
        public string ZpusobVyuziti;
        public string PodilCitatel;
        public string PodilJmenovatel;
        public string ZpyvjeKod;

        /// <summary>
        /// Both parts are strings joined with a slash, e.g. 1 and 4 give "1/4"; empty parts give
        /// "/".
        /// </summary>
        public string Podil
        {
            get
            {
                return String.Format("{0}/{1}", PodilCitatel, PodilJmenovatel);
            }
        }

        public Jednotka() { }

        public void Load(Row row, string prefix)
        {
            PodilCitatel = Nemovitost.GetFieldValue(row, $"{prefix}{Tables.Tables.JED}.{Tables.JED.PODIL_CITATEL}");
            PodilJmenovatel = Nemovitost.GetFieldValue(row, $"{prefix}{Tables.Tables.JED}.{Tables.JED.PODIL_JMENOVATEL}");
            CisloJednotky = Nemovitost.GetFieldValue(row, $"{prefix}{Tables.Tables.JED}.{Tables.JED.CISLO_JEDNOTKY}");
            ZpyvjeKod = Nemovitost.GetFieldValue(row, $"{prefix}{Tables.Tables.JED}.{Tables.JED.ZPVYJE_KOD}");
        }
    }
}
