using ArcGIS.Core.Data;
using RALRARIX.Pro.Components.MVVM;
using RALRARIX.Pro.Components.Geodatabase;
using RALRARIX.ISKN.Model.Tables;
using System.Collections.Generic;
using System.Linq;

namespace RALRARIX.ISKN.Model
{
    /// <summary>
    /// Abstraktní třída nemovitosti
    /// </summary>
    public abstract class Nemovitost : ObservableObject
    {
        /// <summary>
        /// Název krajů
        /// </summary>
        public string Kraj = string.Empty;
        public string KrajKod = string.Empty;
        /// <summary>
        /// Název okresu
        /// </summary>
        public string Okres = string.Empty;
        public string OkresKod = string.Empty;
        /// <summary>
        /// Název obce
        /// </summary>
        public string Obec = string.Empty;
        public string ObecKod = string.Empty;

        /// <summary>
        /// Název katastrálního území
        /// </summary>
        private string _katuze = string.Empty;
        public string Katuze
        {
            get
            {
                return _katuze;
            }
            set
            {
                _katuze = value;
                OnPropertyChanged(nameof(Katuze));
            }
        }

        public string KatuzeKod = string.Empty;

        /// <summary>
        /// Číslo parcely
        /// </summary>
        public string CisloParcely = string.Empty;
        /// <summary>
        /// Číslo poddělení parcely
        /// </summary>
        public string CisloParcelyPoddeleni = string.Empty;
        /// <summary>
        /// Célé číslo parcely ({CisloParcely}/{CisloParcelyPoddeleni})
        /// </summary>
        public string CisloParcelyCele
        {
            get
            {
                // pokud je zadáno i poddělení parcely
                if (!string.IsNullOrEmpty(CisloParcelyPoddeleni))
                    return $"{CisloParcely}/{CisloParcelyPoddeleni}";
                else return CisloParcely;
            }
        }

        /// <summary>
        /// ID tělesa (listu vlastnictví) v databázi
        /// </summary>
        public string TelID = string.Empty;

        /// <summary>
        /// ID nemovitosti v CKN
        /// </summary>
        public string Id = string.Empty;

        /// <summary>
        /// OID záznamu
        /// </summary>
        public long Oid = -1;

        /// <summary>
        /// Identifikace na server proběhla
        /// </summary>
        public bool IsIdentified = false;
        /// <summary>
        /// Identifikován záznam ze SPI
        /// </summary>
        public bool HasSPIRecord = true;

        /// <summary>
        /// List vlastnictví
        /// </summary>
        private ListVlastnictvi _listVlastnictvi;
        public ListVlastnictvi ListVlastnictvi
        {
            get
            {
                return _listVlastnictvi;
            }
            set
            {
                _listVlastnictvi = value;
                OnPropertyChanged(nameof(ListVlastnictvi));
            }
        }

        public List<JinyPravniVztah> JinePravniVztahy { get; set; }


        public Nemovitost()
        {
            ListVlastnictvi = null;
            JinePravniVztahy = new List<JinyPravniVztah>();
        }

