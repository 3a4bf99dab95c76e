/*
 * Wraps one geodatabase row (an IRow plus its TBaseTable and a shared TIdentification) as an
 * information object that can be written to XML and rendered to HTML. TObjectInfo holds the row
 * and follows TTableRelationship links to related rows. It builds objects for those rows from a
 * type name through CreateObjectInfo. It can also write a row's non-geometry fields, and the
 * relationships configured for it, into nested XML elements. TNemObjectInfo adds a cached Tel
 * object reached through TEL_ID. TParObjectInfo handles parcels: Find locates the row from a
 * number such as "123/4" and a KU name, and GenerateXml then writes a report in fixed sections
 * that TransformXmlToHtml renders with an XSL file.
 */
using System;
using System.IO;
using System.Collections;
using System.Configuration.Install;
using System.Xml;
using System.Xml.Xsl;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Catalog;

using RALRARIX.ISKNLib.Geodatabase;
using RALRARIX.RALRARIXSystem;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Geodatabase;

namespace RALRARIX.ISKNView
{
	//---------------------------------------------------------------------------
    /// <summary>
    /// Informace o objektu
    /// </summary>
    public abstract class TObjectInfo
	{
		//---------------------------------------------------------------------------
		public const string CannotFindSourceString = "nelze nalézt údaj";

		//---------------------------------------------------------------------------
		public const char FieldNameUnderline = '_'; 

		//---------------------------------------------------------------------------
		protected IRow _Row;
		
		/// <summary>
		/// Describes the table _Row came from; ID, Find and field lookups get column indexes and
		/// searches through it.
		/// </summary>
		protected TBaseTable _Table;

		/// <summary>
		/// Every object built from this one receives the same instance through CreateObjectInfo; it
		/// supplies tables, layers, settings and the relationship definitions.
		/// </summary>
		protected TIdentification _Identification;

		//---------------------------------------------------------------------------
		public TObjectInfo(TIdentification AIdentification, IRow ARow, TBaseTable ATable)
		{
			// ARow may be null, as for the KU object built in Find; most getters return null until
			// _Row is set.
			_Row = ARow;
			_Table = ATable;
			_Identification = AIdentification;
		}

		//---------------------------------------------------------------------------
		public IRow Row
		{
			get { return _Row; }
		}

		//---------------------------------------------------------------------------
		public TBaseTable Table 
		{
			get { return _Table; }
		}

		//---------------------------------------------------------------------------
		public TIdentification Identification
		{
			get { return _Identification; }
		}

		//---------------------------------------------------------------------------
		// Protected metody
		//---------------------------------------------------------------------------
		protected void AddObjects(TTableRelationship Rel, string pObjectType, ArrayList ret)
		{
			ICursor Cursor = null;
			try
			{
				// Each destination row of Rel linked to _Row becomes an object of the type named
				// by pObjectType and is appended to ret; an unknown type name makes
				// CreateObjectInfo return null, and that null is appended as it is.
				Cursor = Rel.GetDestRows(_Row);
				IRow Row;
				while ((Row = Cursor.NextRow()) != null)
					ret.Add(TObjectInfo.CreateObjectInfo(pObjectType, _Identification, Row, Rel.Dest));
			}
			finally
			{
				// Runs even when NextRow or object creation throws, so the cursor is released on
				// every path.
				TCOMOperations.ReleaseCOMObject(Cursor);
			}
		}

		//---------------------------------------------------------------------------
		virtual internal void GenerateInXML(System.Xml.XmlDocument Doc)
		{ }
 
