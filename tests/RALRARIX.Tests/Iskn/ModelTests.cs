/*
 * Imports a small VFK file of parcels, buildings and ownership sheets into a newly formatted
 * geodatabase, then checks the lookups of ISKNModel against it. Each row has a near twin that
 * differs in one key (cadastral area, subdivision number or sheet number), so a query must use all
 * of its arguments to return only the expected IDs.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.Model;
using RALRARIX.ISKN.Vfk;
using Xunit;

namespace RALRARIX.Tests.Iskn
{
    public class ModelTests
    {
        [Fact]
        public async Task Model_FindsParcelsBuildingsAndEstatesOfAnOwnershipSheet()
        {
            using (var files = new IsknFiles())
            {
                var template = IsknFiles.Template();
                var config = IsknFiles.Config(template);
                string gdb = await files.CreateGdb(template);
                string vfk = new VfkWriter(template, changes: false)
                    .Table("PAR",
                        new { ID = 100, KATUZE_KOD = 600001, KMENOVE_CISLO_PAR = 12, TEL_ID = 900, BUD_ID = 500 },
                        new { ID = 101, KATUZE_KOD = 600001, KMENOVE_CISLO_PAR = 12, PODDELENI_CISLA_PAR = 3, TEL_ID = 901 },
                        new { ID = 102, KATUZE_KOD = 600002, KMENOVE_CISLO_PAR = 12, TEL_ID = 902, BUD_ID = 501 })
                    .Table("BUD",
                        new { ID = 500, CISLO_DOMOVNI = 77, TEL_ID = 900 },
                        new { ID = 501, CISLO_DOMOVNI = 77, TEL_ID = 902 })
                    .Table("TEL",
                        new { ID = 900, KATUZE_KOD = 600001, CISLO_TEL = 15 },
                        new { ID = 901, KATUZE_KOD = 600001, CISLO_TEL = 16 },
                        new { ID = 902, KATUZE_KOD = 600002, CISLO_TEL = 15 })
                    .Save(files.PathOf("full_5.0.vfk"));
                // The import is awaited to the end so the model opens a geodatabase that already
                // holds the rows.
                await new ISKNImportAction(gdb, config) { Document = new VfkDocument(vfk), Template = new VfkDocument(Path.Combine(IsknFiles.TemplateDir, "ISKN_5.0.vfk")) }.StartAsync();

                using (var model = new ISKNModel(gdb, string.Empty))
                {
                    // With subdivision -1, parcels 100 and 101 of area 600001 both match; 102 has
                    // the same stem number but area 600002. The order is not asserted, hence the
                    // sort.
                    Assert.Equal(new long[] { 100, 101 }, model.QueryParcelsByParcelNum(600001, 12, -1).OrderBy(i => i));
                    Assert.Equal(new long[] { 101 }, model.QueryParcelsByParcelNum(600001, 12, 3));
                    // Building 501 also has number 77, but its sheet 902 and its parcel 102 lie in
                    // area 600002.
                    Assert.Equal(new long[] { 500 }, model.QueryBuildingsByNum(600001, 77));
                    // Sheet 15 of area 600001 is TEL 900; true asks for its parcel 100, false for
                    // its building 500.
                    Assert.Equal(new long[] { 100 }, model.QueryEstatesByLvNum(15, 600001, true));
                    Assert.Equal(new long[] { 500 }, model.QueryEstatesByLvNum(15, 600001, false));
                    // An unknown sheet number is expected to throw rather than return an empty
                    // list.
                    Assert.ThrowsAny<Exception>(() => model.QueryEstatesByLvNum(99, 600001, true));
                }
            }
        }
    }
}
