using System;

using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// Atribut elementu VFK dokumentu.
	/// </summary>
  public class VfkField
	{
		private VfkElement _Element;
		private string _Name;
		private VfkFieldType _Type;
		private bool _IsNullable;
		private int _Index;

		// Index atributu v GDB
		private int _GDBIndex;

		#region Inicializace

    /// <summary>
		/// Načte typ z reader
    /// </summary>
    /// <param name="AElement"></param>
    /// <param name="iIndex"></param>
    /// <param name="reader"></param>
    public VfkField(VfkElement AElement, int iIndex, VfkReader reader)
		{
			InitField(AElement, iIndex);
			ReadAttributes(reader); 			
		}

        public VfkField(VfkElement AElement, int iIndex, VfkReader emptyReader, string stringValue)
        {
            InitField(AElement, iIndex);
            // Parses stringValue directly instead of taking the value at iIndex from the element's
            // Values.
            ReadAttributes(emptyReader, stringValue);
        }

        /// <summary>
        /// Inicializace VFKField
        /// </summary>
		/// <param name="AElement"></param>
		/// <param name="iIndex"></param>
		private void InitField(VfkElement AElement, int iIndex)
		{
			_Element = AElement;
			_Index = iIndex;
			// -1 means the GDB index has not been resolved yet; it stays so until SetGDBIndex
			// succeeds.
			_GDBIndex = -1;
		}

		/// <summary>
		/// Načte atributy pole
		/// </summary>
		/// <param name="reader"></param>
		protected void ReadAttributes(VfkReader reader)
		{
		  try
		  {
        // podle indexu vybereme správný formát nového pole
        string Attr = _Element.Values[_Index];
			  
			  ReadAttributes(reader, Attr);
		  }
		  catch (ArgumentOutOfRangeException)
		  {
		    throw new EDocField("Neplatný index sloupce (pole) dokumentu.", this, _Element.SentenceNumber, _Element.LineNumber);
		  }
		  catch
		  {
		    throw;
		  }
		}

    /// <summary>
    /// Načte atributy pole z fValue.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="fValue"> fValue je hodnota, kterou chceme naparsovat fValue ze zvoleného indexu z VfkElement._Values</param>
    protected void ReadAttributes(VfkReader reader, string fValue)
		{
			try
			{
				
        int index = 0;
				
			  _Name = ReadAttributeString(reader, fValue, ref index);
				// The three tokens are read in fixed order: name, type, nullability code. The
				// shared index carries the position from one call to the next, so reordering these
				// calls would assign tokens to the wrong properties.
				_Type = VfkFieldType.CreateDocType(reader, ReadAttributeString(reader, fValue, ref index));
				// A missing third token yields an empty string, which counts as nullable. For
				// example, "ID N30" gives a nullable column, and so does "ID N30 N".
				_IsNullable = ReadIsNullable(ReadAttributeString(reader, fValue, ref index));
			}
			catch (EISKNError e)
			{
				throw new EDocField(e.Message, e.MoreDescription, this, _Element.SentenceNumber, _Element.LineNumber);
			}
		}
		
		/// <summary>
		/// Načte řetezec až do dalšího whitespace
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="line"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		protected string ReadAttributeString(VfkReader reader, string line, ref int index)
		{
		  string RetVal = "";

			while ((index < line.Length) && (char.IsWhiteSpace(line[index]))) index++;
			// The token ends at the first whitespace character, and index is left on that
			// character, so the next call starts by skipping it.
			while ((index < line.Length) && (!char.IsWhiteSpace(line[index])))
				RetVal = RetVal + line[index++];

			return RetVal;
		}

		/// <summary>
		/// Načte atribut NULL 
		/// </summary>
		/// <param name="Code">kód podle tabulky E30</param>
		/// <returns>True = atribut může mít hodnotu Null</returns>
		protected bool ReadIsNullable(string Code)
		{
		  // Only an absent, empty or exactly "N" code makes the field nullable. Any other code,
		  // lower-case "n" included, makes it non-nullable.
		  return ((Code == null) || (Code.Length == 0) || (Code == "N"));
		}

		/// <summary>
		/// Načte index prvku v GDB a vrací ho
		/// </summary>
		/// <param name="Fields">geodatabázové pole</param>
		/// <returns>index pole</returns>
		public int FindFieldIndex(IFields Fields)
		{
			// Returns -1 when the column is absent, unlike GetFieldIndex, which throws.
			return Fields.FindField(_Name);
		}


		/// <summary>
		/// Načte index prvku v GDB a vrací ho
		/// </summary>
		/// <param name="Fields">geodatabázové pole</param>
		/// <returns>index pole</returns>
		public int GetFieldIndex(IFields Fields)
		{
			int RetVal = Fields.FindField(_Name);
			if (RetVal >= 0) return RetVal;

			throw new EDocField("Sloupec (pole) nebyl nalezen v geodatabázi.", this, _Element.SentenceNumber, _Element.LineNumber);
		}
		
		/// <summary>
		/// Načte index atributu a vrací ho jako IField
		/// </summary>
		/// <param name="Fields"></param>
		/// <returns></returns>
		public IField FindField(IFields Fields)
		{
		  int i = Fields.FindField(_Name);
			// Returns null when the column is absent, unlike GetField, which throws.
			return (i >= 0) ? Fields.get_Field(i) : null;
		}

		/// <summary>
		/// Načte index atributu a vrací ho jako IField
		/// </summary>
		/// <param name="Fields"></param>
		/// <returns></returns>
		public IField GetField(IFields Fields)
		{
			int i = Fields.FindField(_Name);
			if (i >= 0) return Fields.get_Field(i);
			
			throw new EDocField("Sloupec (pole) nebyl nalezen v geodatabázi.", this, _Element.SentenceNumber, _Element.LineNumber);
		}
		
		/// <summary>
		/// Načte a uloží si index atributu.
		/// </summary>
		/// <param name="Fields">geodatabázové pole</param>
		public void SetGDBIndex(IFields Fields)
		{
			// Throws EDocField and leaves _GDBIndex unchanged when the column is missing from
			// Fields.
			_GDBIndex = this.GetFieldIndex(Fields);
		}

		/// <summary>
    /// Vytvoří instanci atributu OBJECTID tabulky
    /// </summary>
    /// <returns>atribut OBJECTID</returns>
		public static IField CreateOIDField()
		{
		  IFieldEdit RetVal = new FieldClass();
			RetVal.Name = "OBJECTID";
			RetVal.Type = esriFieldType.esriFieldTypeOID;
			
			return RetVal;
		}
		
		/// <summary>
		/// Vytvoří Field pro GeometryDef
		/// </summary>
		/// <param name="SpRef">Prosturový Reference Systém</param>
		/// <param name="GeometryType">Typ geometrie {Poly, point, Line}</param>
		/// <returns>Vrací field pro GeometryDef</returns>
		public static IField CreateShapeField(ISpatialReference SpRef, esriGeometryType GeometryType)
		{
			// založení geometry datasetu
			IGeometryDefEdit _geometryDef = new GeometryDefClass();
			_geometryDef.GeometryType = GeometryType;
			_geometryDef.SpatialReference = SpRef;
			// With one grid level, set_GridSize(0, ...) sizes that single level. The branch below
			// always runs while GridCount stays 1.
			_geometryDef.GridCount = 1;
			if (_geometryDef.GridCount > 0)
			{
				_geometryDef.set_GridSize(0,1000);
			}

			IFieldEdit RetVal = new FieldClass();
			RetVal.Name ="Shape";
			RetVal.Type = esriFieldType.esriFieldTypeGeometry;
			RetVal.GeometryDef = _geometryDef;
			
			return RetVal;
		}

    /// <summary>
    /// Vytvoří prázdný field
    /// </summary>
    /// <returns></returns>
		public IField CreateField()
		{
		  IFieldEdit RetVal = new FieldClass();

			RetVal.Name = _Name;
			RetVal.IsNullable = _IsNullable;
		
			// The type must be applied after the name and nullability, since SetFieldType works on
			// the same edit object.
			_Type.SetFieldType(RetVal);
			
			return RetVal;
		}

		/// <summary>
		/// Otestuje správnost atributu proti Zdrojovému.
		/// </summary>
		/// <param name="Source">Zdrojový atribut.</param>
		/// <param name="OnlyErrors">Pouze nebezpečné chyby.</param>
		public void Check(VfkField Source, bool OnlyErrors)
		{
			try
			{
				_Type.Check(Source.Type, OnlyErrors);
			}
			catch (EISKNError e)
			{
				// The Warning flag is copied so that callers can still tell warnings from errors
				// after wrapping.
				throw new EDocField(e.Message, e.MoreDescription, this, _Element.SentenceNumber, _Element.LineNumber) { Warning = e.Warning };
			}
		}
		
		/// <summary>
		/// Otestuje správnost atributu proti geodatabázovému atributu.
		/// </summary>
		/// <param name="Field">Geodatabázový atribut.</param>
		/// <param name="OnlyErrors">Pouze nebezpečné chyby.</param>
		public void Check(IField Field, bool OnlyErrors)
		{
			try
			{
				_Type.Check(Field, OnlyErrors);
			}
			catch (EISKNError e)
			{
				throw new EDocField(e.Message, e.MoreDescription, this, _Element.SentenceNumber, _Element.LineNumber) { Warning = e.Warning };
			}
		}

		/// <summary>
    /// Otestuje správnost atributu proti geodatabázové tabulce.
		/// </summary>
    /// <param name="Class">geodatabázová tabulka</param>
    /// <param name="OnlyErrors">Pouze nebezpečné chyby.</param>
    public void Check(IClass Class, bool OnlyErrors)
		{
			// Throws EDocField when the table has no column of this name, before any type check is
			// made.
			Check(GetField(Class.Fields), OnlyErrors);
		}
		#endregion
		#region Get, Set

		/// <summary>Vlastník atributu.</summary>
		public VfkElement Element { get { return _Element; } }
		/// <summary>Jméno atributu.</summary>
		public string Name { get { return _Name; } }
		/// <summary>Datový typ atributu.</summary>
		public VfkFieldType Type { get { return _Type; } }
		/// <summary>Může obsahovat NULL hodnotu.</summary>
		public bool IsNullable { get { return _IsNullable; } }
		/// <summary>Index atributu v poli vlastníka.</summary>
		public int Index { get { return _Index; } }
		/// <summary>Index atributu v GBD jako třídě vrámci tabulky.</summary>
		public int GDBIndex { get { return _GDBIndex; } }
		#endregion

		#region ISelfWriter

    /// <summary>
    /// Zapiš xml data VFK
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="indent"></param>
		public void WriteToXml(System.Xml.XmlWriter writer, string indent)
		{
		  // odskok
		  writer.WriteWhitespace(indent);

		  writer.WriteStartElement("FIELD");
		  	// Nullable is written as bool.ToString(), i.e. "True" or "False".
		  	writer.WriteAttributeString(null, "Name", "", Name);
		  	writer.WriteAttributeString(null, "Nullable", "", IsNullable.ToString());
		  	Type.WriteToXml(writer);
      writer.WriteEndElement();

      // odřádkování
      writer.WriteWhitespace(Environment.NewLine);
    }
		#endregion
	}

  /// <summary>
  /// Parametry události čtení VFK dokumentu
  /// </summary>
  public class VfkDocumentEventArgs : EventArgs
  {
    /// <summary>
    /// Procentuální poslup čtení dokumentu.
    /// </summary>
    /// <remarks>Číslo [0-100]</remarks>
    private double percentage;
    /// <summary>
    /// Již načtený element.
    /// </summary>
    private VfkElement element;

    /// <summary>
    /// Inicializuje událost VfkReaderEventArgs
    /// </summary>
    /// <param name="percentage">Procento načtení</param>
    public VfkDocumentEventArgs(double percentage)
      : this(percentage, null)
    {
    }

    /// <summary>
    /// Inicializuje událost VfkReaderEventArgs
    /// </summary>
    /// <param name="percentage">Procento načtení</param>
    /// <param name="element">VFK prvek</param>
    public VfkDocumentEventArgs(double percentage, VfkElement element)
    {
      this.percentage = percentage;
      this.element = element;
    }

    #region Properties
    /// <summary>
    /// Procento načtení
    /// </summary>
    public double Percentage { get { return percentage; } }
    /// <summary>
    /// VFK prvek
    /// </summary>
    public VfkElement Element { get { return element; } }
    #endregion
  }

  /// <summary>
  ///Třída dat pro tabulku doménu
  /// </summary>
  public class VfkDomainBlockElement : VfkDataBlockElement
 {
    public VfkDomainBlockElement(VfkReader reader)
      : base(reader)
    {

    }
   /// <summary>
   /// Vytvoří tabulku na datovém zdroji a vyplní jí daty.
   /// </summary>
   /// <param name="pWorkspace">Datový zdroj tabulky.</param>
   /// <param name="IgnoreExisting">Nevadí pokud tabulka existuje.</param>
   /// <param name="SpRef">Specifikace prostorových referencí.</param>
   /// <param name="confKeyword">Keyword vlastnosti (configKeyword), která se použiju pro vytvoření tabulky</param>
   public override void CreateClass(IFeatureWorkspace pWorkspace, bool IgnoreExisting, ISpatialReference SpRef, string confKeyword, bool indexAsUnique)
   {
       IClass pTable = null;

       try
       {

           ESRI.ArcGIS.esriSystem.UID pUID = new ESRI.ArcGIS.esriSystem.UIDClass();

           // The table is registered with the plain geodatabase object class UID.
           pUID.Value = "esriGeoDatabase.Object";

           pTable = pWorkspace.CreateTable(Caption, CreateFields(SpRef), pUID, null, confKeyword);
           // The ID index is added only when the table was created by this call.
           this.AddIDFieldIndex(pTable, "ID", indexAsUnique);
       }
       catch (System.Runtime.InteropServices.COMException exc)
       {
           // Only an existing-table failure with one of these two COM codes is swallowed, and only
           // when IgnoreExisting is set; any other COM error is rethrown. When swallowed, pTable
           // stays null, so the existing table is neither indexed nor filled.
           if (!IgnoreExisting || (exc.ErrorCode != -2147220653 && exc.ErrorCode != -2147216061)) 
                throw;
       }
       if(pTable != null)
          if (((ITable)pTable).RowCount(null) == 0) Export((IWorkspace)pWorkspace);
   }
 }
}
