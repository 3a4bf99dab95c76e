/*
 * Defines how one map feature class is tied to the attribute table it describes, and an error type
 * for when its map layer is missing. A base definition joins its source table to the feature class
 * on the feature class's ID field, hit-tests a matching map layer at a point, and maps rows in
 * both directions. The multi-layer subclass reaches several possible source tables through a step
 * table. Its relationships come from the Relationships XML, and it records in Source whichever
 * table it finds a row in.
 */
using System;
using System.Collections;
using System.IO;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

using RALRARIX.ISKNLib;
using RALRARIX.ISKNLib.Geodatabase;

namespace RALRARIX.ISKNView
{
public class EIdentificationLayerDef : EISKNError
{
	 public const string EXC_CANNOT_FIND_LAYER = "Nelze nalézt požadovanou vrstvu mapy.";

	 public EIdentificationLayerDef(string Message)
		: base(Message) {}
	 public EIdentificationLayerDef(string Message, Exception InnerException) 
		: base(Message,InnerException) {}
	 public EIdentificationLayerDef(string Message,string AMoreDescription)
	 :base(Message,AMoreDescription){}
	 public EIdentificationLayerDef(string Message,string AMoreDescription,Exception InnerException)
	 :base(Message,AMoreDescription,InnerException){}

}
public class TIdentificationLayerDef
{
protected TFeatureTable _FClass;
/// <summary>
/// The multi-layer subclass starts this as null and sets it as rows are resolved.
/// </summary>
protected TBaseTable _Source; // may be null
protected TTableRelationship _Relationship; // Relationship between _Source and _FClass
protected TIdentification _Identification;

public TIdentificationLayerDef(TIdentification AIdentification,TFeatureTable AFClass,TBaseTable ASource)
{
	_Identification=AIdentification;
	_FClass=AFClass;
	_Source=ASource;
	_Relationship=new TTableRelationship(_Source,_FClass,_FClass.IDFieldName);
}

public IIdentifyObj Identify(IFeatureLayer Layer, IPoint P, bool Flash, IScreenDisplay Display)
{
IIdentifyObj IdentResult = null;

  if (Layer.FeatureClass==null)
		return null;

	// Only a layer whose dataset name equals DatasetName exactly is tested. Others return null so
	// the caller moves on.
	if (((IDataset)Layer.FeatureClass).Name != _FClass.DatasetName)
		return null;

    IArray IdentObjs;
	IIdentify Ident = (IIdentify)Layer;

		// For point layers, the device point (3,0) is transformed and its X is used as a buffer
		// radius around the click, so clicks near a point still hit. Other shapes use the exact
		// point.
		if (Layer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPoint)
		{
		WKSPoint CoordBuffer = new WKSPoint();
		tagPOINT Pt = new tagPOINT();

			Pt.x=3;
			Pt.y=0;
			Display.DisplayTransformation.TransformCoords(ref CoordBuffer, ref Pt, 1, 6);
		ITopologicalOperator Op  = (ITopologicalOperator) P;
		IGeometry Geo = Op.Buffer(CoordBuffer.X);
		IdentObjs = Ident.Identify(Geo);
		}
		else
		{
			IdentObjs = Ident.Identify((IGeometry)P);
		}
		if (IdentObjs==null || IdentObjs.Count==0)
			return null;
		// Only the first identified object is kept and optionally flashed.
		IdentResult = (IIdentifyObj)IdentObjs.get_Element(0);
		if (Flash)
			IdentResult.Flash(Display);
		return IdentResult;
 }

 public virtual IRow GetFCRow(IRow SourceRow)
 {
   return _Relationship.GetDestRow(SourceRow);
 }
 public virtual IRow GetSourceTableRow(IRow FCRow)
 {
   return _Relationship.GetSourceRow(FCRow);
 }

 public TIdentification Identification
 {
	 get
	 {
		 return _Identification;
	 }
 }

 public TBaseTable Source
 {
	 get
	 {
		 return _Source;
	 }
 }

 public TFeatureTable FClass
 {
	 get
	 {
		return _FClass;
	 }
 }

 /// <summary>
 /// Throws EIdentificationLayerDef with the dataset name when the feature class is not in the map,
 /// rather than returning null.
 /// </summary>
 public IFeatureLayer Layer
 {
	 get
	 {
	 StringWriter SW;
		IFeatureLayer Result = _Identification.FindLayer(_FClass);
		if (Result == null)
		{
			SW = new StringWriter();
			SW.WriteLine("Název třídy prvků : "+_FClass.DatasetName);
			throw new EIdentificationLayerDef(EIdentificationLayerDef.EXC_CANNOT_FIND_LAYER,SW.ToString());
		}
		return Result;
	 }
 }
}

public class TIdentificationMultiLayerDef : TIdentificationLayerDef
{
	private ArrayList _Relationships;

	/// <summary>
	/// Passes a null source, so Source stays null until GetSourceTableRow or SetSource sets it. The
	/// step table's Name must match a Tables element in the XML.
	/// </summary>
	public TIdentificationMultiLayerDef(TIdentification AIdentification, TFeatureTable AFClass, TBaseTable AStepTable)
		:base(AIdentification, AFClass,null)
	{
		_Relationship = new TTableRelationship(AStepTable, _FClass, _FClass.IDFieldName);
		_Relationships = Identification.GetRelationshipClasses(AStepTable.Name, null);
	}
  /// <summary>
  /// Uses the first relationship whose source dataset name equals the row's table name to reach the
  /// step row, then joins to the feature class. It returns null if no relationship matches or no
  /// step row is found.
  /// </summary>
  public override IRow GetFCRow(IRow SourceRow)
  {
    IRow Row = null;
    if (SourceRow == null)
      return null;

    foreach (TTableRelationship TR in _Relationships)
    {
      if ((SourceRow.Table as IDataset).Name == TR.Source.DatasetName)
      {
        Row = TR.GetDestRow(SourceRow);
        break;
      }
    }
    if (Row == null)
      return null;

    return _Relationship.GetDestRow(Row);

  }

	/// <summary>
	/// The first relationship that yields a source row wins. For a remote database the owner prefix
	/// is stripped, because Table(string) looks up the bare XML element name. If none yields a row,
	/// null is returned and Source keeps its earlier value.
	/// </summary>
	public override IRow GetSourceTableRow(IRow FCRow)
	{
		IRow StepRow=_Relationship.GetSourceRow(FCRow);
		IRow Row=null;
    foreach(TTableRelationship TR in _Relationships)
		{
			 Row = TR.GetSourceRow(StepRow);
			 if(Row != null)
			 {
				 string tableName = (Row.Table as IDataset).Name;
				 if (Identification.Workspace.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
					 tableName = tableName.Remove(0, tableName.LastIndexOf('.') + 1);
				 _Source = Identification.Table(tableName);
				 break;
			 }
    }
		return Row;
	}

  public IRow GetStepTableRow(IRow FCRow)
  {
    return _Relationship.GetSourceRow(FCRow);
  }

  public void SetSource(int sourceTableIndex)
  { _Source = _Identification.Table(sourceTableIndex);  }
  
  /// <summary>
  /// Compares TBaseTable instances by reference, so only tables taken from the same TIdentification
  /// list match.
  /// </summary>
  public bool IsSource(TBaseTable Table)
  {
    foreach (TTableRelationship TR in _Relationships)
    {
      if (TR.Source == Table)
        return true;
    }
    return false;
  }
}

}
