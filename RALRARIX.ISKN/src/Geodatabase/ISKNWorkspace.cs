/*
 * Adds geodatabase operations for a data model described by VFK template sentences on top of the
 * base Workspace: reading the metadata table, finding and deleting rows, and building tables,
 * feature classes and coded-value domains. Dataset names get TableNamePrefix when opened by name.
 * Database, TableNamePrefix and _path come from the base class. The index and relationship-class
 * methods read the template's 'B' and 'R' sentences and gather names through the private helpers.
 * They then report the step count to the progress sink and hand generated scripts to
 * ISKNPythonExecuter.
 */
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Geodatabase;
using System;
using System.Collections.Generic;
using ArcGIS.Core.Data;
using System.Threading;
using System.Linq;
using System.Windows;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Core.Data.DDL;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.ISKN.Python;

namespace RALRARIX.ISKN.Geodatabase
{
  public class ISKNWorkspace : Workspace
  {
    public ISKNWorkspace(string path, string tableNamePrefix) : base(path, tableNamePrefix)
    {
    }

    /// <summary>
    /// Maps each table to the names of its indexes that cover exactly one field and that field is
    /// one of the table's relationship key fields; indexes whose name contains "PK_IDX" are left
    /// out. A table with no such index gets no entry, and an index name is stored once even if its
    /// field is listed twice.
    /// </summary>
    private Dictionary<string, List<string>> GetRcAttIndexes(Dictionary<string, List<string>> rcFields)
    {
      Dictionary<string, List<string>> rcIndexes = new Dictionary<string, List<string>>();


      foreach (string strKey in rcFields.Keys)
      {
        if (rcFields[strKey].Count > 0)
        {
          using (TableDefinition tableDefinition = this.Database.GetDefinition<TableDefinition>(strKey))
          {
            IReadOnlyList<ArcGIS.Core.Data.Index> table_indexes = tableDefinition.GetIndexes();

            foreach (ArcGIS.Core.Data.Index ind in table_indexes)
            {
              if (!ind.GetName().Contains("PK_IDX"))
              {
                IReadOnlyList<ArcGIS.Core.Data.Field> fds = ind.GetFields();
                if (fds.Count == 1)
                {
                  if (rcFields[strKey].Contains(fds.ElementAt(0).Name))
                  {
                    if (!rcIndexes.ContainsKey(strKey)) rcIndexes[strKey] = new List<string>();
                    if (!rcIndexes[strKey].Contains(ind.GetName())) rcIndexes[strKey].Add(ind.GetName());
                  }
                }
              }
            }
          }
        }
      }

      return rcIndexes;
    }

    /// <summary>
    /// For every 'B' sentence, looks for an index named exactly "{Name}_PK_IDX" (for example
    /// "PARCELY_PK_IDX") and maps the table name to it. Tables without that index are not in the
    /// result.
    /// </summary>
    private Dictionary<string, string> GetCustomAttributeIndexes(VfkDocument template)
    {
      Dictionary<string, string> indexes = new Dictionary<string, string>();

      foreach (VfkSentence sentence in template)
      {
        if (sentence.VfkBlockType == 'B')
        {
          List<ArcGIS.Core.Data.Index> table_index = new List<ArcGIS.Core.Data.Index>();
          using (Table tbl = this.OpenTable(sentence.Name))
          {
            table_index = tbl.GetDefinition().GetIndexes().Where<ArcGIS.Core.Data.Index>(x => x.GetName() == string.Format("{0}_{1}", sentence.Name, "PK_IDX")).ToList();
          }

          if (table_index.Count > 0)
          {
            indexes.Add(sentence.Name, table_index.ElementAt(0).GetName());
            // Only the index name is kept, so the index object is released right after it is read.
            table_index.ElementAt(0).Dispose();
          }
        }
      }

      return indexes;
    }

    /// <summary>
    /// A field whose DomainName matches an existing domain becomes a domain field built from a copy
    /// of that domain. Any other field gets a plain field of its VFK data type.
    /// </summary>
    private FieldDescription GetFieldDescription(VfkField field)
    {
      FieldDescription fieldDescription = null;

      IReadOnlyList<ArcGIS.Core.Data.Domain> domains = this.Database.GetDomains();
      domains = domains.Where(x => x.GetName() == field.DomainName).ToList();

      if (domains.Count > 0)
      {
        CodedValueDomain domain = domains.ElementAt(0) as CodedValueDomain;
        fieldDescription = FieldDescription.CreateDomainField(field.Name, new CodedValueDomainDescription(domain));
      }
      else fieldDescription = new FieldDescription(field.Name, field.DataType);

      // Every field is nullable, and the VFK text length, precision and decimal places map onto
      // Length, Precision and Scale.
      fieldDescription.AliasName = field.Name;
      fieldDescription.IsNullable = true;
      fieldDescription.Length = field.TextPrecision;
      fieldDescription.Precision = field.Precision;
      fieldDescription.Scale = field.DecimalPrecision;

      return fieldDescription;
    }

