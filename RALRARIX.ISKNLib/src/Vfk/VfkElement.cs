using System;
using System.Xml;
using System.Collections;
using System.Text;
using System.Collections.Generic;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using Newtonsoft.Json;

namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// Base supertype for all VFK elements.
	/// Contains all attributes common to all element types.
	/// </summary>
	public abstract class VfkElement : IEditableElement
  {
    /// <summary>
    /// Whole file line with the element.
    /// </summary>
		protected string sentence;
    /// <summary>
    /// Index number of the line with element in VFK file.
    /// </summary>
		protected uint sentenceNumber;
    /// <summary>
    /// First line number with the element in VFK file.
    /// </summary>
		protected uint lineNumber;
    /// <summary>
    /// Position of the first character in a file.
    /// </summary>
		protected long filePosition;
    /// <summary>
    /// The element name.
    /// </summary>
		protected string caption;
    /// <summary>
    /// One character long prefix at the beginning of the sentence that distinguishes the element.
    /// </summary>
		protected char elementMark;
    /// <summary>
    /// A list of element attributes.
    /// </summary>
		protected string[] values;
    /// <summary>
    /// High level parent element.
    /// </summary>
		protected VfkElement parent;
    /// <summary>
    /// Non VFK structure related information holder.
    /// </summary>
		protected Dictionary<int, string> newValuesDict;
    /// <summary>
    /// Another high level parent element that will contain the new replacing element.
    /// </summary>
		protected VfkElement newParent;

    /// <summary>
    /// Validation method that should check element attributes format and consistency.
    /// </summary>
    /// <param name="validator">VfkValidator to be used.</param>
    public abstract void Validate(IVfkValidator validator);

		/// <summary>
		/// The constructor parses the current reader sentence at once, so a reader must sit on the
		/// element's sentence before construction, and virtual ReadCaption and ReadAttributes run
		/// before any subclass field initialisers or constructor bodies.
		/// </summary>
		public VfkElement(VfkReader reader)
		{
			Read(reader);
		}

    /// <summary>
    /// The whole file line with the element.
    /// </summary>
    public string Sentence
		{
			get { return sentence; }
		}

    /// <summary>
    /// Index number of the line with element in VFK file.
    /// </summary>
    public uint SentenceNumber
		{
			get { return sentenceNumber; }
		}

    /// <summary>
    /// First line number with the element in VFK file.
    /// </summary>
    public uint LineNumber
		{
			get { return lineNumber; }
		}
    /// <summary>
    /// Position of the first character in a file.
    /// </summary>
    public long FilePosition
		{
			get { return filePosition; }
		}

    /// <summary>
    /// One character long prefix at the beginning of the sentence that distinguishes the element.
    /// </summary>
    public char ElementMark
		{
			get { return elementMark; }
		}

    /// <summary>
    /// The element name.
    /// </summary>
		public string Caption
		{
			get { return caption; }
		}

    /// <summary>
    /// A list of element attributes.
    /// </summary>
		public string[] Values
		{
			get { return values; }
		}

    /// <summary>
    /// High level parent element.
    /// </summary>
		public VfkElement Parent
		{
			get { return parent; }
		}

    /// <summary>
    /// Sets new values for element attribute in a non VFK structure related information holder.
    /// Structure of the values is not changes.
    /// </summary>
    /// <param name="index">The index of the attribute.</param>
    /// <param name="value">The new value.</param>
    public void SetNewValue(int index, string value)
    {
      // Elements without a parent get their value stored unquoted, since there are no field types
      // to consult.
      if (Parent != null)
      {
        if (!(NewParent is IEditableDataBlockElement))
        {
          throw new EElement("Prvku nelze nastavit hodnotu, protože rodič není editovatelný!", this, SentenceNumber, LineNumber);
        }
        var fields = ((IEditableDataBlockElement)NewParent).NewFields();
        if (index >= fields.Length || index < 0)
        {
          throw new EElement("Zadaný index hledaného sloupce není validní!", this, SentenceNumber, LineNumber);
        }
        // Non-numeric field types cause the stored value to be wrapped in double quotes; for
        // example abc becomes "abc".
        var fieldType = fields[index].Type.GetType();
        SetNewValue(index, value, fieldType);
      }
      else
      {
        SetNewValue(index, value, null);
      }
    }

    /// <summary>
    /// Sets new values for element attribute in a non VFK structure related information holde.r
    /// Structure of the values is not changes.
    /// </summary>
    /// <param name="index">The index of the attribute.</param>
    /// <param name="value">The new value.</param>
    protected void SetNewValue(int index, string value, Type fieldType)
    {
      if (newValuesDict == null)
      {
        newValuesDict = new Dictionary<int, string>();
      }
      // A null fieldType means no type is known, so the value is stored exactly as given.
      if (fieldType != null && fieldType != typeof(VfkNumericType))
      {
        value = "\"" + value + "\"";
      }
      newValuesDict[index] = value;
    }

    /// <summary>
    /// Sets new values to elements corresponding to passed model.
    /// It will check if the model covers all current elements in the dataset.
    /// If not, throws an exception.
    /// </summary>
    /// <param name="dataModel">a list of element attributes names.</param>
    /// <param name="values">a list of value for each attribute.</param>
    public void SetNewValues(string[] dataModel, string[] values)
    {
      if (dataModel.Length != values.Length)
      {
        throw new EElement("Počty prvků datového modelu a hodnot neodpovídají!", this, SentenceNumber, LineNumber);
      }
      if (!(NewParent is IEditableDataBlockElement))
      {
        throw new EElement("Prvku nelze nastavit hodnotu, protože rodič není editovatelný!", this, SentenceNumber, LineNumber);
      }
			var fields = ((IEditableDataBlockElement)NewParent).NewFields();
			int numberFields = fields.Length;
      // Every model name must match a parent field; for example a model of 3 names where only 2
      // are found throws after the two matches have already been stored.
      if (dataModel.Length > numberFields || dataModel.Length < 0)
      {
        throw new EElement("Počet prvků datového modelu neodpovídá rodiči!", this, SentenceNumber, LineNumber);
      }
      int matchingIndices = 0;
      for (int i = 0; i < numberFields; i++)
      {
        var attributeName = fields[i].Name;
        var fieldType = fields[i].Type.GetType();
        int index = Array.IndexOf(dataModel, attributeName);
        if (index >= 0)
        {
          SetNewValue(i, values[index], fieldType);
          matchingIndices++;
        }
      }
      // Values stored before this check stay in the dictionary even when it throws.
      if (matchingIndices != dataModel.Length)
      {
        throw new EElement("Počet vložených hodnot je menší než počet políček v datovém modelu!", this, SentenceNumber, LineNumber);
      }
    }

    /// <summary>
    /// Returns the list of new values if set or old VFK structure related if not changed.
    /// </summary>
    /// <returns>a list of attributes.</returns>
    public string[] NewValues()
    {
      if (newValuesDict == null)
      {
        return Values;
      }
      else
      {
        // The result has as many slots as the original values; new values at indices beyond that
        // length are never returned.
        string[] newValuesArray = new string[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
          newValuesArray[i] = GetNewValue(i);
        }
        return newValuesArray;
      }
    }

    /// <summary>
    /// Returns true if this element has non null list of new values.
    /// </summary>
    /// <returns>true if attributes are listed.</returns>
    public bool HasNewValues
    {
      get { return newValuesDict != null; }
    }

    /// <summary>
    /// Returns the high level parent element which its nested and will contain new element changing this one set by a user.
    /// </summary>
    public VfkElement NewParent
    {
      get { return this.newParent; }
      set
      {
        this.newParent = value;
      }
    }

    /// <summary>
    /// Reads the data from buffered reader and sets values of class attributes accordingly.
    /// </summary>
    /// <param name="reader">The reader used to parse the file.</param>
    virtual public void Read(VfkReader reader)
		{
			sentence = reader.Sentence;
			sentenceNumber = reader.SentenceNumber;
			lineNumber = reader.FirstLineNumber;
			filePosition = reader.FirstFilePosition;

			// Index 1 follows the leading '&'; CheckSentenceSyntax has already guaranteed at least
			// two characters.
			elementMark = sentence[1];

			ReadCaption();
			ReadAttributes();

			// GetParent must run last because it stores this element as the reader's current
			// element and may fire block close events that read the caption.
			parent = reader.GetParent(this);
		}

    /// <summary>
    /// Abstract method that create a layer/table from data in the given element in the current Workspace.
    /// </summary>
    /// <param name="Workspace">Current opened Workspace.</param>
    /// <param name="IgnoreExisting">Attibute that checks if a tabel/layer already exist and if so ignores it. If even eqal to F existing table/layer will throw an excetion.</param>
    /// <param name="SpRef">Spatial referece system to be used in case of a spatial object.</param>
    /// <param name="dbConfKeyword">db configuration keyword used when creating a table/layer (ArcGIS internal method).</param>
    /// <param name="indexAsUnique">If a unigue index should be created.</param>
    virtual public void CreateClass(IFeatureWorkspace Workspace, bool IgnoreExisting, ISpatialReference SpRef, string dbConfKeyword, bool indexAsUnique)
    {
    }
    /// <summary>
    /// Exports the data in a XML format into the given file.
    /// </summary>
    /// <param name="writer">The XML output target.</param>
    /// <param name="indent">Prefix used for a formating when spliting elemnets in different rows.</param>
    virtual public void ExportToXml(XmlWriter writer, string indent)
		{
			writer.WriteWhitespace(indent);
			writer.WriteStartElement(ElementMark.ToString() + Caption);
			writer.WriteEndElement();
		}

    /// <summary>
    /// Exports the element in a VFK format.
    /// </summary>
    /// <param name="isNewExporting">If true, the values set by a user are exported.</param>
    /// <returns>The element in VFK format.</returns>
    virtual public string ExportToVfk(bool isNewExporting = false)
    {
      // Always uses the "&-" prefix, unlike VfkHeaderElement, which writes "&" directly before the
      // mark.
      return '&'.ToString() + "-" + ElementMark.ToString() + Caption;
    }

    /// <summary>
    /// Adds values of the given fields.
    /// </summary>
    /// <param name="fields">List of fields that the values represent.</param>
		/// <returns>String with all the fields values.</returns>
		protected string GetVfkValues(VfkField[] fields, bool isNewExporting = false)
	  {
			StringBuilder values = new StringBuilder();
			// Fields beyond the available values are still written, as an empty quoted string for
			// text and as nothing for numbers, so the field count always matches the block
			// definition.
			string[] currentValues = isNewExporting && HasNewValues ? NewValues() : Values;
			for (int i = 0; i < fields.Length; i++)
			{
				VfkField field = fields[i];
				if (i >= currentValues.Length)
				{
					if (!(field.Type is VfkNumericType))
					{
						values.Append('"');
						values.Append('"');
					}
				}
				else
				{
					string currentValue = currentValues[i];
					if (field.Type is VfkNumericType)
					{
						// Numeric values lose any surrounding quotes, because SetNewValue without
						// a parent may have stored them quoted.
						if(!String.IsNullOrEmpty(currentValue) && currentValue[0] == '"')
						{
						  values.Append(currentValue.Trim('"'));
						}
            else
            {
							values.Append(currentValue == null ? string.Empty : currentValue);
						}
					}
					else
					{
						// Text values that do not start with a quote are wrapped, so
						// FormatValueToVfk can treat the first and last characters as delimiters.
						if (String.IsNullOrEmpty(currentValue) || currentValue[0] != '"')
						{
						  currentValue = '"'.ToString() + currentValue + '"';
					  }
						values.Append(FormatValueToVfk(currentValue));
					}
				}
				// Separators go only between fields; for example 3 fields give a;b;c with no
				// trailing ';'.
				if (i < fields.Length - 1)
				{
					values.Append(';');
				}
			}
      return values.ToString();
		}

    /// <summary>
    /// Formats value to VFK specification
    /// Duplicates ' " ' in the middle of value and marks line breaks with '¤'.
    /// </summary>
    /// <param name="input">String to be formated.</param>
    /// <returns>Formated string.</returns>
    protected string FormatValueToVfk(string input)
		{
			var result = new StringBuilder(input.Length * 2);
			for (int i = 0; i < input.Length; i++)
			{
        char c = input[i];

        // FORMAT "

        if (c == '\"')
        {
          // Only quotes strictly inside the value are doubled; for example "a"b" becomes "a""b".
          if (i != 0 && i != input.Length - 1)
          {
            result.Append('"');
          }
        }

        // FORMAT ¤
        else if(c == "\r\n"[0] && input[i + 1] == "\r\n"[1])
        {
          result.Append('¤');
        }
        result.Append(c);
      }
			return result.ToString();
		}

    /// <summary>
    /// Returns new value of attribute at the given index.
    /// If the attribute is not new, returns its old value.
    /// </summary>
    /// <param name="index">The index of the attribute.</param>
    /// <returns>Value of the attribute.</returns>
	  protected string GetNewValue(int index)
	  {
			if (index >= values.Length || index < 0)
			{
				throw new EElement("Zadaný index hledaného sloupce není validní!", this, SentenceNumber, LineNumber);;
			}
      if (newValuesDict != null && newValuesDict.ContainsKey(index))
      {
        return newValuesDict[index];
      }
      else
      {
        return values[index];
      }
		}

    /// <summary>
    /// Reads element caption from sentence.
    /// </summary>
    virtual protected void ReadCaption()
		{
			// The caption starts after the '&' and the mark character and runs up to the first ';'
			// or the end of the sentence.
			int i = 2;
			caption = "";
			while (i < sentence.Length && sentence[i] != ';')
			{
				caption += sentence[i++];
			}
			if (caption == "")
			{
				throw new EDocument("Chybí popisek věty.", SentenceNumber, LineNumber, FilePosition, sentence);
			}
		}

    /// <summary>
    /// Reads element attributes from sentence.
    /// </summary>
    virtual protected void ReadAttributes()
		{
			ArrayList attributes = new ArrayList(20);
			string attribute;
			// The offset skips '&', the mark, the caption and its ';'; for example "&DPAR;1;2"
			// starts at index 7.
			int i = 3 + caption.Length;
			while ((attribute = ReadValue(ref i)) != null)
			{
				attributes.Add(attribute);
				// Steps over the ';' that ReadWord stopped on.
				i++;
			}
			values = (string[])attributes.ToArray(typeof(string));
		}

    /// <summary>
    /// Reads attribute from sentence.
    /// </summary>
    virtual protected string ReadValue(ref int index)
		{
			return VfkReader.ReadWord(sentence, ref index, ';');
		}

  }
}
