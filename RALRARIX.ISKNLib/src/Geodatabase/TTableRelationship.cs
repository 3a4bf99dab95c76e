using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF;

namespace RALRARIX.ISKNLib.Geodatabase
{
	/// Třída pro relaci mezi dvěmi tabulkami popř. feature class. Tj. vrcholy ve skutečnosti.
	public class TTableRelationship
	{
		/// Zdrojová tabulka atributů. V ní je primární klíč (pole ID), na který se odkazuje cílová tabulka.
		public TBaseTable Source;
		/// Cílová tabulka atributů. V této tabulce je cizí klíč na zdrojovou tabulku.
		public TBaseTable Dest;
		/// Cizí klíč. Název pole v cílové tabulce, které obsahuje vazbu na primární klíč ve zdrojové tabulce.
		public string ForeignKey;
		/// Druhý cizí klíč. Jako cizí klíč, ale v rámci této třídy může existovat 
		/// z nejvýše dvou druhů polí, kterými se může toto pole naplnit.
		/// Používá se v hranových vazbách ( tzv. v čáranatelinných vazbách).
		public string SecondForeignKey;

		/// Konstruktor. Správce paměti pro obdodné proměnné je na klientu.
		/// <param name="ASource">Zdrojová tabulka atributů</param>
		/// <param name="ADest">Cílová tabulka atributů</param>
		/// <param name="sForeignKey">Cizí klíč v cílové tabulce</param>
		public TTableRelationship(TBaseTable ASource,TBaseTable ADest,string sForeignKey)
		{
			// The tables are only referenced, not copied, so relations built from each other share
			// the same table objects.
			Source=ASource;
			Dest=ADest;
			ForeignKey=sForeignKey;
			SecondForeignKey=null;
		}

		/// Konstruktor. Správce paměti pro obdodné proměnné je na klientu.
		/// <param name="ASource">Zdrojová tabulka atributů</param>
		/// <param name="ADest">Cílová tabulka atributů</param>
		/// <param name="sFirstForeignKey">První cizí klíč v cílové tabulce</param>
		/// <param name="sSecondForeignKey">Druhý cizí klíč v cílové tabulce</param>
		public TTableRelationship(TBaseTable ASource,TBaseTable ADest,string sFirstForeignKey,string sSecondForeignKey)
		{
			Source=ASource;
			Dest=ADest;
			ForeignKey=sFirstForeignKey;
			SecondForeignKey=sSecondForeignKey;
		}

		/// Konstruktor kopie. Správce paměti pro obdodné proměnné je na klientu.
		/// <param name="SourceRel">Zdrojová vazba</param>
		public TTableRelationship(TTableRelationship SourceRel)
		{
			// This is a shallow copy: later changes to Source or Dest on the copy do not touch the
			// original, but both still use the same tables.
			Source=SourceRel.Source;
			Dest=SourceRel.Dest;
			ForeignKey=SourceRel.ForeignKey;
			SecondForeignKey=SourceRel.SecondForeignKey;
		}
		
		/// Protože tato metoda zkouší indexy polí, tak zkouší zda byla tabulka pooevřena. Pokud ne, dojde k výjimce.
		/// Při neúspěchu odešle výjimku.
		protected void CheckDestTable()
		{
			// Throws if Dest is not open or a key field is missing, before any query text is
			// built.
			Dest.Check();
			Dest.GetFieldIndex(ForeignKey);
			// Pokud je druhý cizí klíč definován
			if (SecondForeignKey!=null) Dest.GetFieldIndex(SecondForeignKey);
		}
		
		/// Poskytne index do cílové tabulky cizího klíče.
		/// <returns>INteindex cizího klíče</returns>
		public int GetForeignKeyIndex()
		{
			return Dest.GetFieldIndex(ForeignKey);
		}

		/// Poskytne hodnotu cizího klíče v zadaném řádku.
		/// <param name="pRow">Žádaný řádek</param>
		/// <returns>Hodnota cizího klíče v tomto řádku</returns>
		public object GetForeignKeyValue(IRowBuffer pRow)
		{
			return Dest.GetValue(pRow,GetForeignKeyIndex());
		}

		/// Poskytne index druhého cizího klíče. Pokud tabulka tento klíč nemá, pak dojde k výjimce
		/// <returns>INteindex druhého cizího klíče</returns>
		public int GetSecondForeignKeyIndex()
		{
			// Throws instead of returning -1, so callers must check SecondForeignKey first.
			if (SecondForeignKey==null)
				throw new ETableRelationship("There is no second foreign key.");
			return Dest.GetFieldIndex(SecondForeignKey);
		}

