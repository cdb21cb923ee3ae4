using C3FDRDvsrBdfdf49r0E;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using RequestParameters;

namespace HealthBook.Utility
{
    internal static partial class ApiFhirUtility
    {
        /// <summary>
        /// Both apiId and parametersJson are sent as GET or POST parameters rather than headers,
        /// despite the list name.
        /// </summary>
        public static string DistribuzioneAppuntamentiPerAgendaLegacy(string pathParam, string apiId, string parametersJson)
        {
            string res = "";

            // Manage Request.
            // ==============.
            var _method = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1089954623 ^ 1089938991);
            string jsonResponse = "";
            string resource = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(159191703 ^ 159212689);
            var userHeaders = new List<RequestParameter>();
            AddOrUpdateAppendParameterString(userHeaders, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(959054053 ^ 959084237), apiId, ParameterType.GetOrPost);
            AddOrUpdateAppendParameterString(userHeaders, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(~-1317549155 ^ 1317552674), parametersJson, ParameterType.GetOrPost);

            // Esegui l'invocazione della richiesta
            jsonResponse = executeRestGet(pathParam, _method, "", resource, userHeaders);
            // The raw JSON is passed through the same response parser as the notes call before
            // logging, so the logged and returned text match.
            res = GetTrimmedFhirResponse(jsonResponse, _method, "");

            // Log response comunication.
            // ==========================.
            LogXMLReturnedToMW(resource, _method, "", res, false);
            return res;
        }

        /// <summary>
        /// Return the notes of a notebook for the given date.
        /// </summary>
        /// <param name="sJWTToken">token JWT </param>
        /// <param name="sNoteBookID">id dell'Agenda </param>
        /// <param name="sDate">data  </param>
        /// <returns>
        /// la lista delle note di un Agenda
        /// </returns>
        public static string DistribuzioneNotePerAgenda(string sJWTToken, string sNoteBookID, string sDate)
        {
            // Nuova API.
            // ==========.
            string res = "";
            // A configuration flag picks the newer service call; when it is off, the older call is
            // kept as the fallback with the same arguments.
            if (IsFHIRMethod(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1793466062 ^ 1793481622)))
                res = DistribuzioneNotePerAgendaFhir(sJWTToken, sNoteBookID, sDate);   // Nuova API.
            else
                res = DistribuzioneNotePerAgendaLegacy(sJWTToken, sNoteBookID, sDate);   // Vecchia API.

            return res;
        }
        /// <summary>
        /// Return the notes of a notebook for the given date.
        /// </summary>
        /// <param name="jwtToken">token JWT </param>
        /// <param name="IdNotebook">id dell'Agenda </param>
        /// <param name="dtData">data  </param>
        /// <returns>
        /// la lista delle note di un Agenda
        /// </returns>
        public static string DistribuzioneNotePerAgendaFhir(string jwtToken, string IdNotebook, string dtData)
        {
            string lResult = "";
            // Set HTTP Method.
            var _method = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1217264039 ^ 1217248511);

            RestClient client = new RestClient();
            client.Options.BaseUrl = new Uri(FHIRBaseURL);
            // The bearer token comes from the caller on every call; nothing here caches or
            // refreshes it.
            client.Authenticator = new JwtAuthenticator(jwtToken);
            // RestSharp timeouts are in milliseconds, so 60000 gives the notes call up to one
            // minute.
            client.Options.Timeout = 60000;
            string s = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1922848627 ^ -1922834873);
            var request = new RestRequest();
            request.Method = Method.Get;
            // The notebook id and two values derived from the same dtData go as GET query
            // parameters; the trailing true asks RestSharp to URL-encode them.
            RestRequestExtensions.AddParameter(request, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-341092836 ^ -341106636), IdNotebook, ParameterType.GetOrPost, true);
            RestRequestExtensions.AddParameter(request, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1287612489 << 3 ^ -1710962626), GetDateStart(dtData), ParameterType.GetOrPost, true);
            RestRequestExtensions.AddParameter(request, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1064970355 ^ -1064984039), GetDateEnd(dtData), ParameterType.GetOrPost, true);
            request.Resource = s;
            request.RequestFormat = DataFormat.Json;
            // The send helper receives client and request by ref, so it may replace either before
            // the status check and logging below read them.
            var responseMilleware_GetReport = ExecuteRequest(ref client, ref request, s, _method, "", true);
            SaveLastError(responseMilleware_GetReport, false);
            LogXMLRequestAndResponse(s, _method, "", client, request, responseMilleware_GetReport, true);

            // The result is parsed from the raw response body with the same method value used for
            // the request, so both must stay aligned.
            lResult = GetTrimmedFhirResponse(responseMilleware_GetReport.Content, _method, "");
            LogXMLReturnedToMW(s, _method, "", lResult, true);

            return lResult;
        }
    }
}
