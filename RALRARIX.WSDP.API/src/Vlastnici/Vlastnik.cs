/*
 * Holds one owner's display name, formatted address, share and legal relation name. ToJsonObject
 * copies only the name, address and share into a new JObject.
 */
using Newtonsoft.Json.Linq;

namespace RALRARIX.WSDP.API.Vlastnici
{
    public class Vlastnik
    {
        public string nazev;
        public string adresa;
        public string podil;
        public string typPravnihoVztahu;

        public Vlastnik() { }

        public JObject ToJsonObject()
        {
            JObject result = new JObject();
            result.Add("nazev", nazev);
            result.Add("adresa", adresa);
            result.Add("podil", podil);
            return result;
        }
    }
}