		/// Poskytne hodnotu druhého cizího klíče v zadaném řádku. Pokud tabulka tento klíč nemá, pak dojde k výjimce
		/// <param name="pRow">Žádaný řádek</param>
		/// <returns>Hodnota druhého cizího klíče v tomto řádku</returns>
		public object GetSecondForeignKeyValue(IRowBuffer pRow)
		{
			return Dest.GetValue(pRow,GetSecondForeignKeyIndex());
		}

		// Textový klíč dej do apostrofů
		private static string FormatKeyValue(ITable Table,int iFieldIndex,object Value)
		{
			if (Table.Fields.get_Field(iFieldIndex).Type==esriFieldType.esriFieldTypeString)
				return "'"+Value.ToString().Replace("'","''")+"'";
			return Value.ToString();
		}

		/// Najde řádky ve zdrojové tabulce, které odpovídají zadanému řádku v cílové tabulce
		/// <param name="DestRow">Zadaný řádek v cílové tabulce</param>
		/// <returns>Kurzor se záznamy ve zdrojové tabulce</returns>
		public ICursor GetSourceRows(IRowBuffer DestRow)
		{
			// Je řádek definován?
			if (DestRow==null) return null;
			// Je zdrojová tabulka definována?
			Source.Check();
			// Nastav cizí klíč
			object key=GetForeignKeyValue(DestRow);
			// Je hodnota definována?
			if (System.Convert.IsDBNull(key)) return null;
			// Vytvoř query filtr
			IQueryFilter pQueryFilter=new QueryFilterClass();
			// Pokuď je pole textové, pak dej názvy do apostrofů
			if (Source.Table.Fields.get_Field(Source.IDFieldIndex).Type==esriFieldType.esriFieldTypeString)
			{
				// String keys are quoted, with apostrophes doubled: O'Neil becomes 'O''Neil'.
				pQueryFilter.WhereClause=Source.OpenIDFieldName+" = '"+key.ToString().Replace("'","''")+"'";
			}
			else
			{
				pQueryFilter.WhereClause=Source.OpenIDFieldName+" = "+key.ToString();
			}
			// Najdi zaznamy
			return Source.Table.Search(pQueryFilter,false);
		}

		/// Najde řádky ve zdrojové tabulce, které odpovídají zadanému řádku v cílové tabulce
		/// <param name="DestRow">Zadaný řádek v cílové tabulce</param>
		/// <param name="FilterString">Další část filtrovací výrazu WHERE</param>
		/// <returns>Kurzor se záznamy ve zdrojové tabulce</returns>
		public ICursor GetSourceRows(IRowBuffer DestRow,string FilterString)
		{
			// Je řádek definován?
			if (DestRow==null) return null;
			// Je zdrojová tabulka definována?
			Source.Check();
			// Nastav cizí klíč
			object key=GetForeignKeyValue(DestRow);
			// Je hodnota definována?
			if (System.Convert.IsDBNull(key)) return null;
			// Vytvoř query filtr
			IQueryFilter pQueryFilter=new QueryFilterClass();
			pQueryFilter.WhereClause="("+Source.OpenIDFieldName+" = "+FormatKeyValue(Source.Table,Source.IDFieldIndex,key)+")";
			if (FilterString!=null && FilterString.Length>0) 
				pQueryFilter.WhereClause=pQueryFilter.WhereClause+" AND ("+FilterString+")";
			// Najdi záznamy
			return Source.Table.Search(pQueryFilter,false);
		}

		/// Najde první řádek ve zdrojové tabulce, které odpovídají zadanému řádku v cílové tabulce
		/// <param name="DestRow">Zadaný řádek v cílové tabulce</param>
		/// <returns>Nalezený řádek ve zdrojové tabulce</returns>
		public IRow GetSourceRow(IRowBuffer DestRow)
		{
			ICursor pCursor=null;
			try
			{
				// Najdi kurzor
				pCursor=GetSourceRows(DestRow);
				// Only the first row is returned. The cursor is released in finally, but the row
				// stays usable.
				return pCursor==null?null:pCursor.NextRow();
			}
			finally
			{
				ComReleaser.ReleaseCOMObject(pCursor);
			}
		}

		/// Najde řádky v cílové tabulce, které odpovídají id zdrojového záznamu
		/// Splneno musí být následující: ID = SourceRowID OR SecondForeignKey = SourceRowID
		/// Protože tato metoda zkouší indexy polí, tak zkouší zda byla tabulka otevřena.
		/// <returns>Kurzor se záznamy v cílové tabulce</returns>
		public ICursor GetDestRows(object SourceRowID)
		{
			// Je id definováno?
			if (SourceRowID==null) return null;
			CheckDestTable();	// Zjisti zda byla tabulka otevřena
			// Vytvoř query filtr
			IQueryFilter pQueryFilter=new QueryFilterClass();
			string WhereClause=ForeignKey+" = "+FormatKeyValue(Dest.Table,GetForeignKeyIndex(),SourceRowID);
			// Pokud je definován druhý cizí klíč
			if (SecondForeignKey!=null)
			{
				// The two keys are OR-ed, so a destination row matches on either key. This is used
				// for edges that can point to the source from either end.
				WhereClause=WhereClause+" OR "+SecondForeignKey+"="+FormatKeyValue(Dest.Table,GetSecondForeignKeyIndex(),SourceRowID);
			}
			pQueryFilter.WhereClause=WhereClause;
			// Najdi záznamy
			return Dest.Table.Search(pQueryFilter,false);
		}