		//---------------------------------------------------------------------------
		protected string ConvertFieldNameToXml(string sFieldName)
		{
			// Prevede Pokus_Pokus na pokusPokus
			string sRet = "";
			// A character that follows an underscore is upper-cased, other underscores are dropped
			// and the rest is lower-cased. For example, DIL_PARCELY becomes dilParcely, a leading
			// underscore vanishes, and in A__B the second underscore is kept, giving a_B; an empty
			// name gives "".
			for (int i = 0; i < sFieldName.Length; i++)
				if (i > 0 && (sFieldName[i-1] == TObjectInfo.FieldNameUnderline)) 
					sRet += System.Char.ToUpper(sFieldName[i]);
				else if (sFieldName[i] != TObjectInfo.FieldNameUnderline)
					sRet += System.Char.ToLower(sFieldName[i]);
			return sRet;
		}
		//---------------------------------------------------------------------------
		protected virtual bool IsValidRelForXmlOutput(XmlElement RelElement, bool bForward)
		{
			// The base version accepts every relationship; TParObjectInfo narrows this by the Par
			// attribute.
			return true;
		}
		//---------------------------------------------------------------------------
		protected virtual void GenerateRowInXml(XmlElement eParent, TBaseTable pTable, IRow pRow)
		{
			// Writes one child element per field, named parent name plus dot plus converted field
			// name, so parent par and field DIL_PARCELY give par.dilParcely; geometry fields are
			// skipped.
			for (int i = 0; i < pTable.Table.Fields.FieldCount; i++)
			{
				// nemůžeme se koukat do shapu
				if (pTable.Table.Fields.get_Field(i).Type == esriFieldType.esriFieldTypeGeometry)
					continue;
				XmlElement eField = eParent.OwnerDocument.CreateElement(eParent.Name + "." + ConvertFieldNameToXml(pTable.Table.Fields.get_Field(i).Name));
				object pValue = pRow.get_Value(i);
				// DBNull is written as the literal text null, not as an empty element.
				if (System.Convert.IsDBNull(pValue))
					eField.InnerText = "null";
				else
					eField.InnerText = pRow.get_Value(i).ToString();
					
				eParent.AppendChild(eField);
			}
			// Fields come first, then related rows. GenerateRelationshipInXml calls back into this
			// method for every related row, so the nesting depth follows the relationship
			// definitions. The table name is upper-cased here, so Origin and Destination
			// attributes must be written in upper case to match.
			GenerateRelationshipsInXml(eParent, pTable.Name.ToUpper(), pRow);
		}

		//---------------------------------------------------------------------------
		protected virtual void GenerateRelationshipInXml(XmlElement eParent, XmlElement RelElement, IRow pRow)
		{
			// Origin and Destination are table codes resolved through _Identification, and
			// ForeignKey names the linking column.
			TTableRelationship Rel = new TTableRelationship(_Identification.Table(RelElement.GetAttribute("Origin")),
															_Identification.Table(RelElement.GetAttribute("Destination")),
															RelElement.GetAttribute("ForeignKey"));
			bool bForward;
			TBaseTable DestTable;
			// The direction depends on the parent element name, compared without case. For
			// example, element par with Origin PAR reads destination rows forward; any other name
			// reads source rows backward.
			if (eParent.Name.ToUpper() == Rel.Source.Name.ToUpper())
			{
				bForward = true;
				DestTable = Rel.Dest;
			}
			else
			{
				bForward = false;
				DestTable = Rel.Source;
			}
			// The hook runs before any cursor is opened, so a rejected relationship adds nothing.
			if (!IsValidRelForXmlOutput(RelElement, bForward))
				return;
			ICursor Cursor = null;
			try
			{
				if (bForward)
					Cursor = Rel.GetDestRows(pRow);
				else
					Cursor = Rel.GetSourceRows(pRow);
				IRow DestRow;
				// Each related row becomes an element named after the other table in lower case;
				// it is filled recursively before being appended. A null cursor simply adds
				// nothing.
				while ((Cursor != null) && ((DestRow = Cursor.NextRow()) != null))
				{
					// Nacist Dest objekt
					XmlElement OneDestElement = eParent.OwnerDocument.CreateElement(DestTable.Name.ToLower());
					GenerateRowInXml(OneDestElement, DestTable, DestRow);

					eParent.AppendChild(OneDestElement);
				}
			}
			finally
			{
				if (Cursor != null)
					TCOMOperations.ReleaseCOMObject(Cursor);
			}
		}

		//---------------------------------------------------------------------------
		protected virtual void GenerateRelationshipsInXml(XmlElement eParent, string sCode, IRow pRow)
		{
			try
			{
				// Definitions are taken from the Relationships element of the identification XML.
				// Each child is cast to XmlElement, so a comment or text node there throws and
				// ends up as the read error below.
				XmlElement AllRelationships = _Identification.GetXMLElement(null, "Relationships");
				for (int i = 0; i < AllRelationships.ChildNodes.Count; i++)
				{
					XmlElement RelElement = (XmlElement)AllRelationships.ChildNodes[i];
					// The match is exact, so a definition is followed only when its Origin or
					// Destination equals sCode character for character.
					if (RelElement.GetAttribute("Origin") != sCode && RelElement.GetAttribute("Destination") != sCode)
						continue;
					GenerateRelationshipInXml(eParent, RelElement, pRow);
				}
			}
			catch (EIdentification)
			{
				// An EIdentification raised deeper, including from recursive calls, passes through
				// unchanged so its message is kept; any other failure is replaced by a generic
				// read error naming the ISKN data file.
				throw;
			}	
			catch (Exception)	
			{
				StringWriter sw = new System.IO.StringWriter();
				sw.WriteLine("Název souboru : '" + _Identification.Settings.ISKNDataFilename + "'");
				throw new EIdentification("Chyba při čtení XML dokumentu s daty ISKN.",  sw.ToString());
			}
		}

