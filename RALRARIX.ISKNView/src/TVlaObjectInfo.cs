using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using RALRARIX.RALRARIXSystem;
using RALRARIX.ISKNLib;
using RALRARIX.ISKNLib.Geodatabase;


namespace RALRARIX.ISKNView
{
	/// <summary>
	/// Popisuje informaci o vlastnickém právu.
	/// </summary>
	public class TVlaObjectInfo:TObjectInfo
	{
		/// <summary>
		/// Jméno pole s citatelem spoluvlastnického práva.
		/// </summary>
		public const string CitatelFieldName="PODIL_CITATEL";
		/// <summary>
		/// Jméno pole s jmenovatelem spoluvlastnického práva.
		/// </summary>
		public const string JmenovatelFieldName="PODIL_JMENOVATEL";
		/// <summary>
		/// Jméno pole s ID oprávněné osoby.
		/// </summary>
		public const string OpSubFieldName="OPSUB_ID";
		/// <summary>
		/// Jméno pole s ID k tělesu informace.
		/// </summary>
		public const string TelFieldName="TEL_ID";

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="AIdentification">Identifikace, ve které je tento objket obsažen.</param>
		/// <param name="ARow">Řádek v tabulce vlastnictví.</param>
		/// <param name="ATable">Tabulka vlastnictví.</param>
		public TVlaObjectInfo(TIdentification AIdentification,IRow ARow, TBaseTable ATable):base(AIdentification,ARow,ATable)
		{
		}
		/// <summary>
		/// Vrací název pro tento typ objektu (Vlastnictví).
		/// </summary>
		public override string Type
		{
			get
			{
				return("Vlastnictví");
			}
		}
		/// <summary>
		/// Informace o podílu formou C/J.
		/// </summary>
		public string Part
		{
			get
			{
				object val;

				if(_Row==null)
					return(null);
				val=_Row.get_Value(_Table.GetFieldIndex(CitatelFieldName));
				object valJ=_Row.get_Value(_Table.GetFieldIndex(JmenovatelFieldName));
				string sPart;
				// The share is written as numerator/denominator, with a missing denominator
				// counted as 1. For example 1 and 2 give "1/2", and a DBNull denominator gives
				// "1/1".
				if(Convert.IsDBNull(valJ))
					sPart="/1";
				else
					sPart="/"+valJ.ToString();
				if(!Convert.IsDBNull(val))
					sPart=val.ToString()+sPart;
				return(sPart);
			}
		}
	}
}
