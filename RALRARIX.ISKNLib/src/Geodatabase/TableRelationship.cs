/*
 * Describes a link in which rows of Dest carry one or two foreign key fields holding the ID of a
 * Source row, and turns that link into attribute queries in both directions. Source lookups read
 * the key from a Dest row and search Source's ID field. Dest lookups search Dest for rows whose
 * first or second key equals a Source ID. The ICursor methods leave the cursor for the caller to
 * release; the single-row helpers release theirs themselves.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF;

using RALRARIX.ISKNLib.Geodatabase;

namespace RALRARIX.ISKNLib.Geodatabase
{
    public class TableRelationship
    {
        public BaseTable Source;
        public BaseTable Dest;

        /// <summary>
        /// Name of the key field in Dest; SecondForeignKey is null when the link uses one key only.
        /// </summary>
        public string ForeignKey;
        public string SecondForeignKey;

        public TableRelationship(BaseTable ASource, BaseTable ADest, string sForeignKey)
        {
            Source = ASource;
            Dest = ADest;
            ForeignKey = sForeignKey;
            SecondForeignKey = null;
        }

        public TableRelationship(BaseTable ASource, BaseTable ADest, string sFirstForeignKey, string sSecondForeignKey)
        {
            Source = ASource;
            Dest = ADest;
            ForeignKey = sFirstForeignKey;
            SecondForeignKey = sSecondForeignKey;
        }

        /// <summary>
        /// Copies the references only, so the copy shares the same BaseTable objects as SourceRel.
        /// </summary>
        public TableRelationship(TableRelationship SourceRel)
        {
            Source = SourceRel.Source;
            Dest = SourceRel.Dest;
            ForeignKey = SourceRel.ForeignKey;
            SecondForeignKey = SourceRel.SecondForeignKey;
        }

        /// <summary>
        /// Checks the destination table and looks up each key field before a Dest query is built;
        /// the looked-up indexes are discarded.
        /// </summary>
        protected void CheckDestTable()
        {
            Dest.Check();
            Dest.GetFieldIndex(ForeignKey);

            if (SecondForeignKey != null)
            {
                Dest.GetFieldIndex(SecondForeignKey);
            }
        }

        public int GetForeignKeyIndex()
        {
            return Dest.GetFieldIndex(ForeignKey);
        }

        public object GetForeignKeyValue(IRowBuffer pRow)
        {
            return Dest.GetValue(pRow, GetForeignKeyIndex());
        }

        /// <summary>
        /// Asking for the second key when none was given throws ETableRelationship instead of
        /// looking up a null name.
        /// </summary>
        public int GetSecondForeignKeyIndex()
        {
            if (SecondForeignKey == null)
                throw new ETableRelationship("There is no second foreign key.");
            else
                return Dest.GetFieldIndex(SecondForeignKey);
        }

        public object GetSecondForeignKeyValue(IRowBuffer pRow)
        {
            return Dest.GetValue(pRow, GetSecondForeignKeyIndex());
        }

        /// <summary>
        /// Quotes a value only when the field is a string field, doubling each apostrophe: O'Neil
        /// becomes 'O''Neil', while an integer 42 stays 42.
        /// </summary>
        private static string FormatKeyValue(ITable Table, int iFieldIndex, object Value)
        {
            if (Table.Fields.get_Field(iFieldIndex).Type == esriFieldType.esriFieldTypeString)
                return "'" + Value.ToString().Replace("'", "''") + "'";
            return Value.ToString();
        }

        /// <summary>
        /// Returns null for a null row or for a DBNull key in it; otherwise returns a non-recycling
        /// cursor over Source rows whose ID equals the key.
        /// </summary>
        public ICursor GetSourceRows(IRowBuffer DestRow)
        {
            if (DestRow == null)
                return null;

            Source.Check();

            object SourceRowID = GetForeignKeyValue(DestRow);

            if (Convert.IsDBNull(SourceRowID))
                return null;

            IQueryFilter pQueryFilter = new QueryFilter();

            if (Source.Table.Fields.get_Field(Source.IDFieldIndex).Type == esriFieldType.esriFieldTypeString)
                pQueryFilter.WhereClause = string.Format("{0}  = '{1}'", Source.OpenIDFieldName, SourceRowID.ToString().Replace("'", "''"));
            else
                pQueryFilter.WhereClause = Source.OpenIDFieldName + " = " + SourceRowID.ToString();

            return Source.Table.Search(pQueryFilter, false);
        }

        public ICursor GetSourceRows(IRowBuffer DestRow, string FilterString)
        {
            if (DestRow == null)
                return null;

            Source.Check();
           
            object SourceRowID = GetForeignKeyValue(DestRow);

            if (Convert.IsDBNull(SourceRowID))
                return null;

            IQueryFilter pQueryFilter = new QueryFilter();
            // String IDs are quoted here as in the single-argument overload.
            pQueryFilter.WhereClause = "(" + Source.OpenIDFieldName + " = " + FormatKeyValue(Source.Table, Source.IDFieldIndex, SourceRowID) + ")";

            // A non-empty filter is ANDed to the ID test, each side in its own parentheses, e.g.
            // (ID = 7) AND (X > 0).
            if (FilterString != null && FilterString.Length > 0)
                pQueryFilter.WhereClause = pQueryFilter.WhereClause + " AND (" + FilterString + ")";

            return Source.Table.Search(pQueryFilter, false);
        }

        /// <summary>
        /// Takes only the first matching Source row. The cursor is released in finally, and the
        /// returned row is still usable because the cursor was opened non-recycling, so each row is
        /// a separate object.
        /// </summary>
        public IRow GetSourceRow(IRowBuffer DestRow)
        {
            ICursor pCursor = null;
            try
            {
                pCursor = GetSourceRows(DestRow);
                if (pCursor == null)
                    return null;

                IRow pRow = pCursor.NextRow();

                return pRow;
            }
            finally
            {
                ComReleaser.ReleaseCOMObject(pCursor);
            }
        }

        /// <summary>
        /// When a second key is set, the value is matched against both keys: for keys PAR and PAR2
        /// and ID 5 the clause is "PAR = 5 OR PAR2=5". Each value is formatted by the type of its
        /// own Dest field.
        /// </summary>
        public ICursor GetDestRows(object SourceRowID)
        {
            if (SourceRowID == null)
                return null;

            CheckDestTable();

            IQueryFilter pQueryFilter = new QueryFilter();

            string sWhereClause = ForeignKey + " = " + FormatKeyValue(Dest.Table, GetForeignKeyIndex(), SourceRowID);
            if (SecondForeignKey != null)
            {
                sWhereClause = sWhereClause + " OR " + SecondForeignKey + "=" + FormatKeyValue(Dest.Table, GetSecondForeignKeyIndex(), SourceRowID);
            }

            pQueryFilter.WhereClause = sWhereClause;

            return Dest.Table.Search(pQueryFilter, false);
        }

        /// <summary>
        /// The ID is taken from the Source row through Source.GetID and passed to the object
        /// overload.
        /// </summary>
        public ICursor GetDestRows(IRowBuffer SourceRow)
        {
            if (SourceRow != null)
                return GetDestRows(Source.GetID(SourceRow));
            else
                return null;
        }

        public ICursor GetDestRows(IRowBuffer SourceRow, string FilterString)
        {
            if (SourceRow == null)
               return null;

            CheckDestTable();

            IQueryFilter pQueryFilter = new QueryFilter();
            // The key tests share one pair of parentheses, closed after the optional second key,
            // so an added filter applies to both alternatives: (PAR = 5 OR PAR2=5) AND (filter).
            string sWhereClause = "(" + ForeignKey + " = " + FormatKeyValue(Dest.Table, GetForeignKeyIndex(), Source.GetID(SourceRow));

            if (SecondForeignKey != null)
            {
                sWhereClause = sWhereClause + " OR " + SecondForeignKey + "=" + FormatKeyValue(Dest.Table, GetSecondForeignKeyIndex(), Source.GetID(SourceRow));
            }

            sWhereClause = sWhereClause + ")";

            if (FilterString != null && FilterString.Length > 0)
            {
                sWhereClause = sWhereClause + " AND (" + FilterString + ")";
            }
            pQueryFilter.WhereClause = sWhereClause;

            return Dest.Table.Search(pQueryFilter, false);
        }

        /// <summary>
        /// Like GetSourceRow, only the first Dest row is returned, and the cursor is released
        /// before returning.
        /// </summary>
        public IRow GetDestRow(IRowBuffer SourceRow)
        {
           ICursor pCursor = null;
           try
           {
              pCursor = GetDestRows(SourceRow);
              if (pCursor == null)
                 return null;

              IRow pRow = pCursor.NextRow();

              return pRow;
           }
           finally
           {
              ComReleaser.ReleaseCOMObject(pCursor);
           }
        }

        public IRow GetDestRow(object SourceRowID)
        {
           ICursor pCursor = null;
           try
           {
              pCursor = GetDestRows(SourceRowID);
              if (pCursor == null) return null;

              IRow pRow = pCursor.NextRow();
              return pRow;
           }
           finally
           {
              ComReleaser.ReleaseCOMObject(pCursor);
           }
        }

        /// <summary>
        /// Opens Source before Dest; OpenTablesReverse opens them in the opposite order.
        /// </summary>
        public void OpenTables(IWorkspace pWorkspace)
        {
            Source.Open(pWorkspace);
            Dest.Open(pWorkspace);
        }

        public void OpenTablesReverse(IWorkspace pWorkspace)
        {
            Dest.Open(pWorkspace);
            Source.Open(pWorkspace);
        }
    }
}
