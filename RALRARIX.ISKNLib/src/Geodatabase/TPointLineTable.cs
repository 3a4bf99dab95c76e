using System;
using System.Collections;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;

namespace RALRARIX.ISKNLib.Geodatabase
{
    /// Třída pro tabulku do které se ukládají čáry. Pole pořadí a typu spojení mají každý vrchol v jiné tabulce.
	public class TPointLineTable : TBaseTable
	{
		// Přístupové proměnné
		protected string _XFieldName;						// Název pole pro souřadnici X
		protected string _YFieldName;						// Název pole pro souřadnici Y
		protected TTableRelationship _CoordinatesRel;		// Vztah ke tabulce souřadnic
		protected ArrayList _VertexRels;					// Vztahy k vrcholům
		// Neveřejné proměnné
		protected int _XFieldIndex;		// Index pole pro souřadnici X
		protected int _YFieldIndex;		// Index pole pro souřadnici Y
		protected bool _XYFields;		// Udává, zda existují X a Y souřadnice

		/// Konstruktor. Vstupní parametry nesmějí být NULL.
		/// Mohou se vztahovat k feature class i table.
		/// <param name="sName">Název tabulky</param>
		/// <param name="sIDFieldName">Název pole s hodnotou ID</param>
		/// <param name="sXFieldName">Název pole v tabulce s hodnotou souřadnice X</param>
		/// <param name="sYFieldName">Název pole v tabulce s hodnotou souřadnice Y</param>
		/// <param name="AVertexRels">Relace ke tříde vrcholů - pole TTableRelationship.</param>
		public TPointLineTable(string sName,string sIDFieldName,string sXFieldName,string sYFieldName,
			ArrayList AVertexRels)
			: base(sName, sIDFieldName)
		{
			// Relations are checked before anything is stored, so an invalid list throws and no
			// half-built object is used.
			CheckVertexRels(AVertexRels);	// Ověř vertex relace
			// nastav pole pro souřadnice
			_XFieldName=sXFieldName;
			_YFieldName=sYFieldName;
			_XYFields=true;		// Vrcholy jsou určeny souřadnicemi X a Y
			// Neexistuje pole ke třídě souřadnic
			_CoordinatesRel=null;
			// Vytvoř a nastav pole pro tabulky ke třídám vrcholů
			_VertexRels=new ArrayList();
			for (int i=0;i<AVertexRels.Count;i++)
			{
				// Each relation is copied, so setting Source below never changes the caller's
				// relation. The tables it points to stay shared.
				_VertexRels.Add(new TTableRelationship((TTableRelationship)AVertexRels[i]));
				// Every vertex relation is keyed by this table's ID, so this table must be its
				// Source.
				VertexRel(i).Source=this;	// Toto je vždy zdrojovou tabulkou
			}
		}

		/// Konstruktor s tabulkou souřadnic jako parametrem. Vstupní parametry nesmějí být NULL.
		/// Mohou se vztahovat k feature class i table.
		/// <param name="sName">Název tabulky</param>
		/// <param name="sIDFieldName">Název pole s hodnotou ID</param>
		/// <param name="ACoordinatesTable">Vztah ke tabulce souřadnic</param>
		/// <param name="AVertexRels">Relace ke tříde vrcholů - pole TTableRelationship.</param>
		public TPointLineTable(string sName,string sIDFieldName,TTableRelationship ACoordinatesTable,
			ArrayList AVertexRels)
			: base(sName, sIDFieldName)
		{
			// Both checks run before any field is set, so invalid input throws before the object
			// holds any state.
			CheckCoordinatesRel(ACoordinatesTable);	// Ověř tabulku souřadnic
			CheckVertexRels(AVertexRels);			// Ověř vertex relace
			// Vrcholy nejsou určeny souřadnicemi X a Y
			_XYFields=false;
			// Vytvoř a nastav tabulku souřadnic
			_CoordinatesRel=new TTableRelationship(ACoordinatesTable);
			// The coordinate table holds the key and this table holds the foreign key, so this
			// table is always Dest.
			_CoordinatesRel.Dest=this;	// Toto je vždy cílovou tabulkou
			// Vytvoř a nastav pole pro tabulky ke třídám vrcholů
			_VertexRels=new ArrayList();
			for (int i=0;i<AVertexRels.Count;i++)
			{
				_VertexRels.Add(new TTableRelationship((TTableRelationship)AVertexRels[i]));
				VertexRel(i).Source=this;	// Toto je vždy zdrojovou tabulkou
			}
		}
		
