/*
 * Gets Azure AD B2C access tokens through MSAL and keeps each user's token cache in a file of its
 * own; it also calls a REST service with basic authentication to verify e-mail addresses, create
 * users, change passwords and check whether an account exists for a fiscal code. The user-id
 * constructor loads tenant, policy, client id and scope settings into static fields, which every
 * token method then reads. Each token method sets _cachemode first and then builds a client app
 * through AcquireApp. That app's cache notifications load and save the file that CachePath derives
 * from _userid and _cachemode. The REST methods share GetRestServicesBaseUrl and
 * GetRestServicesCredentials.
 */
using Eu.Teltaza.MilleCommons.Beans;
using Eu.Teltaza.MilleCommons.Beans.Beans;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using log4net;
using Microsoft.Identity.Client;
using RestSharp;
using RestSharp.Authenticators;
using Newtonsoft.Json;

namespace HealthBook
{
    public class manageUserAccounts : IDisposable
    {
        /// <summary>
        /// The connection settings below are static, so they are shared by every instance and hold
        /// whatever the last LoadB2CConfigurations call wrote; an instance made with the
        /// parameterless constructor sees empty strings until some user-id constructor has run.
        /// </summary>
        private static string B2CBaseUrl = string.Empty;

        private static string AppTenant = string.Empty;
        private static string TenantUrl = string.Empty;
        public static string AuthorityBase = string.Empty;

        public static string ROPCPolicy = string.Empty;
        public static string PolicySignIn = string.Empty;

        public static string ROPCAuth_ClientId = string.Empty;
        public static string ROPCAuthoritySignIn = string.Empty;
        public static string ROPCScopeUrl = string.Empty;

        public static string RedirectUri = string.Empty;

        public static string MillewinClient_ClientId = string.Empty;
        public static string MillewinClient_ScopeUrl = string.Empty;
        public static string AuthoritySignIn = string.Empty;

        /// <summary>
        /// Static so that the cache file reads and writes of every instance are serialized, not
        /// just those of one object.
        /// </summary>
        static readonly object fileLock = new object();
        private static ILog _log = LogManager.GetLogger("HealthBook", "manageUserAccounts");
        /// <summary>
        /// Static: constructing an instance for another user id changes the cache file name that
        /// every existing instance uses from then on.
        /// </summary>
        private static string _userid = string.Empty;

        /// <summary>
        /// Selects which of the two cache files BeforeAccessNotification and
        /// AfterAccessNotification touch, so it must be set before an app built by AcquireApp reads
        /// or writes its cache; its default value is Interactive.
        /// </summary>
        private CachingMode _cachemode;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="userid"></param>
        public manageUserAccounts(string userid)
        {
            // The user id is stored before the settings load because every later CachePath call
            // builds the file name from it.
            _userid = userid;
            LoadB2CConfigurations();
        }

        public manageUserAccounts()
        {

        }

