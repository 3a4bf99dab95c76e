/*
 * Wraps one row of this object's table and resolves two related rows. The relation type name comes
 * from the type code table, and the TEL_ID parent comes from the table behind TTelObjectInfo.
 * GenerateInXML writes the ID, parent ID and type name as an InformaceOOmezeniVlastnickehoPrava
 * element into an XML report. Both relationships are built in the constructor from the shared
 * identification tables, and the accessors look up related rows on each read.
 */
using System;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;
using RALRARIX.ISKNLib.Geodatabase;

namespace RALRARIX.ISKNView
{
	/// <summary>
	/// Summary description for TJPVObjectInfo.
	/// </summary>
	public class TJPVObjectInfo : TObjectInfo
	{
		public const string TelFieldName = "TEL_ID";
		public const string ParPovFieldName = "PAR_ID_K";
		public const string BudPovFieldName = "BUD_ID_K";
		public const string JedPovFieldName = "JED_ID_K";
		public const string OpSubPovFieldName = "OPSUB_ID_K";
		public const string ParOprFieldName = "PAR_ID_PRO";
		public const string BudOprFieldName = "BUD_ID_PRO";
		public const string JedOprFieldName = "JED_ID_PRO";
		public const string OpSubOprFieldName = "OPSUB_ID_PRO";
		public const string PopisFieldName = "POPIS_PRAVNIHO_VZTAHU";
		public const string TypFieldName = "TYPRAV_KOD";
		public const string TypPravNameFieldName = "NAZEV";

		protected TTableRelationship _TypPravRel;
		protected TTableRelationship _TelRel;

		public TJPVObjectInfo(TIdentification AIdentification, IRow ARow, TBaseTable ATable):
				base(AIdentification, ARow, ATable)
		{
			// The code table keyed by TYPRAV_KOD gives the readable type name; TEL_ID links to the
			// parent object's table.
			_TypPravRel = new TTableRelationship(_Identification.Table((int)TIdentification.TableOrder.ciselDefTab_typ_prav_vzt), _Table, TypFieldName);
			_TelRel = new TTableRelationship(_Identification.Table((int)TIdentification.TableOrder.katTab_tel), _Table, TelFieldName);
		}
		
		internal override void GenerateInXML(System.Xml.XmlDocument Doc)
		{
			XmlElement Root = Doc.CreateElement("InformaceOOmezeniVlastnickehoPrava");
			
			XmlElement InfoElement = Doc.CreateElement("jpv.id");
			InfoElement.InnerText = GetValueString(this.ID);
			Root.AppendChild(InfoElement);
			
			InfoElement = Doc.CreateElement("jpv.tel_id");
			InfoElement.InnerText = GetValueString(this.Tel.ID);
			Root.AppendChild(InfoElement);
			
			InfoElement = Doc.CreateElement("jpv.typ_vztahu");
			InfoElement.InnerText = GetValueString(this.JPVType);
			Root.AppendChild(InfoElement);

			// Doc must already have a root element; each report section is appended under it.
			Doc.DocumentElement.AppendChild(Root);
		}		

		/// <summary>
		/// Jmeno ObjectType, ktery je zobrazovan v GUI.
		/// </summary>
		public override string Type
		{
			get { return "Jiné právní vztahy"; }
		}
		
		public object JPVType
		{
			get {
				if (_Row!=null)
				{
					IRow TypPravRow = _TypPravRel.GetSourceRow(_Row);
					if (TypPravRow!=null)
						return TypPravRow.get_Value(TypPravRow.Fields.FindField(TypPravNameFieldName));
				}
				return null;
			}
		}
		
		public object Description
		{
			get {
				if (_Row==null)
					return null;
				
				return _Row.get_Value(_Table.GetFieldIndex(PopisFieldName));
			}
		}
		
		public TTelObjectInfo Tel
		{
			get {
				if (_Row!=null)
					return new TTelObjectInfo(_Identification, _TelRel.GetSourceRow(_Row), _TelRel.Source);
				
				return null;
			}
		}
	}
}
