/*
 * Tests ISKNDeanonymizeAction against a local ctiOS server the test starts with a JSON of persons
 * and fixed credentials. ImportedGdb formats a geodatabase, imports anonymised OPSUB and VLA rows
 * into it, and writes the service URL, user, password and purpose into the settings. The first
 * test checks that resolved ids are written into the _D columns and that a key the service cannot
 * resolve gives a warning. It also checks the deanonymisation metadata row. The second test passes
 * a different password and checks that the action fails, writes no resolved id and records a
 * failed metadata row.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel.Security;
using System.Threading.Tasks;
using RALRARIX.ISKN;
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Properties;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Protocols;
using RALRARIX.Pro.Components.Security;
using RALRARIX.Tests.Iskn;
using Stubs.CtiOs;
using Xunit;

namespace RALRARIX.Tests.Deanonymize
{
    /// <summary>
    /// De-anonymising the owners of an imported geodatabase (ISKNDeanonymizeAction) through
    /// ctiOS, the stubs/ctios stand-in started by the test.
    /// </summary>
    public class DeanonymizeTests
    {
        // Anonymised ids 9001..9003 of the VFK resolve to the persons 501..503; 503 is a married
        // couple (BSM) of 501 and 502.
        const string Persons = @"{
  ""posIdents"": { ""9001"": { ""osId"": ""501"" }, ""9002"": { ""osId"": ""502"" }, ""9003"": { ""osId"": ""503"" } },
  ""persons"": {
    ""501"": { ""opsubType"": ""OFO"", ""jmeno"": ""Jan"", ""prijmeni"": ""Dvořák"", ""datumVzniku"": ""2004-03-12"" },
    ""502"": { ""opsubType"": ""OFO"", ""jmeno"": ""Eva"", ""prijmeni"": ""Dvořáková"" },
    ""503"": { ""opsubType"": ""BSM"", ""partnerBsm1"": ""501"", ""partnerBsm2"": ""502"" }
  }
}";
        /// <summary>
        /// The server is started with these credentials. ImportedGdb takes its password as a
        /// parameter so the failing test can pass a different one.
        /// </summary>
        const string User = "wsdp", Password = "tajne";
        static readonly string TemplatePath = Path.Combine(IsknFiles.TemplateDir, "ISKN_5.0.vfk");

        static CtiOsServer StartService(IsknFiles files)
        {
            // FindCertDirectory returns null when no certificate is found, and the assertion then
            // fails with setup instructions.
            string certDir = CtiOsServer.FindCertDirectory(AppContext.BaseDirectory);
            Assert.True(certDir != null, "No certificate for the ctiOS stand-in: run stubs/ctios/trust-ca.sh (as root).");
            string file = files.PathOf("persons.json");
            File.WriteAllText(file, Persons);
            // The tests connect through service.Url, not through a fixed address.
            return CtiOsServer.Start(file, User, Password, 0, certDir);
        }

        /// <summary>
        /// A geodatabase formatted from the shipped template with anonymised owners (OPSUB) and
        /// ownerships (VLA) imported, and the settings as the pane holds them after they were saved
        /// twice: the password encrypted in place with the add-in's key by each save.
        /// </summary>
        static async Task<(string gdb, ISKNParameters config)> ImportedGdb(IsknFiles files, string url, string password)
        {
            var template = IsknFiles.Template();
            var config = IsknFiles.Config(template);
            string gdb = await files.CreateGdb(template);
            // OPSUB 9003 is a BSM row whose partners are 9001 and 9002. VLA row 4 points to 9999,
            // which the persons JSON does not contain.
            string vfk = new VfkWriter(template, changes: false)
                .Table("OPSUB",
                    new { ID = 9001, OPSUB_TYPE = "OFO" },
                    new { ID = 9002, OPSUB_TYPE = "OFO" },
                    new { ID = 9003, OPSUB_TYPE = "BSM", ID_JE_1_PARTNER_BSM = 9001, ID_JE_2_PARTNER_BSM = 9002 })
                .Table("VLA",
                    new { ID = 1, OPSUB_ID = 9001, TEL_ID = 71 },
                    new { ID = 2, OPSUB_ID = 9003, TEL_ID = 72 },
                    new { ID = 3, OPSUB_ID = 9001, TEL_ID = 72 },
                    new { ID = 4, OPSUB_ID = 9999, TEL_ID = 73 })
                .Save(files.PathOf("anonym_5.0.vfk"));
            // The import is awaited first, because the deanonymisation works on the rows it
            // writes.
            await new ISKNImportAction(gdb, config) { Document = new VfkDocument(vfk), Template = new VfkDocument(TemplatePath) }.StartAsync();

            config.DeanonymizeParams.WSDPServiceUrl = url;
            config.DeanonymizeParams.WSDPName = User;
            config.DeanonymizeParams.WSDPPassword = password;
            for (int save = 0; save < 2; save++)
                config.DeanonymizeParams.WSDPPassword = StringSecurity.TryEncrypt(config.DeanonymizeParams.WSDPPassword, Constants.ENCRYPTION_KEY);
            config.DeanonymizeParams.DeanonymPurpose = "Test";
            return (gdb, config);
        }

        /// <summary>
        /// An empty column stays null, and any numeric type the field returns is compared as a
        /// long.
        /// </summary>
        static long? Long(object value) => value == null ? null : Convert.ToInt64(value);

        [Fact]
        public async Task Deanonymize_FillsOwnersResolvedColumnsAndTheOwnershipKeys_AndWritesMetadata()
        {
            using (var files = new IsknFiles())
            using (var service = StartService(files))
            {
                var (gdb, config) = await ImportedGdb(files, service.Url, Password);

                var action = new ISKNDeanonymizeAction(gdb, config) { Template = new VfkDocument(TemplatePath) };
                // WaitAsync fails the test after two minutes instead of letting an unanswered call
                // hang it.
                await action.StartAsync().WaitAsync(TimeSpan.FromMinutes(2));

                // The rows are keyed by their anonymised ID.
                var opsub = IsknFiles.Rows(gdb, "OPSUB").ToDictionary(r => Long(r["ID"]));
                Assert.Equal(501, Long(opsub[9001]["ID_D"]));
                Assert.Equal("Jan", opsub[9001]["JMENO"]);
                // The date given as text in the JSON is stored as a DateTime.
                Assert.Equal(new DateTime(2004, 3, 12), opsub[9001]["DATUM_VZNIKU"]);
                Assert.Equal(502, Long(opsub[9002]["ID_D"]));
                Assert.Equal(503, Long(opsub[9003]["ID_D"]));
                // The partner columns keep the anonymised ids, and their _D columns receive the
                // resolved ones.
                Assert.Equal(9001, Long(opsub[9003]["ID_JE_1_PARTNER_BSM"]));
                Assert.Equal(501, Long(opsub[9003]["ID_JE_1_PARTNER_BSM_D"]));
                Assert.Equal(9002, Long(opsub[9003]["ID_JE_2_PARTNER_BSM"]));
                Assert.Equal(502, Long(opsub[9003]["ID_JE_2_PARTNER_BSM_D"]));

                var vla = IsknFiles.Rows(gdb, "VLA").OrderBy(r => Long(r["ID"])).Select(r => Long(r["OPSUB_ID_D"]));
                // In ID order, VLA 1 and 3 point to 9001 and resolve to 501, and VLA 2 points to
                // 9003 and resolves to 503. VLA 4 points to 9999 and stays null.
                Assert.Equal(new long?[] { 501, 503, 501, null }, vla);
                // The warning names the unresolved key 9999, the row ID 4 and the table VLA.
                Assert.Contains(action.Protocol.Items, i => i.Severity == ProtocolItemSeverity.Warning && i.Message == string.Format(Resources.STATUS_DEANONYMIZATION_KEY_NOT_FOUND, 9999, 4, "VLA"));

                var metadata = IsknFiles.Rows(gdb, ISKNWorkspaceMetadata.Name).Single(r => Equals(r["AKCE"], ISKNWorkspaceMetadata.ActionTitleDeanonym));
                Assert.Equal(ISKNWorkspaceMetadata.Success, metadata["STAV_AKCE"]);
                Assert.Equal("Test", metadata["UCEL_DEANONYMIZACE"]);
                Assert.Equal(User, metadata["UZIVATEL"]);
                // Six equals the three OPSUB rows plus the three VLA rows that received a resolved
                // id above.
                Assert.Equal(6, action.Protocol.TotalUpdatedCount);
                Assert.Equal(0, action.Protocol.TotalErrorCount);
                Assert.True(action.IsFinished && !action.IsFailed);
            }
        }

        [Fact]
        public async Task Deanonymize_WithWrongPassword_EndsInTheProtocolsErrorsAndWritesNothing()
        {
            using (var files = new IsknFiles())
            using (var service = StartService(files))
            {
                // Only the password differs from the credentials the server was started with.
                var (gdb, config) = await ImportedGdb(files, service.Url, "spatne");

                var action = new ISKNDeanonymizeAction(gdb, config) { Template = new VfkDocument(TemplatePath) };
                // The action surfaces the failure as an ISKNException. The underlying
                // SecurityAccessDeniedException is kept on the protocol item.
                await Assert.ThrowsAsync<ISKNException>(() => action.StartAsync().WaitAsync(TimeSpan.FromMinutes(2)));

                Assert.True(action.IsFailed);
                var error = action.Protocol.Items.Last(i => i.Severity == ProtocolItemSeverity.Error);
                // The failure is reported at row 1 of OPSUB, the first row the action sends.
                Assert.StartsWith(string.Format(Resources.ERR_DEANONYMIZE_ROW, 1, "OPSUB"), error.Message);
                Assert.IsType<SecurityAccessDeniedException>(error.Exception);
                // No row of either table received a resolved id.
                Assert.All(IsknFiles.Rows(gdb, "OPSUB"), r => Assert.Null(r["ID_D"]));
                Assert.All(IsknFiles.Rows(gdb, "VLA"), r => Assert.Null(r["OPSUB_ID_D"]));
                var metadata = IsknFiles.Rows(gdb, ISKNWorkspaceMetadata.Name).Single(r => Equals(r["AKCE"], ISKNWorkspaceMetadata.ActionTitleDeanonym));
                // A metadata row is written even on failure, with the Fail state.
                Assert.Equal(ISKNWorkspaceMetadata.Fail, metadata["STAV_AKCE"]);
            }
        }
    }
}
