// Stand-in for the signing service, the error-report receiver and the update server that
// ObdaNo talks to over HTTP, none of which can be had here. Accounts come from accounts.json
// beside it; tokens, signings, saved contacts and error reports live in memory while it runs.
// It listens on this machine only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelralinServiceStandIn
{
    public class StandInServer : IDisposable
    {
        /// <summary>
        /// AccountLevel values of the accounts with no credit limit (Enterprise, Internal).
        /// </summary>
        private static readonly int[] UnlimitedAccountLevels = { 1, 2 };

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _dataFolder;
        private readonly object _lock = new object();
        private readonly List<JObject> _accounts;
        private readonly Dictionary<Guid, JObject> _tokens = new Dictionary<Guid, JObject>();
        private readonly Dictionary<Guid, Signing> _signings = new Dictionary<Guid, Signing>();
        private volatile bool _stopped;

        public List<string> ErrorReports { get; } = new List<string>();

        public StandInServer(string prefix, string dataFolder = null)
        {
            _dataFolder = dataFolder ?? AppDomain.CurrentDomain.BaseDirectory;
            _accounts = JObject.Parse(File.ReadAllText(Path.Combine(_dataFolder, "accounts.json")))["Accounts"].Cast<JObject>().ToList();
            _listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            _listener.Start();
            Accept();
        }

        public void Stop()
        {
            _stopped = true;
            _listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Waits for the next request without a thread of its own, so a stop never waits on it.
        /// </summary>
        private void Accept()
        {
            try
            {
                _listener.BeginGetContext(OnContext, null);
            }
            catch (ObjectDisposedException) when (_stopped)
            {
            }
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
            }
            catch (Exception) when (_stopped)
            {
                return;
            }
            catch (HttpListenerException)
            {
                Accept();
                return;
            }
            Accept();
            Handle(context);
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            Reply reply;
            try
            {
                string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                string path = request.Url.AbsolutePath.TrimEnd('/');
                lock (_lock)
                {
                    reply = Route(request.HttpMethod, path, request, body);
                }
            }
            catch (Exception e)
            {
                reply = Reply.Text(HttpStatusCode.BadRequest, "Bad request: " + e.Message);
            }

            context.Response.StatusCode = (int)reply.Status;
            context.Response.ContentType = reply.ContentType;
            context.Response.ContentLength64 = reply.Body.Length;
            context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            context.Response.Close();
        }

        private Reply Route(string method, string path, HttpListenerRequest request, string body)
        {
            if (method == "GET" && path.StartsWith("/updates/", StringComparison.OrdinalIgnoreCase))
            {
                return ServeUpdate(path.Substring("/updates/".Length), request.Url);
            }
            if (method == "POST" && path.Equals("/ErrorReport", StringComparison.OrdinalIgnoreCase))
            {
                ErrorReports.Add(body);
                Console.WriteLine("Error report: " + body);
                return Reply.Text(HttpStatusCode.OK, "Received");
            }
            if (method == "POST" && path.Equals("/api/Login", StringComparison.OrdinalIgnoreCase))
            {
                return Login(JObject.Parse(body));
            }

            JObject json = method == "POST" ? JObject.Parse(body) : null;
            string tokenText = json != null ? (string)json["Token"] : request.QueryString["token"];
            if (!Guid.TryParse(tokenText, out Guid token) || !_tokens.TryGetValue(token, out JObject account))
            {
                return Reply.Text(HttpStatusCode.Unauthorized, "Unknown or missing token.");
            }

            switch (method + " " + path.ToLowerInvariant())
            {
                case "GET /api/getaccountinfo":
                    return Reply.Json(AccountInfo(account));
                case "GET /api/getsigningtemplates":
                    return Reply.Json(new JObject { ["SigningTemplateItems"] = account["SigningTemplates"] });
                case "POST /api/initiatesigning":
                    return InitiateSigning(account, (JObject)json["InitiateSigningRequest"], json["TemplateOverride"] as JObject);
                case "GET /api/getsigningstatus":
                    return GetSigningStatus(account, request.QueryString["signingToken"]);
                case "POST /api/saverecipient":
                    return SaveRecipient(account, (JObject)json["InitiateSigningRequest"]);
                default:
                    return Reply.Text(HttpStatusCode.NotFound, "No such endpoint: " + method + " " + path);
            }
        }

        private Reply Login(JObject credentials)
        {
            JObject account = _accounts.FirstOrDefault(a =>
                string.Equals((string)a["Email"], (string)credentials["Email"], StringComparison.OrdinalIgnoreCase)
                && (string)a["Password"] == (string)credentials["Password"]);
            if (account == null)
            {
                return Reply.Text(HttpStatusCode.Unauthorized, "Wrong e-mail or password.");
            }

            Guid token = Guid.NewGuid();
            _tokens[token] = account;
            return Reply.Json(new JValue(token));
        }

        private static JObject AccountInfo(JObject account)
        {
            return new JObject
            {
                ["CreditsLeft"] = account["CreditsLeft"],
                ["IsEnterprise"] = !IsCreditLimited(account),
                ["Name"] = account["Name"],
                ["Email"] = account["Email"],
                ["Phone"] = account["Phone"],
                ["AccountLevel"] = account["AccountLevel"],
                ["AccountId"] = account["AccountId"],
                ["Contacts"] = account["Contacts"],
                ["AccountDistributionMethod"] = account["AccountDistributionMethod"]
            };
        }

        private static bool IsCreditLimited(JObject account)
        {
            return !UnlimitedAccountLevels.Contains((int)account["AccountLevel"]);
        }

        /// <summary>
        /// A Duration in the template override replaces the default of 30 days before the signing expires.
        /// </summary>
        private Reply InitiateSigning(JObject account, JObject signingRequest, JObject templateOverride)
        {
            JToken signingData = signingRequest?["SigningData"];
            if (!HasItems(signingData?["Documents"]))
            {
                return Reply.Text(HttpStatusCode.BadRequest, "The signing has no documents to sign.");
            }
            if (!HasItems(signingData["Recipients"]))
            {
                return Reply.Text(HttpStatusCode.BadRequest, "The signing has no recipients.");
            }
            if (IsCreditLimited(account))
            {
                if ((decimal)account["CreditsLeft"] <= 0)
                {
                    return Reply.Text((HttpStatusCode)402, "The account has no credits left.");
                }
                account["CreditsLeft"] = (decimal)account["CreditsLeft"] - 1;
            }

            var signing = new Signing
            {
                Account = account,
                SigningToken = Guid.NewGuid(),
                ReferenceNumber = (string)signingData["ReferenceNumber"],
                Recipients = (JArray)signingData["Recipients"],
                CreatedOn = DateTime.UtcNow,
                Duration = (TimeSpan?)templateOverride?["Duration"] ?? TimeSpan.FromDays(30)
            };
            _signings[signing.SigningToken] = signing;
            return Reply.Json(new JObject { ["SigningToken"] = signing.SigningToken });
        }

        private static bool HasItems(JToken array)
        {
            return array is JArray items && items.Count > 0;
        }

        private Reply GetSigningStatus(JObject account, string signingTokenText)
        {
            if (!Guid.TryParse(signingTokenText, out Guid signingToken)
                || !_signings.TryGetValue(signingToken, out Signing signing)
                || signing.Account != account)
            {
                return Reply.Text(HttpStatusCode.NotFound, "No such signing.");
            }

            var recipients = new JArray(signing.Recipients.Select(r => new JObject
            {
                ["Name"] = r["Name"],
                ["Title"] = r["Title"],
                ["Email"] = r["Email"],
                ["Cpr"] = r["Cpr"],
                ["Cvr"] = r["CVR"],
                ["SwedishSsn"] = r["SwedishSsn"],
                ["NorwegianSsn"] = r["NorwegianSsn"]
            }));
            return Reply.Json(new JObject
            {
                ["State"] = 0,
                ["Recipients"] = recipients,
                ["SigningToken"] = signing.SigningToken.ToString(),
                ["CreatedOn"] = signing.CreatedOn,
                ["ExpiresOn"] = signing.CreatedOn + signing.Duration,
                ["ReferenceNumber"] = signing.ReferenceNumber
            });
        }

        private static Reply SaveRecipient(JObject account, JObject contact)
        {
            if (contact == null)
            {
                return Reply.Text(HttpStatusCode.BadRequest, "No contact to save.");
            }

            var contacts = (JArray)account["Contacts"];
            foreach (JToken same in contacts.Where(c => string.Equals((string)c["Email"], (string)contact["Email"], StringComparison.OrdinalIgnoreCase)).ToList())
            {
                same.Remove();
            }
            contacts.Add(contact);
            return Reply.Json(new JObject { ["Saved"] = true });
        }

        /// <summary>
        /// Serves the files of the updates folder; the package data's BaseUrl points back here.
        /// </summary>
        private Reply ServeUpdate(string fileName, Uri requestUrl)
        {
            string folder = Path.GetFullPath(Path.Combine(_dataFolder, "updates")) + Path.DirectorySeparatorChar;
            string file = Path.GetFullPath(Path.Combine(folder, fileName));
            if (!file.StartsWith(folder, StringComparison.Ordinal) || !File.Exists(file))
            {
                return Reply.Text(HttpStatusCode.NotFound, "No such file.");
            }

            if (string.Equals(Path.GetFileName(file), "BinaryPackageData.xml", StringComparison.OrdinalIgnoreCase))
            {
                XDocument package = XDocument.Load(file);
                package.Root.Element("BaseUrl").Value = requestUrl.GetLeftPart(UriPartial.Authority) + "/updates";
                return new Reply(HttpStatusCode.OK, "application/xml", Encoding.UTF8.GetBytes(package.ToString()));
            }
            return new Reply(HttpStatusCode.OK, "application/octet-stream", File.ReadAllBytes(file));
        }

        private class Signing
        {
            public JObject Account;
            public Guid SigningToken;
            public string ReferenceNumber;
            public JArray Recipients;
            public DateTime CreatedOn;
            public TimeSpan Duration;
        }

        private class Reply
        {
            public HttpStatusCode Status { get; }
            public string ContentType { get; }
            public byte[] Body { get; }

            public Reply(HttpStatusCode status, string contentType, byte[] body)
            {
                Status = status;
                ContentType = contentType;
                Body = body;
            }

            public static Reply Json(JToken json)
            {
                return new Reply(HttpStatusCode.OK, "application/json", Encoding.UTF8.GetBytes(json.ToString(Formatting.None)));
            }

            public static Reply Text(HttpStatusCode status, string text)
            {
                return new Reply(status, "text/plain", Encoding.UTF8.GetBytes(text));
            }
        }
    }
}
