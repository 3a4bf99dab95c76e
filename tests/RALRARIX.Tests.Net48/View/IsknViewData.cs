// A small ISKN geodatabase for the ISKN View tests: the tables and columns RALRARIX.ISKNView reads, three parcels
// (12 and 12/2 on LV 10, 13 on LV 11), a building č.p. 15 on parcel 12, owners, BPEJ, neighbour
// boundaries and the OP_POLY / OB_POLY / OBDEBO_P feature classes.
using System.Collections.Generic;
using System.IO;
using Stubs.Gdb;

namespace RALRARIX.Tests.Net48.View
{
    /// <summary>
    /// Rows are tied together by IDs: TEL 1 and 2 are the LVs, PAR 101 to 103 the parcels, BUD 201
    /// the building, and OPSUB 501 and 502 the owners.
    /// </summary>
    public static class IsknViewData
    {
        // map origin (S-JTSK coordinates are negative)
        public const double X0 = -600000, Y0 = -1160000;

        /// <summary>
        /// Short names, so each schema line below reads as name, type pairs.
        /// </summary>
        static readonly GdbFieldType S = GdbFieldType.String, I = GdbFieldType.Integer, D = GdbFieldType.Double;

        static void Table(GdbDatabase db, string name, params object[] fieldTypes) => Dataset(db, name, null, fieldTypes);

        static void Dataset(GdbDatabase db, string name, string geometry, params object[] fieldTypes)
        {
            // Kind becomes FeatureClass whenever a geometry type is given; for tables GeometryType
            // stays null.
            var ds = new GdbDataset { Name = name, Kind = geometry == null ? "Table" : "FeatureClass", GeometryType = geometry };
            // fieldTypes alternates name and GdbFieldType, and every field gets length 255.
            for (int i = 0; i < fieldTypes.Length; i += 2) ds.Fields.Add(new GdbField((string)fieldTypes[i], (GdbFieldType)fieldTypes[i + 1], 255));
            db.CreateDataset(ds);
        }

        static void Row(GdbDatabase db, string table, params object[] nameValues)
        {
            var values = new Dictionary<string, object>();
            // nameValues alternates column and value; a repeated column keeps its last value, and
            // omitted columns are not set.
            for (int i = 0; i < nameValues.Length; i += 2) values[(string)nameValues[i]] = nameValues[i + 1];
            db.Insert(table, values);
        }

        /// <summary>
        /// Returns a closed five-point ring offset by the origin. For example, Square(100, 0, 100,
        /// 100) spans x from -599900 to -599800 and y from -1160000 to -1159900.
        /// </summary>
        public static GdbShape Square(double x, double y, double w, double h) =>
            new GdbShape("Polygon", new List<List<double[]>> { new List<double[]> {
                new[] { X0 + x, Y0 + y }, new[] { X0 + x + w, Y0 + y }, new[] { X0 + x + w, Y0 + y + h }, new[] { X0 + x, Y0 + y + h }, new[] { X0 + x, Y0 + y } } });

