using System;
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
	/// Popisuje informaci o oprávněném subjektu.
	/// </summary>
	public class TOpSubObjectInfo:TObjectInfo
	{
		/// <summary>
		/// Jméno pole s názvem (v případě firmy).
		/// </summary>
		public const string NazevFieldName="NAZEV";
		/// <summary>
		/// Jméno pole s jménem (pro fyzickou osobu).
		/// </summary>
		public const string JmenoFieldName="JMENO";
		/// <summary>
		/// Jméno pole s příjmením (pro fyzickou osobu).
		/// </summary>
		public const string PrijmeniFieldName="PRIJMENI";
		/// <summary>
		/// Jméno pole s titulem před jménem.
		/// </summary>
		public const string TitulPredFieldName="TITUL_PRED_JMENEM";
		/// <summary>
		/// Jméno pole s titulem za jménem.
		/// </summary>
		public const string TitulZaFieldName="TITUL_ZA_JMENEM";
		/// <summary>
		/// Jméno pole s IČO (pokud je subjekt firmou).
		/// </summary>
		public const string ICOFieldName="ICO";
		/// <summary>
		/// Jméno pole s rodným číslem.
		/// </summary>
		public const string RCFieldName="RODNE_CISLO";
		/// <summary>
		/// Jméno pole s pčíslem domovním.
		/// </summary>
		public const string CPFieldName="CISLO_DOMOVNI";
		/// <summary>
		/// Jméno pole s číslem orientačním.
		/// </summary>
		public const string COFieldName="CISLO_ORIENTACNI";
		/// <summary>
		/// Jméno pole s názvem uliční (adres.)
		/// </summary>
		public const string UliceFieldName="NAZEV_ULICE";
		/// <summary>
		/// Jméno pole s názvem obce (adres.)
		/// </summary>
		public const string ObecFieldName="OBEC";
		/// <summary>
		/// Jméno pole s PSČ.
		/// </summary>
		public const string PSCFieldName="PSC";
		/// <summary>
		/// Jméno pole s kódem pro určení typu oprávněné osoby.
		/// </summary>
		public const string OpSubTypeFieldName = "OPSUB_TYPE";
		/// <summary>
		/// Jméno pole s kódem pro určení charakteru oprávněné osoby.
		/// </summary>
		public const string CharOsFieldName = "CHAROS_KOD";
		/// <summary>
		/// Jméno pole s názvem charakteru oprávněné osoby.
		/// </summary>
		public const string CharOsNameFieldName="NAZEV";

		/// <summary>
		/// Relace s tabulkou vlastnictví.
		/// </summary>
		protected TTableRelationship _VlaRel;
		/// <summary>
		/// Relace s tabulkou charakteru oprávněné osoby.
		/// </summary>
		protected TTableRelationship _CharOsRel;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="AIdentification">Identifikace, ve které je tento objekt obsažen.</param>
		/// <param name="ARow">Řádek popisující aktuální pozici v tabulce.</param>
		/// <param name="ATable">Tabulka osob.</param>
		public TOpSubObjectInfo(TIdentification AIdentification,IRow ARow, TBaseTable ATable):base(AIdentification,ARow,ATable)
		{
			// relace s tabulkou vlastnictvi
			_VlaRel=new TTableRelationship(_Table,_Identification.Table(TIdentification.VlaTableIndex),"OPSUB_ID");
			// relace s tabulkou charakteru opravnene osoby
			_CharOsRel=new TTableRelationship(_Identification.Table(TIdentification.CharOsTableIndex),Table,CharOsFieldName);
		}

		// generuje informace o tomto oprávněném subjektu ve struktuře v XML
		internal void GenerateInXML(XmlDocument Doc, TTelObjectInfo Tel)
		{
			XmlElement Element;
			XmlElement NewElement;
			TVlaObjectInfo Vla;

			// The ownership record is looked up for this particular certificate, because the same
			// subject can hold shares on several certificates.
			Vla=GetVla(Tel);
			
			// nastav korenovy element
			Element=Doc.CreateElement("InformaceOVlastnikovi");
			
			// ID
			NewElement=Doc.CreateElement("opsub.id");
			NewElement.InnerText=GetValueString(ID);
			Element.AppendChild(NewElement);
			
			// Cele jmeno
			NewElement=Doc.CreateElement("opsub.cele_jmeno");
			NewElement.InnerText=GetValueString(Name);
			Element.AppendChild(NewElement);
		
			// Cela adresa
			NewElement=Doc.CreateElement("opsub.cela_adresa");
			NewElement.InnerText=GetValueString(Address);
			Element.AppendChild(NewElement);
		
			// IC nebo RC
			NewElement=Doc.CreateElement("opsub.identifikator");
			NewElement.InnerText=GetValueString(Identificator);
			Element.AppendChild(NewElement);
		
			//OpSub Type
			NewElement = Doc.CreateElement("opsub.opsub_type");
			// OpSubType is written twice, under opsub.opsub_type and under charos.opsub_type, so
			// the stylesheet can read it from either name.
			NewElement.InnerText = GetValueString(OpSubType);
			Element.AppendChild(NewElement);

			// ID vztahu
			NewElement=Doc.CreateElement("vla.id");
			// GetVla never returns null when a row is present, though the row inside it may be
			// null, in which case its ID and share come out null.
			NewElement.InnerText=GetValueString(Vla?.ID);
			Element.AppendChild(NewElement);
		
			// podil
			NewElement=Doc.CreateElement("vla.podil");
			NewElement.InnerText=GetValueString(Vla?.Part);
			Element.AppendChild(NewElement);

			// TEL_ID
			NewElement=Doc.CreateElement("vla.tel_id");
			NewElement.InnerText=GetValueString(Tel.ID);
			Element.AppendChild(NewElement);

			// Typ charakteru OS
			NewElement = Doc.CreateElement("charos.nazev");
			NewElement.InnerText = GetValueString(CharOs);
			Element.AppendChild(NewElement);

            // Typ OS
            NewElement = Doc.CreateElement("charos.opsub_type");
            NewElement.InnerText = GetValueString(OpSubType);
            Element.AppendChild(NewElement);

            Doc.DocumentElement.AppendChild(Element);
		}

		/// <summary>
		/// Vrací informace o vlastnickém právu.
		/// </summary>
		/// <param name="Tel">Těleso k němuž se hledá vlastnické právo.</param>
		/// <returns>Objekt typu <see cref="TVlaObjectInfo"/>.</returns>
		public TVlaObjectInfo GetVla(TTelObjectInfo Tel)
		{
			ICursor Rows;

			if(_Row==null)
				return(null);
			// The filter limits the rows to this certificate's TEL_ID, and only the first matching
			// row is used.
			Rows=_VlaRel.GetDestRows(_Row,TTelObjectInfo.VlaTelFieldName+"="+Tel.ID.ToString());
			IRow VlaRow=(Rows==null)?null:Rows.NextRow();
			return(new TVlaObjectInfo(_Identification,VlaRow,_VlaRel.Dest));
		}

		/// <summary>
		/// Vrací název pro tento typ objektu (Oprávněný subjekt).
		/// </summary>
		public override string Type
		{
            get
            {
                return "Oprávněný subjekt";
            }
		}

		/// <summary>
		/// Informace o názvu oprávněného subjektu.
		/// </summary>
		public string Name
		{
			get
			{
				string ret;

				if(_Row==null)
					return(null);
				ret="";
				// pokud je vyplnen nazev, je to firma, jinak dohledat jmeno+prijmeni+titul_pred+titul_po jmenem
				object val=_Row.get_Value(_Table.GetFieldIndex("NAZEV"));
				// A filled NAZEV field marks a legal entity and its name is used as it stands;
				// otherwise the name is built from the person fields.
				if(Convert.IsDBNull(val))
				{
					val=_Row.get_Value(_Table.GetFieldIndex(PrijmeniFieldName));
					object oJmeno=_Row.get_Value(_Table.GetFieldIndex(JmenoFieldName));
					object oTitPred=_Row.get_Value(_Table.GetFieldIndex(TitulPredFieldName));
					object oTitPo=_Row.get_Value(_Table.GetFieldIndex(TitulZaFieldName));
					// The parts are joined in the order: title before, first name, surname, then
					// ", " and the title after. For example "Ing. Jan Novák, CSc.". If every part
					// is DBNull the result is null rather than an empty string.
					if(!Convert.IsDBNull(oTitPred))
						ret+=oTitPred.ToString()+" ";
					if(!Convert.IsDBNull(oJmeno))
						ret+=oJmeno.ToString()+" ";
					if(!Convert.IsDBNull(val))
						ret+=val.ToString();
					if(!Convert.IsDBNull(oTitPo))
						ret+=", "+oTitPo.ToString();
					if(ret.Length==0)
						ret=null;
				}
				else
					ret=Convert.IsDBNull(val)?null:val.ToString();
				return(ret);
			}
		}
		/// <summary>
		/// Informace o identifikátoru oprávněného subjektu, tedy buď o IČ, nebo o RČ.
		/// </summary>
		public object Identificator
		{
			get
			{
				object val;

				if(_Row==null)
					return(null);
				// The company ID (IČO) takes priority, and the birth number is used only when IČO
				// is DBNull.
				val=_Row.get_Value(_Table.GetFieldIndex(ICOFieldName));
				if(Convert.IsDBNull(val))
					val=_Row.get_Value(_Table.GetFieldIndex("RODNE_CISLO"));
				return(val);
			}
		}
        /// <summary>
        /// Informace o typu oprávněného subjektu.
        /// </summary>
		public object OpSubType
		{
			get
			{
				if(_Row==null)
					return(null);
				return(_Row.get_Value(_Table.GetFieldIndex(OpSubTypeFieldName)));
			}
		}
		/// <summary>
		/// Informace o charakteru oprávněného subjektu.
		/// </summary>
		public object CharOs
		{
			get
			{
				if(_Row==null)
					return(null);
				IRow CharRow=_CharOsRel.GetSourceRow(_Row);
				if(CharRow!=null)
					return(CharRow.get_Value(_CharOsRel.Source.GetFieldIndex(CharOsNameFieldName)));
				else
					return(null);
			}
		}
		/// <summary>
		/// Informace o adrese oprávněného subjektu.
		/// </summary>
		public string Address
		{
			get
			{
				object val;
				string ret;

				if(_Row==null)
					return(null);
				val=_Row.get_Value(_Table.GetFieldIndex(CPFieldName));
				object oCO=_Row.get_Value(_Table.GetFieldIndex(COFieldName));
				object oUl=_Row.get_Value(_Table.GetFieldIndex("NAZEV_ULICE"));
				object oObec=_Row.get_Value(_Table.GetFieldIndex("OBEC"));
				object oPSC=_Row.get_Value(_Table.GetFieldIndex("PSC"));

				ret="";
				if(!Convert.IsDBNull(val))
					ret=val.ToString();
				if(!Convert.IsDBNull(oCO))
					ret=ret+@"/"+oCO.ToString();
				// Removing the leading slash handles a missing house number: a DBNull house number
				// with orientation number 5 gives "5", not "/5".
				ret=ret.TrimStart(new char[]{'/'});
				string domAdr;
				domAdr="";
				if(!Convert.IsDBNull(oUl))
					domAdr=oUl.ToString();
				// The address takes the form "street number, postcode municipality", for example
				// "Hlavní 12/5, 11000 Praha". Trimming spaces and commas at the end removes
				// separators left over when parts are missing.
				if(ret!="")
					domAdr=domAdr+" "+ret;
				if(domAdr!="")
					domAdr+=", ";
				if(!Convert.IsDBNull(oPSC))
					domAdr+=oPSC.ToString();
				if(!Convert.IsDBNull(oObec))
					domAdr=domAdr+" "+oObec.ToString();
				ret=domAdr.Trim(new char[]{' ',','});
				return(ret);
			}
		}
	}
}
