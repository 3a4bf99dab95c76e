/*
 * Tests Workspace, which opens the datasets of a file geodatabase. Each test gets a new instance
 * of the class, so the constructor builds a fresh geodatabase with Stubs.Gdb and Dispose deletes
 * its directory. The tests check the existence queries for tables, feature classes and
 * relationship classes, the open methods, and the name prefix the workspace puts before each
 * dataset name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ArcGIS.Core.Data;
using RALRARIX.Pro.Components.Geodatabase;
using Stubs.Gdb;
using Xunit;

namespace RALRARIX.Tests.Components
{
    /// <summary>The workspace the actions and the model open: datasets of a file geodatabase.</summary>
    public class WorkspaceTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps the tests from sharing a directory.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "ws-" + Guid.NewGuid().ToString("N"));
        string Gdb => Path.Combine(_dir, "iskn.gdb");

        public WorkspaceTests()
        {
            using (var db = GdbDatabase.Create(Gdb))
            {
                // There is one table, one feature class and one relationship between them, so each
                // existence query has a positive and a negative case.
                db.CreateDataset(new GdbDataset { Name = "PAR", Fields = { new GdbField("ID", GdbFieldType.Double), new GdbField("KMENOVE_CISLO_PAR", GdbFieldType.Integer) } });
                db.CreateDataset(new GdbDataset { Name = "OP_L", Kind = "FeatureClass", GeometryType = "Polyline", Wkid = 5514, Fields = { new GdbField("PAR_ID", GdbFieldType.Double) } });
                db.CreateRelationship(new GdbRelationship { Name = "PAR_OP_L", Origin = "PAR", Destination = "OP_L", OriginPrimaryKey = "ID", OriginForeignKey = "PAR_ID" });
                db.Insert("PAR", new Dictionary<string, object> { ["ID"] = 1001.0, ["KMENOVE_CISLO_PAR"] = 12 });
                db.Insert("PAR", new Dictionary<string, object> { ["ID"] = 1002.0, ["KMENOVE_CISLO_PAR"] = 13 });
            }
        }

        public void Dispose() { if (Directory.Exists(_dir)) Directory.Delete(_dir, true); }

        [Fact]
        public void Workspace_OpensTablesAndFeatureClasses_AndTellsWhichKindOfDatasetExists()
        {
            // With an empty prefix, names are looked up exactly as given.
            using (var workspace = new Workspace(Gdb, string.Empty))
            {
                Assert.True(workspace.TableExists("PAR"));
                // The lookup ignores case.
                Assert.True(workspace.TableExists("par"));
                // A feature class does not count as a table, and the reverse holds as well.
                Assert.False(workspace.TableExists("OP_L"));
                Assert.True(workspace.FeatureClassExists("OP_L"));
                Assert.False(workspace.FeatureClassExists("PAR"));
                Assert.True(workspace.RelationshipClassExists("PAR_OP_L"));
                Assert.False(workspace.RelationshipClassExists("BUD_OP_L"));

                using (Table par = workspace.OpenTable("PAR"))
                using (RowCursor rows = par.Search(new QueryFilter { WhereClause = "KMENOVE_CISLO_PAR = 13" }, false))
                {
                    Assert.Equal(2, par.GetCount());
                    Assert.True(rows.MoveNext());
                    // Field names are qualified with the table name. Only row 1002 has
                    // KMENOVE_CISLO_PAR 13.
                    Assert.Equal(1002.0, rows.Current["PAR.ID"]);
                }
                using (FeatureClass lines = workspace.OpenFc("OP_L"))
                    Assert.Equal("Shape", lines.GetDefinition().GetShapeField());
                // Each open method throws for the wrong kind of dataset and for a name that does
                // not exist.
                Assert.ThrowsAny<Exception>(() => workspace.OpenFc("PAR"));
                Assert.ThrowsAny<Exception>(() => workspace.OpenTable("BUD"));
            }
        }

        [Fact]
        public void Workspace_PutsThePrefixBeforeEveryName_AndFailsForAMissingGeodatabase()
        {
            using (var db = GdbDatabase.Open(Gdb))
                db.CreateDataset(new GdbDataset { Name = "ISKN_PAR", Fields = { new GdbField("ID", GdbFieldType.Double) } });

            using (var workspace = new Workspace(Gdb, "ISKN_"))
            {
                Assert.True(workspace.TableExists("PAR"));
                using (Table par = workspace.OpenTable("PAR"))
                    Assert.Equal("ISKN_PAR", par.GetName());
            }
            // The constructor itself throws for a missing geodatabase, before any dataset is
            // opened.
            Assert.ThrowsAny<Exception>(() => new Workspace(Path.Combine(_dir, "none.gdb"), string.Empty));
        }
    }
}