		/// Konstruktor s tabulkou souřadnic jako parametrem. Vstupní parametry nesmějí být NULL.
		/// Mohou se vztahovat k feature class i table.
		/// <param name="sName">Název tabulky</param>
		/// <param name="sIDFieldName">Název pole s hodnotou ID</param>
		/// <param name="ACoordinatesTable">Vztah ke tabulce souřadnic</param>
		/// <param name="sXFieldName">Název pole v tabulce s hodnotou souřadnice X</param>
		/// <param name="sYFieldName">Název pole v tabulce s hodnotou souřadnice Y</param>
		/// <param name="AVertexRels">Relace ke tříde vrcholů - pole TTableRelationship.</param>
		public TPointLineTable(string sName,string sIDFieldName,string sXFieldName,string sYFieldName, 
			TTableRelationship ACoordinatesTable, ArrayList AVertexRels)
			: base(sName, sIDFieldName)
		{
			CheckCoordinatesRel(ACoordinatesTable);		// Ověř tabulku souřadnic
			CheckVertexRels(AVertexRels);				// Ověř vertex relace
			// nastav pole pro souřadnice
			_XFieldName=sXFieldName;
			_YFieldName=sYFieldName;
			// With both X/Y fields and a coordinate relation, GetXY tries the fields first and
			// uses the relation only when the fields are DBNull.
			_XYFields=true;		// Vrcholy jsou určeny souřadnicemi X a Y
			// Vytvoř a nastav tabulku souřadnic
			_CoordinatesRel=new TTableRelationship(ACoordinatesTable);
			_CoordinatesRel.Dest=this;	// Toto je vždy cílovou tabulkou
			// Vytvoř a nastav pole pro tabulky ke třídám vrcholů
			_VertexRels=new ArrayList();
			for (int i=0;i<AVertexRels.Count;i++)
			{
				_VertexRels.Add(new TTableRelationship((TTableRelationship)AVertexRels[i]));
				VertexRel(i).Source=this;	// Toto je vždy zdrojovou tabulkou
			}
		}

		/// Konstruktor s příznaky pro ověřování relací
		/// Vstupní parametry nesmějí být NULL.
		/// Mohou se vztahovat k feature class i table.
		/// <param name="sName">Název tabulky</param>
		/// <param name="sIDFieldName">Název pole s hodnotou ID</param>
		/// <param name="sXFieldName">Název pole v tabulce s hodnotou souřadnice X</param>
		/// <param name="sYFieldName">Název pole v tabulce s hodnotou souřadnice Y</param>
		/// <param name="ACoordinatesTable">Vztah ke tabulce souřadnic</param>
		/// <param name="AVertexRels">Relace ke tříde vrcholů - pole TTableRelationship.</param>
		/// <param name="bCheckCoordRel">Příznak ověření relace ke souřadnicím</param>
		/// <param name="bCheckVertexRels">Příznak ověření relace k vrcholům</param>
		protected TPointLineTable(string sName,string sIDFieldName,string sXFieldName,string sYFieldName, 
			TTableRelationship ACoordinatesTable, ArrayList AVertexRels, bool bCheckCoordRel, bool bCheckVertexRels)
			: base(sName, sIDFieldName)
		{
			// Derived point and line tables turn off the checks that do not apply to them. A point
			// table has no vertex relations.
			if (bCheckCoordRel) CheckCoordinatesRel(ACoordinatesTable);	// Ověř tabulku souřadnic
			if (bCheckVertexRels) CheckVertexRels(AVertexRels);			// Ověř vertex relace
			// nastav pole pro souřadnice
			_XFieldName=sXFieldName;
			_YFieldName=sYFieldName;
			// XY fields are used only when both names are given. If one is null, coordinates come
			// only from the relation.
			_XYFields=(_XFieldName!=null)&&(_YFieldName!=null);	// Vrcholy jsou určeny souřadnicemi X a Y?
			// Vytvoř a nastav tabulku souřadnic
			if (ACoordinatesTable!=null)
			{
				_CoordinatesRel=new TTableRelationship(ACoordinatesTable);
				_CoordinatesRel.Dest=this;	// Toto je vždy cílovou tabulkou
			}
			// Vytvoř a nastav pole pro tabulky ke třídám vrcholů
			if (AVertexRels!=null)
			{
				// With null relations, _VertexRels stays null. OpenAttributes checks for that, but
				// VertexRel and GetVerteces(pRow) do not.
				_VertexRels=new ArrayList();
				for (int i=0;i<AVertexRels.Count;i++)
				{
					_VertexRels.Add(new TTableRelationship((TTableRelationship)AVertexRels[i]));
					VertexRel(i).Source=this;	// Toto je vždy zdrojovou tabulkou
				}
			}
		}

