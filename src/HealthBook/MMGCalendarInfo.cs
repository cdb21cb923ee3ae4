/*
 * Wraps a remote REST service for a calendar user lookup, reading and changing an organization
 * alias, and creating, deleting and listing locations. Each method takes the same path: it sets
 * the process-wide TLS protocols, builds a fresh RestClient from the Url, Proxy and Timeout values
 * current at call time, joins the caller's identifiers onto a resource prefix and suffix, runs the
 * request synchronously and treats only HTTP 200 as success. Most methods log failures through the
 * shared static logger and return null, false or an empty list, while ChangeOrganizationAlias
 * rethrows instead. Every call except GetCalendarUserInfo sends a JWT passed in by the caller.
 */
using Beans;
using Miele;
using log4net;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Utility;

namespace HealthBook
{
    /// <summary>
    /// Holds only connection settings and no per-call state, so one instance can serve any number
    /// of calls; each method builds its own client and request.
    /// </summary>
    public class MMGCalendarInfo
    {
        /// <summary>
        /// Static and shared by every instance; the static constructor fills it before any instance
        /// method can run.
        /// </summary>
        private static ILog _logger = null; 
        private WebProxy _proxy = null;
        private string _url = null;
        private int _timeOut = 0;
        /// <summary>
        /// These setters can change at any time after construction, and each method reads them
        /// again when it builds its client, so a change takes effect on the next call.
        /// </summary>
        public WebProxy Proxy { get => _proxy; set => _proxy = value; }
        public string Url { get => _url; set => _url = value; }
        /// <summary>
        /// Handed to RestSharp's MaxTimeout, which RestSharp treats as milliseconds.
        /// </summary>
        public int Timeout { get => _timeOut; set => _timeOut = value; }


        static MMGCalendarInfo() 
        {
            _logger = LogManager.GetLogger("HealthBook", "MMGCalendarInfo");
        }
        /// <summary>
        /// Stores the values unchecked; a null or malformed url only fails later, when a method
        /// calls new Uri inside its try block, and it is then logged like any other error.
        /// </summary>
        public MMGCalendarInfo(String url, int timeout, WebProxy proxy)
        { 
            Url = url;
            Timeout = timeout;
            Proxy = proxy;
        }

        /// <summary>
        /// Sends an unauthenticated GET whose path joins the two arguments between fixed segments,
        /// and deserializes a License from a 200 body. Any other status, transport error or parse
        /// error leaves the result null, so callers must check for null.
        /// </summary>
        public License GetCalendarUserInfo(String codiceFiscale, String regione)
        {
            License response = null;

            try
            {
                // This assignment changes a static, process-wide setting, so it affects every
                // ServicePointManager-based connection in the process, not just this client.
                ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls12 |
                                                                    SecurityProtocolType.Tls11 |
                                                                    SecurityProtocolType.Tls);
                RestClient client = new RestClient();
                client.Options.BaseUrl = new Uri(this.Url);
                client.Options.Proxy = this.Proxy;
                RestRequest request = new RestRequest();
                request.Method = Method.Get;
                // Set on the client options before Execute, so it applies to this one request.
                client.Options.MaxTimeout = Timeout;
                // The arguments are joined exactly as given, with no escaping. For example,
                // arguments "X" and "Y" give prefix + "X" + middle segment + "Y".
                request.Resource = CoreManager.RES_CALENDAR_USER +
                                                              codiceFiscale +
                                                              CoreManager.RES_CALENDAR_REGION +
                                                              regione;
                request.RequestFormat = DataFormat.Json;
                _logger.Debug(CoreManager.LOG_RUN_API_MMG_URL + client.Options.BaseUrl?.ToString() + request.Resource);
                try
                {
                    // execute the request
                    RestResponse restResponse = client.Execute(request);
                  
                    // Only 200 counts; a 201 or 204 reply falls to the else branch, and if
                    // RestSharp set no ErrorMessage nothing is logged and null is returned.
                    if (restResponse.StatusCode == HttpStatusCode.OK)
                    {
                        // Assigned only after deserialization succeeds, so a parse exception
                        // caught below still leaves response null. A literal JSON null body also
                        // yields null.
                        response = JsonConvert.DeserializeObject<License>(restResponse.Content);
                        _logger.Debug(CoreManager.LOG_RUN_API_MMG_RESPONSE_OK + restResponse.Content);
                    }
                    else if (!String.IsNullOrEmpty(restResponse.ErrorMessage))
                        _logger.Error(restResponse.ErrorMessage);
                }
                catch (Exception ex)
                {
                    // This inner catch covers Execute and deserialization, while the outer one
                    // covers client setup such as a bad Url, and both log and fall through to
                    // return the default.
                    _logger.Error(ex);
                }

            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            return response;
        }

