namespace RALRARIX.WSDP.API
{
    #region Using directives.

    using RALRARIX.WSDP.v28.CtiOs;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Text;
    using System.Xml.Serialization;
    using System.Threading.Tasks;
    using System.ServiceModel.Channels;

    #endregion

    /// <summary>
    /// Jednoduchý objekt pro základní informace o chybě 
    /// pro řádek požadavků.
    /// </summary>
    public class CtiOsItemError
    {
        /// <summary>
        /// Druh chyby pro příslušný identifikátor.
        /// </summary>
        public PosIdentsErrors State { get; private set; }
        /// <summary>
        /// Dodatečné informace o vzniklé chybě.
        /// </summary>
        public Exception InnerException { get; private set; }

        /// <summary>
        /// Konstruktor objektu pro chybu pro vyplnění všech potřebných atributů.
        /// </summary>
        /// <param name="state">Druh chyby.</param>
        /// <param name="innerException">Popis problému ohledně příslušného identifikátoru.</param>
        public CtiOsItemError(PosIdentsErrors state, Exception innerException)
        {
            this.State = state;
            this.InnerException = innerException;
        }
    }

    /// <summary>
    /// Obsluha pro komunikaci se serverem WSDP pro získání informací
    /// o subjektech identifikovaných POS identifikátorem.
    /// </summary>
    public class CtiOsProxy : IDisposable
    {
        #region Konstanty.

        /// <summary>
        /// Produkční URL pro službu ctiOs.
        /// </summary>
        public static readonly string DefaultCtiOSUrl = @"https://katastr.cuzk.cz/ws/ctios/2.8/ctios";

        /// <summary>
        /// Trial URL pro službu ctiOs pro ověřovací prostředí WSDP.
        /// </summary>
        public static readonly string TrialCtiOsUrl = @"https://wsdptrial.cuzk.cz/trial/ws/ctios/2.8/ctios";

        /// <summary>
        /// Maximální počet prvků, které lze zjišťovat z jednoho dotazu na
        /// WSDP servisu "ctiOs".
        /// </summary>
        public static readonly int MaxElementsForService = 99;

#endregion

        #region Privátní atributy.

        /// <summary>
        /// Uživatelské jméno pro službu.
        /// </summary>
        protected string _userName;

        /// <summary>
        /// Heslo pro uživatele pro systém.
        /// </summary>
        protected string _password;

        /// <summary>
        /// Vlastní komunikační proxy objekt pro WSDP ctiOs.
        /// </summary>
        protected ctiosClient _ctiosKlient;

        #endregion

        #region Konstruktory

        /// <summary>
        /// Konstruktor. Nemění výchozí Endpoint pro klienta, a to tak měňte jen pokud je to opravdu nutné.
        /// Je určen pro získání dat z produkčního prostředí WSDP (Ostré prostředí).
        /// </summary>
        /// <param name="userName">Uživatelské jméno pro přístup na WSDP.</param>
        /// <param name="password">Uživatelské heslo pro uživatele přístupu na WSDP.</param>
        public CtiOsProxy(string userName, string password)
        {
            InitCtiOSService(userName, password, GetDefaultBinding(), new EndpointAddress(DefaultCtiOSUrl));
        }

        /// <summary>
        /// Konstruktor s parametrem pro změnu Endpoint klienta na specifickou URL WSDP služby.
        /// </summary>
        /// <param name="userName">Uživatelské jméno pro přístup na WSDP.</param>
        /// <param name="password">Uživatelské heslo pro uživatele přístupu na WSDP.</param>
        /// <param name="address">Vlastní URL pro WSDP službu.</param>
        public CtiOsProxy(string userName, string password, EndpointAddress address)
        {
            InitCtiOSService(userName, password, GetDefaultBinding(), address);
        }

        /// <summary>
        /// Konstruktor s parametrem pro změnu Endpoint klienta na specifickou URL WSDP služby spolu s binding pro kod.
        /// </summary>
        /// <param name="userName">Uživatelské jméno pro přístup na WSDP.</param>
        /// <param name="password">Uživatelské heslo pro uživatele přístupu na WSDP.</param>
        /// <param name="address">Vlastní URL pro WSDP službu.</param>
        /// <param name="binding">Vlasní CustomBinding používající se pro přenos dat.</param>
        public CtiOsProxy(string userName, string password, EndpointAddress address, CustomBinding binding)
        {
            InitCtiOSService(userName, password, binding, address);
        }