		/// Pokusí se otevřít tabulku nebo feature class v pracovním prostředí.
		/// Kontroluje správnost přístupu podle typu tabulky. Kontroluje existenci patřičných polí, 
		/// aby bylo možno vyhledat správný záznam. U vazeb ke třídám vrcholů se vyhledávají pole pro číslo vrcholu, 
		/// pro souřdnice atd.
		/// Pokud se použije pole index, pak se chovají metody GetFieldIndex() a IndexOf() stejně.
		/// Správce paměti je na metodě.
		/// <param name="pWorkspace">Pracovní prostředí</param>
		protected override void OpenAttributes(IWorkspace pWorkspace)
		{
			// Volej implementaci metody v předkovi
			base.OpenAttributes(pWorkspace);
			// Je definována tabulka souřadnic?
			if (_CoordinatesRel!=null)
			{
				// The coordinate table is the Source of its relation, so it is opened here along
				// with this table.
				_CoordinatesRel.Source.Open(pWorkspace);	// Otevři zdrojovou tabulku souřadnic
			}
			// Jsou definovány vztahy k vrcholům?
			if (_VertexRels!=null)
			{
				for (int i=0;i<_VertexRels.Count;i++)	// Projdi všechny cílové tabulky vrcholů
				{
					// A vertex table that fails to open is skipped, so one missing table does not
					// stop this table from opening.
					try
					{
						VertexRel(i).Dest.Open(pWorkspace);		// Otevři cílovou tabulku vrcholů
					}
					catch
					{
						// Chyba při otevírání tabulky vrcholů se ignoruje
					}
				}
			}
			// Zjisti a ulož si indexy polí s hodnotami pro souřadnice
			if (_XYFields)
			{
				// Indexes are cached here and reset to -1 in Close. GetXYFromXYFields relies on
				// this having run.
				_XFieldIndex=GetFieldIndex(_XFieldName);
				_YFieldIndex=GetFieldIndex(_YFieldName);
			}
		}

		/// Ověří správnost přístupu ke zdrojové tabulce pro souřadnice.
		/// Kontroluje zda tato tabulka je třída bodů.
		/// Chyby při ověřování jsou prezentovány pomocí výjimek.
		/// <param name="Rel">Vazba ke zdrojové tabulce</param>
		protected void CheckCoordinatesRel(TTableRelationship Rel)
		{
			// A null relation is rejected here. Without this check, the Source access below would
			// fail with a null reference.
			if (Rel==null) throw new ETable("Chybí zdrojová tabulka souřadnic.",this);
			// Je to správný typ tabuky?
			if (!(Rel.Source is TPointTable))
			{
				StringWriter Details=new StringWriter();
				Details.WriteLine("Název neplatné tabulky : "+Rel.Source.Name);
				throw new ETable("Neplatná zdrojová tabulka souřadnic.",Details.ToString(),this);
			}
		}

