using RALRARIX.ISKNLib.Vfk;
using System;

namespace RALRARIX.ISKNLib
{
	/// <summary>
	/// vyjimka z datoveho bloku modu VFK datoveho souboru
	/// </summary>
	public class ERelationshipBlock : EElement
	{
		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AElement">prvek, ktery vyvolal vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		public ERelationshipBlock(string Message, VfkElement AElement, uint iSentenceNum, uint iFileLineNum)
			: base(Message, AElement, iSentenceNum, iFileLineNum) { }

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AElement">prvek, ktery vyvolal vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		/// <param name="InnerException">puvodni vyjimka</param>
		public ERelationshipBlock(string Message, VfkElement AElement, uint iSentenceNum, uint iFileLineNum, Exception InnerException)
			: base(Message, AElement, iSentenceNum, iFileLineNum, InnerException) { }

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		/// <param name="AElement">prvek, ktery vyvolal vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		public ERelationshipBlock(string Message, string AMoreDescrition, VfkElement AElement, uint iSentenceNum, uint iFileLineNum)
			: base(Message, AMoreDescrition, AElement, iSentenceNum, iFileLineNum) { }

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		/// <param name="AElement">prvek, ktery vyvolal vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		/// <param name="InnerException">puvodni vyjimka</param>
		public ERelationshipBlock(string Message, string AMoreDescrition, VfkElement AElement, uint iSentenceNum, uint iFileLineNum, Exception InnerException)
			: base(Message, AMoreDescrition, AElement, iSentenceNum, iFileLineNum, InnerException) { }
	}
}