		//---------------------------------------------------------------------------
		public static TObjectInfo CreateObjectInfo(string pObjectType, TIdentification AIdentification, IRow ARow, TBaseTable ATable)
		{
			// The type name must match exactly, including case; each created object shares
			// AIdentification, and any name not listed gives null.
			if (pObjectType == "TParObjectInfo") 
				return new RALRARIX.ISKNView.TParObjectInfo(AIdentification, ARow, ATable);

			if (pObjectType == "TBudObjectInfo") 
				return new RALRARIX.ISKNView.TBudObjectInfo(AIdentification, ARow, ATable);

			if (pObjectType == "TJedObjectInfo") 
				return new RALRARIX.ISKNView.TJedObjectInfo(AIdentification, ARow, ATable);

			if (pObjectType == "TTelObjectInfo") 
				return new RALRARIX.ISKNView.TTelObjectInfo(AIdentification, ARow, ATable);

			if (pObjectType == "TOpSubObjectInfo") 
				return new RALRARIX.ISKNView.TOpSubObjectInfo(AIdentification, ARow, ATable);

			if (pObjectType == "TJPVObjectInfo") 
				return new RALRARIX.ISKNView.TJPVObjectInfo(AIdentification, ARow, ATable);

			if (pObjectType == "TKUObjectInfo") 
				return new RALRARIX.ISKNView.TKUObjectInfo(AIdentification, ARow, ATable);

			if (pObjectType == "TBDPObjectInfo") 
				return new RALRARIX.ISKNView.TBDPObjectInfo(AIdentification, ARow, ATable);

			return null;
		}
		//---------------------------------------------------------------------------
		public string GetValueString(object Value)
		{
			return GetValueString(Value, false);
		}

		//---------------------------------------------------------------------------
		public string GetValueString(object Value, bool CannotAccessMess)
		{
			// Null and DBNull give an empty string, or CannotFindSourceString when
			// CannotAccessMess is true; any other value uses its ToString.
			if ((Value == null) || (System.Convert.IsDBNull(Value))) 
				if (!CannotAccessMess)
					return "";
				else 
					return CannotFindSourceString;
			else
				return Value.ToString();
		}

		//---------------------------------------------------------------------------
		// Metody
		//---------------------------------------------------------------------------
		public virtual object ID
		{
			get 
			{
				// Null until a row is known; otherwise the table decides which column holds the
				// identifier.
				if (_Row != null)
					return _Table.GetID(_Row);
				else 
					return null;
			}
		}

		//---------------------------------------------------------------------------
		public virtual XmlDocument GenerateXml()	
		{
			// Each report starts as a NewDataSet root, with a UTF-8 declaration inserted before
			// it; subclasses append their sections to DocumentElement.
			XmlDocument RetXml = new XmlDocument();
			XmlElement Root = RetXml.CreateElement("NewDataSet");
			RetXml.AppendChild(Root);
			RetXml.InsertBefore(RetXml.CreateXmlDeclaration("1.0", "UTF-8", ""), Root);
			return RetXml;
		}

		//---------------------------------------------------------------------------
		public virtual void TransformXmlToHtml(XmlDocument XmlDoc, FileStream output)
		{
		}

        //---------------------------------------------------------------------------
        /// <summary>
        /// Typ informace
        /// </summary>
        public virtual string Type
		{
			get { return "Objekt"; }
		}

	}

	//---------------------------------------------------------------------------
	/// <summary>
	/// Informace nemovitosti
	/// </summary>
	public abstract class TNemObjectInfo : TObjectInfo
	{
		//---------------------------------------------------------------------------
		// Konstanty
		//---------------------------------------------------------------------------
		// Jmena policek, podle kterych se hleda
		public const string KUFieldName = "KATUZE_KOD";
		/// <summary>
		/// Column in the property row that links it to its Tel row.
		/// </summary>
		public const string TelFieldName = "TEL_ID";
		public const string KUNameFieldName = "NAZEV";

		//---------------------------------------------------------------------------
		protected TTableRelationship _TelRel;

		/// <summary>
		/// Filled on the first read of Tel and reused afterwards.
		/// </summary>
		protected TTelObjectInfo _Tel;

		//---------------------------------------------------------------------------
		// Vztah na katalogovy list zpusobu vyuziti
		protected TTableRelationship _ZpVyRel;

