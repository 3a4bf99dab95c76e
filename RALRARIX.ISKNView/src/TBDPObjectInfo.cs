/*
 * Wraps one row of this object's table and exposes its area and its parcel. It also writes the ID,
 * parcel ID, parcel number and area as an InformaceOBPEJ element into an XML report. The parcel is
 * reached through a relationship built once in the constructor from the PAR_ID column to the
 * parcel table.
 */
using System;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;
using RALRARIX.ISKNLib.Geodatabase;

namespace RALRARIX.ISKNView
{
	/// <summary>
	/// Summary description for TBDPObjectInfo.
	/// </summary>
	public class TBDPObjectInfo : TObjectInfo
	{
		public const string ParFieldName = "PAR_ID";
		public const string BPEJFieldName = "BPEJ_KOD";
		public const string AreaFieldName = "VYMERA";
		
		/// <summary>
		/// Links this table's PAR_ID column to the parcel table; its Source is the table the parcel
		/// wrapper is built on.
		/// </summary>
		protected TTableRelationship _ParRel;
		
		public TBDPObjectInfo(TIdentification AIdentification, IRow ARow, TBaseTable ATable):
			base(AIdentification, ARow, ATable)
		{
			_ParRel = new TTableRelationship(_Identification.Table((int)TIdentification.TableOrder.katTab_par), _Table, ParFieldName);
		}

		/// <summary>
		/// The new element goes under the existing document root, so Doc must already have a
		/// DocumentElement; child order here is the order in the output.
		/// </summary>
		internal override void GenerateInXML(System.Xml.XmlDocument Doc)
		{
			XmlElement Root = Doc.CreateElement("InformaceOBPEJ");

			// Par builds a new wrapper with its own lookup on every read, so it is read once and
			// reused for both parcel elements.
			TParObjectInfo Par=this.Par;

			XmlElement InfoElement = Doc.CreateElement("bdp.bpej_kod");
			InfoElement.InnerText = GetValueString(this.ID);
			Root.AppendChild(InfoElement);
			
			InfoElement = Doc.CreateElement("bdp.par_id");
			InfoElement.InnerText = GetValueString(Par.ID);
			Root.AppendChild(InfoElement);
			
			InfoElement = Doc.CreateElement("par.cislo_parcely");
			InfoElement.InnerText = GetValueString(Par.Number);
			Root.AppendChild(InfoElement);
			
			InfoElement = Doc.CreateElement("bdp.vymera");
			InfoElement.InnerText = GetValueString(Area);
			Root.AppendChild(InfoElement);

			Doc.DocumentElement.AppendChild(Root);
		}

		/// <summary>
		/// Jmeno ObjectType, ktery je zobrazovan v GUI.
		/// </summary>
		public override string Type
		{
			get { return "Bonitní díl parcely"; }
		}
		
		public object Area
		{
			get {
				if (_Row==null)
					return null;
				
				// The column index is looked up by name on each read and the raw field value is
				// returned unconverted.
				return _Row.get_Value(_Table.GetFieldIndex(AreaFieldName));
			}
		}
		
		public TParObjectInfo Par
		{
			get {
				if (_Row!=null)
					return new TParObjectInfo(_Identification, _ParRel.GetSourceRow(_Row), _ParRel.Source);
				
				return null;
			}
		}
	}
}