		/// Ověří správnost přístupu ke cílové tabulce vrcholů.
		/// Kontroluje tabulky kromě toho, zda v nich existuje pole pro pořadí vrcholu.
		/// Tj. tento název nesmí být null.
		/// Chyby při ověřování jsou prezentovány pomocí výjimek.
		/// <param name="Rels">Vazby ke cílovým tabulkám</param>
		protected void CheckVertexRels(ArrayList Rels)
		{
			// A null or empty list is rejected, so a line table always has at least one vertex
			// table.
			if (Rels==null || Rels.Count==0) throw new ETable("Chybí cílová tabulka vrcholů.",this);
			for (int i=0;i<Rels.Count;i++)	// projdi všechny cílové tabulky
			{
				// Pokus se přetypovat na správný typ tabulky
				TPointTable FT=((TTableRelationship)Rels[i]).Dest as TPointTable;
				// Není přetypování úspěšné?
				if (FT==null)
				{
					StringWriter Details=new StringWriter();
					Details.WriteLine("Název neplatné tabulky : "+((TTableRelationship)Rels[i]).Dest.Name);
					throw new ETable("Neplatná cílová tabulka vrcholů.",Details.ToString(),this);
				}
				// Existuje pole ke kterému se vztahuje tato vazba?
				if (FT.OrderFieldName==null)
				{
					StringWriter Details=new StringWriter();
					Details.WriteLine("Název tabulky vrcholů : "+((TTableRelationship)Rels[i]).Dest.Name);
					throw new ETable("V tabulce vrcholů chybí pole pro pořadí vrcholu.",Details.ToString(),this);
				}
			}
		}

		/// Zjistí souřadnici v řádku podle hodnot z polí pro souřadnice
		/// Vrací null, pokud souřadnice nejsou definovány.
		/// Chyby jsou převedeny na výjimky.
		/// <param name="pRow">Zdrojový řádek</param>
		/// <returns>Souřadnice</returns>
		protected IPoint GetXYFromXYFields(IRowBuffer pRow)
		{
			object X=GetValue(pRow,_XFieldIndex);
			object Y=GetValue(pRow,_YFieldIndex);
			// Mají hodnoty DBNull ?
			if (Convert.IsDBNull(X) || Convert.IsDBNull(Y)) return null;	// Souřadnice nejsou definovány
			// Pokus se nastavit souřadnici
			IPoint ret;
			try
			{
				ret=new PointClass();
				// The fields are swapped and negated. For example, X field 1000 and Y field 600
				// give a point with X = -600 and Y = -1000.
				ret.X=-Convert.ToDouble(Y);
				ret.Y=-Convert.ToDouble(X);
				return ret;
			}
			catch (Exception)
			{
				StringWriter Details=new StringWriter();
				Details.WriteLine("Hodnota pro X : '"+X.ToString()+"'");
				Details.WriteLine("Hodnota pro Y : '"+Y.ToString()+"'");
				Details.WriteLine("ID prvku : "+GetID(pRow).ToString());
				throw new ETable("Neplatná hodnota pro souřadnice.",Details.ToString(),this);
			}
		}

		/// Zjistí souřadnici v řádku podle hodnot z vazby ke tabulce souřadnic.
		/// Vrací null, pokud neexistuje souřadnice k tomu vrcholu.
		/// Chyby jsou převedeny na výjimky.
		/// <param name="pRow">Zdrojový řádek</param>
		/// <returns>Souřadnice</returns>
		protected IPoint GetXYFromRel(IRowBuffer pRow)
		{
			// Returns null when the foreign key is DBNull, which means "no coordinates" rather
			// than an error.
			ICursor pCursor=_CoordinatesRel.GetSourceRows(pRow);	// Najdi odpovídající tabulku souřadnic
			if (pCursor==null) return null;		// Nebyla nalezena tabulka souřadnic
			try
			{
				IRow SourceRow=pCursor.NextRow();	// Zjisti první záznam v tabulce se souřadnicemi
				// A second match means the key is not unique. The point is ambiguous, so this
				// throws instead of picking one row.
				if (pCursor.NextRow()!=null)		// Pokud existuje více než jedna souřadnice
				{
					StringWriter Details=new StringWriter();
					Details.WriteLine("ID prvku : "+GetID(pRow).ToString());
					throw new ETable("Nalezeny více než jedny souřadnice.",Details.ToString(),this);
				}
				// This check comes after the duplicate check, so an empty cursor returns null but
				// two rows still throw.
				if (SourceRow==null) return null;	// Nebyl nalezen odpovídající vrchol se souřadnicí
				return ((TPointTable)_CoordinatesRel.Source).GetXY(SourceRow);	// Získej a vrať souřadnice
			}
			finally
			{
				// The cursor is released on every path, including the throws above, so no COM
				// cursor is left open.
				ComReleaser.ReleaseCOMObject(pCursor);
			}
		}

