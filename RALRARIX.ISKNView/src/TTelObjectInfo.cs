using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using RALRARIX.RALRARIXSystem;
using RALRARIX.ISKNLib;
using RALRARIX.ISKNLib.Geodatabase;


namespace RALRARIX.ISKNView
{
	/// <summary>
	/// Popisuje informaci o telesu liniove informace.
	/// </summary>
	public class TTelObjectInfo:TObjectInfo
	{
		/// <summary>
		/// Jméno pole s číslem listu vlastnictví.
		/// </summary>
		public const string LVNumberFieldName="CISLO_TEL";
		/// <summary>
		/// Jméno pole s ID telesa liniove informace.
		/// </summary>
		public const string VlaTelFieldName="TEL_ID";
		/// <summary>
		/// Jméno pole s ID oprávněného subjektu.
		/// </summary>
		public const string VlaOpSubFieldName="OPSUB_ID";
		/// <summary>
		/// Jméno pole s kódem katastrálního území.
		/// </summary>
		public const string KUFieldName="KATUZE_KOD";
		/// <summary>
		/// Jméno pole s názvem katastrálního území.
		/// </summary>
		public const string KUNameFieldName="NAZEV";
		/// <summary>
		/// Relace mezi tímto telesem a parcelami.
		/// </summary>
		protected TTableRelationship _ParRel;
		/// <summary>
		/// Relace mezi tímto telesem a budovami.
		/// </summary>
		protected TTableRelationship _BudRel;
		/// <summary>
		/// Relace mezi tímto telesem a jednotkami.
		/// </summary>
		protected TTableRelationship _JedRel;
		/// <summary>
		/// Relace mezi tímto telesem a seznamem vlastnických práv.
		/// </summary>
		protected TTableRelationship _VlaRel;
		/// <summary>
		/// Relace mezi tímto telesem a seznamem oprávněných osob/subjektů.
		/// </summary>
		protected TTableRelationship _OpSubRel;
		/// <summary>
		/// Relace mezi tímto telesem a tabulkou katastrálních území.
		/// </summary>
		protected TTableRelationship _KURel;
		/// <summary>
		/// Relace mezi tímto telesem a tabulkou jednotek prostorových vztahů.
		/// </summary>
		protected TTableRelationship _JPVRel;
		/// <summary>
		/// A seznam objektů patřících tomuto telesu.
		/// </summary>
		protected System.Collections.ArrayList _Objects;
		/// <summary>
		/// A seznam oprávněných subjektů tohoto telesa.
		/// </summary>
		protected System.Collections.ArrayList _Subjects;
		/// <summary>
		/// A seznam jednotek prostorových vztahů.
		/// </summary>
		protected System.Collections.ArrayList _JPVs;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="AIdentification">Identifikace, která obsahuje tento objekt.</param>
		/// <param name="ARow">Řádek telesa.</param>
		/// <param name="ATable">Tabulka těles.</param>
		public TTelObjectInfo(TIdentification AIdentification,IRow ARow, TBaseTable ATable):base(AIdentification,ARow,ATable)
		{
			// All three lists start null, so each one is loaded on its first property access and
			// kept from then on.
			_Objects=null;
			_Subjects=null;
			_JPVs=null;
			// relace s tabulkou parcel
			_ParRel=new TTableRelationship(_Table,_Identification.Table(TIdentification.ParTableIndex),VlaTelFieldName);
			// relace s tabulkou budov
			_BudRel=new TTableRelationship(_Table,_Identification.Table(TIdentification.BudTableIndex),VlaTelFieldName);
			// relace s tabulkou jednotek nemovitostí
			_JedRel=new TTableRelationship(_Table,_Identification.Table(TIdentification.JedTableIndex),VlaTelFieldName);
			// relace s tabulkou vlastnictvi
			_VlaRel=new TTableRelationship(_Table,_Identification.Table(TIdentification.VlaTableIndex),VlaTelFieldName);
			// relace s tabulkou OpSub
			_OpSubRel=new TTableRelationship(_Identification.Table(TIdentification.OpSubTableIndex),_Identification.Table(TIdentification.VlaTableIndex),VlaOpSubFieldName);
			// relace s tabulkou katastralnich uzemi
			_KURel=new TTableRelationship(_Identification.Table(TIdentification.KUTableIndex),_Table,KUFieldName);
			// relace s tabulkou jednotek prostorovych vztahu
			_JPVRel=new TTableRelationship(_Table,_Identification.Table(TIdentification.JPVTableIndex),VlaTelFieldName);
		}
		/// <summary>
		/// Přidá do kolekce prvky patřící k telesu LV.
		/// </summary>
		/// <param name="Rel">Relace popisující vztah mezi telesem LV a doplňkovým objektem.</param>
		/// <param name="pObjectType">Typ objektu.</param>
		/// <param name="ret">Seznam, do kterého informace o nalezených prvcích uložit.</param>
		protected void AddFeatures(TTableRelationship Rel,string pObjectType,System.Collections.ArrayList ret)
		{
			ICursor Cursor=null;

			try
			{
				IRow Row;

				// Every row reached through the relationship becomes one list entry; the layer
				// definition is looked up from the destination table.
				Cursor=Rel.GetDestRows(_Row);
				while((Row=Cursor.NextRow())!=null)
				{
					ret.Add(TIdentFeatureInfo.CreateNemFeature(pObjectType,_Identification,Row,_Identification.FindLayerDef(Rel.Dest)));
				}
			}
			finally
			{
				// uvolni Cursor
				TCOMOperations.ReleaseCOMObject(Cursor);
			}
		}

