using System;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using System.IO;


namespace RALRARIX.ISKNLib.Geodatabase
{
	/// <summary>
	/// Množina jevů (tabulka).
	/// </summary>
	public class TBaseTable
	{
		protected string _Name;
		/// <summary>
		/// Je-li <see langword="null"/>, pak je předpokládáno, že tabulka nemá atribut pro evidenci identifikátorů.
		/// </summary>
		protected string _IDFieldName;
		protected bool _AlternativeIDField;
		protected ITable _Table;
		protected int _IDFieldIndex;
		public string Description;

		/// <summary>
		/// Konstruktor - množina jevů musí mít identifikátor.
		/// </summary>
		/// <param name="sName">Název tabulky.</param>
		/// <param name="sIDFieldName">Název atributu s identifikátorem jevů.</param>
		public TBaseTable(string sName, string sIDFieldName)
		{
			_Name = sName;
			_IDFieldName = sIDFieldName;
			_AlternativeIDField = false;
			// Close sets the default closed state: no table and ID index -1.
			Close();
		}

		/// <summary>
		/// Konstruktor - Nemá-li se řádek získat pomocí IDFieldName, pak lze explicitně
		/// zadat, zda možno hledat identifikátor v ObjectID.
		/// </summary>
		/// <param name="sName">Název tabulky.</param>
		/// <param name="sIDFieldName">Název atributu s identifikátorem jevů.</param>
		/// <param name="bAlternativeIDField">Není-li atribut nalezen, pak lze identifikátor
		/// hledat v ObjectID (atribut v interní Geodatabázi).</param>
		public TBaseTable(string sName, string sIDFieldName, bool bAlternativeIDField)
		{
			_Name = sName;
			_IDFieldName = sIDFieldName;
			_AlternativeIDField = bAlternativeIDField;
			Close();
		}

		/// <summary>
		/// Konstruktor - množina jevů nemusí mít identifikátor.
		/// </summary>
		/// <param name="sName">Název tabulky.</param>
		public TBaseTable(string sName)
		{
			_Name = sName;
			_IDFieldName = null;
			_AlternativeIDField = false;
			Close();
		}

		/// <summary>
		/// Otevře tabulku v zadané Geodatabázi.
		/// </summary>
		/// <param name="Workspace">Odkaz na Geodatabázi obsahující tabulku.</param>
		protected virtual void OpenTable(IWorkspace Workspace)
		{
			try
			{
				_Table = ((IFeatureWorkspace)Workspace).OpenTable(_Name);
			}
			catch (Exception)
			{
				throw new ETable("Nelze otevřít tabulku.", this);
			}
		}

		/// <summary>
		/// Načte atribuční informace z pracovního prostředí.
		/// </summary>
		/// <param name="pWorkspace">Pracovní prostředí (Geodatabáze) obsahující tabulku.</param>
		/// <remarks>Není nutno přepisovat u podtříd.</remarks>
		protected virtual void OpenAttributes(IWorkspace pWorkspace)
		{
			// With a named ID field the lookup may fall back to ObjectID only when the alternative
			// flag is set; without a name ObjectID is always used.
			if (_IDFieldName != null)
			{
				try
				{
					_IDFieldIndex = GetFieldIndex(_IDFieldName);
				}
				catch (ETable)
				{
					if (_AlternativeIDField)
					{
						_IDFieldIndex = GetFieldIndex(_Table.OIDFieldName);
					}
					else
					{
						throw;
					}
				}
			}
			else
			{
				_IDFieldIndex = GetFieldIndex(_Table.OIDFieldName);
			}
		}

		/// <summary>
		/// Vyhledá ve zdrojovém workspace zadanou datovou sadu. Rozdíly ve velikosti písma jsou ignorovány.
		/// </summary>
		/// <param name="Workspace">Zdrojový workspace</param>
		/// <param name="TableName">Název hledané tabulky</param>
		/// <param name="Type">Očekávaný typ tabulky/dset/layer</param>
		/// <returns>Nalezená datová sada, jinak <see langword="null"/>.</returns>
		public static IDataset FindDataset(IWorkspace Workspace, string TableName, esriDatasetType Type)
		{
			IEnumDataset enumDataset;
			IDataset dataset;

			enumDataset = Workspace.get_Datasets(Type);
			enumDataset.Reset();
			// Names are compared in upper case; if nothing matches, the loop ends on null and null
			// is returned.
			while((dataset = enumDataset.Next()) != null)
			{
				if(dataset.Name.ToUpper() == TableName.ToUpper()) break;
			}
			return dataset;
		}