    /// <summary>
    /// Reads VERZE from the first metadata row whose action is CreateDM. A missing row, and any
    /// other failure, ends in an ISKNException naming the workspace path.
    /// </summary>
    public string GetDMVersion()
    {
      try
      {
        using (Table tbl = this.Database.OpenDataset<Table>(TableNamePrefix + ISKNWorkspaceMetadata.Name))
        {
          QueryFilter queryFilter = new QueryFilter
          {
            WhereClause = string.Format("{0} = '{1}'", ISKNWorkspaceMetadata.ActionTitleField, ISKNWorkspaceMetadata.ActionTitleCreateDM)
          };

          using (RowCursor cursor = tbl.Search(queryFilter, true))
          {
            int fieldIndex = cursor.FindField("VERZE");

            cursor.MoveNext();
            if (cursor.Current != null) return cursor.Current.GetOriginalValue(fieldIndex).ToString();
            else throw new ISKNException(string.Format(Properties.Resources.ERR_DM_VERSION, _path));
          }
        }
      }
      catch (ISKNException)
      {
        // ISKNException is rethrown unchanged so the general handler below does not wrap it a
        // second time.
        throw;
      }
      catch (Exception ex)
      {
        throw new ISKNException(string.Format(Properties.Resources.ERR_DM_VERSION, _path), ex);
      }
    }


    /// <summary>
    /// Reads the GP flag from the same CreateDM metadata row. The stored value must be NumericTrue
    /// (1) or NumericFalse (0); any other value, or no row, raises ISKNException.
    /// </summary>
    public bool ContainsGP()
    {
      try
      {
        using (Table tbl = this.Database.OpenDataset<Table>(TableNamePrefix + ISKNWorkspaceMetadata.Name))
        {
          QueryFilter queryFilter = new QueryFilter
          {
            WhereClause = string.Format("{0} = '{1}'", ISKNWorkspaceMetadata.ActionTitleField, ISKNWorkspaceMetadata.ActionTitleCreateDM)
          };

          using (RowCursor cursor = tbl.Search(queryFilter, true))
          {
            int fieldIndex = cursor.FindField(ISKNWorkspaceMetadata.GpTemplateField);

            cursor.MoveNext();
            if (cursor.Current != null)
            {
              int val = Convert.ToInt16(cursor.Current.GetOriginalValue(fieldIndex));

              if (val == ISKNWorkspaceMetadata.NumericTrue) return true;
              else if (val == ISKNWorkspaceMetadata.NumericFalse) return false;
              else throw new ISKNException(string.Format(Properties.Resources.ERR_DM_GP, _path));
            }
            else throw new ISKNException(string.Format(Properties.Resources.ERR_DM_GP, _path));
          }
        }
      }
      catch (ISKNException)
      {
        throw;
      }
      catch (Exception ex)
      {
        throw new ISKNException(string.Format(Properties.Resources.ERR_DM_GP, _path), ex);
      }
    }

    /// <summary>
    /// pksIndexes are positions shared by the sentence's values and the row buffer's editable
    /// fields, so both must list fields in the same order. Example: ID (Integer) "42" and KOD
    /// (String) "O'K" give "ID = 42 AND KOD = 'O''K'".
    /// </summary>
    public Row GetRow(VfkDataSentence dataSentence, RowBuffer rowBuffer, List<int> pksIndexes)
    {
      List<Field> fields = rowBuffer.GetFields().Where(x => x.IsEditable == true).ToList();

      try
      {
        List<string> query = new List<string>();
        foreach (int v in pksIndexes)
        {
          // An empty key value adds no condition, so if every key is empty the where clause is an
          // empty string.
          if (String.IsNullOrEmpty(dataSentence.Values[v])) continue;
          if (fields.ElementAt(v).FieldType == FieldType.String)
            query.Add(string.Format("{0} = '{1}'", fields.ElementAt(v).Name, dataSentence.Values[v].Replace("'", "''")));
          else if (fields.ElementAt(v).FieldType == FieldType.Date)
            query.Add(string.Format("{0} = timestamp '{1}'", fields.ElementAt(v).Name, dataSentence.Values[v].Replace("'", "''")));
          else
            query.Add(string.Format("{0} = {1}", fields.ElementAt(v).Name, dataSentence.Values[v]));

        }

        QueryFilter qf = new QueryFilter();
        qf.WhereClause = string.Join(" AND ", query.ToArray());

        return GetRow(dataSentence.Name, qf);
      }
      finally
      {
        // The Field objects are disposed only after the query has run, since their names and types
        // are read while building it.
        foreach (Field field in fields)
        {
          field.Dispose();
        }
      }
    }

