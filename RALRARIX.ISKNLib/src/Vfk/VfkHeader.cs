using System;
using System.Globalization;
using System.Xml;
using System.Collections;
using System.Text;

namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// Represents VFK header element.
	/// </summary>
	public class VfkHeader : VfkBlockElement
	{
    /// <summary>
    /// Value is equal to header element caption VERZE.
    /// </summary>
    public const string DocVersionCaption = "VERZE";
    /// <summary>
    /// Value is equal to header element caption VYTVORENO.
    /// </summary>
    public const string CreatedCaption = "VYTVORENO";
    /// <summary>
    /// Value is equal to header element caption PUVOD.
    /// </summary>
    public const string OriginCaption = "PUVOD";
    /// <summary>
    /// Value is equal to header element caption CODEPAGE.
    /// </summary>
    public const string CodePageCaption = "CODEPAGE";
    /// <summary>
    /// Value is equal to header element caption SKUPINA.
    /// </summary>
    public const string GroupCaption = "SKUPINA";
    /// <summary>
    /// Value is equal to header element caption JMENO.
    /// </summary>
    public const string NameCaption = "JMENO";
    /// <summary>
    /// Value is equal to header element caption PLATNOST.
    /// </summary>
    public const string ValidityCaption = "PLATNOST";
    /// <summary>
    /// Value is equal to header element caption ZMENY.
    /// </summary>
    public const string ChangesCaption = "ZMENY";
    /// <summary>
    /// Value is equal to header element caption OSOBDATA.
    /// </summary>
    public const string PersonalDataCaption = "OSOBDATA";


		private NumberFormatInfo numberFormat;
    #region Constructors

    public VfkHeader(VfkReader reader)
			: base(reader){}
    #endregion Constructors
    #region Public Methods
    /// <summary>
    /// Gets elements of header.
    /// </summary>
    public VfkHeaderElement this[int Index]
		{
			get { return (VfkHeaderElement)children[Index]; }
		}
    public NumberFormatInfo NumberFormat
		{
			get { return numberFormat; }
		}
    /// <summary>
    /// VFK document version.
    /// </summary>
		public double DocumentVersion
		{
			get
			{
				// A missing or unparsable version gives -1.
				VfkHeaderElement element = Find(DocVersionCaption);
				if (element == null)
				{
					return -1;
				}
				try
				{
					return Double.Parse(element.Values[0].Trim('"'), NumberFormat);
				}
				catch(Exception)
				{
					return -1;
				}
			}
		}
    public string CharacterSet
		{
			get
			{
				if (DocumentEncoding != null)
				{
					return DocumentEncoding.EncodingName;
				}
				return null;
			}
		}
    public System.Text.Encoding DocumentEncoding
		{
			get
			{
				VfkHeaderElement element = Find(CodePageCaption);
				if (element == null || element.Values.Length == 0)
				{
					return null;
				}
				// An unknown code page name makes GetCodePage return -1, and GetEncoding then
				// throws.
				return Encoding.GetEncoding(GetCodePage(element.Values[0].Trim('"')));
			}
		}
    public string Name
		{
			get
			{
				VfkHeaderElement element = Find(NameCaption);
				if (element == null || element.Values.Length == 0)
				{
					return null;
				}
				return element.Values[0].Trim('"');
			}
		}
    public string Origin
		{
			get
			{
				VfkHeaderElement element = Find(OriginCaption);
				if (element == null || element.Values.Length == 0)
				{
					return null;
				}
				return element.Values[0].Trim('"');
			}
		}
    public DateTime Created
		{
			get
			{
				try
				{
					// A missing element, value or bad date all give DateTime.MinValue.
					return Convert.ToDateTime(Find(CreatedCaption).Values[0].Trim('"'));
				}
				catch (Exception)
				{
					return DateTime.MinValue;
				}
			}
		}
    public DateTime ValidFrom
		{
			get
			{
				try
				{
					return Convert.ToDateTime(Find(ValidityCaption).Values[0].Trim('"'));
				}
				catch (Exception)
				{
					return DateTime.MinValue;
				}
			}
		}
    public DateTime ValidTo
		{
			get
			{
				try
				{
					// The end of validity is the second value of the same PLATNOST element.
					return Convert.ToDateTime(Find(ValidityCaption).Values[1].Trim('"'));
				}
				catch (Exception)
				{
					return DateTime.MinValue;
				}
			}
		}
    public bool ContainsChanges
    {
        get
        {
            try
            {
                // Only the exact value "1" means changes are present; a missing element gives
                // false.
                var val = Find(ChangesCaption).Values[0].Trim('"');
                return val == "1";
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
    public Int32 PersonalData
    {
      get
      {
        VfkHeaderElement element = Find(PersonalDataCaption);
        if (element == null)
        {
          return -1;
        }
        try
        {
          return Int32.Parse(element.Values[0].Trim('"'), NumberFormat);
        }
        catch (Exception)
        {
          return -1;
        }
      }
      set
      {
        VfkHeaderElement element = Find(PersonalDataCaption);
        IEditableElement editableElem = element;
        // A missing element always throws here, because both checks test the same reference.
        if (element == null && editableElem == null)
        {
          throw new NullReferenceException("Could not change value, could not get IEditableElement!");
        }
        editableElem.SetNewValue(0, value.ToString());
      }
    }
    #endregion Public Methods
    #region Overrides
    public override void Read(VfkReader reader)
		{
			// Overrides the base Read entirely, so the header keeps no sentence, caption or values
			// of its own.
			numberFormat = reader.NumberFormat;
		}

    public override void LoadChildren(VfkReader reader)
    {
      ArrayList children = new ArrayList(20);
      // Skips sentences until the first header element.
      do
      {
      } while (reader.Read() && !(reader.Element is VfkHeaderElement));
      if (!reader.Eof)
      {
        do
        {
          children.Add(reader.Element);
          VfkBlockElement elem = reader.Element as VfkBlockElement;
          if (elem != null)
          {
            elem.LoadChildren(reader);
          }
          else
          {
            reader.Read();
          }
        } while (!reader.Eof && reader.Element is VfkHeaderElement);
      }

      this.children = (VfkElement[])children.ToArray(typeof(VfkElement));
    }

    public override void Validate(IVfkValidator validator)
		{
		}

    public override void ExportToXml(XmlWriter writer, string indent)
		{
		}

    /// <summary>
    /// Finds element with the specified caption.
    /// </summary>
    /// <param name="ACaption">Element caption.</param>
    /// <returns>Found element or null.</returns>
    public VfkHeaderElement Find(string ACaption)
		{
			VfkHeaderElement element = null;
			// Returns the first match, so for duplicate captions the earliest one wins.
			for (int i = 0; i < Children.Length && element == null; i++)
			{
				if (this[i].Caption == ACaption)
				{
					element = this[i];
				}
			}
			return element;
		}
    /// <summary>
    /// Exports the header in a VFK format.
    /// </summary>
    /// <returns>string with all the elements in VFK format.</returns>
    public override string ExportToVfk(bool isNewExporting = false)
        {
			// header element cannot be exported to VFK
			throw new System.NotImplementedException("Hlavicka nema primy export do VFK!");
		}

    /// <summary>
    /// Converts string to code page value.
    /// </summary>
    public static int GetCodePage(string docCodePageString)
		{
			// Only two code page names are known; any other name gives -1.
			if (docCodePageString.ToUpper() == "EE8MSWIN1250".ToUpper())
			{
				return 1250;
			}
			else if (docCodePageString.ToUpper() == "WE8ISO8859P2".ToUpper())
			{
				return 28592;
			}
			return -1;
		}

    #endregion Overrides
  }
}
