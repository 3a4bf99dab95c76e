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
	/// Popisuje informaci o budove.
	/// </summary>
	public class TBudObjectInfo:TNemObjectInfo
	{
		/// <summary>
		/// Jméno pole s číslem domovním.
		/// </summary>
		public const string CisloFieldName = "CISLO_DOMOVNI";
		/// <summary>
		/// Jméno pole s typem budovy.
		/// </summary>
		public const string TypBudovyFieldName = "TYPBUD_KOD";
		/// <summary>
		/// Jméno pole se způsobem využití budovy.
		/// </summary>
		public const string ZpuVyFieldName = "ZPVYBU_KOD";
		/// <summary>
		/// Jméno pole s kódem typu budovy.
		/// </summary>
		public const string TypBudKodFieldName = "KOD";
		/// <summary>
		/// Jméno pole se zkratkou typu budovy.
		/// </summary>
		public const string TypBudZkratkaFieldName = "ZKRATKA";
		/// <summary>
		/// Jméno pole s textovým načením typu budovy.
		/// </summary>
		public const string TypBudNazevFieldName="NAZEV";
		/// <summary>
		/// Jméno pole s ID budovy.
		/// </summary>
		public const string ParBudIDFieldName="BUD_ID";
		/// <summary>
		/// Jméno pole s názvem způsobu využití.
		/// </summary>
		public const string ZpVyBuNazevFieldName="NAZEV";

		/// <summary>
		/// Relace mezi parcelou a touto budovou.
		/// </summary>
		protected TTableRelationship _ParRel;
		/// <summary>
		/// Relace mezi tabulkou typu budov a touto budovou.
		/// </summary>
		protected TTableRelationship _TypBudRel;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="AIdentification">Identifikace, ke které tato informaeční třída patří.</param>
		/// <param name="ARow">Řádek budovy.</param>
		/// <param name="ATable">Tabulka budov.</param>
		public TBudObjectInfo(TIdentification AIdentification,IRow ARow, TBaseTable ATable) : base(AIdentification,ARow,ATable)
		{
			// relace s parcelou
			_ParRel=new TTableRelationship(_Table,_Identification.Table(TIdentification.ParTableIndex),ParBudIDFieldName);
			// relace s typem budovy
			_TypBudRel=new TTableRelationship(_Identification.Table(TIdentification.TypBudTableIndex),_Table,TypBudovyFieldName);
			// relace s způsobem využití
			_ZpVyRel=new TTableRelationship(_Identification.Table(TIdentification.ZpVyBudTableIndex),_Table,ZpuVyFieldName);
		}
		// generuje informace o budove
		internal override void GenerateInXML(XmlDocument Doc)
		{
			XmlElement Element;
			XmlElement NewElement;

			// Everything for one building is collected under a single InformaceOBudove element and
			// added to the document root only at the end, so the stylesheet sees one block per
			// building.
			Element=Doc.CreateElement("InformaceOBudove");

			// cislo
			NewElement=Doc.CreateElement("bud.cislo");
			NewElement.InnerText=GetValueString(Number);
			Element.AppendChild(NewElement);

			// bud.id
			NewElement=Doc.CreateElement("bud.id");
			NewElement.InnerText=GetValueString(ID);
			Element.AppendChild(NewElement);

			// bud.tel_id
			NewElement=Doc.CreateElement("bud.tel_id");
			// Tel comes from the base class and is not null-checked here, so a building row
			// without a linked ownership certificate would fail at this point.
			NewElement.InnerText=GetValueString(Tel.ID);
			Element.AppendChild(NewElement);

			// par.id
			NewElement=Doc.CreateElement("par.id");
			// Par is built anew on every access and runs a fresh relationship lookup each time;
			// this line and the next each pay for one lookup.
			NewElement.InnerText=GetValueString(Par.ID);
			Element.AppendChild(NewElement);

			// bud na parcele
			NewElement=Doc.CreateElement("bud.na_parcele");
			NewElement.InnerText=GetValueString(Par.Number);
			Element.AppendChild(NewElement);

			// typbud nazev
			NewElement=Doc.CreateElement("typbud.nazev");
			NewElement.InnerText=GetValueString(BudType);
			Element.AppendChild(NewElement);

			// zpvybu.nazev
			NewElement=Doc.CreateElement("zpvybu.nazev");
			NewElement.InnerText=GetValueString(ZpusobVyuziti);
			Element.AppendChild(NewElement);

			Doc.DocumentElement.AppendChild(Element);
		}
		/// <summary>
		/// Vrací pravdu, pokud jsou splněny podmínky pro export jedné relace do XMLka.
		/// </summary>
		/// <param name="RelElement">Prvek popisující relaci.</param>
		/// <param name="bForward">Pravda, pokud je relace dopředná.</param>
		/// <returns></returns>
		protected override bool IsValidRelForXmlOutput(XmlElement RelElement,bool bForward)
		{
			// Only the "Bud" attribute of the relationship element is read; "forward" passes only
			// forward relationships and "backward" only backward ones, and any other value
			// excludes the relationship.
			if(((RelElement.GetAttribute("Bud")=="forward") && bForward==true) 
				|| ((RelElement.GetAttribute("Bud")=="backward") && !bForward)) return true;
			else
				return false;
		}

		/// <summary>
		/// Vytvoření Xmlka popisujícího informace o budove.
		/// </summary>
		/// <returns>Xml dokument popisující informace o budove a jejím okolí.</returns>
		public override XmlDocument GenerateXml()
		{
			XmlDocument ret;

			// The base document has to exist first, because every following step appends to its
			// DocumentElement.
			ret=base.GenerateXml();
			KU?.GenerateInXML(ret);
			// The order of the heading and data calls sets the order of sections in the output:
			// the cadastral area, then the CastBNadpis heading with the building, then the
			// CastANadpis heading with the owners.
			TXMLConstants.GenerateNadpisInXML(ret,"CastBNadpis");
			GenerateInXML(ret);
			TXMLConstants.GenerateNadpisInXML(ret,"CastANadpis");
			GenerateVlaInXML(ret);
			return ret;
		}

		/// <summary>
		/// Z poskytnuteho XML vytvoří výstupní kóduvané HTML.
		/// </summary>
		/// <param name="XmlDoc">XML dokument popisující informace o budově a jejím okolí.</param>
		/// <param name="output">Proud, kam tento dokument uložit</param>
		public override void TransformXmlToHtml(XmlDocument XmlDoc,FileStream output)
		{
			XslCompiledTransform MyXslTrans;

			MyXslTrans=new XslCompiledTransform();
			MyXslTrans.Load(_Identification.Settings.BudXSLFilename);

			// The writer settings are cloned from the stylesheet's own output settings, so the
			// output method and indentation from the XSLT are kept and only the encoding is
			// replaced.
			XmlWriterSettings ObjWriterSettings=MyXslTrans.OutputSettings.Clone();
			// Passing false to UTF8Encoding writes no byte order mark at the start of the HTML
			// file.
			ObjWriterSettings.Encoding=new UTF8Encoding(false);
			XmlWriter ObjXmlWriter=XmlWriter.Create(output,ObjWriterSettings);
			try
			{
				MyXslTrans.Transform(XmlDoc,ObjXmlWriter);
			}
			finally
			{
				// Closing the writer flushes buffered output into the stream; the FileStream stays
				// owned by the caller.
				ObjXmlWriter.Close();
			}
		}
		/// <summary>
		/// Vrací string popisující typ objektu (budova).
		/// </summary>
		public override string Type
		{
			get
			{
				return("Budova");
			}
		}
		/// <summary>
		/// Informace o budově.
		/// </summary>
		public override string Number
		{
			get
			{
				if(_Row==null)
					return(null);
				// The type abbreviation comes from the building type table. A missing type row or
				// a DBNull abbreviation leaves only the house number.
				IRow SR=_TypBudRel.GetSourceRow(_Row);
				object Type=(SR==null)?null:SR.get_Value(_TypBudRel.Source.GetFieldIndex(TypBudZkratkaFieldName));

				object cislo;

				cislo=_Row.get_Value(_Table.GetFieldIndex(CisloFieldName));

				string NewNumber="";
				if(Type!=null && !Convert.IsDBNull(Type))
					NewNumber=Type.ToString()+" ";
				if(!Convert.IsDBNull(cislo))
					NewNumber+=cislo.ToString();
				// Trimming removes the trailing space when the abbreviation is present but the
				// house number is DBNull, so "č.p." with no number gives "č.p.", and with number
				// 12 gives "č.p. 12".
				return(NewNumber.Trim(new char[]{' '}));
			}
		}
		/// <summary>
		/// Parcela, ke které budova patří.
		/// </summary>
		public TParObjectInfo Par
		{
			get
			{
				if(_Row==null)
					return(null);
				return(new TParObjectInfo(_Identification,_ParRel.GetDestRow(_Row),_ParRel.Dest));
			}
		}
		/// <summary>
		/// Katastrální území, do kterého budova patří.
		/// </summary>
		public override TKUObjectInfo KU
		{
			get
			{
				if(_Row==null)
					return(null);
				// The cadastral area is taken through the parcel the building stands on, not from
				// the building row itself.
				return(Par.KU);
			}
		}
		/// <summary>
		/// Vrací informace o typu budovy.
		/// </summary>
		public object BudType
		{
			get
			{
				if(_Row==null)
					return(null);
				IRow SR=_TypBudRel.GetSourceRow(_Row);
				if(SR!=null)
					return(SR.get_Value(_TypBudRel.Source.GetFieldIndex(TypBudNazevFieldName)));
				else
					return(null);
			}
		}
		/// <summary>
		/// Vrací informace o způsobu využití budovy.
		/// </summary>
		public override object ZpusobVyuziti
		{
			get
			{
				if(_Row==null)
					return(null);
				IRow SR=_ZpVyRel.GetSourceRow(_Row);
				if(SR!=null)
					return(SR.get_Value(_ZpVyRel.Source.GetFieldIndex(ZpVyBuNazevFieldName)));
				else
					return(null);
			}
		}
		/// <summary>
		/// Najde budovu s daným číslem v daném území.
		/// </summary>
		/// <param name="sNumber">Číslo budovy.</param>
		/// <param name="sKUName">Název katastrálního území.</param>
		public override void Find(string sNumber,string sKUName)
		{
			TKUObjectInfo KU;
			ICursor MyCursor=null;

			// Both inputs are trimmed before parsing and comparing, so surrounding spaces do not
			// affect the search; a null argument throws here.
			sNumber=sNumber.Trim();
			sKUName=sKUName.Trim();
			try
			{
				// The parse only validates the input and its result is thrown away. Input that is
				// not an integer, or that is out of Int32 range, raises EIdentification with the
				// entered text.
				int Number=int.Parse(sNumber);
			}
			catch(Exception)
			{
				System.IO.StringWriter sw=new System.IO.StringWriter();
				sw.WriteLine("Zadaná hodnota : '"+sNumber+"'");
				throw(new EIdentification("Neplatný formát čísla.",sw.ToString()));
			}
			// A KU object with no row is created only to run a name lookup; a null Row afterwards
			// means no area was found.
			KU=new TKUObjectInfo(this._Identification,null,_Identification.Table(TIdentification.KUTableIndex));
			KU.Find(sKUName);
			if(KU.Row==null)
			{
				System.IO.StringWriter sw=new System.IO.StringWriter();
				sw.WriteLine("Název : '"+sKUName+"'");
				throw(new EIdentification("Nelze nalézt zadané katastrální území.",sw.ToString()));
			}
			try
			{
				IRow SearchRow;
				IQueryFilter Filter=new QueryFilterClass();
				// Only parcels in the chosen area that carry a building ID are scanned, and each
				// one is then followed to its building.
				Filter.WhereClause="KATUZE_KOD="+KU.Code.ToString()+" AND NOT( "+ParBudIDFieldName+" IS NULL )";
				MyCursor=_ParRel.Dest.Table.Search(Filter,false);
				while((SearchRow=MyCursor.NextRow())!=null)
				{
					object cislo_domovni;

					// _Row is overwritten while the search runs. It is reset to null after every
					// miss, so when the loop ends with no match the object holds no row.
					_Row=_ParRel.GetSourceRow(SearchRow);
					if(_Row!=null)
					{
						cislo_domovni=_Row.get_Value(_Table.GetFieldIndex(TBudObjectInfo.CisloFieldName));
						// The house number is compared as text with the trimmed input, so "012"
						// does not match a stored 12 even though both parse to the same integer.
						if(!Convert.IsDBNull(cislo_domovni) && (cislo_domovni.ToString()==sNumber))
							break;
						_Row=null;
					}
				}
			}
			finally
			{
				// The cursor is released even when the search throws. It may still be null if the
				// search itself failed.
				TCOMOperations.ReleaseCOMObject(MyCursor);
			}
		}
	}
}
