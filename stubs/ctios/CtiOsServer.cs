// Stands for the cadastre's ctiOS web service (WSDP v2.8): HTTPS on localhost, SOAP 1.1 requests as
// MTOM (multipart/related, XOP root part) or text/xml, WS-Security UsernameToken (PasswordText).
// Each pOSIdent of a CtiOsRequest is answered from a data file of persons (stubs/README.md, "ctios").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Stubs.CtiOs
{
    /// <summary>The stand-in service: start it, call <see cref="Url"/>, dispose it to stop.</summary>
    public sealed class CtiOsServer : IDisposable
    {
        const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        const string WsseNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        const string PasswordTextType = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText";
        const string TypesNs = "http://katastr.cuzk.cz/ctios/types/v2.8";
        const string CommonNs = "http://katastr.cuzk.cz/commonTypes/v2.8";
        const string RootId = "root.message@ctios";

        /// <summary>osDetail elements in schema order; the three dates are xs:dateTime.</summary>
        static readonly string[] DetailFields =
        {
            "stavDat", "datumVzniku", "datumZaniku", "priznakKontext", "rizeniIdVzniku", "rizeniIdZaniku",
            "partnerBsm1", "partnerBsm2", "idZdroj", "opsubType", "charOsType", "ico", "doplnekIco", "nazev",
            "nazevU", "rodneCislo", "titulPredJmenem", "jmeno", "jmenoU", "prijmeni", "prijmeniU", "titulZaJmenem",
            "cisloDomovni", "cisloOrientacni", "nazevUlice", "castObce", "obec", "okres", "stat", "psc",
            "mestskaCast", "cpCe", "datumVzniku2", "rizeniIdVzniku2", "kodAdresnihoMista", "idNadrizenePravnickeOsoby",
        };
        static readonly string[] DateFields = { "datumVzniku", "datumZaniku", "datumVzniku2" };

        readonly string _user, _password;
        readonly Dictionary<string, (string OsId, DateTime? ValidUntil)> _idents = new Dictionary<string, (string, DateTime?)>();
        readonly Dictionary<string, Dictionary<string, string>> _persons = new Dictionary<string, Dictionary<string, string>>();
        WebApplication _app;

        /// <summary>Service URL (https://localhost:port/ws/ctios/2.8/ctios); every path is answered.</summary>
        public string Url { get; private set; }

        CtiOsServer(string user, string password)
        {
            _user = user;
            _password = password;
        }

        /// <summary>
        /// Reads the persons file and listens on localhost:<paramref name="port"/> (0 = a free port) with the
        /// certificate localhost.crt/localhost.key of <paramref name="certDir"/> (made by trust-ca.sh).
        /// </summary>
        public static CtiOsServer Start(string personsFile, string user, string password, int port, string certDir)
        {
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
                throw new ArgumentException("The user name and password the service accepts are required.");
            var server = new CtiOsServer(user, password);
            server.Load(personsFile);
            string crt = Path.Combine(certDir ?? "", "localhost.crt"), key = Path.Combine(certDir ?? "", "localhost.key");
            if (!File.Exists(crt) || !File.Exists(key))
                throw new FileNotFoundException("No certificate in '" + certDir + "': run stubs/ctios/trust-ca.sh (as root) first.", crt);
            var pem = X509Certificate2.CreateFromPemFile(crt, key);
            var cert = new X509Certificate2(pem.Export(X509ContentType.Pkcs12));
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            // Kestrel picks a free port only on an address, not on "localhost": port 0 listens on 127.0.0.1.
            builder.WebHost.ConfigureKestrel(k =>
            {
                if (port == 0) k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(cert));
                else k.ListenLocalhost(port, l => l.UseHttps(cert));
            });
            server._app = builder.Build();
            server._app.Run(server.Handle);
            if (!server._app.StartAsync().Wait(TimeSpan.FromSeconds(30))) throw new TimeoutException("The ctiOS stand-in did not start.");
            var addresses = server._app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
            server.Url = "https://localhost:" + new Uri(addresses.First()).Port + "/ws/ctios/2.8/ctios";
            return server;
        }

        /// <summary>
        /// Data file (JSON): "posIdents": { ident: { "osId": "…", "validUntil": "yyyy-MM-dd…" (optional) } },
        /// "persons": { osId: { osDetail element: value, … } }.
        /// </summary>
        void Load(string file)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            foreach (var p in doc.RootElement.GetProperty("posIdents").EnumerateObject())
            {
                DateTime? until = p.Value.TryGetProperty("validUntil", out var u) ? ParseDate(u.GetString()) : (DateTime?)null;
                _idents[p.Name] = (p.Value.GetProperty("osId").GetString(), until);
            }
            foreach (var p in doc.RootElement.GetProperty("persons").EnumerateObject())
            {
                var fields = new Dictionary<string, string>();
                foreach (var f in p.Value.EnumerateObject())
                {
                    if (!DetailFields.Contains(f.Name)) throw new InvalidDataException("Person " + p.Name + ": '" + f.Name + "' is no osDetail element.");
                    string v = f.Value.ValueKind == JsonValueKind.String ? f.Value.GetString() : f.Value.GetRawText();
                    fields[f.Name] = DateFields.Contains(f.Name) ? XmlConvert.ToString(ParseDate(v), "yyyy-MM-ddTHH:mm:ss") : v;
                }
                _persons[p.Name] = fields;
            }
        }

        static DateTime ParseDate(string s) => DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Neither the HTTP method nor the SOAPAction header is checked, though SOAP 1.1 over HTTP
        /// requires that header. Any body with a matching token and a CtiOsRequest is answered, and
        /// an empty body ends as a soap:Client fault.
        /// </summary>
        async Task Handle(HttpContext ctx)
        {
            var body = new MemoryStream();
            await ctx.Request.Body.CopyToAsync(body);
            bool mtom;
            byte[] envelope = RootPart(ctx.Request.ContentType, body.ToArray(), out mtom);
            byte[] answer;
            bool fault = true;
            try
            {
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(XmlReader.Create(new MemoryStream(envelope), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }));
                var ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("s", SoapNs);
                ns.AddNamespace("wsse", WsseNs);
                ns.AddNamespace("ct", TypesNs);
                var token = doc.SelectSingleNode("/s:Envelope/s:Header/wsse:Security/wsse:UsernameToken", ns);
                var pw = token?.SelectSingleNode("wsse:Password", ns) as XmlElement;
                string pwType = pw?.GetAttribute("Type");
                if (token == null || token.SelectSingleNode("wsse:Username", ns)?.InnerText != _user || pw?.InnerText != _password
                    || (pwType != "" && pwType != PasswordTextType))
                {
                    answer = Fault("wsse:FailedAuthentication", "The security token could not be authenticated or authorized.");
                }
                else
                {
                    var request = doc.SelectSingleNode("/s:Envelope/s:Body/ct:CtiOsRequest", ns);
                    fault = request == null;
                    answer = fault
                        ? Fault("soap:Client", "The body holds no CtiOsRequest.")
                        : Answer(request.SelectNodes("ct:pOSIdent", ns).Cast<XmlNode>().Select(n => n.InnerText.Trim()));
                }
            }
            catch (XmlException ex)
            {
                answer = Fault("soap:Client", "The request is no SOAP message: " + ex.Message);
            }
            ctx.Response.StatusCode = fault ? 500 : 200;
            if (mtom)
            {
                string boundary = "uuid:" + Guid.NewGuid();
                ctx.Response.ContentType = "multipart/related; type=\"application/xop+xml\"; start=\"<" + RootId + ">\"; start-info=\"text/xml\"; boundary=\"" + boundary + "\"";
                var head = Encoding.ASCII.GetBytes("--" + boundary + "\r\nContent-Type: application/xop+xml; charset=UTF-8; type=\"text/xml\"\r\n"
                    + "Content-Transfer-Encoding: binary\r\nContent-ID: <" + RootId + ">\r\n\r\n");
                answer = head.Concat(answer).Concat(Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n")).ToArray();
            }
            else
            {
                ctx.Response.ContentType = "text/xml; charset=utf-8";
            }
            ctx.Response.ContentLength = answer.Length;
            await ctx.Response.Body.WriteAsync(answer);
        }

        /// <summary>The SOAP envelope of a request: the XOP root part of an MTOM package, else the body itself.</summary>
        static byte[] RootPart(string contentType, byte[] body, out bool mtom)
        {
            mtom = false;
            if (contentType == null || !MediaTypeHeaderValue.TryParse(contentType, out var type) || type.MediaType != "multipart/related")
                return body;
            string Param(string name) => type.Parameters.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase))?.Value?.Trim('"');
            string boundary = Param("boundary"), start = Param("start");
            if (boundary == null) return body;
            mtom = true;
            // Latin-1 keeps every byte, so the parts can be cut as text and turned back into bytes.
            var latin1 = Encoding.Latin1;
            var parts = latin1.GetString(body).Split("--" + boundary).Skip(1).TakeWhile(p => !p.StartsWith("--"));
            string root = null;
            foreach (var part in parts)
            {
                int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (split < 0) continue;
                string headers = part.Substring(0, split), content = part.Substring(split + 4);
                if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
                bool isRoot = start == null || headers.Split("\r\n").Any(h => h.StartsWith("Content-ID:", StringComparison.OrdinalIgnoreCase) && h.Substring(11).Trim() == start);
                if (isRoot) { root = content; break; }
                root ??= content;
            }
            // Only the root part is used: other MIME parts are dropped, and any xop:Include in the
            // root stays as it is, where an XOP receiver would put the content of the referenced
            // part in its place.
            return root == null ? body : latin1.GetBytes(root);
        }

        /// <summary>The CtiOsResponse: vysledek, then one os per pOSIdent in the request's order.</summary>
        byte[] Answer(IEnumerable<string> posIdents)
        {
            return Envelope(w =>
            {
                w.WriteStartElement("ct", "CtiOsResponse", TypesNs);
                w.WriteAttributeString("xmlns", "cm", null, CommonNs);
                w.WriteStartElement("vysledek", TypesNs);
                w.WriteStartElement("zprava", CommonNs);
                w.WriteAttributeString("kod", "0");
                w.WriteAttributeString("uroven", "INFORMACE");
                w.WriteString("Požadavek byl zpracován.");
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteStartElement("osList", TypesNs);
                foreach (string ident in posIdents)
                {
                    w.WriteStartElement("os", TypesNs);
                    w.WriteElementString("pOSIdent", TypesNs, ident);
                    Dictionary<string, string> person = null;
                    string error = !_idents.TryGetValue(ident, out var entry) ? "NEPLATNY_IDENTIFIKATOR"
                        : entry.ValidUntil < DateTime.Now ? "EXPIROVANY_IDENTIFIKATOR"
                        : !_persons.TryGetValue(entry.OsId, out person) ? "OPRAVNENY_SUBJEKT_NEEXISTUJE" : null;
                    if (error != null)
                    {
                        w.WriteElementString("chybaPOSIdent", TypesNs, error);
                    }
                    else
                    {
                        w.WriteElementString("osId", TypesNs, entry.OsId);
                        w.WriteStartElement("osDetail", TypesNs);
                        foreach (string f in DetailFields)
                            if (person.TryGetValue(f, out var v)) w.WriteElementString(f, TypesNs, v);
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndElement();
            });
        }

        /// <summary>A SOAP 1.1 fault (sent with HTTP 500).</summary>
        static byte[] Fault(string code, string text)
        {
            return Envelope(w =>
            {
                w.WriteStartElement("soap", "Fault", SoapNs);
                w.WriteStartElement("faultcode", "");
                w.WriteAttributeString("xmlns", "wsse", null, WsseNs);
                w.WriteString(code);
                w.WriteEndElement();
                w.WriteElementString("faultstring", "", text);
                w.WriteEndElement();
            });
        }

        static byte[] Envelope(Action<XmlWriter> body)
        {
            var ms = new MemoryStream();
            using (var w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartElement("soap", "Envelope", SoapNs);
                w.WriteStartElement("soap", "Body", SoapNs);
                body(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return ms.ToArray();
        }

        /// <summary>
        /// The certificate folder trust-ca.sh fills (stubs/ctios/cert), looked for in <paramref name="from"/> and
        /// the folders above it; null if none is found.
        /// </summary>
        public static string FindCertDirectory(string from)
        {
            for (var dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
            {
                foreach (string candidate in new[] { Path.Combine(dir.FullName, "cert"), Path.Combine(dir.FullName, "stubs", "ctios", "cert") })
                    if (File.Exists(Path.Combine(candidate, "localhost.crt"))) return candidate;
            }
            return null;
        }

        /// <summary>Runs until Ctrl+C or SIGTERM.</summary>
        public void WaitForShutdown() => _app.WaitForShutdownAsync().Wait();

        public void Dispose()
        {
            if (_app == null) return;
            _app.StopAsync().Wait(TimeSpan.FromSeconds(10));
            ((IDisposable)_app).Dispose();
            _app = null;
        }
    }
}