        /// <summary>
        /// Sends a POST with a JWT to read an organization, identified by the id placed in the
        /// path, and returns the deserialized Organization on 200 or null on any failure.
        /// </summary>
        public Organization GetOrganizationAlias(String organizationId, String jwtToken)
        {
            Organization response = null;
            try
            {
                ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls12 |
                                                                    SecurityProtocolType.Tls11 |
                                                                    SecurityProtocolType.Tls);

                RestClient client = new RestClient();
                client.Options.BaseUrl = new Uri(this.Url);
                client.Options.Proxy = this.Proxy;
                RestRequest request = new RestRequest();
                request.Method = Method.Post;
                // RestSharp's JwtAuthenticator sends the token as a Bearer Authorization header on
                // each request the client makes.
                client.Authenticator = new JwtAuthenticator(jwtToken);
                client.Options.MaxTimeout = Timeout;
                request.Resource = CoreManager.RES_ORGANIZATION_ALIAS +
                                                              organizationId +
                                                              CoreManager.RES_ORGANIZATION_ENCODING;
                request.RequestFormat = DataFormat.Json;
                _logger.Debug(CoreManager.LOG_RUN_API_MMG_URL + client.Options.BaseUrl?.ToString() + request.Resource);
                try
                {
                    // execute the request
                    RestResponse restResponse = client.Execute(request);

                    if (restResponse.StatusCode == HttpStatusCode.OK)
                    {
                        response = JsonConvert.DeserializeObject<Organization>(restResponse.Content);
                        _logger.Debug(CoreManager.LOG_RUN_API_MMG_RESPONSE_OK + restResponse.Content);
                    }
                    else if (!String.IsNullOrEmpty(restResponse.ErrorMessage))
                        _logger.Error(restResponse.ErrorMessage);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            return response;
        }

        /// <summary>
        /// Posts the organization as JSON to a path built from its id, and returns true on 200. Any
        /// other status throws, so the method never returns false; callers must handle exceptions
        /// instead of checking the result.
        /// </summary>
        public bool ChangeOrganizationAlias(String jwtToken, Organization organization)
        {
            bool response = false;

            try
            {
                ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls12 |
                                                                    SecurityProtocolType.Tls11 |
                                                                    SecurityProtocolType.Tls);
                RestClient client = new RestClient();
                client.Options.BaseUrl = new Uri(this.Url);
                client.Options.Proxy = this.Proxy;
                RestRequest request = new RestRequest();
                request.Method = Method.Post;
                client.Authenticator = new JwtAuthenticator(jwtToken);
                client.Options.MaxTimeout = Timeout;
                // Reads organization.id before the call, so a null organization throws here, is
                // caught by the outer block, logged and rethrown.
                request.Resource = CoreManager.RES_ORGANIZATION_ALIAS + organization.id +
                                                              CoreManager.RES_ORGANIZATION_DECODING;
                request.RequestFormat = DataFormat.Json;
                // With RequestFormat set to Json, RestSharp serializes the object into the request
                // body.
                request.AddBody(organization);
                // Logs the timeout value, not the base URL, in front of the resource path.
                _logger.Debug(CoreManager.LOG_RUN_API_MMG_URL + client.Options.MaxTimeout.ToString() + request.Resource);

                try
                {
                    // execute the request
                    RestResponse restResponse = client.Execute(request);

                    if (restResponse.StatusCode == HttpStatusCode.OK)
                    {
                        response = true;
                        _logger.Debug(CoreManager.LOG_RUN_API_MMG_RESPONSE_OK + restResponse.Content);
                    }
                    else
                    {
                        // Uses the response body as the message when there is one, and the HTTP
                        // status description otherwise.
                        _logger.Error(String.IsNullOrEmpty(restResponse.Content) ? restResponse.StatusDescription : restResponse.Content);
                        throw new Exception(String.IsNullOrEmpty(restResponse.Content) ? restResponse.StatusDescription : restResponse.Content);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                    // Rethrows to the outer catch, which logs the same exception again and
                    // rethrows it to the caller, so one failure is logged up to three times.
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw ex;
            }
            // Reached only after a 200, so the value here is always true.
            return response;
        }


        /// <summary>
        /// Posts the location as JSON to a fixed resource and returns the server's version of the
        /// location from a 200 body, or null on any failure.
        /// </summary>
        public MilleLocation LocationCreate(MilleLocation location, String jwtToken)
        {
            MilleLocation response = null;
            try
            {
                ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls12 |
                                                                    SecurityProtocolType.Tls11 |
                                                                    SecurityProtocolType.Tls);
                RestClient client = new RestClient();
                client.Options.BaseUrl = new Uri(this.Url);
                client.Options.Proxy = this.Proxy;
                client.Authenticator = new JwtAuthenticator(jwtToken);

                RestRequest request = new RestRequest();
                request.Method = Method.Post;
                client.Options.MaxTimeout = Timeout;
                request.Resource = CoreManager.RES_LOCATION_CREATE;
                request.RequestFormat = DataFormat.Json;
                request.AddBody(location);
                _logger.Debug(CoreManager.LOG_RUN_API_MMG_URL + client.Options.MaxTimeout.ToString() + request.Resource);
                // This log entry serializes the location with Newtonsoft, separately from the body
                // RestSharp serializes for the request.
                _logger.Debug(CoreManager.LOG_RUN_API_MMG_REQUEST + JsonConvert.SerializeObject(location));
                try
                {
                    // execute the request
                    RestResponse restResponse = client.Execute(request);
                   
                    // Any status other than 200 returns null, and the error is logged only when
                    // RestSharp set an ErrorMessage.
                    if (restResponse.StatusCode == HttpStatusCode.OK)
                    {
                        response = JsonConvert.DeserializeObject<MilleLocation>(restResponse.Content);
                        _logger.Debug(CoreManager.LOG_RUN_API_MMG_RESPONSE_OK + restResponse.Content);
                    }
                    else if (!String.IsNullOrEmpty(restResponse.ErrorMessage))
                        _logger.Error(restResponse.ErrorMessage);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            return response;
        }

        /// <summary>
        /// Issues a POST, not a DELETE, to a path that puts locationId between two fixed segments,
        /// and sends no body. Returns true only on 200, and false on any other status or exception.
        /// </summary>
        public bool LocationDelete(String locationId,  String jwtToken)
        {
            bool response = false;
            try
            {
                ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls12 |
                                                                    SecurityProtocolType.Tls11 |
                                                                    SecurityProtocolType.Tls);
                RestClient client = new RestClient();
                client.Options.BaseUrl = new Uri(this.Url);
                client.Options.Proxy = this.Proxy;
                client.Authenticator = new JwtAuthenticator(jwtToken);
                RestRequest request = new RestRequest();
                request.Method = Method.Post;
                client.Options.MaxTimeout = Timeout;
                request.Resource = CoreManager.RES_LOCATION_DELETE +
                                                              locationId +
                                                              CoreManager.RES_LOCATION_UPDATE;
                request.RequestFormat = DataFormat.Json;
                _logger.Debug(CoreManager.LOG_RUN_API_MMG_URL + client.Options.BaseUrl?.ToString() + request.Resource);
                try
                {
                    // execute the request
                    RestResponse restResponse = client.Execute(request);

                    // A false result does not show whether the server refused the request or it
                    // never arrived; only the log tells them apart.
                    if (restResponse.StatusCode == HttpStatusCode.OK)
                    {
                        response = true;
                        _logger.Debug(CoreManager.LOG_RUN_API_MMG_RESPONSE_OK + restResponse.Content);
                    }
                    else if (!String.IsNullOrEmpty(restResponse.ErrorMessage))
                        _logger.Error(restResponse.ErrorMessage);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }

            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            return response;
        }

        /// <summary>
        /// Posts, with no body, to a path built around practitionerId, and returns the locations
        /// from a 200 body.
        /// </summary>
        public List<MilleLocation> LocationList(String practitionerId, String jwtToken)
        {
            // Starts as an empty list, so any failure returns an empty list rather than null.
            List<MilleLocation> response = new List<MilleLocation>();
            try
            {
                ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls12 |
                                                                    SecurityProtocolType.Tls11 |
                                                                    SecurityProtocolType.Tls);
                RestClient client = new RestClient();
                client.Options.BaseUrl = new Uri(this.Url);
                client.Options.Proxy = this.Proxy;
                client.Authenticator = new JwtAuthenticator(jwtToken);
                RestRequest request = new RestRequest();
                request.Method = Method.Post;
                client.Options.MaxTimeout = Timeout;
                request.Resource = CoreManager.RES_LOCATION_LIST +
                                                              practitionerId +
                                                              CoreManager.RES_LOCATION_DECODING;
                request.RequestFormat = DataFormat.Json;
                _logger.Debug(CoreManager.LOG_RUN_API_MMG_URL + client.Options.BaseUrl?.ToString() + request.Resource);
                try
                {
                    // execute the request
                    RestResponse restResponse = client.Execute(request);

                    if (restResponse.StatusCode == HttpStatusCode.OK)
                    {
                        // Replaces the empty list only when parsing succeeds; a body of JSON null
                        // would make the result null, so callers cannot fully rely on a non-null
                        // list.
                        response = JsonConvert.DeserializeObject<List<MilleLocation>>(restResponse.Content);
                        _logger.Debug(CoreManager.LOG_RUN_API_MMG_RESPONSE_OK + restResponse.Content);
                    }
                    else if (!String.IsNullOrEmpty(restResponse.ErrorMessage))
                        _logger.Error(restResponse.ErrorMessage);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }

            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            // An empty list here means either that no locations exist or that the call failed, and
            // the two cases can only be told apart through the log.
            return response;
        }
    }
}