    /// <summary>
    /// Searches the prefixed table without recycling, so the returned Row is its own object, not
    /// one reused by the cursor. Only the first matching row is returned.
    /// </summary>
    public Row GetRow(string tableName, QueryFilter queryFilter)
    {
      using (Table table = this.Database.OpenDataset<Table>(TableNamePrefix + tableName))
      {
        using (RowCursor tableCursor = table.Search(queryFilter, false))
        {
          Row pRow = null;
          tableCursor.MoveNext();

          pRow = tableCursor.Current;
          return pRow;
        }
      }
    }

    /// <summary>
    /// Deletes the given object IDs in IN-list batches of at most 1000 and adds the count of rows
    /// each batch matched before deletion to rowCount. Example: 2500 IDs give ceil(2.5) = 3 batches
    /// of 1000, 1000 and 500. Cancellation is checked before each batch, so batches already run
    /// stay deleted.
    /// </summary>
    public void DeleteRows(Table table, List<long> oids, CancellationToken ct, ref int rowCount)
    {
      QueryFilter qf = new QueryFilter();
      if (oids.Count > 1000)
      {
        int count = (int)Math.Ceiling(oids.Count / 1000d);

        for (int i = 0; i < count; i++)
        {

          ct.ThrowIfCancellationRequested();

          List<long> subset = null;

          if (oids.Count - (i * 1000) > 1000) subset = oids.GetRange(i * 1000, 1000);
          else subset = oids.GetRange(i * 1000, oids.Count - (i * 1000));

          qf.WhereClause = string.Format("{0} IN ({1})", table.GetDefinition().GetObjectIDField(), string.Join(", ", subset.ToArray()));
          rowCount += table.GetCount(qf);
          table.DeleteRows(qf);
        }
      }
      else
      {
        qf.WhereClause = string.Format("{0} IN ({1})", table.GetDefinition().GetObjectIDField(), string.Join(", ", oids.ToArray()));
        rowCount += table.GetCount(qf);
        table.DeleteRows(qf);
      }

    }

    /// <summary>
    /// Deletes every feature, since no object ID is null, and returns the count before minus the
    /// count after deletion.
    /// </summary>
    public int TruncateFc(string name)
    {
      using (FeatureClass featureClass = this.Database.OpenDataset<FeatureClass>(TableNamePrefix + name))
      {
        QueryFilter qf = new QueryFilter();
        qf.WhereClause = string.Format("{0} IS NOT NULL", featureClass.GetDefinition().GetObjectIDField());
        int featuresCount = featureClass.GetCount(qf);

        featureClass.DeleteRows(qf);
        return featuresCount - featureClass.GetCount(qf);
      }
    }

    /// <summary>
    /// Same as TruncateFc for a plain table: every row is deleted and the number removed is
    /// returned.
    /// </summary>
    public int TruncateTable(string name)
    {
      using (Table table = this.Database.OpenDataset<Table>(TableNamePrefix + name))
      {
        QueryFilter qf = new QueryFilter();
        qf.WhereClause = string.Format("{0} IS NOT NULL", table.GetDefinition().GetObjectIDField());
        int rowCount = table.GetCount(qf);

        table.DeleteRows(qf);
        return rowCount - table.GetCount(qf);
      }
    }

    /// <summary>
    /// Builds one field description per VFK field and creates a table named block.Name as given. A
    /// failed Build raises ISKNException.
    /// </summary>
    public void CreateTable(VfkBlockSentence block)
    {
      List<FieldDescription> listOfFields = new List<FieldDescription>();

      foreach (VfkField field in block.Fields)
      {
        listOfFields.Add(GetFieldDescription(field));
      }

      TableDescription ISKNMetadataTableDescription = new TableDescription(block.Name, listOfFields);
      ISKNMetadataTableDescription.AliasName = block.Name;
      SchemaBuilder schemaBuilderMetadataTableCreation = new SchemaBuilder(this.Database);

      schemaBuilderMetadataTableCreation.Create(ISKNMetadataTableDescription);

      if (!schemaBuilderMetadataTableCreation.Build())
        throw new ISKNException(string.Format(Properties.Resources.ERR_CREATE_TABLE, block.Name));
    }

