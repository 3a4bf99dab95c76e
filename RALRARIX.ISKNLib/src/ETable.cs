using RALRARIX.ISKNLib.Geodatabase;
using System;
using System.IO;

namespace RALRARIX.ISKNLib
{
	/// <summary>
	/// Exception for a failure tied to one geodatabase table; every constructor appends that
	/// table's name text to the extra description, so a non-null table is required.
	/// </summary>
	public class ETable : EISKNError
	{
		/// <summary>
		/// tabulka, ve ktere doslo k vyjimce
		/// </summary>
		protected BaseTable _Table;

		/// <summary>
		/// text chyby pro vyjimku - nelze otevrit tabulku
		/// </summary>
		public const string EXC_TAB_CANNOT_OPEN = "Nelze otevřít tabulku.";
		/// <summary>
		/// text chyby pro vyjimku - tabulka neni otevrena
		/// </summary>
		public const string EXC_TAB_NOT_OPENED = "Tabulka není otevřena.";
		/// <summary>
		/// text chyby pro vyjimku - tabulka musi byt uzavrena
		/// </summary>
		public const string EXC_TAB_MUST_BE_CLOSED = "Tabulka musí být uzavřená.";
		/// <summary>
		/// text chyby pro vyjimku - nelze pristupovat k vlastnostem spojeni pro ziskani jmena databaze nebo uzivatele
		/// </summary>
		public const string EXC_TAB_CANNOT_ACCESS_CONN_PROPS = "Nelze získat název databáze nebo uživatele pro vytvoření plného jména tabulky.";
		/// <summary>
		/// text chyby pro vyjimku - nelze najit pozadovane pole v tabulce
		/// </summary>
		public const string EXC_TAB_CANNOT_FIND_FIELD = "Nelze nalézt pole v tabulce.";
		/// <summary>
		/// text chyby pro vyjimku - hodnotu z pozadovaneho pole nelze precist
		/// </summary>
		public const string EXC_TAB_CANNOT_ACCESS_ROW_VALUE = "Nelze získat požadovanou hodnotu řádku.";
		/// <summary>
		/// text chyby pro vyjimku - nelze zapsat hodnotu pozadovaneho pole
		/// </summary>
		public const string EXC_TAB_CANNOT_WRITE_ROW_VALUE = "Nelze zapsat požadovanou hodnotu řádku.";
		/// <summary>
		/// text chyby pro vyjimku - hodnota povinne polozky nemuze byt NULL
		/// </summary>
		public const string EXC_TAB_ROW_VALUE_CANNOT_BE_NULL = "Povinná položka nemůže být prázdná.";
		/// <summary>
		/// text chyby pro vyjimku - radek se zadanym ID jiz existuje
		/// </summary>
		public const string EXC_TAB_ROW_ID_EXISTS = "Řádek se zadaným ID již existuje.";
		/// <summary>
		/// text chyby pro vyjimku - prvek se zadanym ID jiz existuje
		/// </summary>
		public const string EXC_TAB_FEATURE_ID_EXISTS = "Prvek se zadaným ID již existuje.";
		/// <summary>
		/// text chyby pro vyjimku - nelze najit radek se zadanym ID
		/// </summary>
		public const string EXC_TAB_CANNOT_FIND_ROW = "Nelze nalézt řádek se zadaným ID.";
		/// <summary>
		/// text chyby pro vyjimku - chybi tabulka souradnic
		/// </summary>
		public const string EXC_TAB_COORD_TABLE_MISSING = "Chybí zdrojová tabulka souřadnic.";
		/// <summary>
		/// text chyby pro vyjimku - neplatna vstupni (zdrojova) tabulka souradnic
		/// </summary>
		public const string EXC_TAB_INVALID_COORD_TABLE = "Neplatná zdrojová tabulka souřadnic.";
		/// <summary>
		/// text chyby pro vyjimku - nelze nacist hodnotu souradnic
		/// </summary>
		public const string EXC_TAB_INVALID_COORD_VALUE = "Neplatná hodnota pro souřadnice.";
		/// <summary>
		/// text chyby pro vyjimku - nelze najit odpovidajici souradnice v tabulce souradnic
		/// </summary>
		public const string EXC_TAB_CANNOT_FIND_COORDINATES = "Nelze nalézt hodnoty souřadnic.";
		/// <summary>
		/// text chyby pro vyjimku - existuje vice nez jedny souradnice
		/// </summary>
		public const string EXC_TAB_TOO_MANY_COORDINATES = "Nalezeny více než jedny souřadnice.";
		/// <summary>
		/// text chyby pro vyjimku - chybi tabulka vrcholu
		/// </summary>
		public const string EXC_TAB_VERTECES_TABLE_MISSING = "Chybí cílová tabulka vrcholů.";
		/// <summary>
		/// text chyby pro vyjimku - neplatna vystupni (cilova) tabulka vrcholu
		/// </summary>
		public const string EXC_TAB_INVALID_VERTECES_TABLE = "Neplatná cílová tabulka vrcholů.";
		/// <summary>
		/// text chyby pro vyjimku - v tabulce vrcholu chybi pole poradi
		/// </summary>
		public const string EXC_TAB_ORDER_FIELD_MISSING = "V tabulce vrcholů chybí pole pro pořadí vrcholu.";
		/// <summary>
		/// text chyby pro vyjimku - v tabulce vrcholu chybi souradnice vrcholu
		/// </summary>
		public const string EXC_TAB_VERTEX_COORDINATES_MISSING = "Chybí souřadnice vrcholu.";
		/// <summary>
		/// text chyby pro vyjimku - neplatna hodnota poradi vrcholu
		/// </summary>
		public const string EXC_TAB_INVALID_ORDER_VALUE = "Neplatná hodnota pro pořadí vrcholu.";

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="ATable">tabulka, ve které došlo k vyjimce</param>
		public ETable(string Message, BaseTable ATable)
						: base(Message)
		{
			// vlozeni informace o tabulce
			this._Table = ATable;
			// The table name is written with WriteLine, so the appended text ends with a line
			// break; a later append starts on a new line.
			StringWriter AMess = new StringWriter();
			// The table reference is used here without a null check, so passing a null table makes
			// the constructor itself throw instead of producing this exception.
			AMess.WriteLine(this._Table.GetTableNameMess());
			// Appends rather than assigns, so any description set by the base constructor is kept
			// and the table name follows it.
			this._MoreDescription += AMess.ToString();
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="ATable">tabulka, ve které došlo k vyjimce</param>
		/// <param name="InnerException">puvodni vyjimka</param>
		public ETable(string Message, BaseTable ATable, Exception InnerException)
						: base(Message, InnerException)
		{
			// vlozeni informace o tabulce
			this._Table = ATable;
			// Same as the plain constructor: the table name is appended as its own line after
			// whatever the base constructor put in the description.
			StringWriter AMess = new StringWriter();
			AMess.WriteLine(this._Table.GetTableNameMess());
			this._MoreDescription += AMess.ToString();
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		/// <param name="ATable">tabulka, ve které došlo k vyjimce</param>
		public ETable(string Message, string AMoreDescrition, BaseTable ATable)
						: base(Message, AMoreDescrition)
		{
			// vlozeni informace o tabulce
			this._Table = ATable;
			// The caller's extra description comes first and the table name line is added after
			// it, so both reach the report.
			StringWriter AMess = new StringWriter();
			AMess.WriteLine(this._Table.GetTableNameMess());
			this._MoreDescription += AMess.ToString();
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		/// <param name="ATable">tabulka, ve které došlo k vyjimce</param>
		/// <param name="InnerException">puvodni vyjimka</param>
		public ETable(string Message, string AMoreDescrition, BaseTable ATable, Exception InnerException)
						: base(Message, AMoreDescrition, InnerException)
		{
			// vlozeni informace o tabulce
			this._Table = ATable;
			// Same as the other overloads: the caller's description is kept, the table name
			// follows on its own line, and a null table throws here.
			StringWriter AMess = new StringWriter();
			AMess.WriteLine(this._Table.GetTableNameMess());
			this._MoreDescription += AMess.ToString();
		}

		/// <summary>
		/// konstruktory pro tabulky rady T (TBaseTable); informace o tabulce se pripoji stejne
		/// </summary>
		public ETable(string Message, TBaseTable ATable)
						: base(Message)
		{
			this._MoreDescription += TableNameMess(ATable);
		}

		public ETable(string Message, string AMoreDescrition, TBaseTable ATable)
						: base(Message, AMoreDescrition)
		{
			this._MoreDescription += TableNameMess(ATable);
		}

		private static string TableNameMess(TBaseTable ATable)
		{
			StringWriter AMess = new StringWriter();
			AMess.WriteLine(ATable.GetTableNameMess());
			return AMess.ToString();
		}

		/// <summary>
		/// vlastnost k tabulce
		/// </summary>
		public BaseTable Table
		{
			// Returns the table given at construction, which may stay open; the exception does not
			// close or release it.
			get { return _Table; }
		}
	}
}
