/*
 * One owner of a property. Nemovitost.Load creates it from a VLA row with its OPSUB id and share
 * parts. When an OPSUB row with a matching id arrives, Load reads the name, identifiers and
 * address by subject type (OFO, OPO or BSM) and throws when the type or a required name is
 * missing. For BSM it opens the OPSUB table to borrow an address from a partner row. ToString,
 * Identifikator and Podil format the loaded values for display.
 */
using RALRARIX.ISKN.Model.Tables;
using RALRARIX.ISKN.Properties;
using RALRARIX.Pro.Components.Geodatabase;
using ArcGIS.Core.Data;
using System;

namespace RALRARIX.ISKN.Model
{
    /// <summary>
    /// Vlastník
    /// </summary>
    public class Vlastnik
    {
        /// <summary>
        /// Podíl vlastnictví
        /// </summary>
        public string PodilCitatel;
        public string PodilJmenovatel;
        /// <summary>
        /// OPSUB id from the VLA row; Nemovitost.Load compares incoming OPSUB ids against it.
        /// </summary>
        public string Id;
        /// <summary>
        /// Stays null until Load sets it. It ends empty when no street name is found.
        /// </summary>
        public string Adresa;
        /// <summary>
        /// OPO/OFO/BSM
        /// </summary>
        public string Typ = string.Empty;
        /// <summary>
        /// Jménen vlastníka
        /// </summary>
        public string Jmeno = string.Empty;
        /// <summary>
        /// Příjmení osoby
        /// </summary>
        public string Prijmeni = string.Empty;
        /// <summary>
        /// Titul před jménem
        /// </summary>
        public string TitulPredJmenem = string.Empty;
        /// <summary>
        /// Titul za jménem
        /// </summary>
        public string TitulZaJmenem = string.Empty;
        /// <summary>
        /// Rodné číslo fyzické osoby
        /// </summary>
        public string RodneCislo = string.Empty;
        /// <summary>
        /// IČO právnické osoby
        /// </summary>
        public string Ico = string.Empty;
        /// <summary>
        /// Dolpněk IČO
        /// </summary>
        public string IcoDoplnek = string.Empty;
        /// <summary>
        /// Název subjektu (BSM/OPO)
        /// </summary>
        public string Nazev = string.Empty;

        public Vlastnik(string id)
        {
            Id = id;
        }

        /// <summary>
        /// RodneCislo wins when present. Otherwise Ico is used, with IcoDoplnek in parentheses if
        /// set, e.g. 123 and 4 give 123(4). With neither, the result is empty.
        /// </summary>
        public string Identifikator
        {
            get
            {
                if (!string.IsNullOrEmpty(RodneCislo))
                    return RodneCislo;
                else if (!string.IsNullOrEmpty(Ico))
                {
                    if (!string.IsNullOrEmpty(IcoDoplnek))
                        return $"{Ico}({IcoDoplnek})";
                    else return Ico;
                }
                else return string.Empty;
            }
        }

        /// <summary>
        /// Joins the two parts as given, e.g. 1 and 2 give 1/2. Two empty parts give just /.
        /// </summary>
        public string Podil
        {
            get
            {
                return $"{PodilCitatel}/{PodilJmenovatel}";
            }
        }

        /// <summary>
        /// For OFO, the non-empty parts are joined with single spaces, e.g. titles a and c with
        /// Jmeno empty and Prijmeni b give a b c. Nazev stands in only when both names are empty.
        /// An unset or unknown Typ falls back to object.ToString, which gives the type name.
        /// </summary>
        public override string ToString()
        {
            if (Typ == OPSUB.OPSUB_TYPE_OFO)
            {
                string fullName = TitulPredJmenem;
                if (string.IsNullOrEmpty(Jmeno) && string.IsNullOrEmpty(Prijmeni))
                    fullName = BuildString(fullName, Nazev);
                else
                {
                    fullName = BuildString(fullName, Jmeno);
                    fullName = BuildString(fullName, Prijmeni);
                }
                // pridame titul za jmenem
                fullName = BuildString(fullName, TitulZaJmenem);
                return fullName;
            }
            else if (Typ == OPSUB.OPSUB_TYPE_OPO)
                return $"{Nazev}";
            else if (Typ == OPSUB.OPSUB_TYPE_BSM)
                return $"{Nazev}";
            else
                return base.ToString();
        }

        /// <summary>
        /// Skips an empty side instead of leaving a double or trailing space.
        /// </summary>
        private string BuildString(string current, string newString)
        {
            if (string.IsNullOrEmpty(current))
                return newString;
            else if (string.IsNullOrEmpty(newString))
                return current;
            else return $"{current} {newString}";
        }

