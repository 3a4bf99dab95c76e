using System;

namespace RALRARIX.ISKNLib
{
	/// Zobecnění výjimek pro moduly pracovní geodatabáze.
	public class EWorkingDB:EISKNError
	{

		/// <summary>
		/// These constants repeat the literal messages TWorkingDB passes to EWorkingDB. Change both
		/// together.
		/// </summary>
		public const string EXC_DB_CANNOT_COPY_TABLE="Zdrojovou tabulku nelze zkopírovat do pracovní geodatabáze.";
		public const string EXC_DB_CREATE_FAILED="Nelze vytvořit pracovní geodatabázi.";
		public const string EXC_DB_CANNOT_DELETE_TABLE="Nelze smazat tabulku v pracovní geodatabázi.";

		/// Konstruktor.
		/// <param name="Message"> Hlavní zpráva.</param>
		public EWorkingDB(string Message)
			: base(Message) {}
	
		/// Konstruktor, který umožňuje vnitřní výjimky.
		/// <param name="Message"> Hlavní zpráva.</param>
		/// <param name="InnerException"> Vnitřní výjimka--- tj. výjimka uvnitř výjimky.</param>
		public EWorkingDB(string Message, System.Exception InnerException)
			: base(Message,InnerException) {}

		/// Konstruktor, který umožňuje popisný doplněk.
		/// <param name="Message"> Hlavní zpráva.</param>
		/// <param name="Table"> Informace o tabulce např. její název.</param>
		public EWorkingDB(string Message,string Table)
			: base(Message) 
		{
			// The table name goes to the extra description, not into Message, so the main text
			// stays fixed.
			_MoreDescription="Tabulka: "+Table;
		}

		/// Konstruktor.
		/// <param name="Message"> Hlavní zpráva.</param>
		/// <param name="Table"> Informace o tabulce např. její název.</param>
		/// <param name="InnerException"> Vnitřní výjimka--- tj. výjimka uvnitř výjimky.</param>
		public EWorkingDB(string Message,string Table, System.Exception InnerException)
			: base(Message,InnerException) 
		{
			_MoreDescription="Tabulka: "+Table;
		}
	}

}
