/*
 * Pairs a Dotazy instance, built from the constructor's credentials and request details, with a
 * SerializaceXML instance. Each public call fetches report bytes by ID through Dotazy and hands
 * them to SerializaceXML for owner extraction.
 */
using System;
using System.Text;
using RALRARIX.WSDP.API.Vlastnici;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace RALRARIX.WSDP.API.Vlastnici
{
    public class WSDPClient
    {
        private Dotazy dotazy;
        private SerializaceXML serializace;
        public WSDPClient(String jmeno, String heslo, String cisloJednaci, String ucelKod)
        {
            dotazy = new Dotazy(jmeno, heslo, cisloJednaci, ucelKod);
            serializace = new SerializaceXML();
        }

        public Parcela VratParcelu(String parId)
        {
            return serializace.ZiskejVlastnikyParcel(dotazy.ZiskejInfoOParcelach(parId));
        }

        public JObject VratVlastnikyBudov(String isknBudovaId)
        {
            byte[] infoOBudovachBin = dotazy.ZiskejInfoOBudovach(isknBudovaId);
            JObject vlastnici = serializace.ZiskejVlastnikyBudov(infoOBudovachBin);
            // When Dotazy reports pending messages, they are added under "message" after the
            // owners are built.
            PridejZpravy(vlastnici);
            return vlastnici;
        }

        public byte[] VratVlastnikyBudovBin(String isknBudovaId)
        {
            // Produces the same owner JSON in compact form, encoded as UTF-8.
            return Encoding.UTF8.GetBytes(VratVlastnikyBudov(isknBudovaId).ToString(Formatting.None));
        }
        private void PridejZpravy(JObject vlastnici)
        {
            if (dotazy.MaZpravy())
            {
                vlastnici.Add("message", dotazy.ZiskejZpravy());
            }
        }
    }
}
