/*
 * Sends appointment create, update and delete requests either through a FHIR endpoint with
 * RestSharp or through an older JSON REST path, and returns the service's answer as a string. The
 * public dispatchers ask IsFHIRMethod on every call which path to take. Legacy workers turn the
 * booking XML into a BookingBean, send its JSON through executeRestPost/Put/Delete and trim the
 * reply with GetTrimmedFhirResponse. FHIR workers build a RestRequest with the booking ID as a URL
 * segment, run it through ExecuteRequest, then SaveLastError and LogXMLRequestAndResponse. Each
 * worker passes its return value to LogXMLReturnedToMW before returning.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using Microsoft.CSharp.RuntimeBinder;
using RestSharp;
using Hl7.Fhir.Model;
using Hl7.Fhir.Serialization;
using Newtonsoft.Json;

namespace HealthBook.Utility
{
    internal static partial class ApiFhirUtility
    {
        /// <summary>
        /// Reads a member whose name is known only at runtime, the same as writing
        /// ((dynamic)oTarget).Name. A new call site is built on every call and not cached. Binding
        /// uses ApiFhirUtility as the calling context.
        /// </summary>
        private static object GetDynamicMember(object oTarget, String sMemberName)
        {
            CallSite<Func<CallSite, object, object>> site = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, sMemberName, typeof(ApiFhirUtility), new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
            return site.Target(site, oTarget);
        }

        /// <summary>
        /// Runs two requests in order: a POST that creates the booking, then a PUT that sends the
        /// booking again with the ID returned by the POST. If the POST reply lacks the checked
        /// member, the PUT is skipped and the result stays empty.
        /// </summary>
        public static String AggiungiAppuntamentoLegacy(String sJWTToken, String sNoteBookID, String sBookingXML)
        {
            String sRet = "";
            bool bParseResponse = true;
            String sMethodName = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1561617996 >> 4 ^ -97584025);
            String sResponse = "";
            String sMethodSuffix = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1979784921 ^ -1979803123);
            String sResource = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1445420169 ^ -1445406645);
            HealthBook.BookingBean booking = GetBookingFromXML(sBookingXML);
            String sBody = booking.GetJSON(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(1555051383 + 367047431) ^ 1922080084));
            // The remote call uses the method name joined with a suffix, while trimming and
            // logging use the method name alone.
            sResponse = executeRestPost(sJWTToken, sMethodName + sMethodSuffix, "", sResource, sBody);
            object oResult = JsonConvert.DeserializeObject(sResponse);
            if ((dynamic)GetDynamicMember(oResult, C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1354310552 ^ 1354324160)) != null)
            {
                // The nested value is converted to int through dynamic, so a value that cannot be
                // converted throws here.
                int iBookingID = (int)(dynamic)GetDynamicMember(GetDynamicMember(oResult, C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1334969270 ^ 1334999278)), C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1662532363 ^ 1662531989));
                // The ID is set before the JSON is built again, so the second GetJSON call sees
                // the ID returned by the POST.
                booking.SetID(iBookingID);
                sMethodSuffix = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-913930111 ^ -913902607);
                sResource = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-579460916 >> 6 ^ -9067769);
                sBody = booking.GetJSON(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(961983904 ^ 961990352));
                sResponse = executeRestPut(sJWTToken, sMethodName + sMethodSuffix, "", sResource, sBody);
                JsonConvert.DeserializeObject(sResponse);
                if (bParseResponse)
                {
                    sRet = GetTrimmedFhirResponse(sResponse, sMethodName, "");
                }
            }
            // sResource here is the PUT resource if the second call ran, and still the POST
            // resource if it did not.
            LogXMLReturnedToMW(sResource, sMethodName, "", sRet, true);
            return sRet;
        }

        public static String EliminaAppuntamento(String sJWTToken, String sNoteBookID, String sBookingXML)
        {
            String sRet = "";

            // Chooses between the FHIR path and the older JSON path on every call, using the flag
            // checked by IsFHIRMethod.
            if (IsFHIRMethod(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-1846627387 + -280475747) ^ -2127119030)))
            {
                sRet = EliminaAppuntamentoFhir(sJWTToken, sNoteBookID, sBookingXML);
            }
            else
            {
                sRet = EliminaAppuntamentoLegacy(sJWTToken, sNoteBookID, sBookingXML);
            }

            return sRet;
        }

        public static String EliminaAppuntamentoFhir(String sJWTToken, String sNoteBookID, String sBookingXML)
        {
            String sRet = "";
            // This method always returns an empty string, so a caller can only tell what happened
            // from SaveLastError and the logs.
            String sMethodName = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-379620905 ^ -379635713);
            int iErr = 0;
            HealthBook.FHIRBookingBean booking = GetFHIRBookingFromXML(sBookingXML);
            if (iErr == 0)
            {
                RestClient client = new RestClient();
                client.Options.BaseUrl = new Uri(FHIRBaseURL);
                client.Authenticator = new RestSharp.Authenticators.JwtAuthenticator(sJWTToken);
                // 60000 ms gives the call a 60-second limit.
                client.Options.MaxTimeout = 60000;
                String sResource = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-625810047 + -293081079) ^ -918901214);
                RestSharp.RestRequest request = new RestSharp.RestRequest();
                request.Method = RestSharp.Method.Post;
                request.Resource = sResource;
                // Fills the named placeholder in the resource path with the booking ID. The final
                // true asks RestSharp to URL-encode the value.
                request.AddUrlSegment(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-868748352 >> 4 ^ -54327474), booking.BookingID, true);
                request.RequestFormat = RestSharp.DataFormat.None;
                // client and request are passed by ref, so ExecuteRequest can replace them, and
                // the lines after it use whatever it leaves in place.
                RestSharp.RestResponse response = ExecuteRequest(ref client, ref request, sResource, sMethodName, "", true);
                SaveLastError(response, false);
                LogXMLRequestAndResponse(sResource, sMethodName, "", client, request, response, true);
                // The client is disposed only after LogXMLRequestAndResponse, which still reads
                // from it.
                client.Dispose();
                LogXMLReturnedToMW(sResource, sMethodName, "", sRet, true);
            }
            return sRet;
        }

        public static String EliminaAppuntamentoLegacy(String sJWTToken, String sNoteBookID, String sBookingXML)
        {
            String sRet = "";
            int iParseResponse = 1;
            String sMethodName = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(868243143 >> 4 ^ 54281028);
            String sResponse = "";
            HealthBook.BookingBean booking = GetBookingFromXML(sBookingXML);
            String sResource = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1739051504 >> 6 ^ 27190453);
            String sBody = booking.GetJSON(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(802402955 ^ -1942282306 ^ -1545023211));
            // The delete sends the booking JSON as a request body rather than only an ID in the
            // path.
            sResponse = executeRestDelete(sJWTToken, sMethodName, "", sResource, sBody);
            JsonConvert.DeserializeObject(sResponse);
            if (iParseResponse != 0)
            {
                sRet = GetTrimmedFhirResponse(sResponse, sMethodName, "");
            }

            LogXMLReturnedToMW(sResource, sMethodName, "", sRet, false);
            return sRet;
        }

        public static String ModificaAppuntamento(String sJWTToken, String sNoteBookID, String sBookingXML)
        {
            String sRet = "";
            if (IsFHIRMethod(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(795520579 >> 2 ^ 198897090)))
            {
                sRet = ModificaAppuntamentoFhir(sJWTToken, sNoteBookID, sBookingXML);
            }
            else
            {
                sRet = ModificaAppuntamentoLegacy(sJWTToken, sNoteBookID, sBookingXML);
            }

            return sRet;
        }

        public static String ModificaAppuntamentoFhir(String sJWTToken, String sNoteBookID, String sBookingXML)
        {
            String sRet = "";
            // Sends the booking note as a FHIR Parameters body and builds the result from the
            // Appointment entries in the Bundle that comes back.
            String sMethodName = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(802402955 ^ -1942282306 ^ -1545016473);
            String sJson = "";
            int iErr = 0;
            HealthBook.FHIRBookingBean booking = GetFHIRBookingFromXML(sBookingXML);
            XmlDocument xmlDoc = new XmlDocument();
            // The root is created and attached before the request, so the result is at least the
            // bare root element even when the Bundle has no appointments.
            XmlElement xmlRoot = xmlDoc.CreateElement(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1401700419 ^ 1401700663));
            xmlDoc.AppendChild(xmlRoot);
            if (iErr == 0)
            {
                Hl7.Fhir.Model.Parameters parameters = new Hl7.Fhir.Model.Parameters();
                parameters.Add(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(868243143 >> 4 ^ 54296540), new FhirString(booking.Note));
                RestClient client = new RestClient();
                client.Options.BaseUrl = new Uri(FHIRBaseURL);
                client.Authenticator = new RestSharp.Authenticators.JwtAuthenticator(sJWTToken);
                client.Options.MaxTimeout = 60000;
                String sResource = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(917457104 ^ 228792226 ^ 990651202);
                RestSharp.RestRequest request = new RestSharp.RestRequest();
                request.Method = RestSharp.Method.Post;
                request.RequestFormat = RestSharp.DataFormat.None;
                request.Resource = sResource;
                request.AddUrlSegment(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(868243143 >> 4 ^ 54295838), booking.BookingID, true);
                sJson = parameters.ToJson();
                // The Parameters JSON becomes the raw request body.
                request.AddParameter(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-926044777 << 2 ^ 590798902), sJson, RestSharp.ParameterType.RequestBody, true);
                RestSharp.RestResponse response = ExecuteRequest(ref client, ref request, sResource, sMethodName, "", true);
                SaveLastError(response, false);
                LogXMLRequestAndResponse(sResource, sMethodName, "", client, request, response, true);
                client.Dispose();
                FhirJsonParser parser = new FhirJsonParser();
                sJson = response.Content;
                // Parse<Bundle> throws if the response content is not a valid Bundle. Because the
                // client is already disposed and logged by then, the exchange is recorded even
                // when parsing fails.
                foreach (Bundle.EntryComponent entry in parser.Parse<Bundle>(sJson).Entry)
                {
                    // Entries of any other resource type are skipped. For example, a Bundle
                    // holding two Appointments and one other resource produces two child elements.
                    if (entry.Resource is Appointment)
                    {
                        Appointment appointment = (Appointment)entry.Resource;
                        var sID = appointment.Id;
                        var sComment = appointment.Comment;
                        // The calendar ID comes from the request booking, not the reply, so every
                        // child element carries the same value.
                        var sCalendarID = booking.CalendarID;
                        XmlElement xmlAppointment = xmlDoc.CreateElement(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-(2114785683)) ^ -2114784329));
                        xmlAppointment.SetAttribute(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1094188016 ^ -1783620855 ^ -729292185), sID);
                        xmlAppointment.SetAttribute(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-659343640 ^ -659337760), sCalendarID);
                        xmlAppointment.SetAttribute(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(795520579 >> 2 ^ 198889614), sComment);
                        xmlRoot.AppendChild(xmlAppointment);
                    }
                }

                // InnerXml returns the whole document as one string, starting at the root element.
                sRet = xmlDoc.InnerXml;
                LogXMLReturnedToMW(sResource, sMethodName, "", sRet, true);
            }
            return sRet;
        }

        public static String ModificaAppuntamentoLegacy(String sJWTToken, String sNoteBookID, String sBookingXML)
        {
            String sRet = "";
            int iParseResponse = 1;
            String sMethodName = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(~-581037572 ^ 581019729);
            String sResponse = "";
            HealthBook.BookingBean booking = GetBookingFromXML(sBookingXML);
            String sResource = C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-848558565 >> 4 ^ -53036059);
            String sBody = booking.GetJSON(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-579460916 >> 6 ^ -9067533));
            // Updates are sent as a single PUT with the booking JSON. Unlike the add path, there
            // is no follow-up request.
            sResponse = executeRestPut(sJWTToken, sMethodName, "", sResource, sBody);
            JsonConvert.DeserializeObject(sResponse);
            if (iParseResponse != 0)
            {
                sRet = GetTrimmedFhirResponse(sResponse, sMethodName, "");
            }

            LogXMLReturnedToMW(sResource, sMethodName, "", sRet, false);

            return sRet;
        }

        /// <summary>
        /// Takes two extra inputs, a practitioner reference and a user code, and passes them
        /// unchanged to the FHIR worker. It does so only when IsFHIRMethod selects FHIR for this
        /// operation.
        /// </summary>
        public static String AggiungiAppuntamentoFuoriOrario(String sJWTToken, String sNoteBookID, String sBookingXML, String sFHIRRefPractitioner, String sUserCF)
        {
            String sRet = "";
            if (IsFHIRMethod(C3FDRDvsrBdfdf49r0E.ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-625810047 + -293081079) ^ -918907916)))
            {
                sRet = AggiungiAppuntamentoFuoriOrarioFhir(sJWTToken, sNoteBookID, sBookingXML, sFHIRRefPractitioner, sUserCF);
            }
            return sRet;
        }
    }
}
