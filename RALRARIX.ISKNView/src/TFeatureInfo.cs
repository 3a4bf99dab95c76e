/*
 * Adds map-feature data to the parcel and building object wrappers. TIdentFeatureInfo keeps an
 * identify result, a layer definition and a feature. TParFeatureInfo and TBudFeatureInfo each hold
 * one and expose it through IIdentFeatureInfo. A wrapper is built either from an identify result,
 * where the feature comes from the hit and the table row is derived from it, or from a table row,
 * where the feature is fetched through the layer definition. Find re-derives the feature after the
 * row changes.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace RALRARIX.ISKNView
{
	/// <summary>
	/// Summary description for TIdentFeatureInfo.
	/// </summary>
	public class TIdentFeatureInfo
	{
		protected IIdentifyObj _IdentifyObj;
		protected TIdentificationLayerDef _LayerDef;
		protected IFeature _Feature;

		public TIdentFeatureInfo(IIdentifyObj AIdentifyObj, TIdentificationLayerDef ALayerDef)
		{
			_IdentifyObj = AIdentifyObj;
			_LayerDef = ALayerDef;
			// The identify result must be a row identify object whose row is a feature, otherwise
			// one of the two casts throws.
			_Feature = (IFeature)((IRowIdentifyObject)_IdentifyObj).Row;
		}
		
		public TIdentFeatureInfo(IFeature AFeature, TIdentificationLayerDef ALayerDef)
		{
			_Feature = AFeature;
			_LayerDef = ALayerDef;
			// Built straight from a feature, so there is no identify result and IdentifyObj
			// returns null.
			_IdentifyObj = null;
		}
		
		/// <summary>
		/// Chooses the wrapper by type name, and any other name gives null. For a multi-layer
		/// definition the source index is set first (0 for parcels, 1 for buildings), because the
		/// constructor then reads ALayerDef.Source and calls GetFCRow on the definition.
		/// </summary>
		public static TNemObjectInfo CreateNemFeature(string pObjectType, TIdentification AIdentification, IRow ARow, TIdentificationLayerDef ALayerDef)
		{
			if (pObjectType=="TParFeatureInfo")
			{
				if (ALayerDef is TIdentificationMultiLayerDef)
					(ALayerDef as TIdentificationMultiLayerDef).SetSource(0);
				
				return new TParFeatureInfo(AIdentification, ARow, ALayerDef);
			}
			else if (pObjectType=="TBudFeatureInfo")
			{
				if (ALayerDef is TIdentificationMultiLayerDef)
					(ALayerDef as TIdentificationMultiLayerDef).SetSource(1);
				
				return new TBudFeatureInfo(AIdentification, ARow, ALayerDef);
			}
			else
				return null;
		}
		
		public void FindFeature(IRow SourceRow)
		{
			// Replaces the held feature with the one the layer definition maps to SourceRow; the
			// identify result is left unchanged.
			_Feature = (IFeature)_LayerDef.GetFCRow(SourceRow);
		}
		
		public IIdentifyObj IdentifyObj
		{
			get {return _IdentifyObj;}
		}
		
		public IFeature Feature
		{
			get {return _Feature;}
		}
		
		public TIdentificationLayerDef LayerDef
		{
			get {return _LayerDef;}
		}
	}
	
	#region TParFeatureInfo, TBudFeatureInfo
	
	public class TParFeatureInfo: TParObjectInfo, IIdentFeatureInfo
	{
		protected TIdentFeatureInfo _FeatureInfo;
		
		public TParFeatureInfo(TIdentification AIdentification, IIdentifyObj AIdentifyObj, TIdentificationLayerDef ALayerDef):
			base(AIdentification, null, ALayerDef.Source)
		{
			_FeatureInfo = new TIdentFeatureInfo(AIdentifyObj, ALayerDef);
			// The base gets a null row and the row is filled in here from the feature, which needs
			// _FeatureInfo to be set on the line before.
			_Row = ALayerDef.GetSourceTableRow(Feature);
		}
		
		public TParFeatureInfo(TIdentification AIdentification, IRow ARow, TIdentificationLayerDef ALayerDef):
			base(AIdentification, ARow, ALayerDef.Source)
		{
			_FeatureInfo = new TIdentFeatureInfo((IFeature)ALayerDef.GetFCRow(ARow), ALayerDef);
		}
		
		public override void Find(string sNumber, string sKUName)
		{
			base.Find(sNumber,sKUName);
			// The base locates the new row first; the feature is then re-derived so it matches
			// that row.
			_FeatureInfo.FindFeature(_Row);
		}
		
		public IIdentifyObj IdentifyObj
		{
			get {return _FeatureInfo.IdentifyObj;}
		}

		public IFeature Feature
		{
			get {return _FeatureInfo.Feature;}
		}

		public TIdentificationLayerDef LayerDef
		{
			get {return _FeatureInfo.LayerDef;}
		}
	}
	
	public class TBudFeatureInfo: TBudObjectInfo, IIdentFeatureInfo
	{
		protected TIdentFeatureInfo _FeatureInfo;
		
		public TBudFeatureInfo(TIdentification AIdentification, IIdentifyObj AIdentifyObj, TIdentificationLayerDef ALayerDef):
			base(AIdentification, null, ALayerDef.Source)
		{
			_FeatureInfo = new TIdentFeatureInfo(AIdentifyObj, ALayerDef);
			_Row = ALayerDef.GetSourceTableRow(Feature);
		}
		
		public TBudFeatureInfo(TIdentification AIdentification, IRow ARow, TIdentificationLayerDef ALayerDef):
			base(AIdentification, ARow, ALayerDef.Source)
		{
			_FeatureInfo = new TIdentFeatureInfo((IFeature)ALayerDef.GetFCRow(ARow), ALayerDef);
		}
		
		public override void Find(string sNumber, string sKUName)
		{
			base.Find(sNumber,sKUName);
			// Same order as in TParFeatureInfo: the row is found first, then the feature for it.
			_FeatureInfo.FindFeature(_Row);
		}
		
		public IIdentifyObj IdentifyObj
		{
			get {return _FeatureInfo.IdentifyObj;}
		}

		public IFeature Feature
		{
			get {return _FeatureInfo.Feature;}
		}

		public TIdentificationLayerDef LayerDef
		{
			get {return _FeatureInfo.LayerDef;}
		}
	}
	
	#endregion

	public interface IIdentFeatureInfo
	{
		IIdentifyObj IdentifyObj {get;}
		IFeature Feature {get;}
		TIdentificationLayerDef LayerDef {get;}
	}
}