        /// <summary>
        /// Reads each setting through the properties manager under nation "IT" and falls back to a
        /// fixed default when the lookup gives null or empty; the composed values are built from
        /// the results, so this order matters.
        /// </summary>
        private void LoadB2CConfigurations()
        {


            B2CBaseUrl = (string)DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("B2C_BaseUrl", "IT");
            if (string.IsNullOrEmpty(B2CBaseUrl))
            {
                B2CBaseUrl = "<B2C_TENANT>";
            }

            // With a base of "mytenant", TenantUrl becomes "mytenant.onmicrosoft.com" and the
            // default AppTenant becomes "mytenant.b2clogin.com".
            TenantUrl = B2CBaseUrl + ".onmicrosoft.com";
            AppTenant = (string)DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("B2C_AppTenant", "IT");
            if (string.IsNullOrEmpty(AppTenant))
            {
                AppTenant = B2CBaseUrl + ".b2clogin.com";
            }

            AuthorityBase = $"https://{AppTenant}/tfp/{TenantUrl}/";
            ROPCPolicy = (string)DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("B2C_SignInPolicyROPC", "IT");
            if (string.IsNullOrEmpty(ROPCPolicy))
            {
                ROPCPolicy = "B2C_1_ROPC_Auth";
            }

            PolicySignIn = (string)DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("B2C_SignInPolicy", "IT");
            if (string.IsNullOrEmpty(PolicySignIn))
            {
                PolicySignIn = "B2C_1A_sign_in";
            }

            ROPCAuth_ClientId = (string)DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("B2C_ROPCAuth_ClientId", "IT");
            if (string.IsNullOrEmpty(ROPCAuth_ClientId))
            {
                ROPCAuth_ClientId = "<ROPC_CLIENT_ID>";
            }

            // The ROPC authority must be built after ROPCPolicy is resolved, for example
            // ".../tfp/mytenant.onmicrosoft.com/B2C_1_ROPC_Auth" with the default policy.
            ROPCAuthoritySignIn = AuthorityBase + ROPCPolicy;
            // A custom-scheme redirect built on the tenant name; AcquireApp only passes it on for
            // the interactive and password-reset flows.
            RedirectUri = "com.teltaza.apps://" + B2CBaseUrl + ".onmicrosoft.com";

            MillewinClient_ClientId = (string)DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("B2C_MillewinHealthBookClient_ClientId", "IT");
            if (string.IsNullOrEmpty(MillewinClient_ClientId))
            {
                MillewinClient_ClientId = "<MILLEWIN_CLIENT_ID>";
            }

            AuthoritySignIn = $"{AuthorityBase}{PolicySignIn}";

            ROPCScopeUrl = "https://" + B2CBaseUrl + ".onmicrosoft.com/api/user_impersonation";
            MillewinClient_ScopeUrl = $"https://{B2CBaseUrl}.onmicrosoft.com/api/user_impersonation";

        }

