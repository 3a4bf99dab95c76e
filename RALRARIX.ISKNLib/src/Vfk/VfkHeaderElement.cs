using System;
using System.Xml;
using System.Text;

namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// Represents VFK header element without elements and validation.
    /// <seealso cref="RALRARIX.ISKNLib.Vfk.VfkElement"/>
	/// </summary>
	public class VfkHeaderElement : VfkBlockElement
	{
    #region Constructors

    public VfkHeaderElement(VfkReader reader)
			: base(reader) { }
    #endregion Constructors
    #region Overrides

    /// <seealso cref="RALRARIX.ISKNLib.Vfk.VfkBlockElement.Validate"/>
    public override void Validate(IVfkValidator validator)
		{
			if (Parent != null)
			{
				throw new EDocument("Neznámý nebo nesprávně umístěný element.", SentenceNumber, LineNumber, FilePosition, Sentence);
			}
		}

    /// <seealso cref="RALRARIX.ISKNLib.Vfk.VfkBlockElement.ExportToXml"/>
    public override void ExportToXml(XmlWriter writer, string indent)
		{
			writer.WriteWhitespace(indent);
			// The start element is never closed here, which leaves closing to the caller.
			writer.WriteStartElement(ElementMark + Caption);

			indent += "  ";
			// These three captions are written without their values.
			if ((Caption.ToUpper() != "KATUZE") && (Caption.ToUpper() != "OPSUB") && (Caption.ToUpper() != "PAR"))
			{
				for (int i = 0; i < Values.Length; i++)
				{
					writer.WriteWhitespace(System.Environment.NewLine);
					writer.WriteWhitespace(indent);
					writer.WriteString(Values[i]);
				}
			}
		}

    /// <summary>
    /// Exports the elements in a VFK format.
    /// </summary>
    /// <returns>string with all the elements in VFK format.</returns>
    override public string ExportToVfk(bool isNewExporting = false)
    {
			StringBuilder result = new StringBuilder();

			// mandatory
			result.Append('&');
			result.Append(ElementMark);
			result.Append(Caption);

			// using attributes
			string[] currentValues = isNewExporting ? NewValues() : Values;
			for (int i = 0; i < currentValues.Length; i++)
			{
				result.Append(';');
				result.Append(currentValues[i]);
			}

			return result.ToString();
		}
    #endregion
  }
}