		/// Ze zdrojového řádku vyhledá cílové vrcholy a ty serřadí do pole podle jejich pořadí
		/// Pokud pole nejsou definována, vrací prázdné pole.
		/// Při nulových souřadnicích vrací null objekty.
		/// Používá se ve vnitř zděděných tříd.
		/// Pokud po sobě následující vrcholy mají stejné souřadnice nevadí to.
		/// <param name="pRow">Zdrojový řádek</param>
		/// <param name="VertexRelIndex">Index vztahu k vertex tabulce</param>
		/// <returns>Pole souřadnic</returns>
		public ArrayList GetVerteces(IRowBuffer pRow, int VertexRelIndex)
		{
			ArrayList Verteces=new ArrayList();			// Výstupní pole
			IRow SourceRow;
			IPoint pPoint;
			int Order=0;
			// Finds rows in the vertex table whose foreign key, or second foreign key, equals this
			// row's ID.
			ICursor VertexCursor=VertexRel(VertexRelIndex).GetDestRows(pRow);	// Najdi odpovídající tabulku vrcholů
			if (VertexCursor==null) return Verteces;	// Nebyla nalezena tabulka vrcholů
			try
			{
				// Projdi všechny nalezené vrcholy
				while ((SourceRow=VertexCursor.NextRow())!=null)
				{
					// Získej souřadnice vrcholu
					pPoint=((TPointTable)VertexRel(VertexRelIndex).Dest).GetXY(SourceRow);
					// Unlike the single-point lookup, a vertex without coordinates is an error,
					// because the line would have a hole.
					if (pPoint==null)	// Žádné souřadnice neexistují
					{
						StringWriter Details=new StringWriter();
						Details.WriteLine("ID prvku : "+GetID(pRow).ToString());
						throw new ETable("Chybí souřadnice vrcholu.",Details.ToString(),this);
					}
					try
					{
						Order=Convert.ToInt32(((TPointTable)VertexRel(VertexRelIndex).Dest).GetOrder(SourceRow));
					}
					catch (SystemException)
					{
						StringWriter Details=new StringWriter();
						Details.WriteLine("Hodnota : '"+Order.ToString()+"'");
						Details.WriteLine("ID prvku : "+GetID(pRow).ToString());
						throw new ETable("Neplatná hodnota pro pořadí vrcholu.",Details.ToString(),this);
					}
					// Roztáhni pole, pokud je třeba
					for (int i=Verteces.Count;i<Order;i++) Verteces.Add(null);
					// Nastav souřadnici
					Verteces[Order-1]=pPoint;
				}
				return Verteces;
			}
			finally
			{
				ComReleaser.ReleaseCOMObject(VertexCursor);
			}
		}

		/// Poskytne vztah na cílovou tabulku vrcholů podle indexu.
		/// <param name="Index">Index cílové tabulky</param>
		/// <returns>Vztah na cílovou tabulku</returns>
		public TTableRelationship VertexRel(int Index)
		{
			// The index must be less than VertexRels.Count, otherwise ArrayList throws.
			return (TTableRelationship)_VertexRels[Index];
		}

		/// Volá zděděné metody a čistí indexy polí pro souřadnice
		public override void Close()
		{
			base.Close();
			// -1 marks the indexes as invalid until the next OpenAttributes.
			_XFieldIndex=_YFieldIndex=-1;
		}