		//---------------------------------------------------------------------------
		// Metody
		//---------------------------------------------------------------------------
		public TNemObjectInfo(TIdentification AIdentification, IRow ARow, TBaseTable ATable) : base(AIdentification, ARow, ATable)
		{
			// The Tel table is the source side, so the Tel row is found by reading this row's
			// TEL_ID value.
			_TelRel = new TTableRelationship(_Identification.Table(TIdentification.TelTableIndex), _Table, TelFieldName);
			_Tel = null;
		}
		//---------------------------------------------------------------------------
		public TIdentificationLayerDef GetLayerDef(string pObjectType)
		{
			// Only these two feature type names map to layers; any other name gives null.
			if (pObjectType == "TParFeatureInfo") 
				return _Identification.Layer(TIdentification.ParLayerIndex);

			if (pObjectType == "TBudFeatureInfo") 
				return _Identification.Layer(TIdentification.BudLayerIndex);
			
			return null;
		}

		//---------------------------------------------------------------------------
		public override string Type 
		{
			get { return "Nemovitost"; }
		}

		//---------------------------------------------------------------------------
		public virtual string Number 
		{
			// Number, KU and ZpusobVyuziti return null here; TParObjectInfo overrides all three.
			get { return null; }
		}

		//---------------------------------------------------------------------------
		public virtual TKUObjectInfo KU
		{
			get { return null; }
		}

		//---------------------------------------------------------------------------
		public virtual TTelObjectInfo Tel
		{
			get 
			{
				if (_Row == null)
					return null;
				// Built once and cached. A later change of _Row, for example by Find, does not
				// rebuild it. If no Tel row is found, the cached object simply holds a null row.
				if (_Tel == null) 
					_Tel = new TTelObjectInfo(_Identification, _TelRel.GetSourceRow(_Row), _TelRel.Source);
				return _Tel;
			}
		}

		//---------------------------------------------------------------------------
		public virtual object ZpusobVyuziti
		{
			get { return null; }
		}

		//---------------------------------------------------------------------------
		protected void GenerateVlaInXML(XmlDocument Doc)
		{
			// Each subject of the Tel writes its own XML and receives the Tel as context; Tel is
			// null without a row, so this needs a found parcel.
			for (int i = 0; i < this.Tel.Subjects.Count; i++)
				this.Tel.Subject(i).GenerateInXML(Doc, this.Tel);
		}

		//---------------------------------------------------------------------------
		// Public metody
		//---------------------------------------------------------------------------
		public abstract void Find(string sNumber, string sKUName);
	}


	//---------------------------------------------------------------------------
	/// <summary>
	/// TParObjectInfo
	/// </summary>
	public class TParObjectInfo : TNemObjectInfo
	{
		//---------------------------------------------------------------------------
		// Konstanty
		//---------------------------------------------------------------------------
		// Jmena policek, podle kterych se hleda
		public const string KmenoveCisloFieldName = "KMENOVE_CISLO_PAR";
		public const string PoddeleniFieldName = "PODDELENI_CISLA_PAR";
		public const string DilParcelyFieldName = "DIL_PARCELY";
		public const string VymeraFieldName = "VYMERA_PARCELY";
		public const string TypeFieldName = "PAR_TYPE";
		public const string DruhCisFieldName = "DRUH_CISLOVANI_PAR";
		public const string DruPozFieldName = "DRUPOZ_KOD";
		public const string ZpVyParFieldName = "ZPVYPA_KOD";
		public const string BudFieldName = "BUD_ID";

		// Pro relace
		public const string Par1ForeignKey = "PAR_ID_1";
		/// <summary>
		/// Each neighbour row stores a pair of parcel IDs in these two columns; this parcel may be
		/// in either one.
		/// </summary>
		public const string Par2ForeignKey = "PAR_ID_2";

		// Jmeno policka v druhe tabulce
		public const string DruPozNameFieldName = "NAZEV";
		/// <summary>
		/// Both lookup tables keep their display name in a column of this name.
		/// </summary>
		public const string ZpVyParNameFieldName = "NAZEV";

		//---------------------------------------------------------------------------
		// Metody
		//---------------------------------------------------------------------------
		// Vztah na katasatralni uzemi
		protected TTableRelationship _KURel;

		// Vztah na katalogovy list druhu pozemku
		protected TTableRelationship _DruPozRel;

		// Vztah na budovu na teto parcele
		protected TTableRelationship _BudRel;

		// Vztah na budovy z teto parcely
		protected TTableRelationship _BDPRel;

		// Sousedni parcely
		protected TTableRelationship _HPRel;

		// Budovy na parcele
		protected ArrayList _BDPs;

		// Sousede te parcely
		protected ArrayList _Neighbours;

