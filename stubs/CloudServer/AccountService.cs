// Stand-in for the account service (setting M2HEmailSvcUrlBase, here /restservices/) that the
// plug-in's manageUserAccounts calls to verify an e-mail with a control code, create a sign-in
// account, change its password and ask whether a codice fiscale has an account; and for the
// sign-in service's token endpoint (POST /token, password grant). Basic credentials are accepted
// as they come. Control codes are kept in State.ControlCodes and printed on the console, where a
// person can read them as if from the mail.
using System;
using System.Collections.Specialized;
using System.Web;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public class AccountService
    {
        private static readonly Random _random = new Random();
        private readonly Server _server;

        private State State => _server.State;

        public AccountService(Server server)
        {
            _server = server;
        }

        public Response Handle(Request r)
        {
            if (r.Is("GET", "email")) return SendMail(r.Q("destinatari"));
            if (r.Is("GET", "controlcode")) return CheckCode(r.Q("email"), r.Q("code"));
            if (r.Is("POST", "user", "register")) return Register(Body(r));
            if (r.Is("PUT", "user", "changepwd")) return ChangePassword(Body(r));
            if (r.Is("GET", "user", "*")) return ExistsAccount(r.Segments[1]);
            return null;
        }

        /// <summary>Creates a new control code for the address and "mails" it.</summary>
        public static string SendControlCode(State state, string email)
        {
            string code = _random.Next(100000, 1000000).ToString();
            state.ControlCodes[email.ToLowerInvariant()] = code;
            Console.WriteLine("CloudServer: control code for " + email + ": " + code);
            return code;
        }

        private Response SendMail(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                throw new HttpError(400, "destinatari is missing");
            }
            SendControlCode(State, email);
            return Response.Json(new JObject { ["message"] = "control code sent to " + email });
        }

        private Response CheckCode(string email, string code)
        {
            string sent;
            if (email == null || !State.ControlCodes.TryGetValue(email.ToLowerInvariant(), out sent) || sent != code)
            {
                throw new HttpError(400, "wrong control code for " + email);
            }
            return Response.Json(new JObject { ["message"] = "control code verified" });
        }

        private static JObject Body(Request r)
        {
            try
            {
                return JObject.Parse(r.Body);
            }
            catch (Exception)
            {
                throw new HttpError(400, "the body is not a JSON object");
            }
        }

        private Response Register(JObject body)
        {
            string username = (string)body["username"];
            string cf = (string)body["fiscalCode"];
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(cf) || string.IsNullOrEmpty((string)body["password"]))
            {
                throw new HttpError(400, "username, fiscalCode and password are required");
            }
            Account existing = State.AccountByLogin(username) ?? State.AccountByCf(cf);
            if (existing != null)
            {
                throw new HttpError(409, "username already registered: " + existing.Email);
            }
            State.Accounts.Add(new Account
            {
                CodiceFiscale = cf,
                Email = username,
                Password = (string)body["password"],
                FirstName = (string)body["firstName"],
                LastName = (string)body["lastName"],
                Role = "medico_mmg_pls"
            });
            return Response.Json(new JObject { ["username"] = username });
        }

        private Response ChangePassword(JObject body)
        {
            string username = (string)body["username"];
            Account account = HttpError.Found(State.AccountByLogin(username), "account", username);
            string sent;
            if (!State.ControlCodes.TryGetValue(account.Email.ToLowerInvariant(), out sent) || sent != (string)body["controlCode"])
            {
                throw new HttpError(400, "wrong control code for " + username);
            }
            State.ControlCodes.Remove(account.Email.ToLowerInvariant());
            account.Password = (string)body["password"];
            return Response.Json(new JObject { ["username"] = username });
        }

        /// <summary>200 when the codice fiscale has no account; 409 naming the username when it has.</summary>
        private Response ExistsAccount(string cf)
        {
            Account account = State.AccountByCf(cf);
            if (account != null)
            {
                throw new HttpError(409, "username already registered: " + account.Email);
            }
            return Response.Json(new JObject { ["fiscalCode"] = cf, ["registered"] = false });
        }

        /// <summary>POST /token, form grant_type=password&amp;username=&amp;password=.</summary>
        public Response Token(Request r)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(r.Body);
            if (form["grant_type"] != "password")
            {
                return OAuthError("unsupported_grant_type", "only grant_type=password is served");
            }
            Account account = State.CheckLogin(form["username"], form["password"]);
            if (account == null)
            {
                return OAuthError("invalid_grant", "wrong username or password");
            }
            DoctorRecord doctor = State.DoctorOf(account);
            return Response.Json(new JObject
            {
                ["access_token"] = _server.Tokens.SignIn(account, doctor),
                ["token_type"] = "Bearer",
                ["expires_in"] = Tokens.Lifetime
            });
        }

        /// <summary>
        /// MSAL's token request (POST &lt;authority&gt;/oauth2/v2.0/token): the password grant, then
        /// the refresh grant MSAL uses to renew a token it keeps. The answer carries what MSAL
        /// reads: the tokens, the id token with the user's claims and the client info naming the
        /// account.
        /// </summary>
        public Response MsalToken(string body)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            Account account;
            if (form["grant_type"] == "password")
            {
                account = State.CheckLogin(form["username"], form["password"]);
                if (account == null)
                {
                    return OAuthError("invalid_grant", "AADB2C90225: The username or password provided in the request are invalid.");
                }
            }
            else if (form["grant_type"] == "refresh_token")
            {
                string login;
                // Refresh tokens here never lapse and are never used up. Each one issued stays in
                // State.RefreshTokens for as long as the server runs, whereas Azure AD B2C gives
                // refresh tokens a limited lifetime.
                State.RefreshTokens.TryGetValue(form["refresh_token"] ?? "", out login);
                account = State.AccountByLogin(login);
                if (account == null)
                {
                    return OAuthError("invalid_grant", "AADB2C90080: The provided grant has expired.");
                }
            }
            else
            {
                return OAuthError("unsupported_grant_type", "only the password and refresh_token grants are served");
            }
            DoctorRecord doctor = State.DoctorOf(account);
            string refreshToken = Guid.NewGuid().ToString("N");
            State.RefreshTokens[refreshToken] = account.Email;
            // No client or scope is checked here: client_id is only copied into the id token's
            // aud, and scope is echoed back. The Azure AD B2C endpoint, by contrast, refuses a
            // client_id that is not registered.
            JObject idClaims = new JObject
            {
                ["sub"] = account.CodiceFiscale,
                ["aud"] = form["client_id"],
                ["extension_CodiceFiscale"] = account.CodiceFiscale,
                ["emails"] = new JArray(account.Email),
                ["name"] = account.FirstName + " " + account.LastName
            };
            return Response.Json(new JObject
            {
                ["access_token"] = _server.Tokens.SignIn(account, doctor),
                ["token_type"] = "Bearer",
                ["expires_in"] = Tokens.Lifetime,
                ["scope"] = form["scope"],
                ["refresh_token"] = refreshToken,
                ["id_token"] = _server.Tokens.Create(idClaims),
                ["client_info"] = Tokens.Base64Url(Encoding.UTF8.GetBytes(new JObject { ["uid"] = account.CodiceFiscale, ["utid"] = "tenant" }.ToString(Formatting.None)))
            });
        }

        private static Response OAuthError(string error, string description)
        {
            Response response = Response.Json(new JObject { ["error"] = error, ["error_description"] = description });
            response.Status = 400;
            return response;
        }
    }
}
