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
	/// Popisuje informaci o jednotce.
	/// </summary>
    public class TJedObjectInfo : TNemObjectInfo
    {
        /// <summary>
        /// Jméno pole s číslem jednotky.
        /// </summary>
        public const string CisloFieldName = "CISLO_JEDNOTKY";
        /// <summary>
        /// Jméno pole s kódem způsobu využití jednotky.
        /// </summary>
        public const string ZpVyJeFieldName = "ZPVYJE_KOD";
        /// <summary>
        /// Jméno pole s citatelem podilu na spolecnych castech.
        /// </summary>
        public const string CitatelFieldName="PODIL_CITATEL";
        /// <summary>
        /// Jméno pole se jmenovatelem podilu na spolecnych castech.
        /// </summary>
        public const string JmenovatelFieldName="PODIL_JMENOVATEL";
        /// <summary>
        /// Jméno pole s názvem způsobu využití.
        /// </summary>
        public const string ZpVyJeNameFieldName="NAZEV";

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="AIdentification">Identifikace, ke které tato informaeční třída patří.</param>
        /// <param name="ARow">Řádek jednotky.</param>
        /// <param name="ATable">Tabulka jednotky.</param>
        public TJedObjectInfo(TIdentification AIdentification, IRow ARow, TBaseTable ATable)
            : base(AIdentification, ARow, ATable)
        {
            // Unit usage names are looked up from the unit usage table through ZPVYJE_KOD.
            _ZpVyRel = new TTableRelationship(_Identification.Table(TIdentification.ZpVyJedTableIndex), _Table, ZpVyJeFieldName);
        }

        // generuje informace o jednotce
        internal override void GenerateInXML(XmlDocument Doc)
        {
            XmlElement Element;
            XmlElement NewElement;

            // The unit block carries the number, usage and share. Each value passes through
            // GetValueString, so null values still produce an element.
            Element = Doc.CreateElement("InformaceOJednotce");

            // cislo
            NewElement = Doc.CreateElement("jed.cislo_jednotky");
            NewElement.InnerText = GetValueString(Number);
            Element.AppendChild(NewElement);

            // zpvyje.nazev
			NewElement=Doc.CreateElement("zpvyje.nazev");
			NewElement.InnerText=GetValueString(ZpusobVyuziti);
			Element.AppendChild(NewElement);

			// podil
			NewElement=Doc.CreateElement("jed.podil");
			NewElement.InnerText=GetValueString(Part);
			Element.AppendChild(NewElement);
			
			Doc.DocumentElement.AppendChild(Element);
        }

        /// <summary>
        /// Najde jednotku zadanem čílse.
        /// </summary>
        /// <param name="sNumber">Číslo jednotky.</param>
        /// <param name="sKUName">Název katastrálního území.</param>
        public override void Find(string sNumber, string sKUName)
        {
        }

        /// <summary>
        /// Vrací string popisující typ objektu (jednotka).
        /// </summary>
        public override string Type
        {
            get
            {
                return "Jednotka";
            }
        }
        /// <summary>
        /// Číslo jednotky.
        /// </summary>
        public override string Number
        {
            get
            {
                if (_Row == null)
                    return (null);
                object Number = _Row.get_Value(_Table.GetFieldIndex(CisloFieldName));
                // A DBNull unit number is shown as the text "bez čísla" rather than being left
                // out, while a missing row still gives null.
                if (Convert.IsDBNull(Number))
                    return "bez čísla";
                return (Number.ToString());
            }
        }
        /// <summary>
        /// Vrací informace o spoluvlastnickém podílu.
        /// </summary>
        public string Part
        {
            get
            {
                if (_Row == null)
                    return (null);
                object Citatel = _Row.get_Value(_Table.GetFieldIndex(CitatelFieldName));
                object Jmenovatel = _Row.get_Value(_Table.GetFieldIndex(JmenovatelFieldName));
                string Part = "";
                // A missing denominator is treated as 1 and a missing numerator is left out. For
                // example, 25 over 1000 gives "25/1000", a DBNull denominator gives "25/1", and a
                // DBNull numerator gives "/1000".
                if (Convert.IsDBNull(Jmenovatel))
                    Part = "/1";
                else
                    Part = "/" + Jmenovatel.ToString();
                if (!Convert.IsDBNull(Citatel))
                    Part = Citatel.ToString() + Part;
                return Part;
            }
        }
        /// <summary>
        /// Vrací informace o způsobu využití jednotky.
        /// </summary>
        public override object ZpusobVyuziti
        {
            get
            {
                if (_Row == null)
                    return (null);
                IRow SR = _ZpVyRel.GetSourceRow(_Row);
                if (SR != null)
                    return (SR.get_Value(_ZpVyRel.Source.GetFieldIndex(ZpVyJeNameFieldName)));
                else
                    return (null);
            }
        }
    }
}