		/// Nalezne X a Y souřadnici v žádaném řádku. Řádek může být ze zdrojové tabulky souřadnic,
		/// ale nemusí.
		/// <param name="pRow">Žádaný řádek</param>
		/// <returns>Souřadnice</returns>
		public IPoint GetXY(IRowBuffer pRow)
		{
			IPoint ret=null;
			// Field coordinates take priority. The relation is consulted only when they are
			// missing or DBNull.
			if (_XYFields) ret=GetXYFromXYFields(pRow);	// Pokud může mít v tabulce souřadnice
			if (_CoordinatesRel!=null && ret==null) ret=GetXYFromRel(pRow);	// Pokud má vazbu ke zdrojové tabulce s soř.
			return ret;
		}

		/// Na zadaném zdrojovém řádku najde všechny vrcholy. Ty serřadí podle jejich pořadí
		/// Pokud řádek nemá vazbu na vrcholy nebo není definována informace o souřadnicích, zůstane tato tabulka prázdná
		/// <param name="pRow">Zdrojový řádek</param>
		/// <returns>Pole souřadnic</returns>
		public ArrayList GetVerteces(IRowBuffer pRow)
		{
			ArrayList Verteces=new ArrayList();			// Výstupní pole
			// Vertex tables are tried in list order. The first one that gives any vertices wins,
			// and the rest are not queried.
			for (int i=0;i<_VertexRels.Count && Verteces.Count==0;i++)	// Projdi všechny tabulky vrcholů nebo dokud nenajdeš vrcholy
			{
				Verteces=GetVerteces(pRow,i);	// Načti vrcholy
			}
			return Verteces;
		}

		// Vlastnosti
		/// Název pole pro souřadnici X
		public string XFieldName
		{
			get
			{
				return _XFieldName;
			}
		}
		/// Název pole pro souřadnici Y
		public string YFieldName
		{
			get
			{
				return _YFieldName;
			}
		}
		/// Určuje, zda tato třída obsahuje pole pro souřadnice
		public bool XYFields
		{
			get
			{
				return _XYFields;
			}
		}
		/// Vztah ke tabulce s pomocí X a Y souřadnicemi
		public TTableRelationship CoordinatesRel
		{
			get
			{
				return _CoordinatesRel;
			}
		}
		/// Vztah k tabulkám s pomocí vrcholů
		public ArrayList VertexRels
		{
			get
			{
				return _VertexRels;
			}
		}
    }
    
    /// Třída pro tabulku s body. Tato tabulka může mít samostatně souřadnice nebo DBF tabulce existuje relace na 
	/// souřadnicovou tabulku nebo mít obojí
    public class TPointTable : TPointLineTable
	{
		// Přístupové proměnné
		protected string _OrderFieldName;			// Název pole pro pořadí
		/// <summary>
		/// Order and connection-type indexes are valid only between OpenAttributes and Close.
		/// </summary>
		protected int _OrderFieldIndex;				// Index pole pro pořadí
		protected string _ConnectionTypeFieldName;	// Název pole pro typ spojení
		protected int _ConnectionTypeFieldIndex;	// Index pole typ spojení

		/// Konstruktor s přímými souřadnicemi X a Y. Vstupní parametry nesmějí být NULL.
		/// Mohou se vztahovat k feature class i table.
		/// <param name="sName">Název tabulky</param>
		/// <param name="sIDFieldName">Název pole s hodnotou ID</param>
		/// <param name="sXFieldName">Název pole v tabulce s hodnotou souřadnice X</param>
		/// <param name="sYFieldName">Název pole v tabulce s hodnotou souřadnice Y</param>
		/// <param name="sOrderFieldName">Název pole v tabulce s pořadím vrcholu</param>
		public TPointTable(string sName,string sIDFieldName,string sXFieldName,string sYFieldName,string sOrderFieldName)
			: base(sName, sIDFieldName,sXFieldName,sYFieldName, null, null,false,false)
		{
			// Point tables pass no vertex relations and skip both checks, so their _VertexRels
			// stays null.
			_OrderFieldName=sOrderFieldName;
		}
		