        #endregion

        /// <summary>
        /// Univerzální dynamicky upravený CustomBinding pro WSDP v2.8
        /// servis ctiOs.
        /// </summary>
        /// <returns></returns>
        protected CustomBinding GetDefaultBinding()
        {
            var result = new CustomBinding
            {
                Name = "ctiosSOAPBinding",
            };

            var mtom = new MtomMessageEncodingBindingElement
            {
                MessageVersion = System.ServiceModel.Channels.MessageVersion.Soap11,
                WriteEncoding = System.Text.UTF8Encoding.UTF8,
            };
            var authentication = SecurityBindingElement.CreateUserNameOverTransportBindingElement();
            // Časové razítko se do bezpečnostní hlavičky požadavku nevkládá.
            authentication.IncludeTimestamp = false;
            var https = new HttpsTransportBindingElement
            {
                MaxReceivedMessageSize = 327680 * 10,
                KeepAliveEnabled = false,
            };

            result.Elements.Add(authentication);
            result.Elements.Add(mtom);
            result.Elements.Add(https);

            return result;
        }

        /// <summary>
        /// Nastaví všechna pomocná skrytá atributy pro WSDP služby.
        /// </summary>
        /// <param name="userName">Uživatelské jméno přihlášeného uživatele.</param>
        /// <param name="password">Uživatelské heslo přihlášeného uživatele.</param>
        /// <param name="cb">Sestavený CustomBinding, který se použije pro binding služeb a webové komunikace.</param>
        /// <param name="address">Cílové umístění, kam se bude posílat dotaz.</param>
        protected void InitCtiOSService(string userName, string password, CustomBinding cb, EndpointAddress address)
        {
            userName = userName?.Trim();
            password = password?.Trim();

            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException("Jméno nebo heslo pro službu ctiOs není zadáno!");
            }

            this._userName = userName;
            this._password = password;

            this._ctiosKlient = new ctiosClient(cb, address);
            this._ctiosKlient.ClientCredentials.UserName.UserName = userName;
            this._ctiosKlient.ClientCredentials.UserName.Password = password;
        }

        /// <summary>
        /// Uživatelské jméno pro přístup na WSDP.
        /// </summary>
        public string UserName
        {
            get
            {
                return this._userName;
            }
        }

        /// <summary>
        /// Uživatelské heslo pro přístup na WSDP.
        /// </summary>
        protected string Password
        {
            get
            {
                return this._password;
            }
        }

        #region Dotaz na WSDP službu ctiOs.

        /// <summary>
        /// Metoda, která volá službu ctiOs a převede data.
        /// </summary>
        /// <param name="ids">Jednotlivé identifikátory, které chceme získat.</param>
        /// <param name="fieldNameOrder"></param>
        /// <returns></returns>
        public async Task<CtiOsResults> ResolveOpSubIds(IList<string> ids, string[] fieldNameOrder = null, bool overwrite = true)
        {
            ctiosResponse response = null;
            try
            {
                response = await _ctiosKlient.ctiosAsync(ids.ToArray()).ConfigureAwait(true);

                CheckResultForMessages(response);

                return ParseServiceResults(response, fieldNameOrder);
            }
            catch (CtiOSWarnMsgEx warnEx)
            {
                // Varování nebrání zpracování; výsledek se doplní o zprávu serveru.
                try
                {
                    var result = ParseServiceResults(response, fieldNameOrder);

                    result.AddServerWarningMessage(warnEx.Kod, warnEx.Message);

                    return result;
                }
                catch (Exception ex)
                {
                    return GenerateErrorResults(ids, PosIdentsErrors.ApplicationError, ex);
                }
            }
            catch (CtiOsErrorMsgEx errorEx)
            {
                return GenerateErrorResults(ids, PosIdentsErrors.ServiceError, errorEx);
            }
            catch (TimeoutException timeoutEx)
            {
                return GenerateErrorResults(ids, PosIdentsErrors.ServiceError, timeoutEx);
            }
            catch (CommunicationException commEx)
            {
                return GenerateErrorResults(ids, PosIdentsErrors.ServiceError, commEx);
            }
            catch (Exception e)
            {
                return GenerateErrorResults(ids, PosIdentsErrors.ApplicationError, e);
            }
        }