		/// <summary>
		/// Načtení seznamu objektů patřících k telesu LV.
		/// </summary>
		/// <returns>Pole informací o objektech.</returns>
		protected System.Collections.ArrayList GetObjects()
		{
			System.Collections.ArrayList ret;

			ret=new System.Collections.ArrayList();
			// The list is cached before it is filled, so when there is no row the cached result is
			// an empty list and the lookup is never retried.
			_Objects=ret;
			if(_Row==null)
				return(ret);
			AddFeatures(_ParRel,"TParFeatureInfo",ret);
			AddFeatures(_BudRel,"TBudFeatureInfo",ret);
			// Units are added with AddObjects and not with AddFeatures, because they are treated
			// as non-spatial objects.
			AddObjects(_JedRel,"TJedObjectInfo",ret);
			return(ret);
		}

		/// <summary>
		/// Načtení seznamu oprávněných subjektů k telesu LV.
		/// </summary>
		/// <returns>Pole informací o oprávněných subjektech.</returns>
		protected System.Collections.ArrayList GetSubjects()
		{
			System.Collections.ArrayList ret;
			ICursor Rows=null;

			ret=new System.Collections.ArrayList();
			// The cache is set before it is filled, as in GetObjects. An exception during reading
			// leaves a partly filled list cached.
			_Subjects=ret;
			if(_Row==null)
				return(ret);
			try
			{
				IRow VlaRow;
				Rows=_VlaRel.GetDestRows(_Row);
				while((VlaRow=Rows.NextRow())!=null)
				{
					ICursor OpSubRows=null;

					try
					{
						IRow OpSubRow;

						// A subject with several ownership rows on this certificate is added once
						// for each row, so the list can contain duplicates.
						OpSubRows=_OpSubRel.GetSourceRows(VlaRow);
						while((OpSubRow=OpSubRows.NextRow())!=null)
							ret.Add(new TOpSubObjectInfo(_Identification,OpSubRow,_OpSubRel.Source));
					}
					finally
					{
						// The inner cursor is released for every ownership row, even when an error
						// occurs, before the outer cursor moves on.
						TCOMOperations.ReleaseCOMObject(OpSubRows);
					}
				}
				return(ret);
			}
			finally
			{
				TCOMOperations.ReleaseCOMObject(Rows);
			}
		}