        /// <summary>Creates the geodatabase; kuName names the cadastral area, so two databases can be told apart.</summary>
        public static string Create(string dir, string name, string kuName = "Horní Ves")
        {
            string path = Path.Combine(dir, name + ".gdb");
            // The database is disposed before its path is returned.
            using (var db = GdbDatabase.Create(path))
            {
                // Codes chain the areas: KATUZE.OBCE_KOD to OBCE, OBCE.OKRESY_KOD to OKRESY, and
                // OKRESY.NKRAJE_KOD to NKRAJE.
                Table(db, "KATUZE", "KOD", I, "OBCE_KOD", I, "NAZEV", S);
                Table(db, "OBCE", "KOD", I, "OKRESY_KOD", I, "NAZEV", S);
                Table(db, "OKRESY", "KOD", I, "NKRAJE_KOD", I, "NAZEV", S);
                Table(db, "NKRAJE", "KOD", I, "NAZEV", S);
                Table(db, "DRUPOZ", "KOD", I, "NAZEV", S);
                Table(db, "ZPVYPO", "KOD", I, "NAZEV", S);
                Table(db, "TYPBUD", "KOD", I, "ZKRATKA", S, "NAZEV", S);
                Table(db, "ZPVYBU", "KOD", I, "ZKRATKA", S, "NAZEV", S);
                Table(db, "ZPVYJE", "KOD", I, "NAZEV", S);
                Table(db, "CHAROS", "KOD", I, "NAZEV", S);
                // TYPRAV is the only code list with a string KOD.
                Table(db, "TYPRAV", "KOD", S, "NAZEV", S);
                // Record IDs are doubles, and the other tables refer to them through double
                // columns such as TEL_ID and BUD_ID.
                Table(db, "TEL", "ID", D, "KATUZE_KOD", I, "CISLO_TEL", I);
                Table(db, "PAR", "ID", D, "PAR_TYPE", S, "KATUZE_KOD", I, "DRUH_CISLOVANI_PAR", I, "KMENOVE_CISLO_PAR", I, "PODDELENI_CISLA_PAR", I,
                      "DIL_PARCELY", I, "DRUPOZ_KOD", I, "ZPVYPA_KOD", I, "VYMERA_PARCELY", I, "TEL_ID", D, "BUD_ID", D);
                Table(db, "BUD", "ID", D, "TYPBUD_KOD", I, "CISLO_DOMOVNI", I, "ZPVYBU_KOD", I, "TEL_ID", D);
                Table(db, "JED", "ID", D, "BUD_ID", D, "CISLO_JEDNOTKY", I, "ZPVYJE_KOD", I, "TEL_ID", D, "PODIL_CITATEL", I, "PODIL_JMENOVATEL", I);
                Table(db, "OPSUB", "ID", D, "OPSUB_TYPE", S, "CHAROS_KOD", I, "ICO", I, "NAZEV", S, "RODNE_CISLO", D, "TITUL_PRED_JMENEM", S, "JMENO", S,
                      "PRIJMENI", S, "TITUL_ZA_JMENEM", S, "CISLO_DOMOVNI", I, "CISLO_ORIENTACNI", I, "NAZEV_ULICE", S, "OBEC", S, "PSC", I);
                Table(db, "VLA", "ID", D, "OPSUB_ID", D, "TEL_ID", D, "PODIL_CITATEL", I, "PODIL_JMENOVATEL", I);
                Table(db, "JPV", "ID", D, "TYPRAV_KOD", S, "POPIS_PRAVNIHO_VZTAHU", S, "TEL_ID", D, "PAR_ID_K", D, "BUD_ID_K", D);
                Table(db, "BDP", "BPEJ_KOD", S, "PAR_ID", D, "VYMERA", I);
                Table(db, "HP", "ID", D, "PAR_ID_1", D, "PAR_ID_2", D);
                Table(db, "OBDEBO", "ID", D, "PAR_ID", D, "BUD_ID", D, "SOURADNICE_Y", D, "SOURADNICE_X", D);
                Dataset(db, "OP_POLY", "Polygon", "PAR_ID", D);
                Dataset(db, "OB_POLY", "Polygon", "BUD_ID", D);
                Dataset(db, "OBDEBO_P", "Point", "ID", D);

                // Filled from the region down: 116, then 3703, then 582786, then cadastral area
                // 600001 named by kuName.
                Row(db, "NKRAJE", "KOD", 116, "NAZEV", "Jihomoravský kraj");
                Row(db, "OKRESY", "KOD", 3703, "NKRAJE_KOD", 116, "NAZEV", "Brno-venkov");
                Row(db, "OBCE", "KOD", 582786, "OKRESY_KOD", 3703, "NAZEV", "Ves");
                Row(db, "KATUZE", "KOD", 600001, "OBCE_KOD", 582786, "NAZEV", kuName);
                Row(db, "DRUPOZ", "KOD", 2, "NAZEV", "orná půda");
                Row(db, "DRUPOZ", "KOD", 13, "NAZEV", "zastavěná plocha a nádvoří");
                Row(db, "ZPVYPO", "KOD", 23, "NAZEV", "zahrada");
                Row(db, "TYPBUD", "KOD", 1, "ZKRATKA", "č.p.", "NAZEV", "budova s číslem popisným");
                Row(db, "ZPVYBU", "KOD", 6, "ZKRATKA", "rod.dům", "NAZEV", "rodinný dům");
                Row(db, "CHAROS", "KOD", 1, "NAZEV", "Občan");
                Row(db, "CHAROS", "KOD", 5, "NAZEV", "Právnická osoba");
                Row(db, "TYPRAV", "KOD", "V", "NAZEV", "Věcné břemeno");
                // CISLO_TEL 10 and 11 are the LV numbers that parcels reach through TEL_ID 1.0 and
                // 2.0.
                Row(db, "TEL", "ID", 1.0, "KATUZE_KOD", 600001, "CISLO_TEL", 10);
                Row(db, "TEL", "ID", 2.0, "KATUZE_KOD", 600001, "CISLO_TEL", 11);
                // Parcel 12 is built-up land (DRUPOZ 13) and carries building 201, which is also
                // on LV 10.
                Row(db, "PAR", "ID", 101.0, "PAR_TYPE", "PKN", "KATUZE_KOD", 600001, "DRUH_CISLOVANI_PAR", 2, "KMENOVE_CISLO_PAR", 12,
                    "DRUPOZ_KOD", 13, "VYMERA_PARCELY", 400, "TEL_ID", 1.0, "BUD_ID", 201.0);
                // 12/2 differs from 12 by PODDELENI_CISLA_PAR 2; it is arable land used as a
                // garden.
                Row(db, "PAR", "ID", 102.0, "PAR_TYPE", "PKN", "KATUZE_KOD", 600001, "DRUH_CISLOVANI_PAR", 2, "KMENOVE_CISLO_PAR", 12, "PODDELENI_CISLA_PAR", 2,
                    "DRUPOZ_KOD", 2, "ZPVYPA_KOD", 23, "VYMERA_PARCELY", 1200, "TEL_ID", 1.0);
                Row(db, "PAR", "ID", 103.0, "PAR_TYPE", "PKN", "KATUZE_KOD", 600001, "DRUH_CISLOVANI_PAR", 2, "KMENOVE_CISLO_PAR", 13,
                    "DRUPOZ_KOD", 2, "VYMERA_PARCELY", 2000, "TEL_ID", 2.0);
                Row(db, "BUD", "ID", 201.0, "TYPBUD_KOD", 1, "CISLO_DOMOVNI", 15, "ZPVYBU_KOD", 6, "TEL_ID", 1.0);
                Row(db, "OPSUB", "ID", 501.0, "OPSUB_TYPE", "OFO", "CHAROS_KOD", 1, "RODNE_CISLO", 6001011234.0, "TITUL_PRED_JMENEM", "Ing.", "JMENO", "Jan",
                    "PRIJMENI", "Novák", "CISLO_DOMOVNI", 15, "OBEC", "Ves", "PSC", 66401);
                Row(db, "OPSUB", "ID", 502.0, "OPSUB_TYPE", "OPO", "CHAROS_KOD", 5, "ICO", 12345678, "NAZEV", "Zemědělská a.s.", "NAZEV_ULICE", "Polní",
                    "CISLO_DOMOVNI", 3, "OBEC", "Brno", "PSC", 60200);
                // 501 and 502 each hold 1/2 of LV 10.
                Row(db, "VLA", "ID", 301.0, "OPSUB_ID", 501.0, "TEL_ID", 1.0, "PODIL_CITATEL", 1, "PODIL_JMENOVATEL", 2);
                Row(db, "VLA", "ID", 302.0, "OPSUB_ID", 502.0, "TEL_ID", 1.0, "PODIL_CITATEL", 1, "PODIL_JMENOVATEL", 2);
                // 502 owns LV 11 with no share columns set.
                Row(db, "VLA", "ID", 303.0, "OPSUB_ID", 502.0, "TEL_ID", 2.0);
                // The type V easement is tied to parcel 12/2 through PAR_ID_K.
                Row(db, "JPV", "ID", 601.0, "TYPRAV_KOD", "V", "TEL_ID", 1.0, "PAR_ID_K", 102.0);
                Row(db, "BDP", "BPEJ_KOD", "32211", "PAR_ID", 102.0, "VYMERA", 1200);
                // parcel boundaries: 12|12/2 side by side, 13 above both
                Row(db, "HP", "ID", 401.0, "PAR_ID_1", 101.0, "PAR_ID_2", 102.0);
                // The three rows make every pair of the three parcels neighbours.
                Row(db, "HP", "ID", 402.0, "PAR_ID_1", 102.0, "PAR_ID_2", 103.0);
                Row(db, "HP", "ID", 403.0, "PAR_ID_1", 103.0, "PAR_ID_2", 101.0);
                // OBDEBO stores positive values. Here SOURADNICE_Y = 600000 - 150 = 599850 and
                // SOURADNICE_X = 1160000 - 80 = 1159920, the sign-flipped x and y of the OBDEBO_P
                // point for ID 701.
                Row(db, "OBDEBO", "ID", 701.0, "PAR_ID", 102.0, "SOURADNICE_Y", -X0 - 150, "SOURADNICE_X", -Y0 - 80);
                // 12 covers 0..100 by 0..100 and 12/2 the next 100 east, so they share the edge at
                // x 100.
                Row(db, "OP_POLY", "PAR_ID", 101.0, "Shape", Square(0, 0, 100, 100));
                Row(db, "OP_POLY", "PAR_ID", 102.0, "Shape", Square(100, 0, 100, 100));
                // 13 spans x 0..200 at y 100..200, touching the top of both.
                Row(db, "OP_POLY", "PAR_ID", 103.0, "Shape", Square(0, 100, 200, 100));
                // The building, 30 by 30 from (20, 20), lies inside parcel 12.
                Row(db, "OB_POLY", "BUD_ID", 201.0, "Shape", Square(20, 20, 30, 30));
                Row(db, "OBDEBO_P", "ID", 701.0, "Shape", GdbShape.Point(X0 + 150, Y0 + 80));
            }
            return path;
        }
    }
}