		/// Konstruktor (s přímými souřadnicemi X a Y a s pořadím a typem spojení). Vstupní parametry nesmějí být NULL.
		/// Mohou se vztahovat k feature class i table.
		/// <param name="sName">Název tabulky</param>
		/// <param name="sIDFieldName">Název pole s hodnotou ID</param>
		/// <param name="sXFieldName">Název pole v tabulce s hodnotou souřadnice X</param>
		/// <param name="sYFieldName">Název pole v tabulce s hodnotou souřadnice Y</param>
		/// <param name="sOrderFieldName">Název pole v tabulce s pořadím vrcholu</param>
		public TPointTable(string sName,string sIDFieldName,string sXFieldName,string sYFieldName,
			string sOrderFieldName,string sConnectionTypeFieldName)
			: base(sName, sIDFieldName,sXFieldName,sYFieldName, null, null,false,false)
		{
			_OrderFieldName=sOrderFieldName;
			_ConnectionTypeFieldName=sConnectionTypeFieldName;
		}

		/// Konstruktor Vstupní parametry nesmějí být NULL.
		/// Mohou se vztahovat k feature class i table.
		/// <param name="sName">Název tabulky</param>
		/// <param name="sIDFieldName">Název pole s hodnotou ID</param>
		/// <param name="ACoordinatesTable">Vztah ke tabulce souřadnic</param>
		public TPointTable(string sName,string sIDFieldName, TTableRelationship ACoordinatesTable,
			string sOrderFieldName)
			: base(sName, sIDFieldName,null,null, ACoordinatesTable, null,true,false)
		{
			// Only the coordinate relation is checked here. With null X/Y names, coordinates come
			// only from the relation.
			_OrderFieldName=sOrderFieldName;
		}
		
		/// Konstruktor (s pořadím a typem spojení). Vstupní parametry nesmějí být NULL.
		/// Mohou se vztahovat k feature class i table.
		/// <param name="sName">Název tabulky</param>
		/// <param name="sIDFieldName">Název pole s hodnotou ID</param>
		/// <param name="ACoordinatesTable">Vztah ke tabulce souřadnic</param>
		public TPointTable(string sName,string sIDFieldName, TTableRelationship ACoordinatesTable,
			string sOrderFieldName,string sConnectionTypeFieldName)
			: base(sName, sIDFieldName,null,null, ACoordinatesTable, null,true,false)
		{
			_OrderFieldName=sOrderFieldName;
			_ConnectionTypeFieldName=sConnectionTypeFieldName;
		}

		/// Konstruktor. Vstupní parametry nesmějí být NULL.
		/// Mohou se vztahovat k feature class i table.
		/// <param name="sName">Název tabulky</param>
		/// <param name="sIDFieldName">Název pole s hodnotou ID</param>
		/// <param name="sXFieldName">Název pole v tabulce s hodnotou souřadnice X</param>
		/// <param name="sYFieldName">Název pole v tabulce s hodnotou souřadnice Y</param>
		/// <param name="ACoordinatesTable">Vztah ke tabulce souřadnic</param>
		/// <param name="sOrderFieldName">Název pole v tabulce s pořadím vrcholu</param>
		public TPointTable(string sName,string sIDFieldName,string sXFieldName,string sYFieldName,
			TTableRelationship ACoordinatesTable,string sOrderFieldName)
			: base(sName, sIDFieldName,sXFieldName,sYFieldName,ACoordinatesTable,null,true,false)
		{
			_OrderFieldName=sOrderFieldName;
		}
		
		/// Pokusí se otevřít tabulku nebo feature class v pracovním prostředí zalsedně i ohledně pole pro pořadí
		/// Pokud se použije pole index, pak se chovají metody GetFieldIndex() a IndexOf() stejně.
		/// Správce paměti je na metodě.
		/// <param name="pWorkspace">Pracovní prostředí</param>
		protected override void OpenAttributes(IWorkspace pWorkspace)
		{
			base.OpenAttributes (pWorkspace);
			// Indexes are looked up only for configured fields. A missing field name would make
			// GetFieldIndex fail at open time.
			if (_OrderFieldName!=null) _OrderFieldIndex=GetFieldIndex(_OrderFieldName);		// Index pole pro pořadí
			if (_ConnectionTypeFieldName!=null) _ConnectionTypeFieldIndex=GetFieldIndex(_ConnectionTypeFieldName);
		}

