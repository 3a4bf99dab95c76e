namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// vyjimka datoveho radku dokumentu VFK (hodnota, kterou nelze zapsat)
	/// </summary>
	public class EDataElement : EElement
	{
		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		/// <param name="AElement">datovy radek, ktery vyvolal vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		public EDataElement(string Message, string AMoreDescrition, VfkDataElement AElement, uint iSentenceNum, uint iFileLineNum)
			: base(Message, AMoreDescrition, AElement, iSentenceNum, iFileLineNum) { }
	}
}
