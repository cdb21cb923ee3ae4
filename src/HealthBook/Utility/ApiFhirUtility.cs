/*
 * Wraps calls to a REST API with RestSharp and reads cached message lists from text files beside
 * the application. The static constructor sets the shared base URL and base directory once, before
 * any member is used. Appointment methods build an "agenda" resource path and parameters, pass the
 * JWT to the class's executeRest helpers, and trim the reply with GetTrimmedFhirResponse. When
 * CheckResponseForFile returns true, they also save the trimmed reply under an Output folder.
 * ExecuteGetCall and ExecuteGetCallServer instead build their own client against
 * GenericUtility.xHWApi and return the raw content.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using RestSharp;
using RestSharp.Authenticators;

namespace HealthBook.Utility
{
    internal static partial class ApiFhirUtility
    {
        /// <summary>
        /// Runs once per application domain, before the first static member is touched, so every
        /// method sees BasePath and FHIRBaseURL already set.
        /// </summary>
        static ApiFhirUtility()
        {
            oSalutePersonale = null;
            LastError = "";
            FHIRBaseURL = GenericUtility.GetCalendarUrl();
            BasePath = AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string ElencoMessaggiCloud(string sUserID, string sOperation)
        {
            string ElencoMessaggi = "";
            string sPathFileMessaggi = "";
            // The operation picks the file, and for the PROD operation the user id picks it
            // further. Any other combination leaves the path empty, File.Exists returns false, and
            // the method returns "".
            if (sOperation == "recuperoMessaggiVAL")
                sPathFileMessaggi = BasePath + "/ElencoMessaggiVal.txt";
            else if (sOperation == "recuperoMessaggiINT")
                sPathFileMessaggi = BasePath + "/ElencoMessaggiInt.txt";
            else if (sOperation == "recuperoMessaggiPROD")
            {
                if (sUserID == "UTENTE1")
                    sPathFileMessaggi = BasePath + "/ElencoMessaggiProd.txt";
                else if (sUserID == "UTENTE2")
                    sPathFileMessaggi = BasePath + "/ElencoMessaggiLoginVal.txt";
                else if (sUserID == "UTENTE3")
                    sPathFileMessaggi = BasePath + "/ElencoMessaggiLoginInt.txt";
                else if (sUserID == "UTENTE4")
                    sPathFileMessaggi = BasePath + "/ElencoMessaggiLoginProd.txt";
            }

            if (System.IO.File.Exists(sPathFileMessaggi))
                ElencoMessaggi = System.IO.File.ReadAllText(sPathFileMessaggi);
            return ElencoMessaggi;
        }

        public static string GetFHIRIDFromJWT(string sJWTToken)
        {
            string sFhirId = "";

            // This literal token skips JWT parsing and yields a fixed id. Any other string goes to
            // the JwtSecurityToken constructor, which parses without checking the signature and
            // throws on malformed input. A token with no "fhirpatient" claim gives null, which is
            // still passed to DecodeDataFromApi.
            if (sJWTToken.Equals("emptyJWTTest"))
                sFhirId = "222wf9428ccy";

            else
            {
                var jwtToken = new JwtSecurityToken(sJWTToken);
                sFhirId = jwtToken?.Claims?.FirstOrDefault(e => e.Type.Equals("fhirpatient"))?.Value;
            }
            return DecodeDataFromApi(sFhirId, sJWTToken);
        }

        public static string ListaAppuntamentiPerAgenda(string sJWTToken, string sNoteBookID, string sDate)
        {
            string sRes = "";

            string sOperation = "AppuntamentiPerAgenda";
            string sRequest = "agenda/" + sNoteBookID;

            // One input date gives two forms, sent as the "date" and "dail_ref_day" parameters.
            string DataForReqForStart = GetDateStart(sDate);
            string DataStart = OttieniData(sDate);

            List<RequestParameter> lstParamsReq = new List<RequestParameter>();
            AddOrUpdateAppendParameterString(lstParamsReq, "date", DataForReqForStart.ToString(), ParameterType.GetOrPost);
            AddOrUpdateAppendParameterString(lstParamsReq, "dail_ref_day", DataStart.ToString(), ParameterType.GetOrPost);
            string sResut = executeRestGet(sJWTToken, sOperation, "", sRequest, lstParamsReq);
            if (true)
                sRes = GetTrimmedFhirResponse(sResut, sOperation, "");
            // Writes to Output\AppuntamentiPerAgendaResponse.txt under the application directory.
            // Slashes are stripped from the operation name so it stays one file name. WriteAllText
            // throws if the Output folder does not exist.
            if (CheckResponseForFile())
                File.WriteAllText(GetApplicationDir() + @"\Output" + @"\" + sOperation.Replace(@"/", "") + "Response.txt", sRes);
            return sRes;
        }

        public static string AggiungiAppuntamento(string sJWTToken, string sSurgeryID, string sNoteBookID, string sXML)
        {
            string sOperation = "EdizioneAppuntamentoInTransactionBundle";
            string sRequest = "agenda";
            return executeRestPost(sJWTToken, sOperation, "", sRequest, sXML);
        }

        public static string ExecuteGetCall(string sTokenPathApi) //Metodo che fa giusto la chiamata Get
        {
            string UrlSlash = @"/";
            // A new client is made per call, and "using var" disposes it when the method returns.
            using var restClient = new RestClient();
            restClient.Options.BaseUrl = new Uri(GenericUtility.xHWApi);

            var requestApi = new RestRequest();
            requestApi.Resource = UrlSlash;
            requestApi.Method = Method.Get;
            // The token is sent through JwtAuthenticator. MaxTimeout is in milliseconds, so 60000
            // allows 60 seconds.
            restClient.Authenticator = new JwtAuthenticator(sTokenPathApi);
            restClient.Options.MaxTimeout = 60000;
            requestApi.Resource = UrlSlash;
            requestApi.RequestFormat = DataFormat.Json;

            var responseFHIR = restClient.Execute(requestApi);
            // executeRestResponse sees the response before Content is returned, and Content can be
            // null.
            executeRestResponse(responseFHIR);
            return responseFHIR.Content;
        }

        public static string ConteggioAppuntamentiPerAgenda(string sJWTToken, string sNoteBookID, string sDate = "")
        {
            string sRes = "";
            string sOperation = "ConteggioAppuntamenti";
            string sRequest = "agenda/conteggio";
            // Only an empty string takes today's date in yyyy-MM-dd form. A null sDate throws
            // here.
            if (sDate.Equals(""))
                sDate = DateTime.Now.ToString("yyyy-MM-dd");
            string sResut = executeRestGetWithParams(sJWTToken, sOperation, sRequest, sNoteBookID, new string[] { "data", sDate });
            sRes = GetTrimmedFhirResponse(sResut, sOperation, "");
            if (CheckResponseForFile())
                File.WriteAllText(GetApplicationDir() + @"\Output" + @"\" + sOperation.Replace(@"/", "") + "Response.txt", sRes);
            return sRes;
        }

        public static string ExecuteGetCallServer(string sToken, string sOperation, string sUrlServer)
        {
            string sRequest = "fhir";
            using var restClient = new RestClient();
            restClient.Options.BaseUrl = new Uri(GenericUtility.xHWApi);

            var requestApi = new RestRequest();
            requestApi.Method = Method.Get;
            restClient.Authenticator = new JwtAuthenticator(sToken);
            restClient.Options.MaxTimeout = 60000;
            requestApi.Resource = sRequest;
            requestApi.RequestFormat = DataFormat.Json;

            // For sOperation "Patient" and server "s", the resource becomes
            // "fhir/Patient/?server=s", with the server value appended as given.
            requestApi.Resource = requestApi.Resource + "/" + sOperation;
            requestApi.Resource = requestApi.Resource + "/";
            requestApi.Resource = requestApi.Resource + "?server=" + sUrlServer;
            var response = restClient.Execute(requestApi);
            executeRestResponse(response);
            return response.Content;
        }
    }
}
