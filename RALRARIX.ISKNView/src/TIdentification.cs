/*
 * Loads table and relationship definitions for an ISKN data set from the XML file named in
 * TSettings, opens those tables against the geodatabase behind the focus map, and answers map
 * clicks with parcel or building feature info. The constructor builds the table list from the XML,
 * then three layer definitions that point into it by index, then finds the workspace and opens
 * every table. Identify turns a screen point into a map point and asks each layer definition to
 * hit-test the visible feature layers. It picks TParFeatureInfo or TBudFeatureInfo from the layer
 * that answered, or from the source table it resolved. Every XML lookup reloads the file, and
 * every parse failure is rethrown as EIdentification carrying the file name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

using RALRARIX.ISKNLib;
using RALRARIX.ISKNLib.Geodatabase;

namespace RALRARIX.ISKNView
{
public class TIdentification
{
  /// <summary>
  /// Positions in _Tables. They hold only while the children of the XML Tables element keep their
  /// document order, because SetTemplateTables appends them in that order.
  /// </summary>
  public const char UnderlineChar = '_';
	public const string IDFieldName = "ID";
	public const string KodFieldName = "KOD";
	public const string ParForeignKey = "PAR_ID";
	public const string BudForeignKey = "BUD_ID";
	public const int ParTableIndex = 0;
	public const int BudTableIndex = 1;
	public const int CaBuTableIndex = 2;
	public const int ZpOchNTableIndex = 3;
	public const int JedTableIndex = 18;
	public const int TelTableIndex = 25;
	public const int VlaTableIndex = 23;
	public const int OpSubTableIndex = 22;
	public const int KUTableIndex = 10;
	public const int ObceTableIndex = 11;
	public const int OkresyTableIndex = 13;
	public const int KrajeTableIndex = 15;
	public const int DruPozTableIndex = 4;
	public const int TypBudTableIndex = 8;
	public const int CharOsTableIndex = 24;
	public const int ZpVyParTableIndex = 5;
	public const int ZpVyBudTableIndex = 17;
	public const int ZpVyJedTableIndex = 20;
	public const int TypPravTableIndex = 27;
	public const int JPVTableIndex = 26;
	public const int BDPTableIndex = 21;
	public const int HPTableIndex = 49;
  public const int DeboTableIndex = 67;
	public const int FBudTableIndex = 68;
	public const int FParTableIndex = 69;
  public const int FDeboTableIndex = 70;
  /// <summary>
  /// Positions in _Layers, fixed by the order of the Add calls in SetDefaultLayers.
  /// </summary>
  public const int ParLayerIndex = 0;
  public const int BudLayerIndex = 1;
  public const int DeboLayerIndex = 2;

  /// <summary>
  /// Each member's value is the matching table-index constant, so a cast of a member to int can be
  /// passed to Table(int).
  /// </summary>
  public enum TableOrder { katTab_par = ParTableIndex, ouvTab_obce = ObceTableIndex, ouvTab_okresy = OkresyTableIndex,
    ouvTab_nkraje = KrajeTableIndex, katTab_tel = TelTableIndex, ciselDefTab_typ_prav_vzt = TypPravTableIndex }
	
	/// <summary>
	/// Element and attribute names read from the ISKN XML file. Tables and Relationships are looked
	/// up as direct children of the root element.
	/// </summary>
	public const string XMLTablesElementName = "Tables";
  public const string XMLRelationshipsElementName = "Relationships";
	public const string XMLNameAttributeName = "Name";
	public const string XMLIDNameAttributeName = "IDName";
	public const string XMLDescAttributeName = "Description";
	public const string XMLIndexAttributeName = "Index";
	public const string XMLFClassttributeName = "FClass";
	public const string XMLOriginAttributeName = "Origin";
	public const string XMLDestAttributeName = "Destination";
	public const string XMLForeignKeyAttributeName = "ForeignKey";
	/// <summary>
	/// Attribute names a Relationship element may carry. GetRelationshipClasses only tests whether
	/// the named attribute is present, not its value.
	/// </summary>
	public const string XMLParFilterAttributeName = "Par";
	public const string XMLBudFilterAttributeName = "Bud";
	public const string XMLForwardFilterValue = "forward";
	public const string XMLBackwardFilterValue = "backward";
	public const string XMLBothFilterValue = "both";

	/// <summary>
	/// Holds TBaseTable or TFeatureTable instances, addressed by the index constants above.
	/// </summary>
	private ArrayList _Tables;
	private ArrayList _Layers;
	private IApplication _Application;
  private IWorkspace _Workspace;
	private TSettings _Settings;
	
	/// <summary>
	/// The order matters: the layer definitions index into the loaded tables, and FindMapWorkspace
	/// matches map layers by the feature-class names of those definitions.
	/// </summary>
	public TIdentification(IApplication AApplication)
	{
		_Application = AApplication;
		_Settings = new TSettings();
		_Tables = new ArrayList();
		_Layers = new ArrayList();
		SetTemplateTables();
		SetDefaultLayers();
    if (_Workspace==null)
		  _Workspace = FindMapWorkspace();
		
		Open();
	}

  /// <summary>
  /// For a remote database, a table that fails to open under its current name is retried under each
  /// owner prefix from GetDBUsers. The first owner that works moves to the front of the list, so
  /// the next tables try it first. Failures are swallowed, so a table can stay unopened.
  /// </summary>
  protected void Open()
  {
    IList<string> users = null;
    if (_Workspace.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
      users = GetDBUsers();
    for (int i = 0; i < _Tables.Count; i++)
    {
      try
      {
        string test=Table(i).Name;
        Table(i).Open(_Workspace);
      }
      catch (Exception)
      {
        if (users != null)
        {
          string main, tableName;
          foreach (string u in users)
          {
            // Strips any existing prefix, so "A.PAR" and "PAR" both become "PAR" before "B.PAR" is
            // tried.
            main = Table(i).Name.Substring(Table(i).Name.LastIndexOf('.') + 1);
            tableName = u + "." + main;
            Table(i).Name = tableName;
            try
            {
              Table(i).Open(_Workspace);
              users.Remove(u);
              users.Insert(0, u);
              break;
            }
            catch
            {
              // Restores the unqualified name, so a table that no owner can open ends up with its
              // bare name.
              Table(i).Name = main;
            }
                        
          }
            
        }

      }
    }
  }

  /// <summary>
  /// Collects the distinct prefixes before the last dot of all dataset names. For example,
  /// "OWNER.PAR" gives "OWNER" and "DB.OWNER.PAR" gives "DB.OWNER". Names without a dot add
  /// nothing.
  /// </summary>
  public IList<string> GetDBUsers()
  {
    IList<string> users = new List<string>();
    IEnumDatasetName pNames = _Workspace.get_DatasetNames(esriDatasetType.esriDTAny);
    pNames.Reset();
    IDatasetName tableName = pNames.Next();
    while (tableName != null)
    {
      if (tableName.Name.Contains("."))
      {
        string user = tableName.Name.Remove(tableName.Name.LastIndexOf('.'));
        if (!users.Contains(user))
          users.Add(user);
      }
      tableName = pNames.Next();
    }
    return users;

  }
  /// <summary>
  /// Strips everything up to the first dot of each dataset name and compares the rest. It returns
  /// the full qualified name of the first match, for example "OWNER.PAR" for "PAR", or "" when
  /// nothing matches.
  /// </summary>
  public string CheckTableName(string tableName, IEnumDatasetName pNames)
  {
    pNames.Reset();
    IDatasetName dSName = pNames.Next();
    while (dSName!=null)
    {
      if (dSName.Name.Remove(0, dSName.Name.IndexOf('.') + 1) == tableName)
        return dSName.Name;
      dSName = pNames.Next();
    }
    return "";
  }
      
	/// <summary>
	/// Reads the XML file again on each call. A null sParent searches the root element itself.
	/// Otherwise it takes the first root child named sParent, then that element's first child named
	/// sName. A missing element throws EIdentification naming the element.
	/// </summary>
	internal XmlElement GetXMLElement(string sParent,string sName)
	{
	XmlDocument XMLDoc = new XmlDocument();
	StringWriter SWriter;

		XMLDoc.XmlResolver = null;
		try{
			XMLDoc.Load(_Settings.ISKNDataFilename);
		}
		catch(Exception)
		{
			SWriter = new StringWriter();
			SWriter.WriteLine("Název souboru : '"+_Settings.ISKNDataFilename+"'");
			throw new EIdentification("Nelze otevřít XML dokument s daty ISKN.",SWriter.ToString());
		}

	XmlElement ElementChild;
	int i;
	XmlElement ElementParent;
	int j;

		// Najit Parent element
		try{
			ElementChild=null;
			if (sParent==null)
				ElementChild=XMLDoc.DocumentElement;
			else
			{
				i=0;
				while(i<XMLDoc.DocumentElement.ChildNodes.Count && ElementChild==null)
				{
					if (XMLDoc.DocumentElement.ChildNodes[i].Name==sParent)
						ElementChild=(XmlElement)XMLDoc.DocumentElement.ChildNodes[i];
					i++;
				}
			}

			if (ElementChild==null)
			{
				SWriter = new StringWriter();
				SWriter.WriteLine("Název souboru : '"+_Settings.ISKNDataFilename+"'");
				SWriter.WriteLine("Název elementu : '"+sParent+"'");
				throw new EIdentification("Nelze nalézt element v XML dokumentu s daty ISKN.",SWriter.ToString());
			}

			// Najit Child element
			ElementParent=null;
			j=0;
			while(j<ElementChild.ChildNodes.Count && ElementParent==null)
			{
				ElementParent=(XmlElement)ElementChild.ChildNodes[j];
				if (ElementParent.Name!=sName)
				{
					ElementParent=null;
				}
				j++;
			}

			if (ElementParent==null)
			{
				SWriter = new StringWriter();
				SWriter.WriteLine("Název souboru : '"+_Settings.ISKNDataFilename+"'");
				SWriter.WriteLine("Název elementu : '"+sName+"'");
				throw new EIdentification("Nelze nalézt element v XML dokumentu s daty ISKN.",SWriter.ToString());
			}
			return ElementParent;
		}
		catch(EIdentification)
		{
			// Passed through unchanged so the specific message survives. The clause below wraps
			// any other failure.
			throw;
		}
		catch(Exception)
		{
			SWriter = new StringWriter();
			SWriter.WriteLine("Název souboru : '"+_Settings.ISKNDataFilename+"'");
			throw new EIdentification("Chyba při čtení XML dokumentu s daty ISKN.",SWriter.ToString());
		}
	}


	public TBaseTable Table(int Index)
	{
		return (TBaseTable)_Tables[Index];
	}

	/// <summary>
	/// Treats Code as the element name under Tables and reads its Index attribute as the position
	/// in _Tables. A missing Index or a non-numeric Index ends up as the generic read error.
	/// </summary>
	public TBaseTable Table(string Code)
	{
	StringWriter SWriter;
		try
		{
			return Table(Convert.ToInt32(GetXMLElement(XMLTablesElementName,Code).Attributes[XMLIndexAttributeName].Value));
		}
		catch(EIdentification)
		{
			throw;
		}
		catch(Exception)
		{
			SWriter = new StringWriter();
			SWriter.WriteLine("Název souboru : '"+_Settings.ISKNDataFilename+"'");
			throw new EIdentification("Chyba při čtení XML dokumentu s daty ISKN.",SWriter.ToString());
		}
	}
	
	public TIdentificationLayerDef Layer(int Index)
	{
		return (TIdentificationLayerDef)_Layers[Index];
	}

	/// <summary>
	/// Scans every child of Relationships whose Origin or Destination equals sCode. A non-null
	/// sFilter also requires that the named attribute exists on it. Each hit becomes a
	/// TTableRelationship from the origin table to the destination table over the ForeignKey
	/// column, with every Table(string) call reloading the XML.
	/// </summary>
	public ArrayList GetRelationshipClasses(string sCode,string sFilter)
	{
	ArrayList ListOfRelationshipClasses;
	StringWriter SWriter;
		ListOfRelationshipClasses = new ArrayList();
		try
		{
		XmlElement XMLRelationshipsList=GetXMLElement(null,XMLRelationshipsElementName);
			for(int i=0;i<XMLRelationshipsList.ChildNodes.Count;i++)
			{
			XmlElement Relationship = (XmlElement)XMLRelationshipsList.ChildNodes[i];
					if (Relationship.GetAttribute(XMLOriginAttributeName)==sCode || 
						Relationship.GetAttribute(XMLDestAttributeName)==sCode)
					{
						if (sFilter==null || Relationship.GetAttributeNode(sFilter) != null)
						{
							ListOfRelationshipClasses.Add(new TTableRelationship(Table(Relationship.GetAttribute(XMLOriginAttributeName)),
								                                                   Table(Relationship.GetAttribute(XMLDestAttributeName)),
																												           Relationship.GetAttribute(XMLForeignKeyAttributeName)));
						}
					}
				}
		}
		catch(EIdentification)
		{
			throw;
		}
		catch(Exception)
		{
			SWriter = new StringWriter();
			SWriter.WriteLine("Název souboru : '"+_Settings.ISKNDataFilename+"'");
			throw new EIdentification("Chyba při čtení XML dokumentu s daty ISKN.",SWriter.ToString());
		}
		return ListOfRelationshipClasses;
	}

	/// <summary>
	/// Rebuilds _Tables in XML order. An element with no FClass attribute, or with FClass "false",
	/// becomes a TBaseTable, using IDName when given. Any other value makes a TFeatureTable, which
	/// needs IDName. A missing Name or Description attribute surfaces as the generic read error.
	/// </summary>
	public void SetTemplateTables()
	{
	XmlDocument XMLDoc = new XmlDocument();
	StringWriter SWriter;

		// Nacist soubor XML
		_Tables.Clear();
		XMLDoc.XmlResolver = null;
		try
		{
			XMLDoc.Load(_Settings.ISKNDataFilename);
		}
		catch(Exception)
		{
			SWriter = new StringWriter();
			SWriter.WriteLine("Název souboru : '"+_Settings.ISKNDataFilename+"'");
			throw new EIdentification("Nelze otevřít XML dokument s daty ISKN.",SWriter.ToString());
		}

		// Najit tables element
		try
		{
		XmlElement XMLTablesParent=null;
		int i=0;
		TBaseTable TemplateTable;
 
			while(i<XMLDoc.DocumentElement.ChildNodes.Count && XMLTablesParent==null)
			{
				if (XMLDoc.DocumentElement.ChildNodes[i].Name==XMLTablesElementName)
					XMLTablesParent=(XmlElement)XMLDoc.DocumentElement.ChildNodes[i];
				i++;
			}

			if (XMLTablesParent==null)
			{
				SWriter = new StringWriter();
				SWriter.WriteLine("Název souboru : '"+_Settings.ISKNDataFilename+"'");
				SWriter.WriteLine("Název elementu : 'Tables'");
				throw new EIdentification("Nelze nalézt element v XML dokumentu s daty ISKN.",SWriter.ToString());
			}

			// Projit list tabulek
			for(i=0;i<XMLTablesParent.ChildNodes.Count;i++)
			{
			XmlElement XMLTableNode = (XmlElement)XMLTablesParent.ChildNodes[i];
				if(XMLTableNode.Attributes.GetNamedItem(XMLFClassttributeName)==null || XMLTableNode.Attributes[XMLFClassttributeName].Value=="false")
				{
					if(XMLTableNode.Attributes.GetNamedItem(XMLIDNameAttributeName) == null)
						TemplateTable = new TBaseTable(XMLTableNode.Attributes[XMLNameAttributeName].Value);
					else
						TemplateTable = new TBaseTable(XMLTableNode.Attributes[XMLNameAttributeName].Value,
							XMLTableNode.Attributes[XMLIDNameAttributeName].Value);
				}
				else
				{
					TemplateTable = new TFeatureTable(XMLTableNode.Attributes[XMLNameAttributeName].Value,XMLTableNode.Attributes[XMLIDNameAttributeName].Value);
				}
				TemplateTable.Description = XMLTableNode.Attributes[XMLDescAttributeName].Value;

				_Tables.Add(TemplateTable);
			}
		}
		catch(EIdentification)
		{
			throw;
		}
		catch(Exception)
		{
			SWriter = new StringWriter();
			SWriter.WriteLine("Název souboru : '"+_Settings.ISKNDataFilename+"'");
			throw new EIdentification("Chyba při čtení XML dokumentu s daty ISKN.",SWriter.ToString());
		}
	}
	
	/// <summary>
	/// Must run after SetTemplateTables. The casts need the FPar, FBud and FDebo entries to be
	/// marked as feature classes in the XML. The third entry is the multi-source definition routed
	/// through the Debo step table.
	/// </summary>
	public void SetDefaultLayers()
	{
		_Layers.Clear();
    _Layers.Add(new TIdentificationLayerDef(this,(TFeatureTable)Table(FParTableIndex),Table(ParTableIndex)));
    _Layers.Add(new TIdentificationLayerDef(this,(TFeatureTable)Table(FBudTableIndex),Table(BudTableIndex)));
    _Layers.Add(new TIdentificationMultiLayerDef(this,(TFeatureTable)Table(FDeboTableIndex),Table(DeboTableIndex)));
	}
	
	/// <summary>
	/// Example: SourceTable is the Par table and the map lacks the Par feature layer. Definition 0
	/// matches Source but is returned only if the Debo layer is absent too. Otherwise the loop
	/// reaches definition 2, which wins if Par is one of its relationship sources and its layer
	/// exists. The result is null when nothing qualifies.
	/// </summary>
	public TIdentificationLayerDef FindLayerDef(TBaseTable SourceTable)
	{
    for (int i = 0; i < _Layers.Count; i++)
    {
      if (Layer(i) is TIdentificationMultiLayerDef && (Layer(i) as TIdentificationMultiLayerDef).IsSource(SourceTable) && LayerExists(Layer(i).FClass.Name))
        return this.Layer(i);
      else if (Layer(i).Source == SourceTable)
			{
				if (LayerExists(Layer(i).FClass.Name))
					return this.Layer(i);
        else if (!LayerExists(Layer(DeboLayerIndex).FClass.Name))
          return this.Layer(i);
			}
    }
		return null;
	}

	/// <summary>
	/// Requires an exact dataset-name match. If the loop runs out, FeatLayer is null, so null means
	/// not found.
	/// </summary>
	public IFeatureLayer FindLayer(TBaseTable Table)
	{
	IFeatureLayer FeatLayer;
	IEnumLayer Layers;
		
    Layers=this.GetFeatureLayers();
		if (Layers==null)
			return null;

		while((FeatLayer=(IFeatureLayer)Layers.Next())!=null)
		{
			if (FeatLayer.FeatureClass!=null && ((IDataset)FeatLayer.FeatureClass).Name == Table.DatasetName)
				break;
		}
		return FeatLayer;
	}
	
	/// <summary>
	/// Uses EndsWith, so an owner-qualified dataset such as "OWNER.NAME" still matches "NAME".
	/// </summary>
	public bool LayerExists(string FCName)
	{
	IFeatureLayer FeatLayer;
	IEnumLayer Layers;
		
		Layers=this.GetFeatureLayers();
		if (Layers==null)
			return false;

		while((FeatLayer=(IFeatureLayer)Layers.Next())!=null)
		{
      if (FeatLayer.FeatureClass != null && ((IDataset)FeatLayer.FeatureClass).Name.EndsWith(FCName))
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns the workspace of the first map feature layer whose dataset name contains the
	/// feature-class name of any layer definition, so _Layers must already be filled.
	/// </summary>
	public IWorkspace FindMapWorkspace()
	{
	IFeatureLayer FeatLayer;
	IEnumLayer Layers;
		
		Layers=this.GetFeatureLayers();
		if (Layers==null)
			throw new EIdentification("Nelze nalézt vrstvu parcel, nelze identifikovat geodatabázi.");

		Layers.Reset();
		while((FeatLayer=(IFeatureLayer)Layers.Next())!=null)
		{
      for (int i = 0; i < _Layers.Count ; i++)
      {
        if (FeatLayer.FeatureClass != null && ((IDataset)FeatLayer.FeatureClass).Name.IndexOf(this.Layer(i).FClass.Name) != -1)
          return ((IDataset)FeatLayer.FeatureClass).Workspace;
      }

		}
    throw new EIdentification("Nelze nalézt vrstvu parcel, nelze identifikovat geodatabázi.");

	}

	/// <summary>
	/// Enumerates the focus map's layers filtered by this UID. The true flag makes the search
	/// recurse into group layers. A COM failure gives null, which callers treat as no layers.
	/// </summary>
	public static IEnumLayer GetFeatureLayers(IMxDocument Doc)
	{
    try
    {
      UIDClass uidFeatLayer = new UIDClass();
      uidFeatLayer.Value = "{E156D7E5-22AF-11D3-9F99-00C04F6BC78E}";
      return Doc.FocusMap.get_Layers(uidFeatLayer, true);
    }
    catch(System.Runtime.InteropServices.COMException)
    {
      return null;
    }
	}

	public IEnumLayer GetFeatureLayers()
	{
		return GetFeatureLayers(this.MxDocument);
	}

	/// <summary>
	/// Finds the workspace lazily if construction left it null. It walks the map's feature layers
	/// in map order, tries every layer definition on each visible one, and stops at the first hit.
	/// </summary>
	public IIdentFeatureInfo Identify(int X,int Y,bool Flash)
	{
	IMxApplication App;
	IMxDocument Document;
  
  if (_Workspace == null)
  {
   _Workspace = FindMapWorkspace();
    Open();
  }

	 IFeatureLayer FeatLayer;
		App = (IMxApplication)_Application;
		Document = (IMxDocument)_Application.Document;
	IIdentifyObj IdentObj = null;
	IEnumLayer Layers;
	int LayerIndex=-1;

		Layers=this.GetFeatureLayers();
		if (Layers==null)
			return null;
			
		IPoint P;
		P = App.Display.DisplayTransformation.ToMapPoint(X,Y);
		Layers.Reset();
		while((FeatLayer=(IFeatureLayer)Layers.Next())!=null && IdentObj==null)
		{
			if (FeatLayer.Visible)
			{
				for(LayerIndex=0;LayerIndex<_Layers.Count;LayerIndex++)
				{
          // Skips the Debo definition when its feature class is not open, since its hit-test and
          // row lookups depend on it.
          if (LayerIndex == 2 && Layer(LayerIndex).FClass.FeatureClass == null)
            continue;
					if ((IdentObj=Layer(LayerIndex).Identify(FeatLayer,P,Flash,((IActiveView)Document.FocusMap).ScreenDisplay))!=null)
						break;
				}
			}
		}
		// LayerIndex equals the count when visible layers were tried without a hit. It stays -1
		// when no layer was visible, and that case falls to default.
		if (LayerIndex==_Layers.Count)
			return null;

		switch(LayerIndex)
		{
      case 0:
        return new TParFeatureInfo(this,IdentObj,Layer(LayerIndex));
      case 1:
        return new TBudFeatureInfo(this, IdentObj, Layer(LayerIndex));
      case 2:
				// Called for its side effect: the multi-layer definition stores in Source the
				// table it resolved through the step table.
				Layer(LayerIndex).GetSourceTableRow(((IRowIdentifyObject)IdentObj).Row);
				if (Layer(LayerIndex).Source != null)
				{
					if (Layer(LayerIndex).Source.Name.Contains("PAR"))
            return new TParFeatureInfo(this, IdentObj, Layer(LayerIndex));
					else if (Layer(LayerIndex).Source.Name.Contains("BUD"))
            return new TBudFeatureInfo(this, IdentObj, Layer(LayerIndex));
					return null;
				}
				// With no source resolved, the choice comes from whichever foreign key, PAR_ID or
				// BUD_ID, is filled in the step-table row. PAR_ID is checked first.
				IRow stepTable = (Layer(LayerIndex) as TIdentificationMultiLayerDef).GetStepTableRow(((IRowIdentifyObject)IdentObj).Row);
				object parValue = stepTable.get_Value(stepTable.Fields.FindField(TIdentification.ParForeignKey));
				if (parValue != null && !(parValue is DBNull))
					return new TParFeatureInfo(this, IdentObj, Layer(LayerIndex));
				object budValue = stepTable.get_Value(stepTable.Fields.FindField(TIdentification.BudForeignKey));
				if (budValue != null && !(budValue is DBNull))
					return new TBudFeatureInfo(this, IdentObj, Layer(LayerIndex));
				return null;
			default:
				return null;
				
		}
	}
	
	public IApplication Application
	{
		get
		{
			return _Application;
		}
	}

  public IMxDocument MxDocument
  {
    get
    {
      return _Application.Document as IMxDocument;
    }
  }

	public ArrayList Layers
	{
		get
		{
			return _Layers;
		}
	}
	
	public TSettings Settings
	{
		get
		{
			return _Settings;
		}
		set
		{
			_Settings = value;
		}
	}
  /// <summary>
  /// Assigning a different workspace reopens every table. Assigning the same instance does nothing.
  /// </summary>
  public IWorkspace Workspace
  {
    get
    {
      return _Workspace;
    }
    set
    {
      if (_Workspace == value)
        return;
      _Workspace = value;
      Open();

    }
  }
}
}