		/// Najde řádky v cílové tabulce, které odpovídají zadanému řádku ze zdrojové tabulky.
		/// Korektní vyhledání je podle jednoho id zdrojového řádku.
		/// <param name="SourceRow">Řádek ve zdrojové tabulce</param>
		/// <returns>Kurzor se záznamy v cílové tabulce</returns>
		public ICursor GetDestRows(IRowBuffer SourceRow)
		{
			// A null source row gives a null cursor, not an exception. Callers must treat null as
			// "no rows".
			return SourceRow==null?null:GetDestRows(Source.GetID(SourceRow));
		}

		/// Najde řádky v cílové tabulce, které odpovídají zadanému řádku ze zdrojové tabulce.
		/// Korektní vyhledání je podle jednoho id zdrojového řádku.
		/// <param name="SourceRow">Řádek ve zdrojové tabulce</param>
		/// <param name="FilterString">Další část filtrovacího výrazu WHERE</param>
		/// <returns>Kurzor se záznamy v cílové tabulce</returns>
		public ICursor GetDestRows(IRowBuffer SourceRow,string FilterString)
		{
			// Je řádek definován?
			if (SourceRow==null) return null;
			CheckDestTable();	// Zjisti zda byla tabulka otevřena
			// Vytvoř query filtr
			IQueryFilter pQueryFilter=new QueryFilterClass();
			string WhereClause="("+ForeignKey+" = "+FormatKeyValue(Dest.Table,GetForeignKeyIndex(),Source.GetID(SourceRow));
			// Pokud je definován druhý cizí klíč
			if (SecondForeignKey!=null)
			{
				WhereClause=WhereClause+" OR "+SecondForeignKey+"="+FormatKeyValue(Dest.Table,GetSecondForeignKeyIndex(),Source.GetID(SourceRow));
			}
			// The OR pair is closed in parentheses before the AND filter, so the filter applies to
			// both key branches.
			WhereClause=WhereClause+")";
			// Pokud je další část podmínky definována
			if (FilterString!=null && FilterString.Length>0) WhereClause=WhereClause+" AND ("+FilterString+")";
			pQueryFilter.WhereClause=WhereClause;
			// Najdi záznamy
			return Dest.Table.Search(pQueryFilter,false);
		}

		/// Najde první řádek v cílové tabulce, které odpovídají zadanému řádku ze zdrojové tabulky
		/// Korektní vyhledání je podle jednoho id zdrojového řádku.
		/// <param name="SourceRow">Řádek ve zdrojové tabulce</param>
		/// <returns>Nalezený řádek v cílové tabulce</returns>
		public IRow GetDestRow(IRowBuffer SourceRow)
		{
			ICursor pCursor=null;
			try
			{
				// Najdi kurzor
				pCursor=GetDestRows(SourceRow);
				return pCursor==null?null:pCursor.NextRow();
			}
			finally
			{
				ComReleaser.ReleaseCOMObject(pCursor);
			}
		}

		/// Najde první řádek v cílové tabulce, které odpovídají id zdrojového záznamu
		/// <returns>Nalezený řádek v cílové tabulce</returns>
		public IRow GetDestRow(object SourceRowID)
		{
			ICursor pCursor=null;
			try
			{
				// Najdi kurzor
				pCursor=GetDestRows(SourceRowID);
				return pCursor==null?null:pCursor.NextRow();
			}
			finally
			{
				ComReleaser.ReleaseCOMObject(pCursor);
			}
		}

		/// Volá metody Open na obou zde uvedených tabulkách.
		/// <param name="pWorkspace">Pracovní prostředí</param>
		public void OpenTables(IWorkspace pWorkspace)
		{
			// Source is opened before Dest, for cases where one table's open depends on the other
			// already being open.
			Source.Open(pWorkspace);
			Dest.Open(pWorkspace);
		}

		/// Volá metody Open na obou zde uvedených tabulkách v opačném pořadí.
		/// <param name="pWorkspace">Pracovní prostředí</param>
		public void OpenTablesReverse(IWorkspace pWorkspace)
		{
			// The reverse order is for setups where Dest must already be open when Source opens.
			Dest.Open(pWorkspace);
			Source.Open(pWorkspace);
		}

	}

}
