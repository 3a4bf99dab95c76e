using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using RALRARIX.WSDP.API;
using Stubs.CtiOs;
using Xunit;

namespace RALRARIX.Tests.Wsdp
{
    /// <summary>D1: resolving anonymised owner ids through ctiOS (CtiOsProxy) against the stubs/ctios stand-in.</summary>
    public class CtiOsProxyTests
    {
        /// <summary>
        /// OLD has a validity end already past, so it should come back as TimeoutReached; GONE
        /// points at a person id missing from persons, so it should come back as OpsubNotExist.
        /// </summary>
        const string Persons = @"{
  ""posIdents"": {
    ""AX1"": { ""osId"": ""501"" },
    ""AX2"": { ""osId"": ""502"", ""validUntil"": ""2099-12-31"" },
    ""OLD"": { ""osId"": ""501"", ""validUntil"": ""2001-01-01"" },
    ""GONE"": { ""osId"": ""999"" }
  },
  ""persons"": {
    ""501"": { ""opsubType"": ""OFO"", ""jmeno"": ""Jan"", ""prijmeni"": ""Dvořák"", ""datumVzniku"": ""2004-03-12"", ""psc"": ""26601"" },
    ""502"": { ""opsubType"": ""OPO"", ""nazev"": ""Lesy Beroun a.s."", ""ico"": ""12345678"" }
  }
}";

        static CtiOsServer StartService()
        {
            string certDir = CtiOsServer.FindCertDirectory(AppContext.BaseDirectory);
            Assert.True(certDir != null, "No certificate for the ctiOS stand-in: run stubs/ctios/trust-ca.sh (as root).");
            // A unique name per call keeps concurrently running tests from overwriting each
            // other's fixture.
            string file = Path.Combine(Path.GetTempPath(), "ctios-persons-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, Persons);
            // The file is deleted as soon as Start returns or throws, so the server must have read
            // it within Start.
            try { return CtiOsServer.Start(file, "wsdp", "tajne", 0, certDir); }
            finally { File.Delete(file); }
        }

        [Fact]
        public async Task ResolveOpSubIds_FillsRequestedFieldsOfKnownIds_AndReportsTheOthersAsInvalid()
        {
            using var service = StartService();
            using var proxy = new CtiOsProxy("wsdp", "tajne", new EndpointAddress(service.Url));
            string[] fields = { "ID", "JMENO", "PRIJMENI", "NAZEV", "ICO", "DATUM_VZNIKU", "PSC" };

            // WaitAsync bounds the call at two minutes, so a hanging service fails the test
            // instead of blocking it.
            using var result = await proxy.ResolveOpSubIds(new[] { "AX1", "AX2", "OLD", "GONE", "NOPE" }, fields).WaitAsync(TimeSpan.FromMinutes(2));

            Assert.True(result.HasResolvedPosIds, "Nothing resolved: " + result.InvalidPosIds.FirstOrDefault().Value?.InnerException);
            var resolved = result.ResolvedPosIds.ToDictionary(p => p.Key, p => p.Value);
            // AX1 maps to person 501, which has no NAZEV or ICO, so those slots are null and
            // become empty here; NOPE is absent from posIdents and becomes InvalidPosId.
            Assert.Equal(new[] { "501", "Jan", "Dvořák", "", "", "12.03.2004 00:00:00", "26601" }, resolved["AX1"].Select(v => v ?? ""));
            Assert.Equal(new[] { "502", "", "", "Lesy Beroun a.s.", "12345678", "", "" }, resolved["AX2"].Select(v => v ?? ""));
            Assert.Equal(2, resolved.Count);
            var invalid = result.InvalidPosIds.ToDictionary(p => p.Key, p => p.Value.State);
            Assert.Equal(PosIdentsErrors.TimeoutReached, invalid["OLD"]);
            Assert.Equal(PosIdentsErrors.OpsubNotExist, invalid["GONE"]);
            Assert.Equal(PosIdentsErrors.InvalidPosId, invalid["NOPE"]);
            Assert.Equal(3, invalid.Count);
            Assert.Null(result.ServiceWarningMessage);
        }

        [Fact]
        public async Task ResolveOpSubIds_WithWrongPassword_ReportsEveryIdAsServiceError()
        {
            using var service = StartService();
            // The password differs from the one the service was started with, so no identifier
            // resolves.
            using var proxy = new CtiOsProxy("wsdp", "spatne", new EndpointAddress(service.Url));

            using var result = await proxy.ResolveOpSubIds(new[] { "AX1", "AX2" }, new[] { "ID", "JMENO" }).WaitAsync(TimeSpan.FromMinutes(2));

            Assert.False(result.HasResolvedPosIds);
            Assert.Equal(new[] { "AX1", "AX2" }, result.InvalidPosIds.Select(p => p.Key).OrderBy(k => k));
            Assert.All(result.InvalidPosIds, p =>
            {
                Assert.Equal(PosIdentsErrors.ServiceError, p.Value.State);
                Assert.IsType<System.ServiceModel.Security.SecurityAccessDeniedException>(p.Value.InnerException);
            });
        }
    }
}
