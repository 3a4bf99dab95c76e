using ArcGIS.Core.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RALRARIX.Pro.Components.Geodatabase
{
    /// <summary>
    /// An open file geodatabase. Dataset names passed to its methods are given without the table
    /// name prefix (the schema prefix of an enterprise geodatabase), which is added here.
    /// </summary>
    public class Workspace : IDisposable
    {
        /// <summary>
        /// Path to the geodatabase as given.
        /// </summary>
        protected string _path;

        /// <summary>
        /// Gets the prefix put before every dataset name.
        /// </summary>
        public string TableNamePrefix { get; private set; }

        /// <summary>
        /// Gets the opened geodatabase.
        /// </summary>
        public ArcGIS.Core.Data.Geodatabase Database { get; private set; }

        /// <summary>
        /// Opens the geodatabase; throws if it does not exist.
        /// </summary>
        /// <param name="path">Path to the file geodatabase (.gdb folder).</param>
        /// <param name="tableNamePrefix">Prefix of the dataset names, empty for a file geodatabase.</param>
        public Workspace(string path, string tableNamePrefix)
        {
            _path = path;
            TableNamePrefix = tableNamePrefix ?? string.Empty;
            Database = new ArcGIS.Core.Data.Geodatabase(new FileGeodatabaseConnectionPath(new Uri(Path.GetFullPath(path))));
        }

        public Table OpenTable(string name)
        {
            return Database.OpenDataset<Table>(TableNamePrefix + name);
        }

        public FeatureClass OpenFc(string name)
        {
            return Database.OpenDataset<FeatureClass>(TableNamePrefix + name);
        }

        /// <summary>
        /// Gets whether a table (not a feature class) of that name exists.
        /// </summary>
        public bool TableExists(string name)
        {
            return Exists(Database.GetDefinitions<TableDefinition>(), name);
        }

        public bool FeatureClassExists(string name)
        {
            return Exists(Database.GetDefinitions<FeatureClassDefinition>(), name);
        }

        public bool RelationshipClassExists(string name)
        {
            return Exists(Database.GetDefinitions<RelationshipClassDefinition>(), name);
        }

        /// <summary>
        /// Names are compared without regard to case, as the geodatabase does.
        /// </summary>
        private bool Exists<T>(IReadOnlyList<T> definitions, string name) where T : Definition
        {
            bool exists = definitions.Any(d => string.Equals(d.GetName(), TableNamePrefix + name, StringComparison.OrdinalIgnoreCase));
            foreach (var definition in definitions)
            {
                definition.Dispose();
            }
            return exists;
        }

        /// <summary>
        /// Closes the geodatabase.
        /// </summary>
        public void Dispose()
        {
            if (Database != null)
            {
                Database.Dispose();
                Database = null;
            }
        }
    }
}