        /// <summary>
        /// Acquire Access token given a password
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public string GetAccessTokenByUserAndPwd(string username, string password)
        {

            // Set before AcquireApp so that the MSAL cache callbacks load and save the
            // byUserAndPwd file rather than the interactive one.
            _cachemode = CachingMode.byUserAndPwd;
            string[] scopes = new string[] { "openid", "offline_access", ROPCScopeUrl };

            IPublicClientApplication app = AcquireApp(ROPCAuth_ClientId, ROPCAuthoritySignIn);
            IEnumerable<IAccount> accounts = app.GetAccountsAsync().Result;
            AuthenticationResult result = null;

            try
            {
                // NetworkCredential converts the plain password into the SecureString that
                // AcquireTokenByUsernamePassword takes.
                var securePassword = new NetworkCredential(username, password).SecurePassword;
                // Blocking on Result wraps any MSAL failure in an AggregateException, which is why
                // the overload with a message reads InnerException.
                result = app.AcquireTokenByUsernamePassword(scopes, username, securePassword).ExecuteAsync().Result;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            // On success, AfterAccessNotification has already written the refreshed cache, so a
            // later GetAccessTokenSilent can find the byUserAndPwd file.
            return result?.AccessToken;
        }

        /// <summary>
        /// Acquire Access token given a password. Force_cleaning first drops the token kept for
        /// this user, USE_CACHE returns the kept one when still valid; a failure leaves the
        /// token null and its reason in message.
        /// </summary>
        public string GetAccessTokenByUserAndPwd(string username, string password, CachingMode cachingMode, out string message)
        {
            message = string.Empty;
            // Deleting the byUserAndPwd file before signing in means the password flow starts from
            // an empty cache; File.Delete does nothing when the file is absent.
            if (cachingMode == CachingMode.Force_cleaning)
            {
                File.Delete(CachePath(_userid, CachingMode.byUserAndPwd));
            }
            if (cachingMode == CachingMode.USE_CACHE)
            {
                // The silent call may return a token from either cache file, since
                // GetAccessTokenSilent tries the interactive file first. Its expired-password
                // exception is thrown outside the try below, so it reaches the caller instead of
                // filling message.
                string cached = GetAccessTokenSilent();
                if (!string.IsNullOrEmpty(cached))
                {
                    return cached;
                }
            }
            try
            {
                return GetAccessTokenByUserAndPwd(username, password);
            }
            catch (Exception ex)
            {
                // The inner exception carries the MSAL reason because Result wraps it in an
                // AggregateException; for example, wrong credentials yield MSAL's message, not the
                // generic aggregate text.
                message = (ex.InnerException ?? ex).Message;
                return null;
            }
        }

        /// <summary>
        /// Acquire Access token silently given ClientId and Userid
        /// </summary>
        /// <returns></returns>
        public string GetAccessTokenSilent()
        {
            // Tries the interactive cache file first and falls back to the password-flow file only
            // when the interactive file does not exist. The result is null when neither file
            // exists or when silent acquisition fails for any reason other than an expired
            // password.
            AuthenticationResult result = null;

            _cachemode = CachingMode.Interactive;
            // The file is checked before building an app so that no MSAL client is created when
            // there is no cache to read from.
            string filePath = CachePath(_userid, _cachemode);
            _log.Debug("GetAccessTokenSilent - file: " + filePath);
            if (File.Exists(filePath))
            {
                string[] scopes = new string[] { "openid", "offline_access", MillewinClient_ScopeUrl };
                IPublicClientApplication app = AcquireApp(MillewinClient_ClientId, AuthoritySignIn);
                IEnumerable<IAccount> accounts = app.GetAccountsAsync().Result;

                try
                {
                    // Uses the first cached account; if the cache holds none, FirstOrDefault
                    // passes null and MSAL reports that user interaction is required, which lands
                    // in the catch below.
                    result = app.AcquireTokenSilent(scopes, accounts.FirstOrDefault()).ExecuteAsync().Result;
                }
                catch (MsalUiRequiredException ex)
                {
                    _log.Error(ex);
                    // Only an expired password escalates to the caller; other interaction-required
                    // cases just log and return null so the caller can fall back to an interactive
                    // sign-in.
                    if (ex.Classification == UiRequiredExceptionClassification.UserPasswordExpired)
                    {
                        throw new Exception("Eseguire l'accesso per autenticarsi");
                    }
                }
                catch (Exception exc)
                {
                    _log.Error(exc);
                }
            }
            else
            {
                // _cachemode must switch before AcquireApp, or the callbacks would keep reading
                // the interactive file that does not exist.
                _cachemode = CachingMode.byUserAndPwd;
                filePath = CachePath(_userid, _cachemode);
                _log.Debug("GetAccessTokenSilent - file: " + filePath);
                if (File.Exists(filePath))
                {
                    string[] scopes = new string[] { "openid", "offline_access", ROPCScopeUrl };
                    IPublicClientApplication app = AcquireApp(ROPCAuth_ClientId, ROPCAuthoritySignIn);
                    IEnumerable<IAccount> accounts = app.GetAccountsAsync().Result;

                    try
                    {
                        result = app.AcquireTokenSilent(scopes, accounts.FirstOrDefault()).ExecuteAsync().Result;
                    }
                    catch (MsalUiRequiredException ex)
                    {
                        _log.Error(ex);
                        if (ex.Classification == UiRequiredExceptionClassification.UserPasswordExpired)
                        {
                            throw new Exception("Eseguire l'accesso per autenticarsi");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Unlike the interactive branch, a non-UI failure here removes the
                        // password-flow cache so the next call does not retry a broken cache.
                        File.Delete(filePath);
                        _log.Error(ex);
                    }
                    // An empty result, including the swallowed interaction-required case, also
                    // discards the file, so a later silent call finds no stale password-flow
                    // cache.
                    if (string.IsNullOrEmpty(result?.AccessToken))
                    {
                        File.Delete(filePath);
                    }
                }
            }

            return result?.AccessToken;
        }

        /// <summary>
        /// Acquire Access Token Interactively Millewin Client
        /// </summary>
        /// <returns></returns>
        public string GetAccessTokenInteractive(ref string username, string codiceFiscale, IntPtr hWnd)
        {
            // Interactive sign-in uses the sign-in client and the redirect URI, and its tokens are
            // cached in the Interactive file.
            _cachemode = CachingMode.Interactive;
            string[] scopes = new string[] { "openid", "offline_access", MillewinClient_ScopeUrl };
            IPublicClientApplication app = AcquireApp(MillewinClient_ClientId, AuthoritySignIn, RedirectUri);
            IEnumerable<IAccount> accounts = app.GetAccountsAsync().Result;
            AuthenticationResult result = null;
            try
            {
                // The window handle parents the MSAL dialog, and the given username pre-fills the
                // login field; failures below are only logged and leave result null.
                result = app.AcquireTokenInteractive(scopes)
                    .WithParentActivityOrWindow(hWnd)
                    .WithLoginHint(username)
                    .ExecuteAsync().Result;

            }
            catch (MsalUiRequiredException ex)
            {
                _log.Error(ex);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (!string.IsNullOrEmpty(result?.AccessToken))
            {
                try
                {
                    // The token's extension_CodiceFiscale claim must equal the declared fiscal
                    // code. A missing claim makes cfClaim null, so the NullReferenceException
                    // falls into the same catch as a mismatch.
                    var claims = new System.IdentityModel.Tokens.Jwt.JwtSecurityToken(result?.AccessToken).Claims;
                    var cfClaim = claims.FirstOrDefault(c => c.Type.Equals("extension_CodiceFiscale"));
                    if (!cfClaim.Value.Equals(codiceFiscale))
                    {
                        throw new Exception("declared\ndid no match with\nthe account.");
                    }

                }
                catch (Exception ex)
                {
                    _log.Error("GetMillewinClientAccessTokenInteractive - " + ex.Message);
                    // AfterAccessNotification has already saved the new cache by now, so deleting
                    // the Interactive file keeps a token for a different person from being picked
                    // up by GetAccessTokenSilent.
                    File.Delete(CachePath(_userid, _cachemode));
                    throw ex;
                }
                // When the caller passed no username, the ref parameter is filled from the token's
                // emails claim; failure to read it is only logged, and the token is still
                // returned.
                if (string.IsNullOrEmpty(username))
                {
                    //get username from AccessToken JWT
                    try
                    {
                        var token = new System.IdentityModel.Tokens.Jwt.JwtSecurityToken(result?.AccessToken);
                        var upnClaim = token.Claims.FirstOrDefault(c => c.Type.Equals("emails"));
                        username = upnClaim.Value;
                    } catch (Exception ex)
                    {
                        _log.Error("GetMillewinClientAccessTokenInteractive - " + ex.Message);
                    }
                }
            }

            return result?.AccessToken;
        }

        /// <summary>
        /// Delegates to GetAccessTokenInteractive with the username, fiscal code and window handle.
        /// </summary>
        public string GetAccessTokenInteractiveByUsername(ref string username, string codiceFiscale, IntPtr hWnd, CachingMode cachingMode, ref string accountId)
        {
            return GetAccessTokenInteractive(ref username, codiceFiscale, hWnd);
        }

        /// <summary>
        /// Runs the same interactive flow as GetAccessTokenInteractive but against the
        /// password-reset policy authority, so the user resets the password in the MSAL dialog and
        /// a token for the sign-in client is returned and cached in the Interactive file.
        /// </summary>
        public string ResetPassword(ref string username, string codiceFiscale, IntPtr hWnd)
        {
            _cachemode = CachingMode.Interactive;
            string[] scopes = new string[] { "openid", "offline_access", MillewinClient_ScopeUrl };
            // This setting is looked up with an empty nation rather than "IT", and
            // "B2C_1_reset_password" is the fallback.
            string passwordResetPolicy = (string)DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("B2C_ResetPasswordPolicy", "");
            if (string.IsNullOrEmpty(passwordResetPolicy))
            {
                passwordResetPolicy = "B2C_1_reset_password";
            }
            var authorityPasswordReset = AuthorityBase + passwordResetPolicy;
            IPublicClientApplication app = AcquireApp(MillewinClient_ClientId, authorityPasswordReset, RedirectUri);
            IEnumerable<IAccount> accounts = app.GetAccountsAsync().Result;
            AuthenticationResult result = null;
            try
            {
                result = app.AcquireTokenInteractive(scopes)
                    .WithParentActivityOrWindow(hWnd)
                    .WithLoginHint(username)
                    .ExecuteAsync().Result;

            }
            catch (MsalUiRequiredException ex)
            {
                _log.Error(ex);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            // The same fiscal-code check applies as in GetAccessTokenInteractive: a mismatch or a
            // missing claim deletes the Interactive cache file and rethrows.
            if (!string.IsNullOrEmpty(result?.AccessToken))
            {
                try
                {
                    var claims = new System.IdentityModel.Tokens.Jwt.JwtSecurityToken(result?.AccessToken).Claims;
                    var cfClaim = claims.FirstOrDefault(c => c.Type.Equals("extension_CodiceFiscale"));
                    if (!cfClaim.Value.Equals(codiceFiscale))
                    {
                        throw new Exception("declared\ndid no match with\nthe account.");
                    }

                }
                catch (Exception ex)
                {
                    _log.Error("ResetMillewinClientPassword - " + ex.Message);
                    File.Delete(CachePath(_userid, _cachemode));
                    throw ex;
                }
                // As in GetAccessTokenInteractive, the emails claim fills in an empty username
                // through the ref parameter.
                if (string.IsNullOrEmpty(username))
                {
                    //get username from AccessToken JWT
                    try
                    {
                        var token = new System.IdentityModel.Tokens.Jwt.JwtSecurityToken(result?.AccessToken);
                        var upnClaim = token.Claims.FirstOrDefault(c => c.Type.Equals("emails"));
                        username = upnClaim.Value;
                    }
                    catch (Exception ex)
                    {
                        _log.Error("ResetMillewinClientPassword - " + ex.Message);
                    }
                }
            }

            return result?.AccessToken;
        }

        /// <summary>
        /// Acquire MSAL IPublicClientApplication application
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="authority"></param>
        /// <param name="redirectUri"></param>
        /// <returns></returns>
        private IPublicClientApplication AcquireApp(string clientId, string authority, string redirectUri = null)
        {
            var AppBuilder = PublicClientApplicationBuilder
                .Create(clientId)
                .WithB2CAuthority(authority);
            if (!string.IsNullOrEmpty(redirectUri))
            {
                AppBuilder = AppBuilder.WithRedirectUri(redirectUri);
            }
            // MSAL messages at Info level and above go to WriteAppLog, and the false argument
            // keeps personal data out of those messages.
            var publicClientApp = AppBuilder.WithLogging((logLevel, message, containsPii) =>
                {
                    WriteAppLog(logLevel, message, containsPii);
                }, LogLevel.Info, false)
                .Build();

            // These callbacks tie the in-memory cache to the file selected by the current _userid
            // and _cachemode; changing either afterwards redirects later reads and writes.
            publicClientApp.UserTokenCache.SetBeforeAccess(BeforeAccessNotification);
            publicClientApp.UserTokenCache.SetAfterAccess(AfterAccessNotification);

            return publicClientApp;
        }

        /// <summary>
        /// Produces "&lt;assembly name&gt;.cache.&lt;StringToHex of userid&gt;.&lt;mode&gt;.bin3"
        /// in the user profile's Library folder, creating that folder if needed. For an assembly
        /// named HealthBook in Interactive mode, the name is
        /// "HealthBook.cache.&lt;hex&gt;.Interactive.bin3".
        /// </summary>
        private static string CachePath(string userid, CachingMode accesscachemode)
        {
            string cacheDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library");
            if (!Directory.Exists(cacheDir))
            {
                Directory.CreateDirectory(cacheDir);
            }

            return Path.Combine(cacheDir, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + $".cache.{userid.StringToHex()}.{accesscachemode.ToString()}.bin3");
        }

        private void BeforeAccessNotification(TokenCacheNotificationArgs args)
        {
            lock (fileLock)
            {
                string filePath = CachePath(_userid, _cachemode);
                // Passes null when no file exists, so a user without a cache file starts with
                // whatever MSAL does for empty state instead of a read error.
                args.TokenCache.DeserializeMsalV3(File.Exists(filePath) ? File.ReadAllBytes(filePath) : null);
            }
        }
        private void AfterAccessNotification(TokenCacheNotificationArgs args)
        {
            // Writes only when MSAL reports a change, so plain cache reads leave the file
            // untouched.
            if (args.HasStateChanged)
            {
                lock (fileLock)
                {
                    File.WriteAllBytes(CachePath(_userid, _cachemode), args.TokenCache.SerializeMsalV3());
                }
            }
        }

        static void WriteAppLog(LogLevel level, string message, bool containsPii)
        {
            try
            {
                // Appends to MsalLog.txt beside the executing assembly; any I/O failure is logged
                // through log4net and swallowed, so MSAL logging never breaks a token call.
                File.AppendAllText(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "MsalLog.txt"), $"{level} {message}{Environment.NewLine}");
            } catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /**
         * sendVerifyMail
         * Send the verification email
         * emailToVerify: the email address to verify
         * proxy: proxy object
         */
        public void SendVerifyMail(string emailToVerify, WebProxy proxy)
        {
            // Each REST method fetches the base URL and the decrypted basic-auth credentials
            // before its try block, so a failure in these lookups reaches the caller without the
            // wrapping message.
            string url = GetRestServicesBaseUrl();
            string BasicAuth_User, BasicAuth_Pwd;
            GetRestServicesCredentials(out BasicAuth_User, out BasicAuth_Pwd);
            try
            {
                // ServicePointManager settings are process-wide, so each REST call resets the
                // certificate callback and protocol set for all HTTP traffic in the process; the
                // callback accepts a certificate only when there are no SSL policy errors.
                ServicePointManager.ServerCertificateValidationCallback = (a, c, d, e) => e == SslPolicyErrors.None;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var client = new RestClient();
                client.Options.BaseUrl = new Uri(url);
                client.Options.Proxy = proxy;
                var request = new RestRequest();
                request.Method = Method.Get;
                //USER E PWD
                client.Authenticator = new HttpBasicAuthenticator(BasicAuth_User, BasicAuth_Pwd);

                // The timeout is in milliseconds: 10 seconds for the lookup and verification
                // calls, 60 seconds for register and change-password.
                client.Options.MaxTimeout = 10000;
                request.Resource = "/email?destinatari=" + HttpUtility.UrlEncode(emailToVerify);

                request.RequestFormat = DataFormat.None;
                _log.Debug("sendVerifyMail Resource: " + client.Options.BaseUrl + request.Resource);

                var response = client.Execute(request);
                _log.Debug("sendVerifyMail response: " + response.Content);

                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // A non-200 reply surfaces the response body, or the status text when the body
                    // is empty; the catch then prefixes a fixed user message.
                    throw new Exception(string.IsNullOrEmpty(response.Content) ? response.StatusDescription : response.Content);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw new Exception("Errore durante l'invio dell'e-mail\nalla casella indicata.\n" + ex.Message);
            }
        }

        /**
         * checkControlCode
         * Check the sent code
         * emailToVerify: the email address to verify
         * code: the code to verify
         * proxy: proxy object
         */
        public void CheckControlCode(string emailToVerify, string code, WebProxy proxy)
        {
            string url = GetRestServicesBaseUrl();
            string BasicAuth_User, BasicAuth_Pwd;
            GetRestServicesCredentials(out BasicAuth_User, out BasicAuth_Pwd);

            try
            {
                ServicePointManager.ServerCertificateValidationCallback = (a, c, d, e) => e == SslPolicyErrors.None;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var client = new RestClient();
                client.Options.BaseUrl = new System.Uri(url);
                client.Options.Proxy = proxy;
                var request = new RestRequest();
                request.Method = Method.Get;

                //USER E PWD
                client.Authenticator = new HttpBasicAuthenticator(BasicAuth_User, BasicAuth_Pwd);

                client.Options.MaxTimeout = 10000;
                // Only the email is URL-encoded; the code is appended as given.
                request.Resource = "/controlcode?email=" + HttpUtility.UrlEncode(emailToVerify) + "&code=" + code;

                request.RequestFormat = DataFormat.None;
                _log.Debug("checkControlCode Resource: " + client.Options.BaseUrl + request.Resource);

                var response = client.Execute(request);
                _log.Debug("checkControlCode response: " + response.Content);

                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new Exception(string.IsNullOrEmpty(response.Content)? response.StatusDescription : response.Content);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw new Exception("Controllo non riuscito." + ex.Message);
            }
        }

        public void CreateUser(string firstName, string fiscalCode, string lastName, string password, string username, WebProxy proxy)
        {
            string url = GetRestServicesBaseUrl();
            string BasicAuth_User, BasicAuth_Pwd;
            GetRestServicesCredentials(out BasicAuth_User, out BasicAuth_Pwd);

            try
            {
                // The real password goes in the request body, while the separate jsonContent copy
                // masks it as "***" so the debug log never contains it.
                var bodyReq = new { firstName, fiscalCode, lastName, password, username };
                string jsonContent = JsonConvert.SerializeObject(new { firstName, fiscalCode, lastName, password = "***", username });

                ServicePointManager.ServerCertificateValidationCallback = (a, c, d, e) => e == SslPolicyErrors.None;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var client = new RestClient();
                client.Options.BaseUrl = new System.Uri(url);
                client.Options.Proxy = proxy;
                var request = new RestRequest();
                request.Method = Method.Post;
                //USER E PWD
                client.Authenticator = new HttpBasicAuthenticator(BasicAuth_User, BasicAuth_Pwd);
                client.Options.MaxTimeout = 60000;
                request.Resource = "/user/register";
                request.RequestFormat = DataFormat.Json;
                request.AddBody(bodyReq);
                _log.Debug("createUser Resource: " + client.Options.BaseUrl + request.Resource);
                _log.Debug("jsonContent: " + jsonContent);

                var response = client.Execute(request);
                _log.Debug("createUser response: " + response.Content);

                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new Exception(string.IsNullOrEmpty(response.Content) ? response.StatusDescription : response.Content);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw ex;
            }
        }

        public void ChangePwd(string username, string password, string controlCode, WebProxy proxy)
        {
            string url = GetRestServicesBaseUrl();
            string BasicAuth_User, BasicAuth_Pwd;
            GetRestServicesCredentials(out BasicAuth_User, out BasicAuth_Pwd);

            try
            {
                // As in CreateUser, the body carries the real password and only the logged copy is
                // masked.
                var bodyReq = new { password, controlCode, username };
                string jsonContent = JsonConvert.SerializeObject(new { password = "***", controlCode, username });

                ServicePointManager.ServerCertificateValidationCallback = (a, c, d, e) => e == SslPolicyErrors.None;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var client = new RestClient();
                client.Options.BaseUrl = new System.Uri(url);
                client.Options.Proxy = proxy;
                var request = new RestRequest();
                request.Method = Method.Put;
                //USER E PWD
                client.Authenticator = new HttpBasicAuthenticator(BasicAuth_User, BasicAuth_Pwd);

                client.Options.MaxTimeout = 60000;
                request.Resource = "/user/changepwd";
                request.RequestFormat = DataFormat.Json;
                request.AddBody(bodyReq);
                _log.Debug("changePwd Resource: " + client.Options.BaseUrl + request.Resource);
                _log.Debug("jsonContent: " + jsonContent);

                var response = client.Execute(request);
                _log.Debug("changePwd response: " + response.Content);

                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new Exception(string.IsNullOrEmpty(response.Content) ? response.StatusDescription : response.Content);
                }
                // After a successful change, the Interactive cache is removed, so
                // GetAccessTokenSilent no longer returns a token from it and falls back to the
                // password-flow file or to null.
                _cachemode = CachingMode.Interactive;
                string filePath = CachePath(_userid, _cachemode);
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// The service answers 200 when no account exists for the fiscal code, so OK maps to false.
        /// A non-OK reply whose body contains "username" in any letter case maps to true, and any
        /// other reply throws.
        /// </summary>
        public bool ExistAccountForCF(string fiscalCode, WebProxy proxy)
        {
            string url = GetRestServicesBaseUrl();
            string BasicAuth_User, BasicAuth_Pwd;
            GetRestServicesCredentials(out BasicAuth_User, out BasicAuth_Pwd);
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = (a, c, d, e) => e == SslPolicyErrors.None;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var client = new RestClient();
                client.Options.BaseUrl = new System.Uri(url);
                client.Options.Proxy = proxy;
                var request = new RestRequest();
                request.Method = Method.Get;

                //USER E PWD
                client.Authenticator = new HttpBasicAuthenticator(BasicAuth_User, BasicAuth_Pwd);

                client.Options.MaxTimeout = 10000;
                request.Resource = "/user/" + fiscalCode;

                request.RequestFormat = DataFormat.None;
                _log.Debug("existAccountForCF Resource: " + client.Options.BaseUrl + request.Resource);

                var response = client.Execute(request);
                _log.Debug("existAccountForCF response: " + response.Content);

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return false;
                }
                else if (!string.IsNullOrEmpty(response.Content) && response.Content.ToLower().Contains("username"))
                {
                    return true;
                }
                else
                {
                    // An empty but non-null body yields an exception with an empty message here,
                    // since only null falls back to the status text.
                    throw new Exception(response.Content ?? response.StatusDescription);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw new Exception("Controllo non riuscito." + ex.Message);
            }
        }

        private static string GetRestServicesBaseUrl()
        {
            // Unlike the B2C settings, this URL is looked up under nation "EN".
            string url = (string)DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("M2HEmailSvcUrlBase", "EN");
            if (string.IsNullOrEmpty(url))
            {
                url = "https://restservices.example";
            }

            return url;
        }

        /// <summary>
        /// Each credential comes from the properties manager (nations "Safe" and "Box"). When
        /// present it is decrypted and stripped of NUL characters; otherwise a fixed default is
        /// used.
        /// </summary>
        private static void GetRestServicesCredentials(out string BasicAuth_User, out string BasicAuth_Pwd)
        {
            BasicAuth_User = (string)DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "Safe");
            if (string.IsNullOrEmpty(BasicAuth_User))
            {
                BasicAuth_User = "<BASIC_AUTH_USERNAME>";
            }
            else
            {
                BasicAuth_User = DecryptStringFromBytes(BasicAuth_User, "<DES_KEY>", true).Replace("\u0000", string.Empty);
            }
            BasicAuth_Pwd = (string)DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "Box");
            if (string.IsNullOrEmpty(BasicAuth_Pwd))
            {
                BasicAuth_Pwd = "<BASIC_AUTH_PASSWORD>";
            }
            else
            {
                BasicAuth_Pwd = DecryptStringFromBytes(BasicAuth_Pwd, "<DES_KEY>", true).Replace("\u0000", string.Empty);
            }
        }

        /// <summary>
        /// Splits the text on "\n" and then each piece on "\r" or "\n", decrypts each line, and
        /// keeps a line unchanged when its decryption yields empty. Each line gets "\r" appended
        /// and each outer piece "\n", so a single line X becomes D(X) + "\r\n". Without
        /// CompatControlChar, the last two characters are removed, giving D(X). Any exception,
        /// including a null input, returns what was built so far.
        /// </summary>
        private static string DecryptStringFromBytes(string cipherText, string key, bool CompatControlChar = false)
        {
            string decrypted = string.Empty;
            string decryptedLine = string.Empty;
            try
            {
                foreach (string s in cipherText.Split(new string[] { "\n" }, StringSplitOptions.None))
                {
                    foreach (string l in s.Split(new string[] { "\r", "\n" }, StringSplitOptions.None))
                    {
                        decryptedLine = DecryptAccount(l, key);
                        decrypted = decrypted + (!string.IsNullOrEmpty(decryptedLine) ? decryptedLine : l) + "\r";
                    }
                    decrypted += "\n";
                }
                if (!CompatControlChar)
                {
                    decrypted = decrypted.Remove(decrypted.Length - 2);
                }
            }
            catch (Exception)
            {
            }
            return decrypted;
        }
        /// <summary>
        /// DES-decrypts one Base64 line using the first eight characters of the key as UTF-8 bytes
        /// and the fixed IV. The framework's DES defaults apply, which are CBC mode with PKCS7
        /// padding.
        /// </summary>
        private static string DecryptAccount(string data, string key)
        {
            string res = string.Empty;
            byte[] keyArray = new byte[0];

            byte[] IV = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xab, 0xcd, 0xef };
            byte[] encryptedBytes = new byte[data.Length];

            try
            {
                // A key shorter than eight characters makes Substring throw, and that failure,
                // like bad Base64 or bad padding, is swallowed so the method returns an empty
                // string.
                keyArray = Encoding.UTF8.GetBytes(key.Substring(0, 8));
                DESCryptoServiceProvider decryptServiceProvider = new DESCryptoServiceProvider();
                encryptedBytes = Convert.FromBase64String(data);

                MemoryStream memStream = new MemoryStream();
                CryptoStream decStream = new CryptoStream(memStream, decryptServiceProvider.CreateDecryptor(keyArray, IV), CryptoStreamMode.Write);
                decStream.Write(encryptedBytes, 0, encryptedBytes.Length);
                decStream.FlushFinalBlock();
                // Each output byte becomes the char with the same code, so bytes map one to one to
                // characters with no UTF-8 decoding.
                res = new string(memStream.ToArray().Select(Convert.ToChar).ToArray());
            }
            catch (Exception)
            {

            }

            return res;
        }
        public void Dispose()
        {
        }

        /// <summary>
        /// Interactive and byUserAndPwd name the two cache files through ToString in CachePath; the
        /// remaining values only select behaviour in the message overload of
        /// GetAccessTokenByUserAndPwd.
        /// </summary>
        public enum CachingMode
        {
            Interactive = 0,
            byUserAndPwd = 1,
            Force_cleaning,
            ChechOnline,
            USE_CACHE,
            NO_CACHE,
        }
    }
}