		/// Neposkytuje žádnou funkcionalitu. Řádek vrcholu se na žádné další vrcholy nevztahuje
		/// <param name="pRow">Zdrojový řádek</param>
		/// <returns>Pole souřadnic</returns>
		protected new ArrayList GetVerteces(IRowBuffer pRow)
		{
			// This hides the base method rather than overriding it. It applies only when the call
			// is made through a TPointTable reference.
			return null;
		}

		/// Ještě nuluje index pole pro pořadí
		public override void Close()
		{
			base.Close ();
			// -1 marks the order index as invalid until the next OpenAttributes.
			_OrderFieldIndex=-1;
		}

		/// Poskytne pořadí vrcholu
		/// <param name="pRow">Pracovní řádek</param>
		/// <returns>Pořadí</returns>
		public object GetOrder(IRowBuffer pRow)
		{
			// Je pořadí definováno?
			if (_OrderFieldName==null) return null;
			// Vyber pořadí
			return GetCompulsoryValue(pRow,_OrderFieldIndex);
		}

		/// Vlastnost s názvem pole pro pořadí
		public string OrderFieldName
		{
			get
			{
				return _OrderFieldName;
			}
		}

		public string ConnectionTypeFieldName
		{
			get
			{
				return _ConnectionTypeFieldName;
			}
		}
    }
    
    /// Třída pro tabulku s čárami. Tato tabulka může mít jen relační spojení na souřadnici a ne pree-souřadnice
    public class TLineTable : TPointLineTable
	{
		/// Konstruktor (s vazbami k vrcholové tabulce). Vstupní parametry nesmějí být NULL.
		/// Mohou se vztahovat k feature class i table.
		/// <param name="sName">Název tabulky</param>
		/// <param name="sIDFieldName">Název pole s hodnotou ID</param>
		/// <param name="AVertexRels">Relace ke tříde vrcholů - pole TTableRelationship.</param>
		public TLineTable(string sName,string sIDFieldName,ArrayList AVertexRels)
			: base(sName,sIDFieldName,null,null,null,AVertexRels,false,true)
		{}

		/// Neposkytuje souřadnice v žádaném řádku, vrací vždy null.
		/// <param name="pRow">Žádaný řádek</param>
		/// <returns>Souřadnice</returns>
		public new IPoint GetXY(IRowBuffer pRow)
		{
			// This hides the base method, so a call through a TPointLineTable reference still runs
			// the base GetXY.
			return null;
		}

    }
    
    /// Obecná třída pro prvek s atributy je feature class, feature dataset. Třída pojme i případy v pokud je tato třída
	/// ke které se vztahuje j osubjektem relační tabulky, relací atd.
    public class TFeatureTable : TBaseTable
	{
		/// Konstruktor. Název třídy prvků nesmí bát NULL.
		/// <param name="sName">Název třídy prvků</param>
		/// <param name="sIDFieldName">Název pole s hodnotou ID</param>
		public TFeatureTable(string sName,string sIDFieldName)
			: base(sName,sIDFieldName)
		{}

		/// Konstruktor ID pole je nepovinné
		/// <param name="sName">Název třídy prvků</param>
		public TFeatureTable(string sName)
			: base(sName)
		{}

		///Vrací znění pro zprávu s informací o názvu tabulky
		/// <returns>Znění s názvem tabulky</returns>
		public override string GetTableNameMess()
		{
			// Wording differs from the base so that messages name a feature class rather than a
			// table.
			return "Název třídy prvků : '"+_Name+"'";
		}

		// Vlastnosti
		/// Pole s metodami pro třídu prvků
		public IFeatureClass FeatureClass
		{
			// Valid only after the table is open. Before that, _Table is whatever the base class
			// holds.
			get {return (IFeatureClass)_Table;}
		}

		public override esriDatasetType DatasetType
		{
			get
			{
				return esriDatasetType.esriDTFeatureClass;
			}
		}
	}
}
