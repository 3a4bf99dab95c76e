/*
 * A parcel record filled one joined row at a time: the caller passes each row with the name of the
 * table it came from, and Load first lets Nemovitost.Load handle the shared tables, then fills the
 * parcel's own fields. Because GetFieldValue hands back a value that is already set and not empty,
 * the first row carrying a value fixes each scalar field. Each BDP row with a non-empty BpejKod
 * instead adds one more entry to BonitniDily. Most fields are properties that call
 * OnPropertyChanged, so bound views see them change.
 */
using ArcGIS.Core.Data;
using RALRARIX.Pro.Components.Geodatabase;
using RALRARIX.Pro.Components.MVVM;
using RALRARIX.ISKN.Model.Tables;
using RALRARIX.ISKN.Properties;
using System.Collections.Generic;
using System.Linq;

namespace RALRARIX.ISKN.Model
{
    /// <summary>
    /// Parcela
    /// </summary>
    public class Parcela : Nemovitost
    {
        private string _vymera = string.Empty;
        public string Vymera
        {
            get
            {
                return _vymera;
            }
            set
            {
                _vymera = value;
                OnPropertyChanged(nameof(Vymera));
            }
        }

        private string _druhPozemku = string.Empty;
        public string DruhPozemku
        {
            get
            {
                return _druhPozemku;
            }
            set
            {
                _druhPozemku = value;
                OnPropertyChanged(nameof(DruhPozemku));
            }
        }

        /// <summary>
        /// Stays -1 unless a PAR row's BUD_ID parses as a whole number.
        /// </summary>
        public long Bud_ID = -1;
        public Budova Budova = null;

        private string _druhCislovaniParcely = string.Empty;
        public string DruhCislovaniParcely
        {
            get
            {
                return _druhCislovaniParcely;
            }
            set
            {
                _druhCislovaniParcely = value;
                OnPropertyChanged(nameof(DruhCislovaniParcely));
            }
        }
        private string _zpusobVyuziti = string.Empty;
        public string ZpusobVyuziti
        {
            get
            {
                return _zpusobVyuziti;
            }
            set
            {
                _zpusobVyuziti = value;
                OnPropertyChanged(nameof(ZpusobVyuziti));
            }
        }
        /// <summary>
        /// Plain field, so unlike its neighbours it raises no change notification when set.
        /// </summary>
        public string ZpusobOchrany = string.Empty;
        private string _typParcely = string.Empty;
        public string TypParcely
        {
            get
            {
                return _typParcely;
            }
            set
            {
                _typParcely = value;
                OnPropertyChanged(nameof(TypParcely));
            }
        }

        /// <summary>
        /// Gets one entry per BDP row whose BpejKod is not empty; the Load shown here never clears
        /// it.
        /// </summary>
        public List<BonitniDil> BonitniDily = new List<BonitniDil>();

        public Parcela() : base() { }

        /// <summary>
        /// The base call runs first for every table, so a PAR row is read by both switches: the
        /// base takes the parcel number, this one the id, area, type, TEL_ID and BUD_ID. Tables
        /// that neither switch names are ignored.
        /// </summary>
        public override void Load(Workspace workspace, Row row, string table)
        {
            base.Load(workspace, row, table);
            // Built as in the base: with prefix X_ the template becomes X_{0}.{1}, so PAR and ID
            // give X_PAR.ID.
            string fieldTemplate = "{0}.{1}";
            if (!string.IsNullOrEmpty(workspace.TableNamePrefix))
                fieldTemplate = string.Concat(workspace.TableNamePrefix, fieldTemplate);
            switch (table)
            {
                case "PAR":
                    Id = GetFieldValue(row, string.Format(fieldTemplate, table, "ID"), Id);
                    Vymera = GetFieldValue(row, string.Format(fieldTemplate, table, "VYMERA_PARCELY"), Vymera);
                    TypParcely = GetFieldValue(row, string.Format(fieldTemplate, table, "PAR_TYPE"), TypParcely);
                    TelID = GetFieldValue(row, string.Format(fieldTemplate, table, "TEL_ID"), TelID);
                    // Read without a current value, so every PAR row is checked: a numeric BUD_ID
                    // replaces Bud_ID, while an empty or non-numeric one leaves it as it was.
                    string budID = GetFieldValue(row, string.Format(fieldTemplate, table, "BUD_ID"));
                    long numVal;
                    if (long.TryParse(budID, out numVal))
                        Bud_ID = numVal;
                    break;
                case "ISKN_DRUH_CISLOVANI_PARCEL":
                    DruhCislovaniParcely = GetFieldValue(row, string.Format(fieldTemplate, table, "VYZNAM"), DruhCislovaniParcely);
                    break;
                case "BDP":
                    BonitniDil bpd = new BonitniDil();
                    bpd.Load(row, workspace.TableNamePrefix);
                    if (!string.IsNullOrEmpty(bpd.BpejKod))
                        BonitniDily.Add(bpd);
                    break;
                case "ZPVYPO":
                    ZpusobVyuziti = GetFieldValue(row, string.Format(fieldTemplate, table, "NAZEV"), ZpusobVyuziti);
                    break;
                case "ZPOCHN":
                    ZpusobOchrany = GetFieldValue(row, string.Format(fieldTemplate, table, "NAZEV"), ZpusobOchrany);
                    break;
                case "DRUPOZ":
                    DruhPozemku = GetFieldValue(row, string.Format(fieldTemplate, table, "NAZEV"), DruhPozemku);
                    break;

            }
        }

        public override string ToString()
        {
            // Resource label followed by the full number, e.g. CisloParcely 5 with
            // CisloParcelyPoddeleni 2 gives the label then 5/2.
            return $"{Resources.LBL_PARCEL} {CisloParcelyCele}";
        }
    }
}
