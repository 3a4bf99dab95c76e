using System.IO;

namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// vyjimka sloupce (pole) datoveho bloku dokumentu VFK; k doplnujicimu popisu pripoji nazev pole
	/// </summary>
	public class EDocField : EElement
	{
		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AField">pole, ktere vyvolalo vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		public EDocField(string Message, VfkField AField, uint iSentenceNum, uint iFileLineNum)
			: this(Message, "", AField, iSentenceNum, iFileLineNum) { }

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		/// <param name="AField">pole, ktere vyvolalo vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		public EDocField(string Message, string AMoreDescrition, VfkField AField, uint iSentenceNum, uint iFileLineNum)
			: base(Message, AMoreDescrition, AField.Element, iSentenceNum, iFileLineNum)
		{
			StringWriter AMess = new StringWriter();
			AMess.WriteLine("Název pole : '" + AField.Name + "'");
			_MoreDescription += AMess.ToString();
		}
	}
}
