namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// vyjimka datoveho bloku dokumentu VFK (definice sloupcu, geometrie)
	/// </summary>
	public class EDataBlock : EElement
	{
		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="ABlock">datovy blok, ktery vyvolal vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		public EDataBlock(string Message, VfkDataBlockElement ABlock, uint iSentenceNum, uint iFileLineNum)
			: base(Message, ABlock, iSentenceNum, iFileLineNum) { }

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		/// <param name="ABlock">datovy blok, ktery vyvolal vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		public EDataBlock(string Message, string AMoreDescrition, VfkDataBlockElement ABlock, uint iSentenceNum, uint iFileLineNum)
			: base(Message, AMoreDescrition, ABlock, iSentenceNum, iFileLineNum) { }
	}
}