		/// <summary>
		/// Načtení seznamu jednotek prostorových vztahů.
		/// </summary>
		/// <returns>Pole informací o jednotkách prostorových vztahů.</returns>
		protected System.Collections.ArrayList GetJPVs()
		{
			System.Collections.ArrayList ret;

			ret=new System.Collections.ArrayList();
			_JPVs=ret;
			if(_Row==null)
				return(ret);
			AddObjects(_JPVRel,"TJPVObjectInfo",ret);
			return(ret);
		}

		/// <summary>
		/// Vygeneruje informace o vlastnictví k tomuto telesu.
		/// </summary>
		/// <param name="Doc">Dokument, do kterého informace vložit.</param>
		protected void GenerateVlaInXML(XmlDocument Doc)
		{
			int i;

			for(i=0;i<Subjects.Count;i++)
				Subject(i).GenerateInXML(Doc,this);
		}

		/// <summary>
		/// Vygeneruje informace o objektech k tomuto telesu.
		/// </summary>
		/// <param name="Doc">Dokument, do kterého informace vložit.</param>
		protected void GenerateObjInXML(XmlDocument Doc)
		{
			int i;

			for(i=0;i<Objects.Count;i++)
				Object(i).GenerateInXML(Doc);
		}

		/// <summary>
		/// Vygeneruje informace o jednotkách prostorových vztahů k tomuto telesu.
		/// </summary>
		/// <param name="Doc">Dokument, do kterého informace vložit.</param>
		protected void GenerateJPVInXML(XmlDocument Doc)
		{
			int i;

			for(i=0 ; i<JPVs.Count ; i++)
				JPV(i).GenerateInXML(Doc);
		}

		/// <summary>
		/// Vygeneruje informace o bodech podrobného bodopu k tomuto telesu.
		/// </summary>
		/// <param name="Doc">Dokument, do kterého informace vložit.</param>
		protected void GenerateBDPInXML(XmlDocument Doc)
		{
			int i;

			for(i=0;i<Objects.Count;i++)
			{
				TParObjectInfo Par;

				// Only entries that are TParObjectInfo carry detail points; buildings and units in
				// the same list are skipped.
				Par=Object(i) as TParObjectInfo;
				if(Par!=null)
				{
					int j;

					for(j=0 ; j<Par.BDPs.Count ; j++)
						Par.BDP(j).GenerateInXML(Doc);
				}
			}
		}

		/// <summary>
		/// Vrací oprávněný subjekt s daným indexem.
		/// </summary>
		/// <param name="Index">Inddex oprávněného subjektu, jehož informace chceme vrátit.</param>
		/// <returns>Objekt typu <see cref="TOpSubObjectInfo"/>.</returns>
		public TOpSubObjectInfo Subject(int Index)
		{
			return((TOpSubObjectInfo)(Subjects[Index]));
		}

		/// <summary>
		/// Vrací objekt patřící k tomuto telesu s daným indexem.
		/// </summary>
		/// <param name="Index">Index objektu, jehož informace chceme vrátit.</param>
		/// <returns>Objekt typu <see cref="TObjectInfo"/>.</returns>
		public TObjectInfo Object(int Index)
		{
			return((TObjectInfo)(Objects[Index]));
		}

		/// <summary>
		/// Vrací jednotku prostorového vztahu s daným indexem.
		/// </summary>
		/// <param name="Index"></param>
		/// <returns>Objekt typu <see cref="TObjectInfo"/>.</returns>
		public TObjectInfo JPV(int Index)
		{
			return((TObjectInfo)(JPVs[Index]));
		}

