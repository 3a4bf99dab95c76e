/*
 * Wraps one area row and resolves its three levels of parents. The area row leads to the obce row
 * by OBCE_KOD, that row to the okresy row by OKRESY_KOD, and that to the nkraje row by NKRAJE_KOD.
 * Find can load the row by name. GenerateInXML writes a code and a name for each of the four
 * levels into an InformaceOKatastralnimUzemi element. Each parent accessor walks the chain again
 * from the area row, so Kraj and KrajCode do three lookups per read.
 */
using System;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;
using RALRARIX.ISKNLib.Geodatabase;

namespace RALRARIX.ISKNView
{
	/// <summary>
	/// Summary description for TKUObjectInfo.
	/// </summary>
	public class TKUObjectInfo : TObjectInfo
	{
		public const string NazevFieldName = "NAZEV";
		public const string ObecFieldName = "OBCE_KOD";
		public const string OkresFieldName = "OKRESY_KOD";
		public const string KrajFieldName = "NKRAJE_KOD";
		/// <summary>
		/// The three parent tables keep their names in a column called NAZEV, the same as the area
		/// table.
		/// </summary>
		public const string ObecNameFieldName = "NAZEV";
		public const string OkresNameFieldName = "NAZEV";
		public const string KrajNameFieldName = "NAZEV";
		
		protected TTableRelationship _ObceRel;
		protected TTableRelationship _OkresyRel;
		protected TTableRelationship _KrajeRel;
		
		public TKUObjectInfo(TIdentification AIdentification, IRow ARow, TBaseTable ATable):
				base(AIdentification, ARow, ATable)
		{
			_ObceRel = new TTableRelationship(_Identification.Table((int)TIdentification.TableOrder.ouvTab_obce),
				_Table, ObecFieldName);
			// Unlike _ObceRel, this relationship and _KrajeRel link two parent tables to each
			// other, so they are given obce or okresy rows, not area rows.
			_OkresyRel = new TTableRelationship(_Identification.Table((int)TIdentification.TableOrder.ouvTab_okresy),
				_Identification.Table((int)TIdentification.TableOrder.ouvTab_obce), OkresFieldName);
			_KrajeRel = new TTableRelationship(_Identification.Table((int)TIdentification.TableOrder.ouvTab_nkraje),
				_Identification.Table((int)TIdentification.TableOrder.ouvTab_okresy), KrajFieldName);
		}

		internal override void GenerateInXML(System.Xml.XmlDocument Doc)
		{
			XmlElement Root = Doc.CreateElement("InformaceOKatastralnimUzemi");
			
			XmlElement InfoElement = Doc.CreateElement("katuze.kod");
			InfoElement.InnerText = GetValueString(this.Code);
			Root.AppendChild(InfoElement);

			InfoElement = Doc.CreateElement("katuze.nazev");
			InfoElement.InnerText = GetValueString(this.Name);
			Root.AppendChild(InfoElement);
			
			InfoElement = Doc.CreateElement("obce.kod");
			InfoElement.InnerText = GetValueString(this.ObecCode);
			Root.AppendChild(InfoElement);

			InfoElement = Doc.CreateElement("obce.nazev");
			InfoElement.InnerText = GetValueString(this.Obec);
			Root.AppendChild(InfoElement);

			InfoElement = Doc.CreateElement("okresy.kod");
			InfoElement.InnerText = GetValueString(this.OkresCode);
			Root.AppendChild(InfoElement);

			InfoElement = Doc.CreateElement("okresy.nazev");
			InfoElement.InnerText = GetValueString(this.Okres);
			Root.AppendChild(InfoElement);

			InfoElement = Doc.CreateElement("kraje.kod");
			InfoElement.InnerText = GetValueString(this.KrajCode);
			Root.AppendChild(InfoElement);

			InfoElement = Doc.CreateElement("kraje.nazev");
			InfoElement.InnerText = GetValueString(this.Kraj);
			Root.AppendChild(InfoElement);
			
			// Elements are appended under the document's existing root, so Doc must have one.
			Doc.DocumentElement.AppendChild(Root);
		}		

