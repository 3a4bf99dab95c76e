/*
 * Deserializes the XML bytes of a parcel report or a building report and reduces them to owner
 * records: ZiskejVlastnikyParcel returns a Parcela object, while ZiskejVlastnikyBudov returns a
 * JObject. Both paths run the same chain. They deserialize, take the subject list of the first
 * parcel or building, turn each subject's owner identity into a Vlastnik through VratVlastnika,
 * and then attach protection entries, the cadastral area name, the parcel number and the LV
 * number. VratVlastnika reads owner fields through GetOsProperty, which needs the Items and
 * ItemsElementName arrays of OpsubIdentType to be index-aligned. Deserialization errors,
 * unreachable or null building subjects and unknown subject kinds are reported as WSDPException.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Serialization;
using System.ServiceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RALRARIX.WSDP.API.Vlastnici
{
    public class SerializaceXML
    {
        /// <summary>
        /// Only the first entry of PARCELY_KN is read, so a report listing several parcels yields
        /// the owners and details of the first one only.
        /// </summary>
        internal Parcela ZiskejVlastnikyParcel(byte[] infoOParcelachBin)
        {
            InformaceOParcelach informaceOParcelach = SerializujXMLParcel(infoOParcelachBin);
            InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVISUBJEKT[] subjekty = VratSubjektyParcely(informaceOParcelach);
            Parcela vlastníciParcel = VratVlastnikyParcel(subjekty);
            // The protection array is stored as it comes, null included.
            string[] ochrana = informaceOParcelach.KATASTRY.KATASTR.PARCELY_KN[0].OCHRANA;
            vlastníciParcel.ochrana = ochrana;
            vlastníciParcel.nazevKU = informaceOParcelach.KATASTRY.KATASTR.KATUZE.nazev;
            // The parcel number is built from the first parcel's par_cis and podd_cis through
            // GetParcelniCislo.
            vlastníciParcel.parcelniCislo = GetParcelniCislo(informaceOParcelach.KATASTRY.KATASTR.PARCELY_KN[0].PARCELNI_CISLO.parcela.par_cis, informaceOParcelach.KATASTRY.KATASTR.PARCELY_KN[0].PARCELNI_CISLO.parcela.podd_cis);
            vlastníciParcel.infoOParcelachBin = infoOParcelachBin;
            // Only the LV number lookup has a fallback: any exception while reaching
            // VLASTNICTVI.LV yields "Nezjištěno". Exceptions from the lookups above reach the
            // caller.
            try
            {
                vlastníciParcel.cisloLV = informaceOParcelach.KATASTRY.KATASTR.PARCELY_KN[0].VLASTNICTVI.LV.cislo_tel;
            }
            catch (Exception)
            {
                vlastníciParcel.cisloLV = "Nezjištěno";
            }
            return vlastníciParcel;
        }

        /// <summary>
        /// The result has the shape {"vlastnici": [...], "ochrana": [...], "katastr": {"nazev",
        /// "parcelniCislo", "cisloLV"}}. Only the first STAVBY entry and its first BUD_NA_PARCELE
        /// entry are read.
        /// </summary>
        internal JObject ZiskejVlastnikyBudov(byte[] infoOBudovachBin)
        {
            //Deserializace XML
            InformaceOStavbach informaceOBudovach = SerializujXMLBudov(infoOBudovachBin);
            // Načtení subjektů
            InformaceOStavbachREPORTSTAVBAVLASTNICTVISUBJEKT[] subjekty = VratSubjektyBudov(informaceOBudovach);
            // Napárování subjektů na IdentType z WSDP
            JObject vlastníciBudov = VratVlastnikyBudov(subjekty);
            //Přidej další parametry budovy
            string[] ochrana = informaceOBudovach.REPORT.STAVBY[0].OCHRANA;
            JArray ochranaJson = new JArray();
            // A null OCHRANA becomes an empty JSON array, so the "ochrana" key is always present.
            foreach (string o in ochrana ?? new string[0])
            {
                ochranaJson.Add(o);
            }
            vlastníciBudov["ochrana"] = ochranaJson;
            JObject katJson = new JObject();
            katJson.Add("nazev", informaceOBudovach.REPORT.KATUZE.nazev);
            katJson.Add("parcelniCislo", GetParcelniCislo(informaceOBudovach.REPORT.STAVBY[0].BUD_NA_PARCELE[0].PARCELNI_CISLO.parcela.par_cis,
                informaceOBudovach.REPORT.STAVBY[0].BUD_NA_PARCELE[0].PARCELNI_CISLO.parcela.podd_cis));
            // This LV lookup has no fallback, so a missing LV node throws to the caller.
            katJson.Add("cisloLV", informaceOBudovach.REPORT.STAVBY[0].VLASTNICTVI.LV.cislo_tel);
            // JObject.Add throws on a duplicate key; at this point the object holds only
            // "vlastnici" and "ochrana", so "katastr" is new.
            vlastníciBudov.Add("katastr", katJson);
            return vlastníciBudov;
        }

        /// <summary>
        /// Both parts are trimmed: " 123 " and " 4 " give "123/4", and a null subdivision gives
        /// "123". An empty but non-null subdivision still yields "123/". parCislo must not be null,
        /// because Trim is called on it.
        /// </summary>
        private string GetParcelniCislo(string parCislo, string poddeleni)
        {
            if (poddeleni != null)
            {
                return $"{parCislo.Trim()}/{poddeleni.Trim()}";
            }

            return parCislo.Trim();
        }

        static Parcela VratVlastnikyParcel(InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVISUBJEKT[] subjekty)
        {
            //Vytvoř objekt vlastnice parcel
            Parcela vlastníciParcel = new Parcela();
            // One slot per subject, filled in input order through the counter i.
            Vlastnik[] vlastnici = new Vlastnik[subjekty.Length];

            OpsubIdentType os;
            int i = 0;
            foreach (InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVISUBJEKT subjekt in subjekty)
            {
                //Specálně pro PSC - Vlastnictví
                if (!(subjekt.TYPRAV_NAZEV.Equals("PřSV - Vlastnictví") || subjekt.TYPRAV_NAZEV.Equals("Přídatné spoluvlastnictví")))
                {
                    // For ordinary relations the owner identity is the first item of VLA_IDENT.
                    // The cast needs that item to be an OpsubIdentType, otherwise it throws
                    // InvalidCastException.
                    os = (OpsubIdentType)subjekt.VLA_IDENT.Items[0];
                }
                //Pro PSC - Vlastnictví
                else
                {
                    // The two accessory co-ownership relation names take the identity from the
                    // first VLA_IDENT2 entry instead.
                    os = (OpsubIdentType)subjekt.VLA_IDENT2[0].Items[0];
                }
                Vlastnik vlastnik = VratVlastnika(os, subjekt.PODIL.citatel, subjekt.PODIL.jmenovatel);
                // Only the parcel path records the relation name.
                vlastnik.typPravnihoVztahu = subjekt.TYPRAV_NAZEV;
                vlastnici[i++] = vlastnik;
            }
            vlastníciParcel.vlastnici = vlastnici;
            return vlastníciParcel;
        }

        static JObject VratVlastnikyBudov(InformaceOStavbachREPORTSTAVBAVLASTNICTVISUBJEKT[] subjekty)
        {
            //Vytvoř objekt vlastníků budov
            JObject vlastníciBudov = new JObject();
            //Vytvoř pole pro vlastníky budovy
            JArray vlastniciJson = new JArray();
            OpsubIdentType os;
            // Same selection as for parcels, but only "PřSV - Vlastnictví" switches to VLA_IDENT2,
            // which here is a single object rather than an array.
            foreach (InformaceOStavbachREPORTSTAVBAVLASTNICTVISUBJEKT subjekt in subjekty)
            {
                //Specálně pro PSC
                if (!(subjekt.TYPRAV_NAZEV.Equals("PřSV - Vlastnictví")))
                {
                    os = (OpsubIdentType)subjekt.VLA_IDENT.Items[0];
                }
                //Pro PSC - Vlastnictví
                else
                {
                    os = (OpsubIdentType)subjekt.VLA_IDENT2.Items[0];
                }
                // The identity is copied into a fresh OpsubIdentType by CloneObject before
                // formatting. Each owner is emitted through ToJsonObject, so the relation name is
                // not included.
                OpsubIdentType osClone = (OpsubIdentType)CloneObject(os, typeof(OpsubIdentType));
                vlastniciJson.Add(VratVlastnika(osClone, subjekt.PODIL.citatel, subjekt.PODIL.jmenovatel).ToJsonObject());
            }
            vlastníciBudov["vlastnici"] = vlastniciJson;
            return vlastníciBudov;
        }

        /// <summary>
        /// The share is "numerator/denominator", so 1 and 2 give "1/2", while 0 and 0 give an empty
        /// string. The owner kind is decided in order: a surname means a natural person, otherwise
        /// a nazev means a legal entity, otherwise a bsm1 surname means joint marital property.
        /// Anything else throws WSDPException.
        /// </summary>
        private static Vlastnik VratVlastnika(OpsubIdentType os, decimal citatel, decimal jmenovatel)
        {
            Vlastnik vlastnik = new Vlastnik();
            vlastnik.podil = $"{citatel}/{jmenovatel}";
            if (citatel == 0m && jmenovatel == 0m)
            {
                vlastnik.podil = string.Empty;
            }
            // An adresa element is required, because GetOsProperty returns null when it is absent
            // and ReTypeAdresa calls GetType on its argument. With two addresses, this picks the
            // first one.
            object os_adresa = GetOsProperty(os, ItemsChoiceType.adresa);
            vlastnik.adresa = GetAdresa(os_adresa);
            //Fyzická osoba
            if (GetOsProperty(os, ItemsChoiceType.prijmeni) != null)
            {
                // When a surname exists, jmeno, titul_pred and titul_za must also be present,
                // since ToString is called on each lookup result.
                string prijmeni = GetOsProperty(os, ItemsChoiceType.prijmeni).ToString();
                string jmeno = GetOsProperty(os, ItemsChoiceType.jmeno).ToString();
                string tpred = GetOsProperty(os, ItemsChoiceType.titul_pred).ToString();
                string tza = GetOsProperty(os, ItemsChoiceType.titul_za).ToString();
                vlastnik.nazev = GetJmenoOS(prijmeni, jmeno, tpred, tza);
            }
            // Právnická oosoba
            else if (GetOsProperty(os, ItemsChoiceType.nazev) != null)
            {
                vlastnik.nazev = $"{GetOsProperty(os, ItemsChoiceType.nazev).ToString()}";
            }
            // Společný majetek manželů
            else if (GetOsProperty(os, ItemsChoiceType.bsm1_prijmeni) != null)
            {
                // Both partners need all four name elements, for the same ToString reason.
                string bsm1prijmeni = GetOsProperty(os, ItemsChoiceType.bsm1_prijmeni).ToString();
                string bsm1jmeno = GetOsProperty(os, ItemsChoiceType.bsm1_jmeno).ToString();
                string bsm1tpred = GetOsProperty(os, ItemsChoiceType.bsm1_pred).ToString();
                string bsm1tza = GetOsProperty(os, ItemsChoiceType.bsm1_za).ToString();

                string bsm2prijmeni = GetOsProperty(os, ItemsChoiceType.bsm2_prijmeni).ToString();
                string bsm2jmeno = GetOsProperty(os, ItemsChoiceType.bsm2_jmeno).ToString();
                string bsm2tpred = GetOsProperty(os, ItemsChoiceType.bsm2_pred).ToString();
                string bsm2tza = GetOsProperty(os, ItemsChoiceType.bsm2_za).ToString();

                string os1name = GetJmenoOS(bsm1prijmeni, bsm1jmeno, bsm1tpred, bsm1tza);
                string os2name = GetJmenoOS(bsm2prijmeni, bsm2jmeno, bsm2tpred, bsm2tza);

                vlastnik.nazev = $"SJM {os1name} a {os2name}";
                // BSM - 2 adresy
                if (Array.LastIndexOf(os.ItemsElementName,ItemsChoiceType.adresa) != Array.IndexOf(os.ItemsElementName, ItemsChoiceType.adresa))
                {
                    string os2adresa = null;
                    int adressIndex = Array.LastIndexOf(os.ItemsElementName, ItemsChoiceType.adresa);
                    if (adressIndex != -1)
                    {
                        os2adresa = GetAdresa(os.Items[adressIndex]);
                    }
                    if (os2adresa != null)
                    {
                        vlastnik.adresa = $"{os1name}, {vlastnik.adresa}; {os2name}, {os2adresa};";
                    }
                }
            }
            else
            {
                throw new WSDPException("Vrácené údaje neodpovídají definované struktuře: Neočekávaný typ subjektu.");
            }
            return vlastnik;
        }

        /// <summary>
        /// Returns the item at the first position whose choice name matches, or null when the name
        /// is absent. It relies on Items and ItemsElementName listing values and names in the same
        /// order.
        /// </summary>
        private static object GetOsProperty(OpsubIdentType os, ItemsChoiceType propertyType)
        {
            object[] elements = os.Items;
            ItemsChoiceType[] names = os.ItemsElementName;
            object propertyValue = null;
            int pos = Array.IndexOf(names, propertyType);
            if (pos != -1)
            {
                propertyValue = elements[pos];
            }
            return propertyValue;
        }

        /// <summary>
        /// An AdresaType is copied property by property through CloneObject, and any other runtime
        /// type goes through a direct cast. The initial new AdresaType() is always replaced.
        /// </summary>
        private static AdresaType ReTypeAdresa(object adresa)
        {
            AdresaType adressType = new AdresaType();
            if (adresa.GetType() == typeof(AdresaType))
            {
                adressType = (AdresaType)CloneObject(adresa, typeof(AdresaType));
            }
            else
            {
                adressType = (AdresaType)adresa;
            }
            return adressType;
        }

        /// <summary>
        /// Creates targetType through its parameterless constructor, then gives the i-th property
        /// of targetType the value of the i-th property of the source's runtime type. This lines up
        /// only when both list the same properties in the same order, as when both callers pass the
        /// source's own type. Read-only properties are skipped, and references such as arrays are
        /// shared, not copied.
        /// </summary>
        private static object CloneObject(object sourceObject, Type targetType)
        {
            Type sourceType = sourceObject.GetType();
            object targetObject = Activator.CreateInstance(targetType);

            PropertyInfo[] sourceProperties = targetType.GetProperties();
            PropertyInfo[] targetProperties = sourceType.GetProperties();

            for (int i = 0; i < sourceProperties.Length; i++)
            {
                PropertyInfo sourceProperty = sourceProperties[i];
                PropertyInfo targetProperty = targetProperties[i];

                if (sourceProperty.CanWrite)
                {
                    sourceProperty.SetValue(targetObject, targetProperty.GetValue(sourceObject, null), null);
                }
            }

            return targetObject;
        }

        /// <summary>
        /// Each component is the first element of its array, so every read array needs at least one
        /// non-null element. Empty strings mark missing parts: a missing number set, municipality
        /// or postcode prints "&lt;nezadáno&gt;", while an empty part or state is left out.
        /// mestska_cast and mestsky_obvod do not appear in the result.
        /// </summary>
        private static string GetAdresa(object adresa)
        {
            AdresaType address = ReTypeAdresa(adresa);
            string ulice = address.nazev_ulice[0];
            string cd = address.cislo_domovni[0];
            string co = address.cislo_orientacni[0];
            string cast = address.cast_obce[0];
            string obec = address.obec[0];
            string mCast = address.mestska_cast[0];
            string mObvod = address.mestsky_obvod[0];
            string psc = address.psc[0];
            string stat = address.stat[0];
            string ret = "";
            // With a street the order is street, numbers, municipality, part, postcode, state. For
            // example, street "A", house "12", orientation "3", municipality "B", part "B",
            // postcode "10000" and empty state give "A 12/3, B, 10000".
            if (!ulice.Equals(""))
            {
                ret += ulice;
                // The orientation number follows the house number after a slash, or stands alone
                // when there is no house number.
                if (!cd.Equals(""))
                {
                    ret = $"{ret} {cd}";
                    if (!co.Equals(""))
                    {
                        ret = $"{ret}/{co}";
                    }
                }
                else if (!co.Equals(""))
                {
                    ret = $"{ret} {co}";
                }
                else
                {
                    ret += " <nezadáno>";
                }
                if (!obec.Equals(""))
                {
                    ret = $"{ret}, {obec}";
                }
                else
                {
                    ret += ", <nezadáno>";
                }
                // The part is added only when it is non-empty and differs from the municipality
                // name.
                if (!(cast.Equals("") || cast.Equals(obec)))
                {
                    ret = $"{ret}, {cast}";
                }
                if (!psc.Equals(""))
                {
                    ret = $"{ret}, {psc}";
                }
                else
                {
                    ret += ", <nezadáno>";
                }
                if (!stat.Equals(""))
                {
                    ret = $"{ret}, {stat}";
                }
            }
            else
            {
                // Without a street the municipality leads and the numbers follow it: municipality
                // "B", house "7" and no orientation number give "B 7".
                ret += (!obec.Equals("") ? obec : "<nezadáno>");
                if (!cd.Equals(""))
                {
                    ret = $"{ret} {cd}";
                    if (!co.Equals(""))
                    {
                        ret = $"{ret}/{co}";
                    }
                }
                else if (!co.Equals(""))
                {
                    ret = $"{ret} {co}";
                }
                else
                {
                    ret += " <nezadáno>";
                }
                if (!(cast.Equals("") || cast.Equals(obec)))
                {
                    ret = $"{ret}, {cast}";
                }
                if (!psc.Equals(""))
                {
                    ret = $"{ret}, {psc}";
                }
                else
                {
                    ret += ", <nezadáno>";
                }
                if (!stat.Equals(""))
                {
                    ret = $"{ret}, {stat}";
                }
            }
            return ret;
        }

        /// <summary>
        /// ing and phd receive the titles before and after the name. The order is title before,
        /// surname, first name, title after. For example, "", "X", "Y", "" give " X Y", which
        /// TrimStart turns into "X Y".
        /// </summary>
        static string GetJmenoOS(string prijmeni, string jmeno, string ing, string phd)
        {
            string returnName = "";
            if (phd.Equals(""))
            {
                returnName = $"{ing} {prijmeni} {jmeno}";
            }
            else
            {
                returnName = $"{ing} {prijmeni} {jmeno} {phd}";
            }
            return returnName.TrimStart();
        }

        /// <summary>
        /// Any exception while reaching the first parcel's SUBJEKTY, such as an empty PARCELY_KN,
        /// becomes a WSDPException carrying the original message as systemMessage. A null SUBJEKTY
        /// is returned as it is.
        /// </summary>
        private InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVISUBJEKT[] VratSubjektyParcely(InformaceOParcelach informaceOParcelach)
        {
            InformaceOParcelachKATASTRYKATASTRPARCELA_KNVLASTNICTVISUBJEKT[] subjekty = null;
            try
            {
                subjekty = informaceOParcelach.KATASTRY.KATASTR.PARCELY_KN[0].VLASTNICTVI.SUBJEKTY;
            }
            catch (Exception e)
            {
                throw new WSDPException("Nepodařilo se zjistit vlastníka, pravděpodobně neexistující ID.", e.Message);
            }
            return subjekty;
        }

        private InformaceOStavbachREPORTSTAVBAVLASTNICTVISUBJEKT[] VratSubjektyBudov(InformaceOStavbach informaceOBudovach)
        {
            InformaceOStavbachREPORTSTAVBAVLASTNICTVISUBJEKT[] subjekty = null;
            try
            {
                subjekty = informaceOBudovach.REPORT.STAVBY[0].VLASTNICTVI.SUBJEKTY;
            }
            catch (Exception e)
            {
                throw new WSDPException("Nepodařilo se zjistit vlastníka, pravděpodobně neexistující ID.", e.Message);
            }
            // A building without subjects is reported as its own error here.
            if (subjekty == null)
            {
                throw new WSDPException("Nebyli vráceni žádní vlastníci.");
            }
            return subjekty;
        }

        /// <summary>
        /// A new XmlSerializer is built on each call. The stream over the bytes is closed in
        /// finally whether or not deserialization succeeds, and any error becomes a WSDPException
        /// keeping the original message.
        /// </summary>
        private InformaceOParcelach SerializujXMLParcel(byte[] infoOParcelachBin)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(InformaceOParcelach));
            Stream stream = new MemoryStream(infoOParcelachBin);
            InformaceOParcelach informaceOParcelach = null;
            try
            {
                informaceOParcelach = (InformaceOParcelach)serializer.Deserialize(stream);
            }
            catch (Exception e)
            {
                throw new WSDPException("Chyba serializace XML.", e.Message);
            }
            finally
            {
                stream.Close();
            }
            return informaceOParcelach;
        }

        /// <summary>
        /// Same steps as SerializujXMLParcel, with InformaceOStavbach as the root type.
        /// </summary>
        private InformaceOStavbach SerializujXMLBudov(byte[] infoOBudovachBin)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(InformaceOStavbach));
            Stream stream = new MemoryStream(infoOBudovachBin);
            InformaceOStavbach informaceOBudovach = null;
            try
            {
                informaceOBudovach = (InformaceOStavbach)serializer.Deserialize(stream);
            }
            catch (Exception e)
            {
                throw new WSDPException("Chyba serializace XML.", e.Message);
            }
            finally
            {
                stream.Close();
            }
            return informaceOBudovach;
        }
    }
}