		//---------------------------------------------------------------------------
		// Metody
		//---------------------------------------------------------------------------
		public TParObjectInfo(TIdentification AIdentification, IRow ARow, TBaseTable ATable) : base(AIdentification, ARow, ATable)
		{
			// Both lists start as null so that BDPs and Neighbours load them on first access. In
			// the relationships below, the lookup tables (KU, DruPoz, ZpVy, Bud) are the source
			// and this table is the destination; BDP and HP rows point back to this parcel.
			_BDPs = null;
			_Neighbours = null;

			// Vztah na katasatralni uzemi
			_KURel = new TTableRelationship(_Identification.Table(TIdentification.KUTableIndex), _Table, KUFieldName);
			// Vztah na katalogovy list druhu pozemku
			_DruPozRel = new TTableRelationship(_Identification.Table(TIdentification.DruPozTableIndex), _Table, DruPozFieldName);
			// Vztah na katalogovy list zpusobu vyuziti
			_ZpVyRel = new TTableRelationship(_Identification.Table(TIdentification.ZpVyParTableIndex), _Table, ZpVyParFieldName);
			// Vztah na budovu
			_BudRel = new TTableRelationship(_Identification.Table(TIdentification.BudTableIndex), _Table, BudFieldName);
			// Budovy na parcele
			_BDPRel = new TTableRelationship(_Table, _Identification.Table(TIdentification.BDPTableIndex), "PAR_ID");
			// Sousedni parcely
			_HPRel = new TTableRelationship(_Table, _Identification.Table(TIdentification.HPTableIndex), Par1ForeignKey, Par2ForeignKey);
		}

		//---------------------------------------------------------------------------
		protected ArrayList GetBDPs()
		{
			// Builds a new list on each call. Without a row the empty list is still stored, so
			// BDPs stays empty even after a later Find.
			_BDPs = new ArrayList();
			if (_Row != null)
				AddObjects(_BDPRel, "TBDPObjectInfo", _BDPs);
			return _BDPs;
		}

		//---------------------------------------------------------------------------
		protected ArrayList GetNeighbours()
		{
			// Assigned before the loop, so the Neighbours property used further down returns this
			// same list instead of calling back into this method.
			_Neighbours = new ArrayList();
			ICursor Cursor = null;
			ArrayList par_ids = new ArrayList();
			try
			{
				Cursor = _HPRel.GetDestRows(_Row);
				IRow Row;
				// Column positions are looked up once on the cursor and reused for every row.
				int iForeignKey1Pos = Cursor.FindField(Par1ForeignKey);
				int iForeignKey2Pos = Cursor.FindField(Par2ForeignKey);
				while ((Row = Cursor.NextRow()) != null)
				{
					object pVal1 = Row.get_Value(iForeignKey1Pos);
					object pVal2 = Row.get_Value(iForeignKey2Pos);
					// For each pair, whichever ID differs from this parcel's ID is kept, unless it
					// is empty or already collected; IDs are compared as strings. For example,
					// with ID 10 and rows (10,11), (12,10), (11,10), par_ids becomes [11, 12].
					if ((pVal1.ToString() != ID.ToString()) && (!par_ids.Contains(pVal1)) && (pVal1.ToString() != ""))
						par_ids.Add(pVal1);
					if ((pVal2.ToString() != ID.ToString()) && (!par_ids.Contains(pVal2)) && (pVal2.ToString() != ""))
						par_ids.Add(pVal2);
				}
				// Neighbours are wrapped through the Par layer when that layer is loaded or the
				// Debo layer is not; otherwise the Debo multi-layer is used.
				if (par_ids.Count > 0)
				{
					// Podminka ze se navacou jedny parcely nebo ze neni v dokumentu definovana prazdna vrstva
					if ((Identification.LayerExists(((TBaseTable)(Identification.Layer(TIdentification.ParLayerIndex).FClass)).Name)) || (!Identification.LayerExists(((TBaseTable)(Identification.Layer(TIdentification.DeboLayerIndex).FClass)).Name)))
					{
						// Vytahnout z layeru
						for (int i = 0; i < par_ids.Count; i++) 
						{
							// Each ID is looked up in this parcel table; IDs with no matching row
							// are skipped.
							IRow pRow = _Table.FindRow(par_ids[i].ToString());
							if (pRow != null)
								Neighbours.Add(new TParFeatureInfo(Identification, pRow, Identification.Layer(TIdentification.ParLayerIndex)));
						}
					}
					else
					{
						// tabulka s rekurzivni hranici
						// Vytahnout z layeru s definovanou hranici
						(Identification.Layer(TIdentification.DeboLayerIndex) as TIdentificationMultiLayerDef).SetSource(0);
						// The Debo layer has just been switched to its first source with
						// SetSource(0), before any wrapper is created from it.
						for (int i = 0; i < par_ids.Count; i++) 
						{
							IRow pRow = _Table.FindRow(par_ids[i].ToString());
							if (pRow != null)
								Neighbours.Add(new TParFeatureInfo(Identification, pRow, Identification.Layer(TIdentification.DeboLayerIndex)));
						}
					}
				}
			}
			finally
			{
				// Releases the HP cursor on every path, including when FindRow or the layer checks
				// throw.
				TCOMOperations.ReleaseCOMObject(Cursor);
			}
			return _Neighbours;
		}