		/// <summary>
		/// Vrátí tabulku/dset/layer. V případě, že není nalezena, je vyvolána výjimečná situace.
		/// </summary>
		/// <param name="Workspace">Zdrojový workspace</param>
		/// <param name="Name">Název hledané tabulky</param>
		/// <param name="Type">Očekávaný typ tabulky/dset/layer</param>
		/// <returns>Nalezená tabulka.</returns>
		public static IDataset GetDataset(IWorkspace Workspace, string Name, esriDatasetType Type)
		{

			IDataset reply;
			reply = FindDataset(Workspace, Name, Type);
			if(reply != null) return reply;

			StringWriter sb = new StringWriter();
			string typeName = "Název ";
			if(Type == esriDatasetType.esriDTTable)
			{
				typeName += "tabulky";
			}
			else if(Type == esriDatasetType.esriDTFeatureClass)
			{
				typeName += "třídy prvků";
			}
			else if(Type == esriDatasetType.esriDTRelationshipClass)
			{
				typeName += "relační třídy";
			}
			else
			{
				typeName += "datové sady";
			}
			sb.WriteLine(typeName + " : '" + Name + "'");
			sb.WriteLine("Geodatabáze : '" + Workspace.PathName +"'");
			throw new EISKNError("Nelze nalézt datovou sadu/tabulku.",sb.ToString());
		}

		public virtual string GetTableNameMess()
		{
			return "Název tabulky : '" + _Name +"'";
		}

		/// <summary>
		/// Získá plné jméno tabulky v zadaném pracovním prostředí.
		/// </summary>
		/// <param name="pWorkspace">DB pracovní prostředí.</param>
		/// <returns>Plný název tabulky.</returns>
		/// <remarks>
		/// Plný název tabulky je v závislosti na použité databázi různý. 
		/// </remarks>
		public string GetFullTableName(IWorkspace pWorkspace)
		{
			// Local databases use the plain name; remote ones are qualified as database.user.name
			// taken from the connection properties.
			if (pWorkspace.Type == esriWorkspaceType.esriLocalDatabaseWorkspace)
			{
				return _Name;
			}

			try
			{
				IPropertySet pPropertySet = pWorkspace.ConnectionProperties;
				string[] sProperty = new string[] {"DATABASE", "USER"};
				object result;
				pPropertySet.GetProperties(sProperty, out result);
				Array values = (Array)result;

				return values.GetValue(0).ToString() + "." + values.GetValue(1).ToString() + "." + _Name;
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				StringWriter sb = new StringWriter();
				sb.WriteLine("Název geodatabáze : '" + pWorkspace.PathName +"'");
				throw new ETable("Nelze získat název databáze nebo uživatele pro vytvoření plného jména tabulky.",
					sb.ToString(), this);
			}
		}

		/// <summary>
		/// Najde index pole daného názvu.
		/// </summary>
		/// <param name="sName">Název pole.</param>
		/// <returns>index pole.</returns>
		/// <remarks>Určeno výhradně pro interní užití</remarks>
		public int GetFieldIndex (string sName)
		{
			Check();
			int result = _Table.FindField(sName);

			if (result == -1)
			{
				StringWriter sb = new StringWriter();
				sb.WriteLine("Název pole : '" + sName +"'");
				throw new ETable("Nelze nalézt pole v tabulce.",
					sb.ToString(), this);
			}
			return result;
		}

		/// <summary>
		/// Vrací informaci o tom, zda již tato tabulka byla otevřena v zadaném pracovním prostředí.
		/// </summary>
		/// <param name="pWorkspace">Odkaz na DB prostředí, které se ověřuje.</param>
		/// <returns>Je-li <see langword="true"/>, pak je tabulka otevřena v zadaném prostředí.</returns>
		public bool IsOpened (IWorkspace pWorkspace)
		{
			// The check compares object references, so the same database opened through another
			// workspace object counts as not opened.
			return _Table != null && ((IDataset)_Table).Workspace == pWorkspace;
		}

		/// <summary>
		/// Provede ověření, zda je tabulka otevřena - je-li nikoliv, pak je vyvolána
		/// chyba.
		/// </summary>
		public virtual void Check()
		{
			if (_Table == null)
			{
				throw new ETable("Tabulka není otevřena.", this);
			}
		}

