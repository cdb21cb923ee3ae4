namespace HealthBook.Utility
{
    using Hl7.Fhir.Model;
    using Hl7.Fhir.Serialization;
    using RestSharp;
    using RestSharp.Authenticators;
    using System;

    internal static partial class ApiFhirUtility
    {
        /// <param name="sJWTToken">Token JWT.</param>
        /// <param name="sNoteBookID">ID del NoteBook correlato.</param>
        public static string DettagliAgenda(string sJWTToken, string sNoteBookID)
        {
            var sResult = "";

            // The STU3 call runs only when IsFHIRMethod accepts the given key; otherwise the empty
            // string is returned and no request is made.
            if (IsFHIRMethod(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-674725258 ^ -674707778)))
                sResult = DettagliAgendaSTU3(sJWTToken, sNoteBookID);

            return sResult;
        }

        /// <param name="sJWTToken">Token JWT.</param>
        /// <param name="sNoteBookID">ID del NoteBook correlato.</param>
        public static string DettagliAgendaSTU3(string sJWTToken, string sNoteBookID)
        {
            // The password decrypts the reply in this method and is also passed to the logging
            // helpers.
            string sResult = "", sEncryptPassword = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1652966639 ^ 1652949031);

            RestClient client = new RestClient(baseUrl: new Uri(FHIRBaseURL)); client.Authenticator = new JwtAuthenticator(sJWTToken);

            // Sixty-second ceiling on the whole call; the value is in milliseconds.
            client.Options.MaxTimeout = 60000;

            string sResource = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-616182058 ^ -616187370);
            RestRequest request = new RestRequest(sResource, Method.Get);
            // The calendar ID fills a URL segment of the resource template; the final argument
            // sets whether the value is URL-encoded.
            request.AddUrlSegment(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(1432461117 - 1762052960) ^ -329603277), sNoteBookID, true);

            // The resource is set again after the constructor so that ExecuteRequest receives the same
            // template it is also given as sResource.
            request.Resource = sResource;
            request.RequestFormat = DataFormat.Json;
            // ExecuteRequest takes the client and request by ref, so it may replace either one; the
            // lines below must read the variables only after this call.
            RestResponse response = ExecuteRequest(ref client, ref request, sResource, sEncryptPassword, "", true);
            SaveLastError(response, false); LogXMLRequestAndResponse(sResource, sEncryptPassword, "", client, request, response, true);
            // The body is handed to GetTrimmedFhirResponse with the same password used for the request, so
            // both must come from the same literal for the reply to decode.
            sResult = GetTrimmedFhirResponse(response.Content, sEncryptPassword, ""); LogXMLReturnedToMW(sResource, sEncryptPassword, "", sResult, true);
            return sResult;
        }

        /// <param name="sJWTToken">Token JWT.</param>
        /// <param name="sNoteBookID">ID del NoteBook correlato.</param>
        public static string PartecipantiAgenda(string sJWTToken, string sNoteBookID)
        {
            var sResult = "";

            // Same gate as the calendar details: with the check false the caller gets an empty
            // string, not an error.
            if (IsFHIRMethod(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-2049132197 ^ -2049114701)))
                sResult = PartecipantiAgendaSTU3(sJWTToken, sNoteBookID);

            return sResult;
        }

        public static string PartecipantiAgendaSTU3(string sJWTToken, string sNoteBookID)
        {
            string sResult = "", sEncryptPassword = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-848558565 >> 4 ^ -53050231), sJson = ""; Parameters parameters = new Parameters();

            // The FHIR reference is built by concatenation, so sNoteBookID is sent as given with
            // no escaping or validation.
            parameters.Add(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(959054053 ^ 959084003), new ResourceReference(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1401700419 ^ 1401697645) + sNoteBookID));

            RestClient client = new RestClient(baseUrl: new Uri(FHIRBaseURL));
            client.Authenticator = new JwtAuthenticator(sJWTToken);
            client.Options.MaxTimeout = 60000;

            string sResource = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(460692971 + -598518460) ^ -137853333);
            RestRequest request = new RestRequest(); request.Method = Method.Post;
            // Parameters is serialized to JSON and sent as the raw request body of a POST; the
            // request itself carries no resource arguments in the URL.
            sJson = parameters.ToJson(); request.AddParameter(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(421067732 ^ 421047742), sJson, ParameterType.RequestBody, true);
            request.Resource = sResource;
            // Order matters: the response is checked, then logged raw, then decrypted, then the
            // plain result is logged.
            request.RequestFormat = DataFormat.Json; RestResponse response = ExecuteRequest(ref client, ref request, sResource, sEncryptPassword, "", true); SaveLastError(response, false); LogXMLRequestAndResponse(sResource, sEncryptPassword, "", client, request, response, true); sJson = response.Content; sResult = GetTrimmedFhirResponse(sJson, sEncryptPassword, ""); LogXMLReturnedToMW(sResource, sEncryptPassword, "", sResult, true); return sResult;
        }

        /// <summary>
        ///     SARANNO ESTRATTI TUTTI GLI APPUNTAMENTI PER LA DATA SELEZIONATA E PER L'AGENDA SELEZIONATA.
        /// </summary>
        /// <param name="sJWTToken">Token JWT.</param>
        /// <param name="sNoteBookID">ID del NoteBook correlato.</param>
        /// <param name="sDate">Data dell'Agenda selezionata.</param>
        public static string DistribuzioneAppuntamentiPerAgenda(string sJWTToken, string sNoteBookID, string sDate)
        {
            var sResult = "";

            // Unlike the other two entry points, a false check falls back to DistribuzioneAppuntamentiPerAgendaLegacy with the
            // same three arguments instead of returning empty.
            if (IsFHIRMethod(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(~1521654984 ^ -1521670617)))
                sResult = DistribuzioneAppuntamentiPerAgendaSTU3(sJWTToken, sNoteBookID, sDate);
            else
                sResult = DistribuzioneAppuntamentiPerAgendaLegacy(sJWTToken, sNoteBookID, sDate);

            return sResult;
        }

        public static string DistribuzioneAppuntamentiPerAgendaSTU3(string sJWTToken, string sNoteBookID, string sDate)
        {
            string sResult = ""; string sEncryptPassword = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(1555051383 + 367047431) ^ 1922081646), sJson = ""; Parameters parameters = new Parameters();
            // Both bounds come from the same sDate through GetDateStart and GetDateEnd, so one date
            // string yields a single range for the day; the third parameter references the
            // calendar by prefix plus sNoteBookID.
            parameters.Add(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1546422989 ^ 1546452811), new FhirDateTime(GetDateStart(sDate))); parameters.Add(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(642963584 ^ 642952468), new FhirDateTime(GetDateEnd(sDate))); parameters.Add(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-56523481 ^ -56496095), new ResourceReference(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1042159133 ^ 1042178867) + sNoteBookID));

            RestClient client = new RestClient(baseUrl: new Uri(FHIRBaseURL));
            client.Authenticator = new JwtAuthenticator(sJWTToken);
            client.Options.MaxTimeout = 60000;

            string sResource = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1979784921 ^ -1979804427);
            RestRequest request = new RestRequest(); request.Method = Method.Post;
            sJson = parameters.ToJson(); request.AddParameter(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(917457104 ^ 228792226 ^ 990644504), sJson, ParameterType.RequestBody, true);
            request.Resource = sResource;
            request.RequestFormat = DataFormat.Json; RestResponse response = ExecuteRequest(ref client, ref request, sResource, sEncryptPassword, "", true); SaveLastError(response, false); LogXMLRequestAndResponse(sResource, sEncryptPassword, "", client, request, response, true); sJson = response.Content; sResult = GetTrimmedFhirResponse(sJson, sEncryptPassword, ""); LogXMLReturnedToMW(sResource, sEncryptPassword, "", sResult, true); return sResult;
        }
    }
}
