/*
 * Checks the settings loader. Config.json goes through export and reload, and the user's choices
 * must survive under the shipped keys. The template file is picked by version and GP flag, then
 * its tables and feature classes are merged with the saved lists.
 */
using System;
using System.IO;
using System.Linq;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Parameters;
using Xunit;

namespace RALRARIX.Tests.Iskn
{
    public class ParametersTests
    {
        [Fact]
        public void Config_LoadsShippedFileAndExportsItUnderTheSameKeys()
        {
            using (var files = new IsknFiles())
            {
                var config = ParametersLoader.LoadConfigFromFile(IsknFiles.ConfigPath);
                // One choice is moved away from the shipped values so the round trip proves that
                // choices are written, not reloaded from defaults.
                config.ImportParams.TablesForImport.Single(t => t.Name == "SBM").DoImport = false;
                config.VectorizeParams.TruncateBefore = true;

                string exported = files.PathOf("Config.json");
                // The export goes into the temporary folder, so the shipped file beside the
                // assembly stays as it is.
                ParametersLoader.ExportConfigToFile(exported, config);
                var reloaded = ParametersLoader.LoadConfigFromFile(exported);

                Assert.Equal(config.ImportParams.TablesForImport.Select(t => (t.Name, t.DoImport)), reloaded.ImportParams.TablesForImport.Select(t => (t.Name, t.DoImport)));
                Assert.Equal(config.VectorizeParams.FcForVectorization.Select(f => (f.Name, f.DoVectorize)), reloaded.VectorizeParams.FcForVectorization.Select(f => (f.Name, f.DoVectorize)));
                Assert.Equal(100, reloaded.ImportParams.MaxErrorCount);
                Assert.True(reloaded.VectorizeParams.TruncateBefore);
                Assert.Equal(config.DeanonymizeParams.WSDPServiceUrl, reloaded.DeanonymizeParams.WSDPServiceUrl);
                // The "all" flags are not saved: they follow from the lists.
                Assert.False(reloaded.ImportParams.ImportAll);
                Assert.True(reloaded.VectorizeParams.VectorizeAll);
                string json = File.ReadAllText(exported);
                // The vectorize list is stored under FcForGeometryCreation, not under its property
                // name, and the derived flag is not written at all.
                Assert.Contains("\"FcForGeometryCreation\"", json);
                Assert.DoesNotContain("ImportAll", json);

                // A file holding only an empty GeometryCreationParameters section must be refused
                // with ISKNException, not filled with defaults.
                File.WriteAllText(exported, "{ \"GeometryCreationParameters\": { } }");
                Assert.Throws<ISKNException>(() => ParametersLoader.LoadConfigFromFile(exported));
            }
        }

        [Fact]
        public void Template_IsChosenByVersionAndGpAndMergedWithSavedChoices()
        {
            using (var files = new IsknFiles())
            {
                string shipped = Path.Combine(IsknFiles.TemplateDir, "ISKN_5.0.vfk");
                // The three copies of one shipped template differ only in file name, so the file
                // the loader picks shows through Name, DisplayName and the reported version.
                File.Copy(shipped, files.PathOf("ISKN_5.0.vfk"));
                File.Copy(shipped, files.PathOf("ISKN_5.0_GP.vfk"));
                File.Copy(shipped, files.PathOf("ISKN_4.9.vfk"));

                Assert.Equal("ISKN_5.0", ParametersLoader.GetAndLoadVfkTemplate(files.Dir, "5.0", false).Name);
                var gp = ParametersLoader.GetAndLoadVfkTemplate(files.Dir, "5.0", true);
                Assert.Equal("5.0_GP", gp.DisplayName);
                Assert.Equal("5.0", gp.Header.Version);
                Assert.Equal("4.9", ParametersLoader.GetAndLoadVfkTemplate(files.Dir, "4.9", false).Header.Version);
                // With no file for version 6.1, the loader is expected to throw.
                Assert.ThrowsAny<Exception>(() => ParametersLoader.GetAndLoadVfkTemplate(files.Dir, "6.1", false));

                var config = ParametersLoader.LoadConfigFromFile(IsknFiles.ConfigPath);
                // The saved list is changed in three ways: PAR is turned off, a table unknown to
                // the template is added, and SBM is removed.
                config.ImportParams.TablesForImport.Single(t => t.Name == "PAR").DoImport = false;
                config.ImportParams.TablesForImport.Add(new TableImportParameters("XYZ", true, null));
                config.ImportParams.TablesForImport.RemoveAll(t => t.Name == "SBM");
                var tables = ParametersLoader.LoadTableParameters(config.ImportParams, gp);
                var fcs = ParametersLoader.LoadFeatureClassParameters(config.VectorizeParams, gp);

                Assert.False(tables.Single(t => t.Name == "PAR").DoImport);
                // Field definitions come from the template, with ID as the primary key of PAR.
                Assert.Equal("ID", tables.Single(t => t.Name == "PAR").Fields.First(f => f.IsPrimaryKey).Name);
                // SBM is missing from the saved list, yet it still comes from the template, turned
                // off.
                Assert.False(tables.Single(t => t.Name == "SBM").DoImport);
                // Tables absent from the template are dropped, and so is the metadata table that
                // VfkDocument appends after a file's own blocks.
                Assert.DoesNotContain(tables, t => t.Name == "XYZ" || t.Name == ISKNWorkspaceMetadata.Name);
                Assert.Equal(16, fcs.Count);
            }
        }
    }
}