		//---------------------------------------------------------------------------
		protected override bool IsValidRelForXmlOutput(XmlElement RelElement, bool bForward)
		{			
			// A relationship is output only when its Par attribute matches the direction: forward
			// when reached from the origin side, backward otherwise. A missing attribute reads as
			// an empty string and is rejected.
			if ((RelElement.GetAttribute("Par") == "forward") && (bForward == true)
				|| (RelElement.GetAttribute("Par") == "backward") && (!bForward))
				return true;
			else	
				return false;
		}

		//---------------------------------------------------------------------------
		internal override void GenerateInXML(XmlDocument Doc)
		{
			// Writes one InformaceOParcele element with fixed child names under the document root;
			// every value goes through GetValueString, so a missing value becomes empty text.
			XmlElement pqueryElement = Doc.CreateElement("InformaceOParcele");

			XmlElement el = Doc.CreateElement("par.cislo_par");
			el.InnerText = GetValueString(this.Number);
			pqueryElement.AppendChild(el);

			el = Doc.CreateElement("par.id");
			el.InnerText = GetValueString(this.ID);
			pqueryElement.AppendChild(el);

			el = Doc.CreateElement("par.tel_id");
			// Tel is null without a row, so this method needs a found parcel.
			el.InnerText = GetValueString(this.Tel.ID);
			pqueryElement.AppendChild(el);
		
			el = Doc.CreateElement("zpvypo.nazev");
			el.InnerText = GetValueString(this.ZpusobVyuziti);
			pqueryElement.AppendChild(el);

			el = Doc.CreateElement("par.vymera_parcely");
			el.InnerText = GetValueString(this.Area);
			pqueryElement.AppendChild(el);

			el = Doc.CreateElement("par.par_type");
			el.InnerText = GetValueString(this.ParType);
			pqueryElement.AppendChild(el);

			el = Doc.CreateElement("par.druh_cislovani");
			el.InnerText = GetValueString(this.NumberingType);
			pqueryElement.AppendChild(el);

			el = Doc.CreateElement("drupoz.nazev");
			el.InnerText = GetValueString(this.DruhPoz);
			pqueryElement.AppendChild(el);
		
			el = Doc.CreateElement("zpvypo.nazev");
			el.InnerText = GetValueString(this.ZpusobVyuziti);
			pqueryElement.AppendChild(el);

			el = Doc.CreateElement("par.vymera_parcely");
			el.InnerText = GetValueString(this.Area);
			pqueryElement.AppendChild(el);

			// The building element is written only when the parcel links to a building row; each
			// read of Bud runs a new lookup.
			if (Bud != null)
			{
				el = Doc.CreateElement("par.bud_id");
				el.InnerText = GetValueString(this.Bud.ID);
				pqueryElement.AppendChild(el);		
			}

			el = Doc.CreateElement("par.cislo_tel");
			el.InnerText = GetValueString(this.Tel.LVNumber);
			pqueryElement.AppendChild(el);		

			// DocumentElement must already exist, which GenerateXml ensures by calling the base
			// version first.
			Doc.DocumentElement.AppendChild(pqueryElement);
		}

	
		//---------------------------------------------------------------------------
		// Metody
		//---------------------------------------------------------------------------
		public TBDPObjectInfo BDP(int Index)
		{
			// Reads through BDPs, which loads the list on first use; an index outside the list
			// throws ArgumentOutOfRangeException.
			return (TBDPObjectInfo)BDPs[Index];
		}

		//---------------------------------------------------------------------------
		public TParObjectInfo Neighbour(int Index)
		{
			// Reads through Neighbours, which runs GetNeighbours on first use.
			return (TParObjectInfo)Neighbours[Index];
		}