        /// <summary>
        /// Pracovní metoda pro zpracování odpovědi ze strany serveru v ctiOs.
        /// </summary>
        /// <param name="response">Výsledná hodnota dotazu na seznam naplněných subjektů (opravSubjekt).</param>
        /// <param name="fieldNameOrder"></param>
        /// <returns></returns>
        protected CtiOsResults ParseServiceResults(ctiosResponse response, string[] fieldNameOrder = null)
        {
            CtiOsResults result = new CtiOsResults();

            foreach (OSType osItem in response.CtiOsResponse1.osList)
            {
                var posIdentId = osItem.pOSIdent;
                var results = osItem.Items[0];

                if (Enum.IsDefined(typeof(ChybaPOSIdentType), results))
                {
                    CtiOsItemError err = new CtiOsItemError(PosIdentsErrorsMethods.GetPosIdentError((ChybaPOSIdentType)results), null);
                    result.AddInvalidPosId(posIdentId, err, true);
                }
                else
                {
                    result.AddResolvedPosId(osItem.pOSIdent, CreateFieldValueArea(osItem.Items[0].ToString(), (OSDetailType)osItem.Items[1], fieldNameOrder), true);
                }
            }

            return result;
        }

        /// <summary>
        /// Parser pro nejzákladnější a nejpoužívanější dotaz na WSDP serverech. Pro subjekt vrátí seznam jeho údajů.
        /// Sloupce jsou buď všechny dostupné (když fieldNameOrder je NULL) nebo odpovídají určenému fieldNameOrder.
        /// </summary>
        /// <param name="opsubId">Identifikátor subjektu v informačním systému katastru nemovitostí.</param>
        /// <param name="subject">Výsledek hledání subjektu dle kritérií.</param>
        /// <param name="fieldNameOrder">Pokud není uvedeno, pak funkce vrací všechna dostupná data.
        /// V opačném případě záleží plně na fieldNameOrder a je generována požadovaná hodnota pro kolikátý sloupec.
        /// </param>
        /// <returns>Seznam řádků dle potřeby výstupu.</returns>
        protected string[] CreateFieldValueArea(string opsubId, OSDetailType subject, string[] fieldNameOrder = null)
        {
            // Pokud není pořadí polí určeno, vrací se vše.
            if (fieldNameOrder == null)
            {
                return subject.GetAllPropertyValues();
            }

            // Pokud je stanovené fieldNameOrder, pak se vrací pouze to co jsme určili.
            string[] result = new string[fieldNameOrder.Length];
            int currIx = 0;
            foreach (var f in fieldNameOrder)
            {
                if (f == OSDetailTypeMethods.OpSudIdFieldName)
                {
                    result[currIx++] = opsubId;
                }
                else
                {
                    result[currIx++] = subject.GetPropertyValueByIskn(f);
                }
            }

            return result;
        }
        #endregion

        #region Pomocné metody a funkce.

        /// <summary>
        /// Pracovní metoda pro zpracování odpovědi ze strany serveru v případě chyby nebo varování.
        /// </summary>
        /// <param name="result">Výsledná hodnota dotazu na seznam naplněných subjektů (opravSubjekt).</param>
        protected void CheckResultForMessages(ctiosResponse result)
        {
            // Při první chybě nebo varování se zpracování zastaví již zde.
            foreach (ZpravaServeruType serverMsg in result.CtiOsResponse1.vysledek)
            {
                if (serverMsg.uroven == ZpravaServeruTypeType.Item2)
                {
                    throw new CtiOsErrorMsgEx(serverMsg.kod, serverMsg.Value);
                }
                else if (serverMsg.uroven == ZpravaServeruTypeType.Item1)
                {
                    throw new CtiOSWarnMsgEx(serverMsg.kod, serverMsg.Value);
                }
            }
        }

        /// <summary>
        /// Generuje výsledek pro generickou chybovou hlášku pro kolekci jako chybu.
        /// </summary>
        /// <param name="ids">Výčet POS prvků.</param>
        protected CtiOsResults GenerateErrorResults(IList<string> ids, PosIdentsErrors errorType, Exception ex)
        {
            CtiOsResults result = new CtiOsResults();
            foreach (String id in ids)
            {
                result.AddInvalidPosId(id, new CtiOsItemError(errorType, ex), true);
            }

            return result;
        }

        #endregion

        #region IDisposable Support
        private bool disposedValue = false; // Detekuje nadbytečná volání

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Uvolnění klienta služby ctiOs.
                    ((IDisposable)this._ctiosKlient).Dispose();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Uvolnění objektu po Proxy pro WSDP.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
