// Stand-in for the maker's cloud services as a whole: one HttpListener on 127.0.0.1 that hands
// each call, by its path, to the class serving that service. Paths served:
//   /apiportal/v2/milleBook/...       MilleBook API (MilleBookApi)
//   /api/Dto/GetWritableRootDtos      the plug-in's probe of the MilleBook URL
//   /restservices/...                 account service (AccountService)
//   /token                            sign-in tokens (AccountService); MSAL's own requests go
//                                     over HTTPS to SignInService
//   /rgregole                         redirect service (RedirectService)
//   /site/...                         the site: the files attached to the patients' messages
//   /fhir/...                         FHIR calendar (CalendarFhir) and its licence, organization
//                                     and location calls (CalendarInfo)
//   /calendar-api/...                 the calendar's web API (CalendarWebApi)
// Calls are served one at a time, under a lock on State.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Hl7.Fhir.Model;
using Hl7.Fhir.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    /// <summary>A refusal: the HTTP status and the message sent back.</summary>
    public class HttpError : Exception
    {
        public int Status;

        public HttpError(int status, string message) : base(message)
        {
            Status = status;
        }

        /// <summary>The item, or a 404 "&lt;what&gt; not found: &lt;id&gt;" when it is null.</summary>
        public static T Found<T>(T item, string what, string id) where T : class
        {
            if (item == null)
            {
                throw new HttpError(404, what + " not found: " + id);
            }
            return item;
        }
    }

    /// <summary>One call as a service sees it.</summary>
    public class Request
    {
        public string Method;
        /// <summary>Path segments after the service's prefix, unescaped.</summary>
        public string[] Segments;
        public NameValueCollection Query;
        public string Body;
        /// <summary>The Authorization header's token after "Bearer ", or null.</summary>
        public string Bearer;

        /// <summary>True when the method matches and each segment equals its pattern part
        /// ("*" matches any segment).</summary>
        public bool Is(string method, params string[] pattern)
        {
            if (Method != method || Segments.Length != pattern.Length)
            {
                return false;
            }
            for (int i = 0; i < pattern.Length; i++)
            {
                if (pattern[i] != "*" && !string.Equals(pattern[i], Segments[i], StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        public string Q(string name)
        {
            return Query[name];
        }

        public bool QBool(string name)
        {
            return string.Equals(Query[name], "true", StringComparison.OrdinalIgnoreCase);
        }

        public T BodyAs<T>()
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(Body);
            }
            catch (JsonException ex)
            {
                throw new HttpError(400, "body is not valid JSON: " + ex.Message);
            }
        }
    }

    public class Response
    {
        public int Status = 200;
        public string ContentType = "application/json";
        public string Body = "";

        public static Response Json(object value)
        {
            return new Response { Body = JsonConvert.SerializeObject(value) };
        }

        public static Response Fhir(Resource resource)
        {
            return new Response { ContentType = "application/fhir+json", Body = resource.ToJson() };
        }

        public static Response Text(string text)
        {
            return new Response { ContentType = "text/plain", Body = text };
        }
    }

    public class Server
    {
        public const string MilleBookPrefix = "/apiportal/v2/milleBook/";
        public const string AccountPrefix = "/restservices/";
        public const string FhirPrefix = "/fhir/";
        public const string WebApiPrefix = "/calendar-api/";

        /// <summary>Everything the services hold; tests read it to see what a call changed.</summary>
        public State State;
        public Tokens Tokens;
        /// <summary>http://127.0.0.1:port/ once started.</summary>
        public string Url;

        private HttpListener _listener;
        private Thread _thread;
        private readonly MilleBookApi _milleBook;
        public readonly AccountService Accounts;
        /// <summary>MSAL's token endpoint over HTTPS, once started with a certificate.</summary>
        public SignInService SignIn;
        private readonly RedirectService _redirect;
        private readonly CalendarFhir _fhir;
        private readonly CalendarInfo _calendarInfo;
        private readonly CalendarWebApi _webApi;

        public Server(string dataJsonPath)
        {
            State = State.Load(dataJsonPath);
            Tokens = new Tokens(State.TokenSecret);
            _milleBook = new MilleBookApi(this);
            Accounts = new AccountService(this);
            _redirect = new RedirectService(this);
            _fhir = new CalendarFhir(this);
            _calendarInfo = new CalendarInfo(this);
            _webApi = new CalendarWebApi(this);
        }

        /// <summary>Starts listening on the port (0 picks a free one) and, given a certificate,
        /// MSAL's HTTPS endpoint on its own port.</summary>
        public void Start(int port, string certificatePath = null, int signInPort = 0)
        {
            if (certificatePath != null)
            {
                SignIn = new SignInService(this, certificatePath);
                SignIn.Start(signInPort);
            }
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            _listener = new HttpListener();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "CloudServer" };
            _thread.Start();
        }

        public void Stop()
        {
            SignIn?.Stop();
            _listener.Close();
            _thread.Join(5000);
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    // Mono's listener has already answered some calls itself (411 to a POST
                    // without Content-Length) and closed them.
                    Console.Error.WriteLine("CloudServer: could not answer " + context.Request.Url + ": " + ex.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest http = context.Request;
            string path = http.Url.AbsolutePath;
            Response response;
            try
            {
                lock (State)
                {
                    response = Dispatch(http, path);
                }
                if (response == null)
                {
                    throw new HttpError(404, "no such resource: " + http.HttpMethod + " " + path);
                }
            }
            catch (HttpError ex)
            {
                response = Error(path, ex.Status, ex.Message);
            }
            catch (Exception ex)
            {
                response = Error(path, 500, ex.ToString());
            }

            byte[] data = Encoding.UTF8.GetBytes(response.Body ?? "");
            context.Response.StatusCode = response.Status;
            context.Response.ContentType = response.ContentType + "; charset=utf-8";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        private Response Dispatch(HttpListenerRequest http, string path)
        {
            if (path.StartsWith(MilleBookPrefix))
            {
                return _milleBook.Handle(MakeRequest(http, path, MilleBookPrefix));
            }
            if (path.StartsWith(AccountPrefix))
            {
                return Accounts.Handle(MakeRequest(http, path, AccountPrefix));
            }
            if (path.StartsWith(FhirPrefix))
            {
                Request request = MakeRequest(http, path, FhirPrefix);
                return _calendarInfo.Handle(request) ?? _fhir.Handle(request);
            }
            if (path.StartsWith(WebApiPrefix))
            {
                return _webApi.Handle(MakeRequest(http, path, WebApiPrefix));
            }
            Request root = MakeRequest(http, path, "/");
            if (root.Is("POST", "token"))
            {
                return Accounts.Token(root);
            }
            if (root.Is("POST", "rgregole"))
            {
                return _redirect.Handle(root);
            }
            string document;
            if (http.HttpMethod == "GET" && State.Documents.TryGetValue(path, out document))
            {
                return Response.Text(document);
            }
            if (root.Is("GET", "api", "Dto", "GetWritableRootDtos"))
            {
                return Response.Json(typeof(MyHealthBook.Web.Api.Dto.DoctorDto).Assembly.GetTypes()
                    .Where(t => t.Namespace == "MyHealthBook.Web.Api.Dto" && t.IsClass && t.IsPublic).Select(t => t.Name).OrderBy(n => n));
            }
            return null;
        }

        private static Request MakeRequest(HttpListenerRequest http, string path, string prefix)
        {
            string rest = path.Substring(prefix.Length);
            string body;
            using (StreamReader reader = new StreamReader(http.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string authorization = http.Headers["Authorization"] ?? "";
            return new Request
            {
                Method = http.HttpMethod,
                Segments = rest.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray(),
                Query = http.QueryString,
                Body = body,
                Bearer = authorization.StartsWith("Bearer ") ? authorization.Substring(7) : null
            };
        }

        /// <summary>FHIR calls get an OperationOutcome, the others {"message": ...}.</summary>
        private static Response Error(string path, int status, string message)
        {
            Response response;
            if (path.StartsWith(FhirPrefix) && !path.StartsWith(FhirPrefix + "gp-api/"))
            {
                OperationOutcome outcome = new OperationOutcome();
                outcome.Issue.Add(new OperationOutcome.IssueComponent
                {
                    Severity = OperationOutcome.IssueSeverity.Error,
                    Code = status == 404 ? OperationOutcome.IssueType.NotFound : OperationOutcome.IssueType.Processing,
                    Diagnostics = message
                });
                response = Response.Fhir(outcome);
            }
            else
            {
                response = Response.Json(new JObject { ["message"] = message });
            }
            response.Status = status;
            return response;
        }

        /// <summary>The claims of the call's Bearer token; refuses the call without a valid one.</summary>
        public JObject Claims(Request request)
        {
            JObject claims = Tokens.Check(request.Bearer);
            if (claims == null)
            {
                throw new HttpError(401, "missing, invalid or expired token");
            }
            return claims;
        }

        /// <summary>The account that signed in to get the call's token.</summary>
        public Account CallerAccount(Request request)
        {
            string cf = (string)Claims(request)["extension_CodiceFiscale"];
            Account account = State.AccountByCf(cf);
            if (account == null)
            {
                throw new HttpError(401, "no account for the token's user " + cf);
            }
            return account;
        }

        /// <summary>The doctor the call's token works for: its MilleBook user, or the doctor whose
        /// codice fiscale it carries, or the doctor a secretary works for.</summary>
        public DoctorRecord CallerDoctor(Request request)
        {
            JObject claims = Claims(request);
            string cf = (string)claims["extension_CodiceFiscale"];
            DoctorRecord doctor = State.FindDoctor((string)claims["username"]) ?? State.FindDoctor(cf) ?? State.FindDoctor(State.AccountByCf(cf)?.WorksFor);
            if (doctor == null)
            {
                throw new HttpError(403, "the token's user " + cf + " is not a MilleBook doctor nor works for one");
            }
            return doctor;
        }
    }
}