        /// <summary>
        /// Načte vlastníka z databáze
        /// </summary>
        /// <param name="row">Řádek s vlastníkem</param>
        public void Load(Workspace workspace, Row row, string fieldTemplate)
        {
            // Every column goes through fieldTemplate, which already carries the table prefix,
            // with OPSUB.NAME as the table. OPSUB.ID and the partner id columns follow
            // OPSUB.IsAnonym at call time.
            string type = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.OPSUB_TYPE));
            // A missing type and an unknown type both end in the same plain Exception, with the
            // row's OPSUB id in the message.
            if (!string.IsNullOrEmpty(type))
            {
                Typ = type;
                // fyzická osoba
                if (type == OPSUB.OPSUB_TYPE_OFO)
                {
                    TitulPredJmenem = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.TITUL_PRED_JMENEM));
                    Jmeno = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.JMENO));
                    Prijmeni = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate,OPSUB.NAME,OPSUB.PRIJMENI));
                    TitulZaJmenem = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.TITUL_ZA_JMENEM));
                    RodneCislo = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.RODNE_CISLO));
                    // The address is set before the name check, so it stays filled even when the
                    // exception below is thrown.
                    Adresa = BuildOpsubAddress(row, fieldTemplate);

                    // pokud nemam ani jmeno ani prijmeni, mohou byt jmeno a prijmeni zadane pouze velkym pismem
                    if (string.IsNullOrEmpty(Jmeno) && string.IsNullOrEmpty(Prijmeni))
                        Nazev = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.NAZEV));

                    // pokud neni definovano jmeno, prijmeni ani nazev, jde o chybu
                    if (string.IsNullOrEmpty(Jmeno) && string.IsNullOrEmpty(Prijmeni) && string.IsNullOrEmpty(Nazev))
                        throw new Exception(string.Format(Resources.ERR_OPSUB_OFO_MISSING_TITLE,Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.ID))));
                }
                else if (type == OPSUB.OPSUB_TYPE_OPO)
                {
                    Ico = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.ICO));
                    IcoDoplnek = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.DOPLNEK_ICO));
                    Nazev = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.NAZEV));
                    Adresa = BuildOpsubAddress(row, fieldTemplate);

                    // Only Nazev is required here; Ico and IcoDoplnek may stay empty.
                    if (string.IsNullOrEmpty(Nazev))
                        throw new Exception(string.Format(Resources.ERR_OPSUB_OPO_MISSING_TITLE, Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.ID))));
                }
                else if (type == OPSUB.OPSUB_TYPE_BSM)
                {
                    Nazev = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.NAZEV));
                    // BSM reuses the OPO missing-name message.
                    if (string.IsNullOrEmpty(Nazev))
                        throw new Exception(string.Format(Resources.ERR_OPSUB_OPO_MISSING_TITLE, Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.ID))));
                    // Partner ids are used only if they parse as long, so only numbers reach the
                    // where clause. With IsAnonym false, ids 10 and 20 give ID_D = 10 OR ID_D =
                    // 20; with only one valid id, the clause names just that one.
                    string id_je1 = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.ID_JE_1_PARTNER_BSM));
                    string id_je2 = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.ID_JE_2_PARTNER_BSM));
                    string whereClause = string.Empty;
                    long partnerId;
                    if (long.TryParse(id_je1, out partnerId))
                        whereClause = $"{OPSUB.ID} = {partnerId}";
                    if (long.TryParse(id_je2, out partnerId))
                    {
                        if (!string.IsNullOrEmpty(whereClause))
                            whereClause = $"{whereClause} OR {OPSUB.ID} = {partnerId}";
                        else
                            whereClause = $"{OPSUB.ID} = {partnerId}";
                    }
                    string bsmAdresa = string.Empty;
                    // If neither id parses, no query runs and Adresa ends empty.
                    if (!string.IsNullOrEmpty(whereClause))
                    {
                        // The using blocks dispose the table and the cursor when the search ends,
                        // including on the early break.
                        using (Table opsubTable = workspace.OpenTable(OPSUB.NAME))
                        {
                            QueryFilter filter = new QueryFilter() { WhereClause = whereClause };
                            // The second argument asks for a recycling cursor, so each row is read
                            // into an address before MoveNext moves on.
                            using (var cursor = opsubTable.Search(filter, true))
                            {
                                while (cursor.MoveNext())
                                {
                                    bsmAdresa = BuildOpsubAddress(cursor.Current, fieldTemplate);
                                    // Stops at the first partner with an address. The filter sets
                                    // no order, so when both partners have one, the cursor's order
                                    // decides.
                                    if (!string.IsNullOrEmpty(bsmAdresa))
                                        break;
                                }
                            }
                        }
                    }

                    Adresa = bsmAdresa;

                }
                else throw new Exception(string.Format(Resources.ERR_OPSUB_TYPE_NULL, Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.ID))));
            }
            else throw new Exception(string.Format(Resources.ERR_OPSUB_TYPE_NULL, Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.ID))));
        }

        /// <summary>
        /// Získá definovanou adresu z daného řádku
        /// </summary>
        /// <param name="row">Row s adresou</param>
        /// <param name="fieldTemplate">Koncept pole pro aktuální prefix databáze</param>
        /// <returns>Adresa</returns>
        private string BuildOpsubAddress(Row row, string fieldTemplate)
        {
            // Built only around a street name, e.g. street S, numbers 12 and 3, postcode 11000 and
            // municipality O give S 12/3, 11000 O.
            string address = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.NAZEV_ULICE));
            if (!string.IsNullOrEmpty(address))
            {
                string cislo_domovni = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.CISLO_DOMOVNI));
                // The orientation number is added only after a house number, joined by a slash.
                if (!string.IsNullOrEmpty(cislo_domovni))
                {
                    address = $"{address} {cislo_domovni}";
                    string cislo_orientacni = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.CISLO_ORIENTACNI));
                    if (!string.IsNullOrEmpty(cislo_orientacni))
                        address = $"{address}/{cislo_orientacni}";
                }

                string psc = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.PSC));
                if (!string.IsNullOrEmpty(psc))
                    address = $"{address}, {psc}";

                string obec = Nemovitost.GetFieldValue(row, string.Format(fieldTemplate, OPSUB.NAME, OPSUB.OBEC));
                if (!string.IsNullOrEmpty(obec))
                    address = $"{address} {obec}";
            }
            // With no street name, the result is that empty value, even when the postcode or
            // municipality are set.
            return address;
        }

    }
}