    public void CreateFeatureClass(VfkFeatureBlockSentence feature)
    {
      List<FieldDescription> listOfFields = new List<FieldDescription>();

      foreach (VfkField field in feature.Fields)
      {
        listOfFields.Add(GetFieldDescription(field));
      }

      // Every feature class gets the block's geometry type and a spatial reference built from WKID
      // 5514.
      ShapeDescription shapeDescription = new ShapeDescription(feature.GeomType, ArcGIS.Core.Geometry.SpatialReferenceBuilder.CreateSpatialReference(5514));


      FeatureClassDescription ISKNLinesDescription
          = new FeatureClassDescription(feature.Name,
                                          listOfFields,
                                          shapeDescription);
      ISKNLinesDescription.AliasName = feature.Name;

      SchemaBuilder schemaBuilderLinesFeatureClassCreation
          = new SchemaBuilder(this.Database);

      schemaBuilderLinesFeatureClassCreation.Create(ISKNLinesDescription);

      if (!schemaBuilderLinesFeatureClassCreation.Build())
        throw new ISKNException(string.Format(Properties.Resources.ERR_CREATE_FEATURE_CLASS, feature.Name));
    }

    public void CreateDomain(VfkBlockSentence sentence, Dictionary<object, string> codesDescriptions)
    {
      // The codes come as the text of the template's data lines; the domain takes values of its
      // field type.
      FieldType codeType = sentence.Fields.ElementAt(0).DataType;
      // Example: for an Integer field, keys "1" and "12" become 1L and 12L; for Double, "1.5" is
      // parsed with invariant culture. Other types keep their key. Two keys that convert to the
      // same value, such as "01" and "1", make ToDictionary throw. SortedList orders the codes.
      SortedList<object, string> codes_descriptions
          = new SortedList<object, string>(codesDescriptions.ToDictionary(
              x => codeType == FieldType.Integer ? long.Parse(x.Key.ToString()) : codeType == FieldType.Double ? double.Parse(x.Key.ToString(), System.Globalization.CultureInfo.InvariantCulture) : x.Key,
              x => x.Value));
      CodedValueDomainDescription cvd = new CodedValueDomainDescription(
                  sentence.Name,
                  sentence.Fields.ElementAt(0).DataType,
                  codes_descriptions)
      {
        MergePolicy = MergePolicy.DefaultValue,
        SplitPolicy = SplitPolicy.DefaultValue
      };

      SchemaBuilder schemaBuilderDomain = new SchemaBuilder(
          this.Database);

      schemaBuilderDomain.Create(cvd);

      if (!schemaBuilderDomain.Build())
        throw new ISKNException(string.Format(Properties.Resources.ERR_CREATE_DOMAIN, sentence.Name));
    }

    /// <summary>
    /// The name is read first so the error message can still name the table.
    /// </summary>
    public void Delete(Table table)
    {
      string tableName = table.GetName();

      TableDescription tableDescription = new TableDescription(table.GetDefinition());

      SchemaBuilder schemaBuilderTableDeletion = new SchemaBuilder(this.Database);

      schemaBuilderTableDeletion.Delete(tableDescription);

      if (!schemaBuilderTableDeletion.Build()) throw new ISKNException(string.Format(Properties.Resources.ERR_DELETE_TABLE, tableName));
    }

    /// <summary>
    /// Only coded-value domains are accepted; the cast throws for any other domain type.
    /// </summary>
    public void DeleteDomain(Domain domain)
    {
      string domainName = domain.GetName();

      CodedValueDomainDescription cvdd = new CodedValueDomainDescription((ArcGIS.Core.Data.CodedValueDomain)domain);

      SchemaBuilder schemaBuilderMetadataDomainDeletion
          = new SchemaBuilder(this.Database);

      schemaBuilderMetadataDomainDeletion.Delete(cvdd);

      if (!schemaBuilderMetadataDomainDeletion.Build()) throw new ISKNException(string.Format(Properties.Resources.ERR_DELETE_DOMAIN, domainName));
    }