		/// <summary>
		/// Hleda zaznam podle zadaneho nazvu.
		/// </summary>
		/// <param name="sKUName"></param>
		public void Find(string sKUName)
		{
			// Only the first row whose NAZEV equals the name exactly is kept. With no match,
			// NextRow returns null, _Row becomes null, and every accessor then returns null.
			IQueryFilter pQueryFilter = new QueryFilterClass();
			// Quotes are doubled so the name stays one SQL literal, e.g. A'B gives NAZEV='A''B'; a
			// null name searches for the empty string.
			pQueryFilter.WhereClause = "NAZEV='"+(sKUName ?? "").Replace("'", "''")+"'";
			
			// A recycling cursor (true) is enough here, since only one row is read from it.
			ICursor pCursor = _Table.Table.Search(pQueryFilter,true);
			_Row = pCursor.NextRow();
		}

		/// <summary>
		/// Jmeno ObjectType, ktery je zobrazovan v GUI.
		/// </summary>
		public override string Type
		{
			get { return "Katastrální území"; }
		}

		public object Code
		{
			get {
				if (_Row==null)
					return null;
				else
					return _Table.GetID(_Row);
			}
		}
		
		public object Name
		{
			get {
				if (_Row==null)
					return null;
				else
					return _Row.get_Value(_Table.GetFieldIndex(NazevFieldName));
			}
		}
		
		public object Obec
		{
			get {
				if (_Row==null) return null;
				
				IRow ObceRow = _ObceRel.GetSourceRow(_Row);
				if (ObceRow!=null)
					return ObceRow.get_Value(_ObceRel.Source.GetFieldIndex(ObecNameFieldName));
				
				return null;
			}
		}

		public object Okres
		{
			get {
				if (_Row==null) return null;
				
				IRow ObceRow = _ObceRel.GetSourceRow(_Row);
				// Each step takes the row found by the step before; only the last row in the chain
				// is checked for null here.
				IRow OkresyRow = _OkresyRel.GetSourceRow(ObceRow);
				if (OkresyRow!=null)
					return OkresyRow.get_Value(_OkresyRel.Source.GetFieldIndex(OkresNameFieldName));
				
				return null;
			}
		}

		public object Kraj
		{
			get {
				if (_Row==null) return null;
				
				IRow ObceRow = _ObceRel.GetSourceRow(_Row);
				IRow OkresyRow = _OkresyRel.GetSourceRow(ObceRow);
				IRow KrajeRow = _KrajeRel.GetSourceRow(OkresyRow);
				if (KrajeRow!=null)
					return KrajeRow.get_Value(_KrajeRel.Source.GetFieldIndex(KrajNameFieldName));
				
				return null;
			}
		}

		public object ObecCode
		{
			get {
				if (_Row==null) return null;
				
				IRow ObceRow = _ObceRel.GetSourceRow(_Row);
				if (ObceRow!=null)
					return _ObceRel.Source.GetID(ObceRow);
				
				return null;
			}
		}

		public object OkresCode
		{
			get {
				if (_Row==null) return null;
				
				IRow ObceRow = _ObceRel.GetSourceRow(_Row);
				IRow OkresyRow = _OkresyRel.GetSourceRow(ObceRow);
				if (OkresyRow!=null)
					return _OkresyRel.Source.GetID(OkresyRow);
				
				return null;
			}
		}

		public object KrajCode
		{
			get {
				if (_Row==null) return null;
				
				IRow ObceRow = _ObceRel.GetSourceRow(_Row);
				IRow OkresyRow = _OkresyRel.GetSourceRow(ObceRow);
				IRow KrajeRow = _KrajeRel.GetSourceRow(OkresyRow);
				if (KrajeRow!=null)
					return _KrajeRel.Source.GetID(KrajeRow);
				
				return null;
			}
		}
	}
}
