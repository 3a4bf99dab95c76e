using RALRARIX.ISKNLib.Geodatabase;
using System;

namespace RALRARIX.ISKNLib
{
	/// <summary>
	/// vyjimka pro pracovni geodatabazi
	/// </summary>
	public class EWorkingPGDB : EISKNError
	{
		/// <summary>
		/// text chyby pro vyjimku - nelze prekopirovat zdrojovou tabulku do pracovni geodatabaze
		/// </summary>
		public const string EXC_DB_CANNOT_COPY_TABLE = "Zdrojovou tabulku nelze zkopírovat do pracovní geodatabáze.";
		/// <summary>
		/// text chyby pro vyjimku - nelze vytvorit pracovni geodatabazi
		/// </summary>
		public const string EXC_DB_CREATE_FAILED = "Nelze vytvořit pracovní geodatabázi.";
		/// <summary>
		/// text chyby pro vyjimku - nelze smazat tabulku v pracovni geodatabazi
		/// </summary>
		public const string EXC_DB_CANNOT_DELETE_TABLE = "Nelze smazat tabulku v pracovní geodatabázi.";

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		public EWorkingPGDB(string Message)
						: base(Message)
		{
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="InnerException">puvodni vyjimka</param>
		public EWorkingPGDB(string Message, Exception InnerException)
						: base(Message, InnerException)
		{
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="Table">jmeno tabulky nebo databaze, u ktere doslo k vyjimce</param>
		public EWorkingPGDB(string Message, string Table)
						: base(Message)
		{
			// Assigns, not appends, so any description set by the base constructor is replaced;
			// the name may belong to a table or a whole database.
			this._MoreDescription = "Tabulka: " + Table;
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="Table">jmeno tabulky nebo databaze, u ktere doslo k vyjimce</param>
		/// <param name="InnerException">puvodni vyjimka</param>
		public EWorkingPGDB(string Message, string Table, Exception InnerException)
						: base(Message, InnerException)
		{
			// Same as the overload without an inner exception: the description is overwritten with
			// the table or database name.
			this._MoreDescription = "Tabulka: " + Table;
		}
	}
}