    public void RemoveAttributeIndexesAndRelationshipClasses(VfkDocument template, IProgress<ActionProgress> statusProgress)
    {
      // Each existing relationship class adds its origin foreign key under the destination class
      // and its origin key under the origin class. These are the fields whose indexes are dropped
      // along with the class.
      Dictionary<string, List<string>> rcFields = new Dictionary<string, List<string>>();
      List<VfkSentence> relationshipClasses = new List<VfkSentence>();

      foreach (VfkSentence v in template)
      {
        if (v.VfkBlockType == 'R')
        {
          if (RelationshipClassExists(v.Name))
          {
            RelationshipClassDefinition rcd = this.Database.GetDefinition<RelationshipClassDefinition>(v.Name);
            string destinationClassName = rcd.GetDestinationClass();
            string originClassName = rcd.GetOriginClass();

            if (!rcFields.ContainsKey(destinationClassName)) rcFields[destinationClassName] = new List<string>();
            rcFields[destinationClassName].Add(rcd.GetOriginForeignKeyField());

            if (!rcFields.ContainsKey(originClassName)) rcFields[originClassName] = new List<string>();
            rcFields[originClassName].Add(rcd.GetOriginKeyField());

            relationshipClasses.Add(v);
          }
        }
      }

      Dictionary<string, string> custmIndexes = GetCustomAttributeIndexes(template);
      ISKNPythonExecuter pyExecuter = new ISKNPythonExecuter(statusProgress);
      string pyScript = string.Empty;

      if (relationshipClasses.Count > 0)
      {
        Dictionary<string, List<string>> rcIndexes = GetRcAttIndexes(rcFields);
        // One progress step per custom PK index, relationship class and relationship-key index;
        // for example 2 + 3 + 4 gives a maximum of 9.
        int progressMax = (custmIndexes.Count + relationshipClasses.Count + rcIndexes.Select(x => x.Value.Count).Sum());
        statusProgress.Report(new ActionProgress(null, null, progressMax));

        // Relationship classes are deleted before their key indexes, and both steps go into one
        // script run.
        pyScript = pyExecuter.GetDeleteRCScript(relationshipClasses, _path);
        pyScript = pyExecuter.GetDeleteRCIndexesScript(rcIndexes, pyScript);
        pyExecuter.Execute(pyScript);
      }
      else statusProgress.Report(new ActionProgress(null, null, custmIndexes.Count));

      // The PK_IDX indexes found from the template are removed in a separate script after the
      // relationship work.
      if (custmIndexes.Count > 0)
      {
        pyScript = pyExecuter.GetDeleteCustomIndexesScript(custmIndexes, _path);
        pyExecuter.Execute(pyScript);
      }
    }

    /// <summary>
    /// Creates the PK index of a 'B' table from its primary-key fields only if no index name on
    /// that table contains "PK_IDX". If createRC is set, it also creates the template's
    /// relationship classes that do not exist yet.
    /// </summary>
    public void CreateAttributeIndexesAndRelationshipClasses(VfkDocument template, IProgress<ActionProgress> statusProgress, bool createRC)
    {
      Dictionary<string, List<string>> nongISKNIndexed = new Dictionary<string, List<string>>();
      foreach (VfkSentence v in template)
      {
        if (v.VfkBlockType == 'B')
        {
          List<string> attIndexComponents = ((VfkBlockSentence)v).Fields.Where(x => x.IsPrimaryKey == true).Select(y => y.Name).ToList();
          if (attIndexComponents.Count > 0)
          {
            TableDefinition tableDefinition = this.Database.GetDefinition<TableDefinition>(v.Name);
            IReadOnlyList<ArcGIS.Core.Data.Index> table_indexes = tableDefinition.GetIndexes().Where(x => x.GetName().Contains("PK_IDX")).ToList();

            if (table_indexes.Count == 0) nongISKNIndexed.Add(v.Name, attIndexComponents);
          }
        }
      }

      List<VfkSentence> rcCreate = new List<VfkSentence>();

      if (createRC)
      {
        foreach (VfkSentence v in template)
        {
          if (v.VfkBlockType == 'R')
          {
            if (!this.RelationshipClassExists(v.Name)) rcCreate.Add(v);
          }
        }
      }

      // The progress maximum is the number of indexes plus relationship classes to create.
      statusProgress.Report(new ActionProgress(null, null, nongISKNIndexed.Count + rcCreate.Count));

      ISKNPythonExecuter pyExecuter = new ISKNPythonExecuter(statusProgress);
      string pyScript = string.Empty;
      if (nongISKNIndexed.Count > 0)
      {
        pyScript = pyExecuter.GetCreateIndexesScript(nongISKNIndexed, _path);
        pyExecuter.Execute(pyScript);
      }

      // Relationship classes are created after the indexes, in a separate script run.
      if (rcCreate.Count > 0)
      {
        pyScript = pyExecuter.GetCreateRCScript(rcCreate, _path);
        pyExecuter.Execute(pyScript);
      }
    }
  }
}