		/// <summary>
		/// Vytvoření Xmlka popisujícího informace o telesu Liniové informace.
		/// </summary>
		/// <returns>Xml dokument popisující informace o tomto telesu a jeho okolí.</returns>
		public override XmlDocument GenerateXml()
		{
			XmlDocument ret;

			ret=base.GenerateXml();
			KU?.GenerateInXML(ret);
			// The order of the calls is the order of sections in the report. CastB1Nadpis and
			// CastDNadpis to CastFNadpis are written as headings with no data of their own, except
			// that detail points follow CastFNadpis.
			TXMLConstants.GenerateNadpisInXML(ret,"CastANadpis");
			GenerateVlaInXML(ret);
			
			TXMLConstants.GenerateNadpisInXML(ret,"CastBNadpis");
			GenerateObjInXML(ret);

			TXMLConstants.GenerateNadpisInXML(ret,"CastB1Nadpis");

			TXMLConstants.GenerateNadpisInXML(ret,"CastCNadpis");
			GenerateJPVInXML(ret);
			TXMLConstants.GenerateNadpisInXML(ret,"CastDNadpis");
			TXMLConstants.GenerateNadpisInXML(ret,"CastENadpis");
			TXMLConstants.GenerateNadpisInXML(ret,"CastFNadpis");
			GenerateBDPInXML(ret);
			return ret;
		}

		/// <summary>
		/// Z poskytnuteho XML vytvoří výstupní kóduvané HTML.
		/// </summary>
		/// <param name="XmlDoc">XML dokument popisující informace o telesu Liniové informace a jejím okolí.</param>
		/// <param name="output">Proud, kam tento dokument uložit</param>
		public override void TransformXmlToHtml(XmlDocument XmlDoc,FileStream output)
		{
			XslCompiledTransform MyXslTrans;

			MyXslTrans=new XslCompiledTransform();
			MyXslTrans.Load(_Identification.Settings.LVXSLFilename);

			XmlWriterSettings ObjWriterSettings=MyXslTrans.OutputSettings.Clone();
			// As for buildings, the stylesheet's output settings are kept and only the encoding is
			// changed to UTF-8 without a byte order mark.
			ObjWriterSettings.Encoding=new UTF8Encoding(false);
			XmlWriter ObjXmlWriter=XmlWriter.Create(output,ObjWriterSettings);
			try
			{
				MyXslTrans.Transform(XmlDoc,ObjXmlWriter);
			}
			finally
			{
				ObjXmlWriter.Close();
			}
		}

        /// <summary>
        /// Vrací string popisující typ objektu (LV).
        /// </summary>
        public override string Type
        {
            get
            {
                return "LV";
            }
        }

		/// <summary>
		/// Vrací číslo listu vlastnictví.
		/// </summary>
		public object LVNumber
		{
			get
			{
				if(_Row!=null)
					return(_Row.get_Value(_Table.GetFieldIndex(LVNumberFieldName)));
				else
					return(null);
			}
		}
		/// <summary>
		/// Seznam vztahů k ostatním objektům.
		/// </summary>
		public System.Collections.ArrayList Objects
		{
			get
			{
				if(_Objects!=null)
					return(_Objects);
				return(GetObjects());
			}
		}
		/// <summary>
		/// Seznam oprávněných subjektů u tohoto telesa LV.
		/// </summary>
		public System.Collections.ArrayList Subjects
		{
			get
			{
				if(_Subjects!=null)
					return(_Subjects);
				return(GetSubjects());
			}
		}
		/// <summary>
		/// Vrací informace o katastrálním území.
		/// </summary>
		public TKUObjectInfo KU
		{
			get
			{
				IRow KURow;

				if(_Row==null)
					return(null);
				KURow=_KURel.GetSourceRow(_Row);
				// IsDBNull checks for DBNull and not for null, so a null KURow still leads to a
				// TKUObjectInfo built with a null row rather than to a null result.
				if(!Convert.IsDBNull(KURow))
					return(new TKUObjectInfo(_Identification,KURow,_KURel.Source));
				else // vyjimecne tady uz nemusi KU nalezeno byt
					return(null);
			}
		}
		/// <summary>
		/// Seznam jednotek prostorového vztahu.
		/// </summary>
		public System.Collections.ArrayList JPVs
		{
			get
			{
				if(_JPVs!=null)
					return(_JPVs);
				return(GetJPVs());
			}
		}
	}
}
