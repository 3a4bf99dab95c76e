using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Geodatabase.Tables;
using RALRARIX.ISKN.Parameters;
using RALRARIX.Pro.Components.Protocols;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace RALRARIX.ISKN.Vectorization
{
    /// <summary>
    /// Základní abstraktní třída obsahující události a metody společné pro všechny vektorizace
    /// </summary>
    public abstract class Vectorization
    {
        #region Events
        /// <summary>
        /// Report handlers receive the running conversion as the sender, so one handler can tell
        /// apart several runs.
        /// </summary>
        public delegate void EventHandler(object sender, ProtocolItem item);
        public event EventHandler OnReport;
        #endregion

        #region Fields
        /// <summary>
        /// Pracovní prostor pro uložení dat do geodatabáze
        /// </summary>
        protected ISKNWorkspace _workspace;
        /// <summary>
        /// Část parametrů obsahující atributy aktuálně vektorizované FC jako, ID zdrojových atributů, ID FC atp.
        /// </summary>
        protected FeatureClassVectorizeParameters _fcParams;
        /// <summary>
        /// Token pro zrušení operace
        /// </summary>
        protected CancellationToken _ct;
        /// <summary>
        /// VectorizeParameters obsahující kompletní globalní parametry, např. definici grafických atributů, extent atp.
        /// </summary>
        protected VectorizeParameters _parameters;

        /// <summary>
        /// FC insert kurzor
        /// </summary>
        protected InsertCursor _insertCursor = null;
        /// <summary>
        /// Buffer pro ukládání dat pomocí insert cursor
        /// </summary>
        protected RowBuffer _rowBuffer = null;

        /// <summary>
        /// Celkový počet řádků vektorizovaných v dané operaci
        /// </summary>
        public int RowCount = 0;
        /// <summary>
        /// Celkový počet chyb vzniklých během operace vektorizace
        /// </summary>
        public int ErrorCount = 0;
        /// <summary>
        /// Celkový počet chyb vzniklých během vektorizací v rámci struktury objektů z FeatureClassVectorizeParameters, kde jsou uloženy záznamové sady, které již byly vektorizovány např. v HP_L. Poté nelze vektorizovat další
        /// zdrojové třídy, které by je obsahovali jako PAR jehož hraniční linie HP byli vektorizovány.
        /// </summary>
        public int TotalErrorCount = 0;
        #endregion

        /// <summary>
        /// Konstruktor Vectorization - předává parametry do atributů pro pozdější použití.
        /// </summary>
        /// <param name="workspace">Geodatabáze do které se ukládají data</param>
        /// <param name="fcParams">Parametry obsahující data o vektorizovaných FC, atributech atp.</param>
        /// <param name="ct">Token pro zrušení operace</param>
        /// <param name="parameters">Globální parametry uživatele jako definice atributů, extent atp.</param>
        public Vectorization(ISKNWorkspace workspace, FeatureClassVectorizeParameters fcParams, CancellationToken ct, VectorizeParameters parameters, int totalErrorCount)
        {
            // Only stores the references; nothing is opened here, so the workspace and parameters
            // must stay valid for the whole run.
            _workspace = workspace;
            _ct = ct;
            _fcParams = fcParams;
            _parameters = parameters;
            // The total is passed in rather than reset, so errors keep adding up across the runs
            // over the same set of feature class parameters.
            TotalErrorCount = totalErrorCount;
        }

        /// <summary>
        /// Statická metoda která slouží k vytvoření sql dotazu omezujícího záznamové sady podle toho jaké attributy předchozích fc byli vektorizovány
        /// </summary>
        /// <param name="whereClause">Sql příkaz</param>
        /// <param name="source">Tabulka nad kterou bude příkaz použit</param>
        /// <param name="fcParams">parametry fc nad kterou bude příkaz použit</param>
        /// <param name="tablePrefix">Prefix jehož index bude použit pro vytvoření aliasu tabulek v sql příkazu.</param>
        /// <param name="attributes">Spojovací atributy</param>
        /// <param name="extraFcToVectorize">Mezi-zdroj atributů FC, využito pro vektorizaci HP na základě zdrojových dat z ZVB</param>
        /// <returns></returns>
        protected static string AddIDQueryRestrictions(string whereClause, ISKNTable source, FeatureClassVectorizeParameters fcParams, string tablePrefix, List<string> attributes = null, string extraFcToVectorize = null)
        {
            // Every branch copies FeatureIDs into this list and joins them with ", " into an SQL
            // IN list.
            List<double> ids = new List<double>();
            if (extraFcToVectorize != null)
            {
                // The extra feature class is looked up in the fixed catalogue and treated as a
                // polygon class, so the name given must be one of its polygon layers.
                ISKNPolygonFeatureClass fc = VectorizationConfiguration.GetFcByName(extraFcToVectorize) as ISKNPolygonFeatureClass;
                // A second key on the line side means a boundary line can belong to either of two
                // records, e.g. PAR_ID_1 and PAR_ID_2 on HP_L, so both columns are tested.
                if (!String.IsNullOrEmpty(fc.LineFeatureClassRelationship.Table2Key2))
                {
                    foreach (var id in fcParams.FeatureIDs)
                    {
                        ids.Add(id);
                    }
                    // attributes must hold at least two names here. With prefix "p", table HP and
                    // IDs 5 and 7 this gives "pHP.PAR_ID_1 IN (5, 7) OR pHP.PAR_ID_2 IN (5, 7)".
                    if (String.IsNullOrEmpty(whereClause))
                        return $"{tablePrefix + source.Name}.{attributes[0]} IN ({String.Join(", ", ids)}) OR {tablePrefix + source.Name}.{attributes[1]} IN ({String.Join(", ", ids)})";
                    else
                        return $"({whereClause}) AND ({tablePrefix + source.Name}.{attributes[0]} IN ({String.Join(", ", ids)}) OR {tablePrefix + source.Name}.{attributes[1]} IN ({String.Join(", ", ids)}))";
                }
                else
                {
                    foreach (var id in fcParams.FeatureIDs)
                    {
                        ids.Add(id);
                    }
                    // Only attributes[0] is used when the relation has a single key, as with
                    // BUD_ID on OB_L.
                    if (String.IsNullOrEmpty(whereClause))
                        return $"{tablePrefix + source.Name}.{attributes[0]} IN ({String.Join(", ", ids)})";
                    else
                        return $"({whereClause}) AND ({tablePrefix + source.Name}.{attributes[0]} IN ({String.Join(", ", ids)}))";
                }
            }
            else
            {
                // Without an extra class the filter goes on the source table's own ID field, and
                // attributes is not read.
                foreach (var id in fcParams.FeatureIDs)
                {
                    ids.Add(id);
                }
                // An existing clause is wrapped in parentheses before AND, so an OR inside it
                // cannot change how the new filter binds.
                if (String.IsNullOrEmpty(whereClause))
                    return $"{tablePrefix + source.Name}.{source.IdFieldName} IN ({String.Join(", ", ids)})";
                else
                    return $"({whereClause}) AND ({tablePrefix + source.Name}.{source.IdFieldName} IN ({String.Join(", ", ids)}))";
            }
        }

        /// <summary>
        /// Statická metoda která slouží k vytvoření sql dotazu na základě zadaného extentu z uživatelského rozhraní
        /// </summary>
        /// <param name="whereClause">Sql příkaz</param>
        /// <param name="xField">Název atrbibutu X</param>
        /// <param name="yField">Název atrbibutu Y</param>
        /// <param name="parameters">Globální parametry VectorizeParameters</param>
        /// <returns></returns>
        protected static string AddCoordsQueryRestrictions(string whereClause, string xField, string yField, VectorizeParameters parameters)
        {
            // The stored coordinates are compared with the negated extent, so the bounds swap. An
            // extent of X from -700000 to -600000 gives 600000 < x < 700000. The bounds are
            // strict, so points lying exactly on the edge are left out. InvariantCulture keeps a
            // dot as the decimal separator whatever the user's locale.
            string extentStatement = $"{{0}} > {Convert.ToString(-parameters.Extent.MaxX, CultureInfo.InvariantCulture)} AND {{0}} < {Convert.ToString(-parameters.Extent.MinX, CultureInfo.InvariantCulture)} AND {{1}} > {Convert.ToString(-parameters.Extent.MaxY, CultureInfo.InvariantCulture)} AND {{1}} < {Convert.ToString(-parameters.Extent.MinY, CultureInfo.InvariantCulture)}";
            // {0} becomes the X column and {1} the Y column, so the order of xField and yField
            // matters.
            string extentFilter = string.Format(extentStatement, xField, yField);
            if (String.IsNullOrEmpty(whereClause))
                return $"{extentFilter}";
            else
                return $"({whereClause}) AND ({extentFilter})";
        }

        /// <summary>
        /// Metoda pro vyvolání eventu pro report vytvořenjho protokol itemu
        /// </summary>
        /// <param name="item">Protokol item</param>
        protected void Report(ProtocolItem item)
        {
            // Without a subscriber the report is dropped and nothing is raised.
            OnReport?.Invoke(this, item);
        }

        /// <summary>
        /// Abstraktní metoda sloužící k samotné vektorizaci a implementaci pro jednotlivé typy vektorizací
        /// </summary>
        /// <param name="fc">Vektorizovaná feature třída</param>
        public abstract void Vectorize(ISKNFeatureClass fc);
    }
}
