/*
 * Fills a building from several joined tables, one Load call per row and table name, and raises
 * change notifications for the type and usage names. Load first lets the base class read its part,
 * then reads the columns for that table: ids and house number, type, usage, units, or unit usage
 * names. Units collected from JED rows are matched by code against later ZPVYJE rows. JED rows
 * must be loaded before ZPVYJE rows for the unit usage names to be filled.
 */
using RALRARIX.Pro.Components.Geodatabase;
using ArcGIS.Core.Data;
using System.Collections.Generic;
using System.Linq;

namespace RALRARIX.ISKN.Model {
    public class Budova : Nemovitost {
        public string ZpusobVyuziti {
            get { return this._zpusobVyuziti; }
            set {
                this._zpusobVyuziti = value;
                base.OnPropertyChanged("ZpusobVyuziti");
            }
        }

        public string TypBudovy {
            get { return this._typBudovy; }
            set {
                this._typBudovy = value;
                base.OnPropertyChanged("TypBudovy");
            }
        }
        public string CisloDomovni = string.Empty;
        public string TypBudovyZkratka = string.Empty;
        public string ZpusobVyuzitiZkratka = string.Empty;
        public string _zpusobVyuziti = string.Empty;
        private string _typBudovy = string.Empty;
        public List<Jednotka> Jednotky = new List<Jednotka>();

        public Budova() {
        }

        public override void Load(Workspace workspace, Row row, string table) {
            base.Load(workspace, row, table);
            // The prefix goes in front of "TABLE.COLUMN", so prefix "P_" and table BUD give
            // "P_BUD.ID".
            var tableColPrefix = "{0}.{1}";
            if (!string.IsNullOrEmpty(workspace.TableNamePrefix))
                tableColPrefix = workspace.TableNamePrefix + tableColPrefix;
            
            switch (table) {
                case "BUD":
                    Id = GetFieldValue(row, string.Format(tableColPrefix, table, "ID"), Id);
                    TelID = GetFieldValue(row, string.Format(tableColPrefix, table, "TEL_ID"), TelID);
                    CisloDomovni = GetFieldValue(row, string.Format(tableColPrefix, table, "CISLO_DOMOVNI"), CisloDomovni);
                    break;
                case "TYPBUD":
                    TypBudovy = GetFieldValue(row, string.Format(tableColPrefix, table, "NAZEV"), TypBudovy);
                    TypBudovyZkratka = GetFieldValue(row, string.Format(tableColPrefix, table, "ZKRATKA"), TypBudovyZkratka);
                    break;
                case "ZPVYBU":
                    ZpusobVyuziti = GetFieldValue(row, string.Format(tableColPrefix, table, "NAZEV"), ZpusobVyuziti);
                    ZpusobVyuzitiZkratka = GetFieldValue(row, string.Format(tableColPrefix, table, "ZKRATKA"), ZpusobVyuzitiZkratka);
                    break;
                case "JED":
                    // A unit that has no number after loading is dropped, so Jednotky holds only
                    // numbered units.
                    var b = new Jednotka();
                    // The unit gets the raw workspace prefix and builds its own column names from
                    // it.
                    b.Load(row, workspace.TableNamePrefix);
                    if (!string.IsNullOrEmpty(b.CisloJednotky))
                        Jednotky.Add(b);
                    break;
                case "ZPVYJE":
                    var code = GetFieldValue(row, string.Format(tableColPrefix, table, "KOD"), null);
                    // Every unit loaded so far whose code equals this row's KOD gets the row's
                    // NAZEV. Units added by JED rows after this call are not updated. ToList takes
                    // the matches before the loop assigns to them.
                    foreach (var item in Jednotky.Where(x => x.ZpyvjeKod == code).ToList())
                        item.ZpusobVyuziti = GetFieldValue(row, string.Format(tableColPrefix, table, "NAZEV"), null);
                    break;
            }
        }

        /// <summary>
        /// With house number "12" this gives the building label, the house-number label in lower
        /// case, then "12". Without a number it gives only the building label.
        /// </summary>
        public override string ToString() {
            if (!string.IsNullOrEmpty(CisloDomovni))
                return string.Format("{0} {1} {2}", Properties.Resources.LBL_BUILDING, Properties.Resources.LBL_BUILDING_NUMBER.ToLower(), CisloDomovni);
            
            return Properties.Resources.LBL_BUILDING;
        }
    }
}