        /// <summary>
        /// Načte informace o nemovitosti z databáze
        /// </summary>
        /// <param name="row">Row z tabulky</param>
        /// <param name="table">Název tabulky</param>
        public virtual void Load(Workspace workspace, Row row, string table)
        {
            // Field names are qualified by table, so the template yields "PAR.ID" or, with a
            // workspace prefix such as "X.", "X.PAR.ID"; the prefix is prepended to the whole
            // template, not inserted per part.
            string fieldTemplate = "{0}.{1}";
            if (!string.IsNullOrEmpty(workspace.TableNamePrefix))
                fieldTemplate = string.Concat(workspace.TableNamePrefix, fieldTemplate);
            // Load is called once per related row, with table naming the source; an unknown table
            // name is ignored, so rows from tables not listed here simply leave the object
            // unchanged.
            switch (table)
            {
                case "PAR":
                    // Passing the current value makes GetFieldValue keep the first non-empty
                    // value, so a later row of the same table never overwrites what an earlier row
                    // set.
                    CisloParcely = GetFieldValue(row, string.Format(fieldTemplate, table, "KMENOVE_CISLO_PAR"), CisloParcely);
                    CisloParcelyPoddeleni = GetFieldValue(row, string.Format(fieldTemplate, table, "PODDELENI_CISLA_PAR"), CisloParcelyPoddeleni);
                    break;
                case "KATUZE":
                    Katuze = GetFieldValue(row, string.Format(fieldTemplate, table, "NAZEV"), Katuze);
                    KatuzeKod = GetFieldValue(row, string.Format(fieldTemplate, table, "KOD"), KatuzeKod);
                    break;
                case "OBCE":
                    Obec = GetFieldValue(row, string.Format(fieldTemplate, table, "NAZEV"), Obec);
                    ObecKod = GetFieldValue(row, string.Format(fieldTemplate, table, "KOD"), ObecKod);
                    break;
                case "OKRESY":
                    Okres = GetFieldValue(row, string.Format(fieldTemplate, table, "NAZEV"), Okres);
                    OkresKod = GetFieldValue(row, string.Format(fieldTemplate, table, "KOD"), OkresKod);
                    break;
                case "NKRAJE":
                    Kraj = GetFieldValue(row, string.Format(fieldTemplate, table, "NAZEV"), Kraj);
                    KrajKod = GetFieldValue(row, string.Format(fieldTemplate, table, "KOD"), KrajKod);
                    break;
                case "TYPRAV":
                    // Each TYPRAV row adds one relation; rows without a name are dropped, and
                    // duplicate rows are not filtered.
                    JinyPravniVztah jpv = new JinyPravniVztah();
                    jpv.Load(row, workspace.TableNamePrefix);
                    if (!string.IsNullOrEmpty(jpv.Nazev))
                        JinePravniVztahy.Add(jpv);
                    break;
                case "TEL":
                    // Only the first TEL row creates the ownership sheet, so the sheet number
                    // comes from that row.
                    if (ListVlastnictvi == null) ListVlastnictvi = new ListVlastnictvi(GetFieldValue(row, string.Format(fieldTemplate, table, "CISLO_TEL")));
                    break;
                // VLA rows must arrive after a TEL row, because AddVlastnika is called on
                // ListVlastnictvi without a null check.
                case "VLA":
                    // nacteme vlastníka, přidáme jej do listu vlastníků
                    string opsubID = GetFieldValue(row, string.Format(fieldTemplate, table, VLA.OPSUB_ID));
                    if (!string.IsNullOrEmpty(opsubID))
                    {
                        Vlastnik vla = new Vlastnik(opsubID);
                        vla.PodilJmenovatel = GetFieldValue(row, string.Format(fieldTemplate, table, "PODIL_JMENOVATEL"));
                        vla.PodilCitatel = GetFieldValue(row, string.Format(fieldTemplate, table, "PODIL_CITATEL"));
                        ListVlastnictvi.AddVlastnika(vla);
                    }
                    break;
                case "OPSUB":
                    // pokud je list vlastníků zadán
                    if (ListVlastnictvi != null)
                    {
                        // OPSUB rows only fill in owners already added from VLA rows; a subject
                        // with no matching owner is skipped.
                        string id = GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.ID));
                        if (!string.IsNullOrEmpty(id))
                        {
                            // When several owners share one subject id, only the first one is
                            // loaded from this row.
                            List<Vlastnik> vlastici = ListVlastnictvi.Vlastnici.Where(x => x.Id == id).ToList();
                            if (vlastici.Count > 0) // existuje vlastník s daným opsub id
                            {
                                // nechame vlastníka jeho vlastní vůlí, ať se načte
                                vlastici.ElementAt(0).Load(workspace, row, fieldTemplate);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Získá hodnotu daného pole. Pokud pole nemá zadefinovanou hodnotu, vrátí prázdný textový řetězec
        /// </summary>
        /// <param name="row">Row z tabulky</param>
        /// <param name="field">Název sloupce v tabulce</param>
        /// <param name="property">Proměnná</param>
        /// <returns>Textový řeřezec s definovanou hodnotou z daného pole</returns>
        public static string GetFieldValue(Row row, string field, string property = null)
        {
            // A non-empty property is returned untouched and the row is not read, which makes each
            // assignment first-wins; a null field value becomes an empty string.
            if (string.IsNullOrEmpty(property))
            {
                // row[field] is indexed twice; the column must exist in the row.
                if (row[field] != null) return row[field].ToString();
                else return string.Empty;
            }
            else return property;
        }
    }
}