		/// <summary>
		/// Otevřit tabulku.
		/// </summary>
		/// <param name="pWorkspace">Pracovní prostředí - databáze.</param>
		public virtual void Open (IWorkspace pWorkspace)
		{
			if (IsOpened(pWorkspace))
			{
                return;
			}

			try 
			{
				OpenTable(pWorkspace);
				OpenAttributes(pWorkspace);
			}
			catch (Exception)
			{
                // On failure the table is reset so no half-opened state stays behind.
                Close();
				throw;
			}
		}

		/// <summary>
		/// Otevřit tabulku. S tabulkou pracuje jen interně a je řízena zvenčí.
		/// </summary>
		/// <param name="ATable">Tabulka v otevřené Geodatabázi.</param>
		public virtual void Open(ITable ATable)
		{
			// The passed table is not opened again if one already belongs to the same workspace,
			// even if it is a different table.
			if (IsOpened(((IDataset)ATable).Workspace))
			{
				return;
			}

			try 
			{
				_Table = ATable;
				OpenAttributes(this.Workspace);
			}
			catch (Exception)
			{
				Close();
				throw;
			}
		}


		/// <summary>
		/// Zavře tabulku.
		/// </summary>
		public virtual void Close()
		{
			_Table = null;
			_IDFieldIndex = -1;
		}

		/// <summary>
		/// Získá hodnotu ze zadaného řádku.
		/// </summary>
		/// <param name="pRow">Otevřený řádek.</param>
		/// <param name="Index">Index atributu.</param>
		/// <returns>Hodnota.</returns>
		public object GetValue (IRowBuffer pRow, int Index)
		{
			try
			{
				return pRow.get_Value(Index);
			}
			catch (System.Runtime.InteropServices.COMException e)
			{
				StringWriter sb = new StringWriter();
				sb.WriteLine("Původní chybová zpráva : " + e.Message);
				sb.WriteLine("Index pole : " + Index);
				// Reading the field name for the message can itself throw if Index is out of
				// range.
				sb.WriteLine("Název pole : '" + pRow.Fields.get_Field(Index).Name +"'");
				throw new ETable("Nelze získat požadovanou hodnotu řádku.",
					sb.ToString(), this);
			}
		}

		/// <summary>
		/// Uloží zadanou hodnotu do daného řádku.
		/// </summary>
		/// <param name="pRow">Otevřený řádek.</param>
		/// <param name="Index">Index atributu.</param>
		/// <param name="Value">Hodnota.</param>
		public void SetValue (IRowBuffer pRow, int Index, object Value)
		{
			try
			{
				pRow.set_Value(Index, Value);
			}
			catch (System.Runtime.InteropServices.COMException e)
			{
				StringWriter sb = new StringWriter();
				sb.WriteLine("Původní chybová zpráva : " + e.Message);
				sb.WriteLine("Index pole : " + Index);
				sb.WriteLine("Název pole : '" + pRow.Fields.get_Field(Index).Name +"'");
				throw new ETable("Nelze zapsat požadovanou hodnotu řádku.",
					sb.ToString(), this);
			}
		}

		/// <summary>
		/// Získá hodnotu ze zadaného řádku - hodnota nesmí být <see langword="null"/>.
		/// </summary>
		/// <param name="pRow">Otevřený řádek.</param>
		/// <param name="Index">Index atributu.</param>
		/// <returns>Hodnota.</returns>
		public object GetCompulsoryValue (IRowBuffer pRow, int Index)
		{
			object result = GetValue(pRow, Index);
			if (Convert.IsDBNull(result))
			{
				StringWriter sb = new StringWriter();
				sb.WriteLine("Index pole : " + Index);
				sb.WriteLine("Název pole : '" + pRow.Fields.get_Field(Index).Name +"'");
				throw new ETable("Povinná položka nemůže být prázdná.",
					sb.ToString(), this);
			}
			return result;
		}

		/// <summary>
		/// Získá identifikátor ze zadaného záznamu.
		/// </summary>
		/// <param name="pRow">Odkaz na aktuální řádek.</param>
		/// <returns>Identifikátor řádku.</returns>
		public object GetID (IRowBuffer pRow)
		{
			if (_IDFieldIndex == -1)
			{
				throw new ETable("Tabulka není otevřena.", this);
			}

			return GetCompulsoryValue (pRow, _IDFieldIndex);
		}


