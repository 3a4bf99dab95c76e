/*
 * Imports hand-built VFK data into a newly formatted geodatabase, runs ISKNVectorizeAction, and
 * checks the geometry it creates. Points come from their own coordinates or from a referenced SOBR
 * point. Lines come from ordered SBP or SBM points. Parcel polygons come from the boundary lines
 * whose PAR_ID_1 or PAR_ID_2 names the parcel. A second test limits the run to an extent, and
 * small helpers read the results back through IsknFiles.Rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.Geometry;
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Vfk;
using Xunit;

namespace RALRARIX.Tests.Iskn
{
    public class VectorizeTests
    {
        // Points of the cadastral map (SOBR): ID, SOURADNICE_Y, SOURADNICE_X. The map's X is -Y and its Y is -X.
        private static readonly object[] Points =
        {
            new { ID = 1, SOURADNICE_Y = 1000.0, SOURADNICE_X = 2000.0 },
            new { ID = 2, SOURADNICE_Y = 1010.0, SOURADNICE_X = 2000.0 },
            new { ID = 3, SOURADNICE_Y = 1010.0, SOURADNICE_X = 2010.0 },
            new { ID = 4, SOURADNICE_Y = 1000.0, SOURADNICE_X = 2010.0 },
            new { ID = 5, SOURADNICE_Y = 1020.0, SOURADNICE_X = 2000.0 },
            new { ID = 6, SOURADNICE_Y = 1020.0, SOURADNICE_X = 2010.0 },
            new { ID = 7, SOURADNICE_Y = 1000.0, SOURADNICE_X = 2005.0 },
            new { ID = 11, SOURADNICE_Y = 1100.0, SOURADNICE_X = 2000.0 },
            new { ID = 12, SOURADNICE_Y = 1110.0, SOURADNICE_X = 2010.0 },
            new { ID = 13, SOURADNICE_Y = 1100.0, SOURADNICE_X = 2020.0 },
        };

        /// <summary>
        /// Builds one SBP row tied by HP_ID to a parcel boundary when line is "HP", otherwise tied
        /// by ZVB_ID; the cast to object lets both anonymous types share one conditional.
        /// </summary>
        private static object Sbp(string line, int id, int point, int order, string type) => line == "HP"
            ? (object)new { HP_ID = id, BP_ID = point, PORADOVE_CISLO_BODU = order, PARAMETRY_SPOJENI = type }
            : new { ZVB_ID = id, BP_ID = point, PORADOVE_CISLO_BODU = order, PARAMETRY_SPOJENI = type };

        [Fact]
        public async Task Vectorize_CreatesPointsLinesArcsAndClosedParcels()
        {
            using (var files = new IsknFiles())
            {
                var template = IsknFiles.Template();
                var config = IsknFiles.Config(template);
                string gdb = await files.CreateGdb(template);
                // Parcel 100 is the square 1-2-3-4 (its west side 4-7-1 a polyline), parcel 200 the square
                // 2-5-6-3 east of it; they share the boundary 2-3, which belongs to 200 first and to 100
                // second. The boundary of parcel 300 does not close.
                string vfk = new VfkWriter(template, changes: false)
                    .Table("PAR", new { ID = 100 }, new { ID = 200 }, new { ID = 300 })
                    .Table("SOBR", Points)
                    .Table("SPOL", new { ID = 31, SOURADNICE_Y = 1200.5, SOURADNICE_X = 2200.25 })
                    .Table("OBBP",
                        new { ID = 21, BP_ID = 1, SOURADNICE_Y = 1.0, SOURADNICE_X = 1.0 },
                        new { ID = 22, SOURADNICE_Y = 1500.0, SOURADNICE_X = 2500.0 })
                    .Table("OP",
                        new { ID = 41, SOURADNICE_Y = 1300.0, SOURADNICE_X = 2300.0 },
                        new { ID = 42, SOURADNICE_Y = 1400.0, SOURADNICE_X = 2400.0 })
                    .Table("HP",
                        new { ID = 1, PAR_ID_1 = 100 }, new { ID = 2, PAR_ID_1 = 100 }, new { ID = 3, PAR_ID_1 = 100 },
                        new { ID = 4, PAR_ID_1 = 200, PAR_ID_2 = 100 },
                        new { ID = 5, PAR_ID_1 = 200 }, new { ID = 6, PAR_ID_1 = 200 }, new { ID = 7, PAR_ID_1 = 200 },
                        new { ID = 8, PAR_ID_1 = 300 })
                    .Table("ZVB", new { ID = 9 })
                    .Table("SBP",
                        Sbp("HP", 1, 1, 1, "3"), Sbp("HP", 1, 2, 2, "3"),
                        Sbp("HP", 2, 4, 1, "4"), Sbp("HP", 2, 7, 2, "4"), Sbp("HP", 2, 1, 3, "4"),
                        Sbp("HP", 3, 3, 1, "3"), Sbp("HP", 3, 4, 2, "3"),
                        Sbp("HP", 4, 2, 1, "3"), Sbp("HP", 4, 3, 2, "3"),
                        Sbp("HP", 5, 2, 1, "3"), Sbp("HP", 5, 5, 2, "3"),
                        Sbp("HP", 6, 5, 1, "3"), Sbp("HP", 6, 6, 2, "3"),
                        Sbp("HP", 7, 6, 1, "3"), Sbp("HP", 7, 3, 2, "3"),
                        Sbp("HP", 8, 1, 1, "3"), Sbp("HP", 8, 3, 2, "3"),
                        Sbp("ZVB", 9, 11, 1, "16"), Sbp("ZVB", 9, 12, 2, "16"), Sbp("ZVB", 9, 13, 3, "16"))
                    .Table("SBM",
                        new { OP_ID = 41, PORADOVE_CISLO_BODU = 1, SOURADNICE_Y = 1300.0, SOURADNICE_X = 2300.0, PARAMETRY_SPOJENI = "3" },
                        new { OP_ID = 41, PORADOVE_CISLO_BODU = 2, SOURADNICE_Y = 1310.0, SOURADNICE_X = 2300.0, PARAMETRY_SPOJENI = "3" })
                    .Save(files.PathOf("full_5.0.vfk"));
                await new ISKNImportAction(gdb, config) { Document = new VfkDocument(vfk), Template = new VfkDocument(Path.Combine(IsknFiles.TemplateDir, "ISKN_5.0.vfk")) }.StartAsync();

                // The vectorize action is given only the geodatabase and the settings, so the
                // import must have finished first.
                var vectorize = new ISKNVectorizeAction(gdb, config);
                await vectorize.StartAsync();

                // Points: OBBP at its SOBR point when it has one, else at its own coordinates; OP only
                // where it has no boundary of its own.
                Assert.Equal(new[] { (21L, -1000.0, -2000.0), (22L, -1500.0, -2500.0) }, PointsOf(gdb, "OBBP_P"));
                // OBBP 21 takes SOBR point 1 (Y 1000, X 2000) as (-1000, -2000) and ignores its
                // own (1, 1); SPOL 31 likewise swaps and negates its own coordinates into
                // (-1200.5, -2200.25).
                Assert.Equal(new[] { (31L, -1200.5, -2200.25) }, PointsOf(gdb, "SPOL_P"));
                // OP 41 has SBM points of its own and so gets a line, not a point; only 42 is
                // expected here.
                Assert.Equal(new[] { (42L, -1400.0, -2400.0) }, PointsOf(gdb, "OP_P"));

                // The OP line follows its SBM rows in PORADOVE_CISLO_BODU order: (1300, 2300) and
                // then (1310, 2300), each swapped and negated.
                var op = Shape<Polyline>(gdb, "OP_L", "ID = 41").Points;
                Assert.Equal(new[] { (-1300.0, -2300.0), (-1310.0, -2300.0) }, op.Select(p => (p.X, p.Y)));
                // HP 2 runs through SOBR points 4, 7 and 1. The middle point 7 at (-1000, -2005)
                // is kept as a vertex, and the line also carries PAR_ID_1 from its imported row.
                var hp2 = IsknFiles.Rows(gdb, "HP_L", "ID = 2").Single();
                Assert.Equal(new[] { (-1000.0, -2010.0), (-1000.0, -2005.0), (-1000.0, -2000.0) }, ((Polyline)hp2["Shape"]).Points.Select(p => (p.X, p.Y)));
                Assert.Equal(100L, Convert.ToInt64(hp2["PAR_ID_1"]));
                // HP 4 is the shared side 2-3, and it carries parcel 100 as its second parcel.
                Assert.Equal(100L, Convert.ToInt64(IsknFiles.Rows(gdb, "HP_L", "ID = 4").Single()["PAR_ID_2"]));

                // The arc runs from point 11 through 12 to 13: every vertex lies on their circle.
                var arc = Shape<Polyline>(gdb, "ZVB_L", "ID = 9").Points;
                // Points 11, 12 and 13 map to (-1100, -2000), (-1110, -2010) and (-1100, -2020).
                // Each lies 10 from (-1100, -2010), the centre checked to six decimals below. More
                // than three vertices shows the arc is not stored as just its defining points.
                Assert.True(arc.Count > 3);
                Assert.Equal((-1100.0, -2000.0), (arc.First().X, arc.First().Y));
                Assert.Equal((-1100.0, -2020.0), (arc.Last().X, arc.Last().Y));
                Assert.All(arc, p => Assert.Equal(10.0, Math.Sqrt(Math.Pow(p.X + 1100, 2) + Math.Pow(p.Y + 2010, 2)), 6));

                // The rows are keyed by PAR_ID, so a parcel given two polygons would make
                // ToDictionary throw on the duplicate key.
                var parcels = IsknFiles.Rows(gdb, "OP_POLY").ToDictionary(r => Convert.ToInt64(r["PAR_ID"]), r => (Polygon)r["Shape"]);
                // Parcel 300 gets no polygon: its only boundary, HP 8, runs from point 1 to point
                // 3 and does not close.
                Assert.Equal(new long[] { 100, 200 }, parcels.Keys.OrderBy(k => k));
                // Each square is 10 by 10; Math.Abs is used because the ring's direction is not
                // asserted. Parcel 100 closes only through HP 4, where it is the second parcel.
                Assert.Equal(100.0, Math.Abs(Area(parcels[100])), 6);
                Assert.Equal(100.0, Math.Abs(Area(parcels[200])), 6);
                // Every vertex of parcel 200 lies between x -1020 and -1010, so no side of parcel
                // 100 was mixed into it.
                Assert.All(parcels[200].Points, p => Assert.InRange(p.X, -1020.0, -1010.0));

                // 16 = 2 OBBP points + 1 SPOL point + 1 OP point + 1 OP line + 8 HP lines + 1 ZVB
                // arc + 2 parcel polygons.
                Assert.Equal(16, vectorize.Protocol.TotalInsertedCount);
                // The run also records its result in the metadata table; Equals compares the boxed
                // field value with the action title.
                Assert.Equal(ISKNWorkspaceMetadata.Success, IsknFiles.Rows(gdb, ISKNWorkspaceMetadata.Name).Single(r => Equals(r["AKCE"], ISKNWorkspaceMetadata.ActionTitleCreateGeom))["STAV_AKCE"]);

                // Run again without truncating: features already made are kept and not made twice.
                var again = new ISKNVectorizeAction(gdb, config);
                await again.StartAsync();
                // Nothing is inserted, and HP_L still holds 8 lines, one per HP row.
                Assert.Equal(0, again.Protocol.TotalInsertedCount);
                Assert.Equal(8, IsknFiles.Rows(gdb, "HP_L").Count);
            }
        }

        [Fact]
        public async Task Vectorize_InAnExtent_GoesOnToALayersNextRelationshipWhenOneHasNoLineInside()
        {
            using (var files = new IsknFiles())
            {
                var template = IsknFiles.Template();
                var config = IsknFiles.Config(template);
                string gdb = await files.CreateGdb(template);
                // DPM_L reads SBM first, then SBP: sign 52's own points (SBM) lie outside the extent,
                // sign 51 runs along the mapped points 1-2 (SBP) inside it.
                string vfk = new VfkWriter(template, changes: false)
                    .Table("SOBR", Points)
                    .Table("DPM", new { ID = 51 }, new { ID = 52 })
                    .Table("SBP",
                        new { DPM_ID = 51, BP_ID = 1, PORADOVE_CISLO_BODU = 1, PARAMETRY_SPOJENI = "3" },
                        new { DPM_ID = 51, BP_ID = 2, PORADOVE_CISLO_BODU = 2, PARAMETRY_SPOJENI = "3" })
                    .Table("SBM",
                        new { DPM_ID = 52, PORADOVE_CISLO_BODU = 1, SOURADNICE_Y = 5000.0, SOURADNICE_X = 6000.0, PARAMETRY_SPOJENI = "3" },
                        new { DPM_ID = 52, PORADOVE_CISLO_BODU = 2, SOURADNICE_Y = 5010.0, SOURADNICE_X = 6000.0, PARAMETRY_SPOJENI = "3" })
                    .Save(files.PathOf("full_5.0.vfk"));
                await new ISKNImportAction(gdb, config) { Document = new VfkDocument(vfk), Template = new VfkDocument(Path.Combine(IsknFiles.TemplateDir, "ISKN_5.0.vfk")) }.StartAsync();

                // The extent is set after the import, so it limits only the vectorizing. Its
                // corners span x -990 to -1020 and y -1990 to -2020. That range holds SOBR points
                // 1 and 2 at (-1000, -2000) and (-1010, -2000), but not sign 52's points near
                // (-5000, -6000).
                config.VectorizeParams.Extent = new Extent(-990.0, -1990.0, -1020.0, -2020.0);
                await new ISKNVectorizeAction(gdb, config).StartAsync();

                // Only sign 51 is expected: the SBM relationship yields no line inside the extent,
                // and the run still goes on to SBP.
                Assert.Equal(new[] { 51L }, IsknFiles.Rows(gdb, "DPM_L").Select(r => Convert.ToInt64(r["ID"])));
            }
        }

        /// <summary>
        /// Each feature's ID is returned with its point's X and Y, sorted by ID so the cursor's row
        /// order does not matter.
        /// </summary>
        private static (long, double, double)[] PointsOf(string gdb, string fc) =>
            IsknFiles.Rows(gdb, fc).Select(r => (Convert.ToInt64(r["ID"]), ((MapPoint)r["Shape"]).X, ((MapPoint)r["Shape"]).Y)).OrderBy(p => p.Item1).ToArray();

        /// <summary>
        /// Single throws unless the where clause matches exactly one row.
        /// </summary>
        private static T Shape<T>(string gdb, string fc, string where) where T : Geometry =>
            (T)IsknFiles.Rows(gdb, fc, where).Single()["Shape"];

        /// <summary>
        /// A shoelace sum over consecutive points, treating all points as one ring. It relies on
        /// the ring's last point repeating the first, since no wrap-around term is added. The sign
        /// follows the ring's direction: the 10 by 10 square gives 100 or -100.
        /// </summary>
        private static double Area(Polygon polygon)
        {
            var p = polygon.Points;
            double a = 0;
            for (int i = 0; i + 1 < p.Count; i++) a += p[i].X * p[i + 1].Y - p[i + 1].X * p[i].Y;
            return a / 2;
        }
    }
}
