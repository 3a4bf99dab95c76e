using System;

namespace RALRARIX.ISKNLib
{
	/// <summary>
	/// Exception for relationships between tables; it adds no data of its own and only forwards the
	/// message, extra description and inner exception to the base error.
	/// </summary>
	public class ETableRelationship : EISKNError
	{
		/// <summary>
		/// text chyby pro vyjimku - nelze zadna spojeni pres druhy cizi klic
		/// </summary>
		public const string EXC_TREL_NO_SECOND_FOREIGN_KEY = "There is no second foreign key.";

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		public ETableRelationship(string Message)
						: base(Message)
		{
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="InnerException">puvodni vyjimka</param>
		public ETableRelationship(string Message, Exception InnerException)
						: base(Message, InnerException)
		{
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		public ETableRelationship(string Message, string AMoreDescrition)
						: base(Message, AMoreDescrition)
		{
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		/// <param name="InnerException">puvodni vyjimka</param>
		public ETableRelationship(string Message, string AMoreDescrition, Exception InnerException)
						: base(Message, AMoreDescrition, InnerException)
		{
		}
	}
}