		/// <summary>
		/// Ověří, zda v aktuální tabulce existuje řádek s daným identifikátorem.
		/// </summary>
		/// <param name="ID">Hledaný identifikátor.</param>
		/// <returns>Je-li <see langword="true"/>, pak tabulka obsahuje zadaný identifikátor.</returns>
		public bool IsRowInTable (object ID)
		{
			if (Convert.ToDouble(ID) < 0) return false;

			IQueryFilter queryFilter;

			queryFilter = new QueryFilterClass();
			// The ID goes into the clause as written, with no quoting, so it works only for
			// numeric ID fields.
			queryFilter.WhereClause = OpenIDFieldName + " = " + ID.ToString();

			return _Table.RowCount(queryFilter) > 0;
		}

		/// <summary>
		/// Najde datový řádek.
		/// </summary>
		/// <param name="ID">Hledaný identifikátor.</param>
		/// <returns>Nalezený datový blok. Je-li <see langword="null"/>, pak nebyl datový
		/// blok nalezen.</returns>
		public IRow FindRow (string ID)
		{
			ICursor cursor = null;
			try
			{
				IQueryFilter queryFilter;

				queryFilter = new QueryFilterClass();
				// The ID string is placed into the where clause as given; a string key would need
				// quotes supplied by the caller.
				queryFilter.WhereClause = OpenIDFieldName + " = " + ID;
				cursor = _Table.Search(queryFilter, false);
				return cursor.NextRow();
			}
			finally
			{
				// The cursor is released even when no row is found; the returned row itself stays
				// usable.
				ComReleaser.ReleaseCOMObject(cursor);
			}
		}

		/// <summary>
		/// Najde datový řádek.
		/// </summary>
		/// <param name="ID">Hledaný identifikátor.</param>
		/// <returns>Nalezený datový blok.</returns>
		public IRow GetRow (string ID)
		{
			IRow result = FindRow(ID);
			if(result == null)
			{
				StringWriter sb = new StringWriter();
				sb.WriteLine("ID řádku : "+ ID);
				throw new ETable("Nelze nalézt řádek se zadaným ID.",
					sb.ToString(), this);
			}
			return result;
		}

		/// <summary>
		/// Název tabulky.
		/// </summary>
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				// The name and ID field can change only while the table is closed, because the
				// field index depends on them.
				if(_Table != null)
				{
					throw new ETable("Tabulka musí být uzavřená.", this);
				}
				_Name = value;
			}
		}

		/// <summary>
		/// Název datové sady otevřené tabulky. Pokud tabulka není otevřena, pak je
		/// vyvolána výjimečná situace.
		/// </summary>
		public string DatasetName
		{
			get
			{
				Check();
				return ((IDataset)(_Table)).Name;
			}
		}

		/// <summary>
		/// Název atributu, který slouží k evidenci identifikátorů jevů.
		/// </summary>
		public string IDFieldName
		{
			get
			{
				return _IDFieldName;
			}
			set
			{
				if(_Table != null)
				{
					throw new ETable("Tabulka musí být uzavřená.", this);
				}
				_IDFieldName = value;
			}
		}

		/// <summary>
		/// Otevřená tabulka. Nastavením hodnoty se tabulka otevře; je-li tabulka
		/// již otevřena, pak se vyvolá výjimečná situace.
		/// </summary>
		/// <seealso cref="Open(ITable ATable)"></seealso>
		/// <seealso cref="Close"></seealso>
		public ITable Table
		{
			get
			{
				return _Table;
			}
			set
			{
				// The setter only opens; replacing a table needs Close first.
				if (_Table != null)
				{
					throw new ETable("Tabulka musí být uzavřená.", this);
				}
				else
				{
					Open(value);
				}
			}
		}

		/// <summary>
		/// Pokud tabulka je již otevřena, pak je vrácen odkaz na Geodatabázi, ve které
		/// je otevřena.
		/// </summary>
		public IWorkspace Workspace
		{
			get
			{
				if (_Table != null)
				{
					return ((IDataset)_Table).Workspace;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Vrací typ datové sady - pro tuto třídu vždy tabulka.
		/// </summary>
		public virtual esriDatasetType DatasetType
		{
			get
			{
				return esriDatasetType.esriDTTable;
			}
		}

		/// <summary>
		/// Index pole s identifikátorem, pokud je tabulka otevřena, jinak -1.
		/// </summary>
		public int IDFieldIndex
		{
			get
			{
				return _IDFieldIndex;
			}
		}

		/// <summary>
		/// Jméno pole s identifikátorem v otevřené tabulce; OID pole, pokud slouží jako ID.
		/// </summary>
		public string OpenIDFieldName
		{
			get
			{
				return _Table.Fields.get_Field(_IDFieldIndex).Name;
			}
		}
	}
}