		//---------------------------------------------------------------------------
		// Pretizene metody
		//---------------------------------------------------------------------------
		public override XmlDocument GenerateXml()	
		{
			// The section order is fixed: KU info, heading B with the parcel data, heading A with
			// the subjects of the Tel, then heading F with one entry per BDP record.
			XmlDocument Doc = base.GenerateXml();

			// The KU section is skipped when KU returns null, for example when no row has been
			// found.
			KU?.GenerateInXML(Doc);

			TXMLConstants.GenerateNadpisInXML(Doc, "CastBNadpis");

			// Prvni cast
			GenerateInXML(Doc);
			// Druha cast
			TXMLConstants.GenerateNadpisInXML(Doc, "CastANadpis");
			GenerateVlaInXML(Doc);
			// Treti cast
			TXMLConstants.GenerateNadpisInXML(Doc, "CastFNadpis");
			for (int i = 0; i < this.BDPs.Count; i++)
				BDP(i).GenerateInXML(Doc);

			return Doc;
		}

		//---------------------------------------------------------------------------
		public override void TransformXmlToHtml(XmlDocument XmlDoc, FileStream output)
		{
			// Loads the parcel XSL file named in the settings on every call; the output settings
			// are copied from the stylesheet, with only the encoding changed.
			XslCompiledTransform transform = new XslCompiledTransform();
			transform.Load(Identification.Settings.ParXSLFilename);

			// UTF8, Output FileStream output
			XmlWriterSettings Settings = transform.OutputSettings.Clone();
			// UTF-8 without a byte-order mark.
			Settings.Encoding = new System.Text.UTF8Encoding(false);
			XmlWriter resultOutput = XmlWriter.Create(output, Settings);

			// Closing the writer in finally flushes what was written even when the transform
			// fails.
			try { transform.Transform(XmlDoc, resultOutput); }
			finally { resultOutput.Close(); }
		}

		//---------------------------------------------------------------------------
		// Overi, ze retezec obsahuje jen cislice
		protected static bool IsNumber(string s)
		{
			// Only the ASCII digits 0 to 9 count, so "12a", "-5", "" and null fail, while "007"
			// passes.
			if (s == null || s.Length == 0)
				return false;
			for (int i = 0; i < s.Length; i++)
				if (s[i] < '0' || s[i] > '9')
					return false;
			return true;
		}

		//---------------------------------------------------------------------------
		public override void Find(string sNumber, string sKUName)
		{
			// Both arguments must be non-null for Trim. The number is split at the first slash
			// into trunk and subdivision: " 123/4 " gives 123 and 4, "123" gives 123 with no
			// subdivision, and "123/4/5" gives 123 and "4/5", which then fails the digit check.
			sNumber = sNumber.Trim();
			sKUName = sKUName.Trim();
			string sKmenove, sPoddeleni;
			int idx = sNumber.IndexOf('/');
			if (idx != -1)
			{
				sKmenove = sNumber.Substring(0, idx);
				sPoddeleni = sNumber.Substring(idx + 1, sNumber.Length - idx - 1);
			}
			else
			{
				sKmenove = sNumber;
				sPoddeleni = null;
			}

			// prijit na to, jake je KATUZE_KOD
			TKUObjectInfo KU = new TKUObjectInfo(Identification, null, _KURel.Source);
			KU.Find(sKUName);
			if (KU.Row == null)
			{
				StringWriter sw = new System.IO.StringWriter();
				sw.WriteLine("Název : '" + sKUName + "'");
				throw new EIdentification("Nelze nalézt zadané katastrální území.",  sw.ToString());
			}

			// Both parts must be pure digits because they are pasted straight into the where
			// clause; "123/" leaves an empty subdivision, which fails here.
			if (!IsNumber(sKmenove) || (sPoddeleni != null && !IsNumber(sPoddeleni)))
			{
				StringWriter sw = new System.IO.StringWriter();
				sw.WriteLine("Zadaná hodnota : '" + sNumber + "'");
				throw new EIdentification("Neplatný formát čísla.", sw.ToString());
			}

			IQueryFilter qf = new QueryFilterClass();
			// For example, 123/4 in a KU whose ID is 600 gives KMENOVE_CISLO_PAR=123 AND
			// PODDELENI_CISLA_PAR=4 AND KATUZE_KOD=600. Without a slash the subdivision must be
			// NULL, so 123 does not match 123/4.
			qf.WhereClause = KmenoveCisloFieldName + "=" + sKmenove + ((sPoddeleni == null) ? (" AND " + PoddeleniFieldName + " IS NULL") : (" AND " + PoddeleniFieldName + "=" + sPoddeleni));
			qf.WhereClause = qf.WhereClause + " AND " + KUFieldName + "=" + KU.ID;

			ICursor Cursor = null;
			try
			{
				// Only the first matching row is kept, and no match leaves _Row null. Values
				// cached earlier in _Tel, _BDPs and _Neighbours are not cleared here.
				Cursor = _Table.Table.Search(qf, false);
				_Row = Cursor.NextRow();
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				StringWriter sw = new System.IO.StringWriter();
				sw.WriteLine("Zadaná hodnota : '" + sNumber + "'");
				// A COM error from the query is reported to the user as a bad number format.
				throw new  EIdentification("Neplatný formát čísla.", sw.ToString());
			}
			finally
			{
				TCOMOperations.ReleaseCOMObject(Cursor);
			}
		}

		//---------------------------------------------------------------------------
		// Metody
		//---------------------------------------------------------------------------
		public override string Type 
		{
			get { return "Parcela"; }
		}

		//---------------------------------------------------------------------------
		public override string Number 
		{
			get 
            {
				if (_Row == null)
					return null;
				// Joins trunk, an optional slash plus subdivision and an optional space plus part,
				// leaving out DBNull parts; for example, 123, 4 and 2 give "123/4 2".
				string s = _Row.get_Value(_Table.GetFieldIndex(KmenoveCisloFieldName)).ToString();
				object pPoddeleni = _Row.get_Value(_Table.GetFieldIndex(PoddeleniFieldName));
				object pDil = _Row.get_Value(_Table.GetFieldIndex(DilParcelyFieldName));
				if (! System.Convert.IsDBNull(pPoddeleni))
					s = s + "/" + pPoddeleni.ToString();
				if (! System.Convert.IsDBNull(pDil))
					s = s + " " + pDil.ToString();
				return s; 
			}
		}

		//---------------------------------------------------------------------------
		public override TKUObjectInfo KU
		{
			get 
			{
				if (_Row == null)
					return null;
				// A new KU object is created on every read, found through this row's KATUZE_KOD.
				IRow SourceRow = _KURel.GetSourceRow(_Row);
				if (! System.Convert.IsDBNull(SourceRow))
					return new TKUObjectInfo(_Identification, SourceRow, _KURel.Source); 
				return null;
			}
		}

		//---------------------------------------------------------------------------
		public object Area 
		{
			get 
			{ 
				if (_Row == null)
					return null;
				// Area, ParType and NumberingType return the raw field value, which may be DBNull;
				// GetValueString turns that into an empty string.
				return _Row.get_Value(_Table.GetFieldIndex(VymeraFieldName)); 
			}
		}

		//---------------------------------------------------------------------------
		public object ParType 
		{
			get 
			{ 
				if (_Row == null)
					return null;
				return _Row.get_Value(_Table.GetFieldIndex(TypeFieldName)); 
			}
		}

		//---------------------------------------------------------------------------
		public object NumberingType 
		{
			get 
			{ 
				if (_Row == null)
					return null;
				return _Row.get_Value(_Table.GetFieldIndex(DruhCisFieldName)); 
			}
		}

		//---------------------------------------------------------------------------
		public object DruhPoz 
		{
			get 
			{
				if (_Row == null)
					return null;
				IRow SourceRow = _DruPozRel.GetSourceRow(_Row);
				if (SourceRow != null)
					return SourceRow.get_Value(_DruPozRel.Source.GetFieldIndex(DruPozNameFieldName)); 
				return null;
			}
		}

		//---------------------------------------------------------------------------
		public override object ZpusobVyuziti
		{
			get 
			{
				if (_Row == null)
					return null;
				IRow SourceRow = _ZpVyRel.GetSourceRow(_Row);
				if (SourceRow != null)
					return SourceRow.get_Value(_ZpVyRel.Source.GetFieldIndex(ZpVyParNameFieldName)); 
				return null;
			}
		}

		//---------------------------------------------------------------------------
		public TBudObjectInfo Bud 
		{
			get
			{
				if (_Row == null)
					return null;
				IRow SourceRow = _BudRel.GetSourceRow(_Row);
				if (SourceRow != null)
					return new TBudObjectInfo(_Identification, SourceRow, _BudRel.Source); 
				return null;
			}
		}

		//---------------------------------------------------------------------------
		public ArrayList BDPs 
		{ 
			// Loaded on the first read and reused afterwards; GetBDPs stores the list in _BDPs
			// itself.
			get  { return (_BDPs != null) ? _BDPs : GetBDPs(); }
		}

		//---------------------------------------------------------------------------
		public ArrayList Neighbours 
		{
			// Loaded on the first read and reused afterwards; GetNeighbours stores the list in
			// _Neighbours before filling it.
			get { return (_Neighbours != null) ? _Neighbours : GetNeighbours(); }
		}
	}
}
