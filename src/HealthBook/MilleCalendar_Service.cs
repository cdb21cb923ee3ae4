/*
 * Wraps a cloud calendar back end for the host program: agenda, slot, appointment and daily-note
 * operations that each return an XML string. Each public operation asks IsFHIRMethod which route
 * to take. The _FHIR variant sends FHIR Parameters or search queries to FHIRBaseURL through
 * ExecuteRequest; the _WEBAPI variant calls BaseURL through the MakeGetRequest, MakePostRequest,
 * MakePutRequest and MakeDelRequest helpers. Replies are either walked as FHIR Bundles into small
 * XML documents, or turned from JSON into XML under a LISTA_ELEMENTI root and then reshaped by an
 * optional per-operation stylesheet. Shared static state is the two base URLs, the last transport
 * error and an optional logger, and a logging setting makes requests, raw replies and final XML
 * land as files under temp\agenda.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Linq;
using RestSharp;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Xml.Xsl;
using System.Globalization;
using System.Diagnostics;
using Eu.Teltaza.MilleCommons.Utility;
using System.Net.NetworkInformation;
using System.Web;
using System.Security.Cryptography;
using System.Xml.XPath;
using RestSharp.Authenticators;
using log4net;
using MParameter = RequestParameters.RequestParameter;

using Hl7.Fhir.Rest;
using Hl7.Fhir.Model;
using Hl7.Fhir.Serialization;
using DAO;

namespace HealthBook
{
    /// <summary>
    /// All state lives in static fields that are initialised the first time the class is used.
    /// Every caller therefore shares LastError and oSalutePersonale, and the base URLs stay fixed
    /// for the life of the process.
    /// </summary>
    internal static class MilleCalendar_Service
    {
        /// <summary>
        /// Resolved once, when the class is first touched, from the region property
        /// CalendarBackendUrl. Every WEBAPI helper builds new Uri(BaseURL) from it, so a malformed
        /// value makes each of those calls throw UriFormatException. A later change to the property
        /// is not seen until the process restarts.
        /// </summary>
        private static string BaseURL = (string)DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("MilleBook", "CalendarBackendUrl", "https://calendar-backend.example/api");

        // Agenda Cloud
        public static SalutePersonale? oSalutePersonale = null;
        /// <summary>
        /// Written only by HandleResponse, when RestSharp attaches an exception to a reply. No code
        /// in this class resets it, so GetLastError keeps returning the latest such failure even
        /// after later calls succeed. It is an empty string until the first failure.
        /// </summary>
        private static string LastError = "";

        /// <summary>
        /// Resolved once at class initialisation from the shared utility. Every FHIR call,
        /// including GetFHIRIDFromFiscalCode, builds its RestClient base address from this value.
        /// </summary>
        private static string FHIRBaseURL = Utility.GenericUtility.GetCalendarUrl();

        /// <summary>
        /// Application base directory. The XSLT folder, temp\agenda and the messaggi folder used by
        /// ElencoMessaggiCloud are all resolved under it.
        /// </summary>
        private static string BasePath = AppDomain.CurrentDomain.BaseDirectory;

        public enum MessageType : int
        {
            Vuoto = 0,
            Commerciale = 1,
            Bloccato = 2,
        }

        /// <summary>
        /// Declared as an extension method but called here in static form, AddParameter(lParams,
        /// ...). MakeGetRequest later copies each entry into the RestRequest with its own
        /// ParameterType, so GetOrPost entries end up as query-string values on a GET.
        /// </summary>
        private static void AddParameter(this List<MParameter> lParamList, string sName, string sValue, ParameterType oType)
        {
            MParameter pParameter = new MParameter();

            pParameter.Name = sName;
            pParameter.Value = sValue;
            pParameter.Type = oType;
            lParamList.Add(pParameter);
        }

        /// <summary>
        /// Keeps the year and month and sets the day to 1. The time part is dropped, so the result
        /// is always midnight of the first day.
        /// </summary>
        public static DateTime FirstDayOfMonth(this DateTime dDate)
        {
            return new DateTime(dDate.Year, dDate.Month, 1);
        }
        /// <summary>
        /// DaysInMonth gives the correct last day for each month: any April date gives the 30th,
        /// and a February date gives the 29th in a leap year and the 28th otherwise.
        /// </summary>
        public static DateTime LastDayOfMonth(this DateTime dDate)
        {
            return new DateTime(dDate.Year, dDate.Month, DateTime.DaysInMonth(dDate.Year, dDate.Month));
        }

        /// <summary>
        /// String overload used to build request parameters. The input must be exactly yyyy-MM-dd,
        /// otherwise ParseExact throws FormatException before any request is built. The output
        /// keeps the same format, so a date on the 17th of April becomes the same year's 04-01.
        /// </summary>
        public static string FirstDayOfMonth(this string sDate)
        {
            DateTime dDate = DateTime.ParseExact(sDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            return FirstDayOfMonth(dDate).ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// Same parsing rule as the string FirstDayOfMonth. The 17th of April becomes 04-30 of that
        /// year, and a February date becomes 02-28 or 02-29 depending on the year.
        /// </summary>
        public static string LastDayOfMonth(this string sDate)
        {
            DateTime dDate = DateTime.ParseExact(sDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            return LastDayOfMonth(dDate).ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Creates BasePath\XSLT on first read if it is missing, so ConvertResponseWithXSLT only
        /// has to check whether the file exists. The empty setter makes any assignment a no-op.
        /// </summary>
        private static string XSLTPath
        {
            get
            {
                // The stylesheets themselves are never created here. An operation with no matching
                // .xsl file simply passes its intermediate XML through.
                string xsltPath = Path.Combine(BasePath, "XSLT");

                if (Directory.Exists(xsltPath) == false)
                {
                    Directory.CreateDirectory(xsltPath);
                }

                return xsltPath;
            }
            set { }
        }

        private static string TempPath
        {
            get
            {
                string tempPath = Path.Combine(BasePath, @"temp\agenda");

                // The Responses and Requests subfolders are created only in the same step that
                // creates temp\agenda, that is, when temp\agenda itself is missing. An existing
                // temp\agenda is returned as it is, and every debug writer appends \Requests\ or
                // \Responses\ to this path.
                if (Directory.Exists(tempPath) == false)
                {
                    Directory.CreateDirectory(tempPath);

                    Directory.CreateDirectory(Path.Combine(tempPath, "Responses"));
                    Directory.CreateDirectory(Path.Combine(tempPath, "Requests"));
                }

                return tempPath;
            }
            set { }
        }


        /// <summary>
        /// The setting is read on every call rather than cached. Only "yes", in any letter case,
        /// turns the debug files on; a missing, null or empty value leaves them off.
        /// </summary>
        private static bool LogXML()
        {
            bool bRet = false;

            string sHasXML = DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "abilita_agende_cloud_log");

            bRet = "yes".Equals(sHasXML, StringComparison.OrdinalIgnoreCase);

            return bRet;
        }

        /// <summary>
        /// Opposite direction of ConvertJSONToXML. Passing true as omitRootObject drops the
        /// document element from the output, so &lt;a&gt;&lt;b&gt;1&lt;/b&gt;&lt;/a&gt; serialises
        /// as an object holding only b, with the value as the string "1".
        /// </summary>
        private static string XML2JSON(string sXML)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sXML);
            return JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None, true);
        }

        /// <summary>
        /// XmlSerializer maps the caller's booking XML onto BookingBean. If the document element
        /// does not match what the type maps to, Deserialize throws InvalidOperationException, and
        /// the WEBAPI booking methods stop before any request.
        /// </summary>
        private static BookingBean GetBookingFromXML(string sXML)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(BookingBean));
            BookingBean oRet;

            using (TextReader oStringReader = new StringReader(sXML))
            {
                oRet = (BookingBean)xmlSerializer.Deserialize(oStringReader);
            }

            return oRet;
        }

        /// <summary>
        /// Same as GetBookingFromXML, but for the bean from which the _FHIR booking methods read
        /// BookingID, Categories, Services, Practitioner, Location and the contact fields.
        /// </summary>
        private static FHIRBookingBean GetFHIRBookingFromXML(string sXML)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(FHIRBookingBean));
            FHIRBookingBean oRet;

            using (TextReader oStringReader = new StringReader(sXML))
            {
                oRet = (FHIRBookingBean)xmlSerializer.Deserialize(oStringReader);
            }

            return oRet;
        }

        /// <summary>
        /// Two gates decide the route. First, the national setting abilita_agende_cloud_fhir must
        /// not be "no" in any case; a missing or empty value counts as enabled. Second, the
        /// operation name must be in the list below, matched exactly and case-sensitively. With the
        /// setting at "no", every dispatcher takes its _WEBAPI branch, or returns an empty string
        /// where it has none.
        /// </summary>
        private static bool IsFHIRMethod(string sOperation)
        {
            bool bRet = false;


            string sOnlyWEBAPI = DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "abilita_agende_cloud_fhir");

            bool bFHIREnabled = !"no".Equals(sOnlyWEBAPI, StringComparison.OrdinalIgnoreCase);

            if (bFHIREnabled)
            {
                // Names outside this list, such as AggiungiAppuntamentoPrepare, URLTelevisita or
                // GetFHIRIDFromJWT, always test false. ConvertJSONToXML and
                // ConvertResponseWithXSLT use the same test to pick the file prefix and the
                // stylesheet name, so adding a name here also changes which .xsl is loaded for it.
                List<string> lFHIRMethods = ("ListaAmbulatori|ListaAgendePerAmbulatorio" +
                                             "|DistribuzioneAppuntamentiPerAgenda|DistribuzioneSlotPerAgenda|ListaSlotAgendaPerGiorno" +
                                             "|EliminaAppuntamento|ModificaAppuntamento|AggiungiAppuntamento" +
                                             "|LeggiNotaDelGiorno|AggiungiNotaDelGiorno|EliminaNotaDelGiorno|ModificaNotaDelGiorno|DistribuzioneNotePerAgenda" +
                                             "|AggiungiAppuntamentoFuoriOrario" +
                                             "|DettagliAgenda" +
                                             "|ListaAgendePerMedico" +
                                             "|PartecipantiAgenda").Split('|').ToList();

                bRet = lFHIRMethods.Contains(sOperation);
            }


            return bRet;
        }

        // Logga la Request sotto forma di un json, e la risposta sotto forma di xml secondo frontiera
        private static void LogXMLRequestAndResponse(string sResource, string sOperation, string sOptionalPostFix, RestClient oRestClient, RestRequest oRequest, RestResponse oResponse, bool bFHIR)
        {
            // Nothing is written unless LogXML is on. File names follow
            // adapter_operation[_postfix]_(resource with / replaced by _). For example, FHIR,
            // ListaAmbulatori and Location/$find give FHIR_ListaAmbulatori_(Location_$find).json,
            // which is the same name under Responses that ExecuteRequest replays.
            if (LogXML() == true)
            {
                string sFileName = "";

                // A null or empty postfix leaves the operation name alone. Otherwise an underscore
                // joins the two, as in ListaAgendePerAmbulatorio_SU42.
                if (string.IsNullOrEmpty(sOptionalPostFix) == true)
                {
                    sFileName = sOperation;
                }
                else
                {
                    sFileName = sOperation + "_" + sOptionalPostFix;
                }

                // Per debuggare cattura/salvataggio offline della response

                if ("yes".Equals(DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "disabilita_execute_request_agenda"), StringComparison.OrdinalIgnoreCase) == false)
                {
                    // Request
                    string sFullPath = oRestClient.BuildUri(oRequest).ToString();

                    string sBody = "";
                    string sJWT = "";
                    // Only a mask is written for the token. If an Authorization parameter is
                    // present the file shows ***, and the token text itself is never read here.
                    Parameter? pBodyRequest = oRequest.Parameters.FirstOrDefault(p => p.Name == "Authorization");
                    if (pBodyRequest != null)
                    {
                        sJWT = "***";
                    }

                    // The same variable is reused to find the body. FHIR calls add their
                    // Parameters JSON as a RequestBody parameter, which is what this picks up; GET
                    // requests have none and log an empty body.
                    pBodyRequest = oRequest.Parameters.FirstOrDefault(p => p.Type == ParameterType.RequestBody);
                    if (pBodyRequest != null)
                    {
                        sBody = pBodyRequest.Value.ToString();
                    }

                    // The adapter prefix here comes from the caller's flag, while ConvertJSONToXML
                    // derives its own prefix from IsFHIRMethod, so the two prefixes can differ for
                    // names outside that list.
                    string sAdapter = bFHIR == true ? "FHIR" : "WEBAPI";
                    
                    string sPath = TempPath + @"\Requests\" + sAdapter + "_" + sFileName + "_(" + sResource.Replace("/", "_") + @").json";

                    File.WriteAllText(sPath, 
                        "Method:\r\n\t" + oRequest.Method.ToString() + "\r\n\r\n" + 
                        "URI:\r\n\t" + sFullPath + "\r\n\r\n" +
                        "JWT:\r\n\t" + sJWT + "\r\n\r\n" +
                        "Body:\r\n\t" + sBody);

                    // Response
                    sPath = TempPath + @"\Responses\" + sAdapter + "_" + sFileName + "_(" + sResource.Replace("/", "_") + @").json";
                    // Four-part layout that replay mode depends on: the reply URI (or the built
                    // one when the reply has none), then the status code name, then the error
                    // message, then the content. ExecuteRequest reads these back by position.
                    string sToBeLogged = string.Format("{0}\r\n{1}\r\n{2}\r\n{3}", oResponse.ResponseUri?.ToString() ?? sFullPath, oResponse.StatusCode, oResponse.ErrorMessage, oResponse.Content);

                    File.WriteAllText(sPath, sToBeLogged);
                    // Also saves the intermediate XML under the LISTA_ELEMENTI/ELEMENTO root,
                    // before any stylesheet is applied. A body that is not JSON, such as an HTML
                    // error page, makes this conversion throw, and the exception leaves this
                    // logging method.
                    string sXML = ConvertJSONToXML(oResponse.Content, sOperation, sOptionalPostFix, sResource);
                    sPath = TempPath + @"\Responses\" + sAdapter + "_" + sFileName + "_(" + sResource.Replace("/", "_") + @").xml";
                    File.WriteAllText(sPath, sXML);

                    // A separate .err file is written for any status other than 200, including
                    // other success codes such as 201 or 204.
                    if (oResponse.StatusCode != HttpStatusCode.OK)
                    {
                        string sError = string.Format("StatusCode:\r\n\t{0}\r\n\r\nErrorMessage:\r\n\t{1}\r\n\r\nContent:\r\n\t{2}", oResponse.StatusCode, oResponse.ErrorMessage, oResponse.Content);
                        sPath = TempPath + @"\Responses\" + sAdapter + "_" + sFileName + "_(" + sResource.Replace("/", "_") + @").err";
                        File.WriteAllText(sPath, sError);
                    }
                }
            }
        }

        // Logga la risposta che quest'adapter dà all'heap
        private static void LogXMLReturnedToMW(string sResource, string sOperation, string sOptionalPostFix, string sXML, bool bFHIR)
        {
            // Captures the final string handed back to the host, named like the request log plus
            // _MW.xml. The raw reply, the intermediate XML and the final XML of one call therefore
            // sit side by side under Responses.
            if (LogXML() == true)
            {
                string sFileName = "";

                if (string.IsNullOrEmpty(sOptionalPostFix) == true)
                {
                    sFileName = sOperation;
                }
                else
                {
                    sFileName = sOperation + "_" + sOptionalPostFix;
                }

                string sAdapter = bFHIR == true ? "FHIR" : "WEBAPI";

                // Each call with the same adapter, operation, postfix and resource overwrites the
                // previous capture. Only the latest call per name is kept.
                string sXMLPath = TempPath + @"\Responses\" + sAdapter + "_" + sFileName + "_(" + sResource.Replace("/", "_") + @")_MW.xml";
                File.WriteAllText(sXMLPath, sXML);
            }
        }

        /// <summary>
        /// Wraps any JSON value so that Newtonsoft's XML conversion always has a single root. An
        /// array such as [{"id":1},{"id":2}] becomes two sibling ELEMENTO elements under
        /// LISTA_ELEMENTI, and that is the shape the stylesheets receive.
        /// </summary>
        private static string AddRootToJSON(string sJSON)
        {
            const string sRootElement = "LISTA_ELEMENTI";
            const string sItemElement = "ELEMENTO";

            StringBuilder sbJSON = new StringBuilder();

            // Built as text rather than through a JSON object, so the payload is inserted
            // verbatim. The only changes are the two escape replacements below.
            sbJSON.AppendLine("{");
            sbJSON.AppendLine("\"" + sRootElement + "\": {");
            // This works on JSON escape sequences inside string values, not on real line breaks.
            // The two characters backslash-r are removed, and backslash-n becomes ~r~n, so a value
            // written as line1\r\nline2 arrives in the XML as line1~r~nline2, where a stylesheet
            // or the host can restore the break.
            string sItemJSON = sJSON.Replace("\\r", "").Replace("\\n", "~r~n");
            sbJSON.AppendLine("\"" + sItemElement + "\": " + sItemJSON);
            sbJSON.AppendLine("}");
            sbJSON.AppendLine("}");

            return sbJSON.ToString();
        }

        /// <summary>
        /// Returns the converted document's InnerXml as a string. sResource only shapes the debug
        /// file name; the marker value xslt_transform, passed by ConvertResponseWithXSLT,
        /// suppresses the _clean.json dump, so that file is written only from the logging path.
        /// </summary>
        private static string ConvertJSONToXML(string sJSON, string sOperation, string sOptionalPostFix, string sResource)
        {
            string sXML = "";
            string sFileName = "";

            if (string.IsNullOrEmpty(sOptionalPostFix) == true)
            {
                sFileName = sOperation;
            }
            else
            {
                sFileName = sOperation + "_" + sOptionalPostFix;
            }

            // An empty or missing body gives an empty string, not an empty document. Callers then
            // pass "" to the stylesheet step, and that step hands it back unchanged.
            if (!string.IsNullOrEmpty(sJSON))
            {
                // The wrapping happens before the debug dump, so the _clean.json file shows
                // exactly the text that DeserializeXmlNode receives.
                string sJSONWithRoot = AddRootToJSON(sJSON);

                // Per debuggare cattura/salvataggio offline della response
                if (LogXML() == true && sResource != "xslt_transform")
                {
                    // The prefix comes from IsFHIRMethod rather than from a caller flag, so
                    // operation names outside its list are filed as WEBAPI here.
                    string sAdapter = IsFHIRMethod(sOperation) == true ? "FHIR" : "WEBAPI";
                    
                    string sPath = TempPath + @"\Responses\" + sAdapter + "_" + sFileName + "_(" + sResource.Replace("/", "_") + @")_clean.json";
                    System.IO.File.WriteAllText(sPath, sJSONWithRoot);
                }

                // DeserializeXmlNode throws JsonReaderException on text that is not JSON. The
                // exception propagates to the operation that asked for the conversion.
                XmlDocument doc = JsonConvert.DeserializeXmlNode(sJSONWithRoot);
                sXML = doc.InnerXml;
            }

            return sXML;
        }

        /// <summary>
        /// Two steps: JSON to intermediate XML, then a per-operation stylesheet if one exists. The
        /// file is Agenda_&lt;operation&gt;_FHIRJSON2XML.xsl when IsFHIRMethod is true and
        /// Agenda_&lt;operation&gt;_JSON2XML.xsl otherwise, so one operation needs a separate file
        /// for each route. Without a file, the intermediate LISTA_ELEMENTI markup is returned
        /// unchanged.
        /// </summary>
        private static string ConvertResponseWithXSLT(string sJSON, string sOperation, string sOptionalPostFix)
        {
            string sXML = ConvertJSONToXML(sJSON, sOperation, sOptionalPostFix, "xslt_transform");


            string xsltPath = "";

            // The route is tested again here rather than passed in. Switching the FHIR setting
            // between the request and this call would select the other stylesheet.
            if (IsFHIRMethod(sOperation) == true)
            {
                xsltPath = XSLTPath + @"\Agenda_" + sOperation + "_FHIRJSON2XML.xsl";
            }
            else
            {
                xsltPath = XSLTPath + @"\Agenda_" + sOperation + "_JSON2XML.xsl";
            }

            string xml = "";

            if (File.Exists(xsltPath) == true)
            {
                // The stylesheet is read on every call, so an edit to the .xsl takes effect on the
                // next request. TransformXml receives the stylesheet text together with the
                // proxy's XmlResolver, which serves any external references the stylesheet makes
                // during the transform.
                string xsl = File.ReadAllText(xsltPath);

                xml = sXML.TransformXml(xsl, DAO.Millewin.ManagerProxy.getInstance().XmlResolver);
            }
            else
            {
                xml = sXML;
            }

            return xml;
        }

        // Per metodi di lista come GetAmbulatori che utilizzano solo il Bearer JWT,
        // quindi non c'è un body della richiesta e ritorna in JSON
        private static string MakeGetRequest(string sJWTToken, string sOperation, string sOptionalPostFix, string sResource, List<MParameter> aParams)
        {
            // Each call builds a new client against BaseURL. The token is handed to
            // JwtAuthenticator, which sends it as a Bearer Authorization header rather than as a
            // request parameter.
            RestClient client = new RestClient();
            client.Options.BaseUrl = new Uri(BaseURL);

            var request = new RestRequest();
            request.Method = Method.Get;

            client.Authenticator = new JwtAuthenticator(sJWTToken);
            // This overload sets Timeout to 60000 ms, one minute.
            client.Options.Timeout = 60000;

            // A null or empty list sends the bare resource. Each entry keeps its own
            // ParameterType, so GetOrPost entries become query-string values on this GET, e.g.
            // medical/calendars/surgery?surgeryId=<id>.
            if (aParams != null && aParams.Count > 0)
            {
                foreach (MParameter pParameter in aParams)
                {
                    request.AddParameter(pParameter.Name, pParameter.Value, pParameter.Type, true);
                }
            }

            request.Resource = sResource;
            request.RequestFormat = DataFormat.Json;

            // RestSharp is called directly instead of through ExecuteRequest, so replay mode never
            // applies to WEBAPI calls and no timing line is logged. A transport failure does not
            // throw; it comes back as a reply whose ErrorException HandleResponse records.
            RestResponse response = client.Execute(request);
            HandleResponse(response, false);

            // Content may be null or empty after a failure, and it is returned as it is. The
            // caller's conversion step then produces an empty string.
            string json = response.Content;

            LogXMLRequestAndResponse(sResource, sOperation, sOptionalPostFix, client, request, response, false);

            return json;
        }

        // Per richieste di puntamenti a risorse specifiche quali GetAppointment e similari
        // quindi non c'è un body della richiesta e ritorna in JSON
        private static string MakeGetRequest(string sJWTToken, string sOperation, string sOptionalPostFix, string sResource, params string[] aParams)
        {
            // Overload for ids that belong in the path. Each extra string is appended as /value in
            // order, so medical/x with a and b becomes medical/x/a/b. Passing a List<MParameter>
            // instead selects the query-string overload above.
            RestClient client = new RestClient();

            client.Options.BaseUrl = new Uri(BaseURL);

            var request = new RestRequest();
            request.Method = Method.Get;

            client.Authenticator = new JwtAuthenticator(sJWTToken);
            // This overload sets MaxTimeout rather than Timeout; the value is again one minute.
            client.Options.MaxTimeout = 60000;

            if (aParams != null && aParams.Length > 0)
            {
                // The composed path replaces sResource, so the log file names below include the
                // appended segments with / turned into _.
                StringBuilder sb = new StringBuilder(sResource);

                foreach (var param in aParams)
                    sb.AppendFormat("/{0}", param);
                sResource = sb.ToString();
            }

            request.Resource = sResource;
            request.RequestFormat = DataFormat.Json;

            RestResponse response = client.Execute(request);
            HandleResponse(response, false);
            string json = response.Content;

            LogXMLRequestAndResponse(sResource, sOperation, sOptionalPostFix, client, request, response, false);

            return json;
        }

        // Per richieste di attributi o action registrate a parte del rest method base,
        // p.es. AggiungiAppuntamento
        // quindi c'è un body della richiesta
        private static string MakePostRequest(string sJWTToken, string sOperation, string sOptionalPostFix, string sResource, string sJSON)
        {
            // bRet starts true and becomes false only for a recognised operation. Here false means
            // "body built, send it".
            bool bRet = true;

            RestClient client = new RestClient();

            client.Options.BaseUrl = new Uri(BaseURL);

            var request = new RestRequest();
            request.Method = Method.Post;

            client.Authenticator = new JwtAuthenticator(sJWTToken);
            client.Options.MaxTimeout = 60000;

            // Only AggiungiAppuntamentoPrepare and AggiungiNotaDelGiorno are sent. The JSON string
            // is deserialised into the matching type and serialised again by AddJsonBody, so
            // properties the type does not map are left out of the body. Any other name returns
            // sJSON untouched, with no request and no log.
            switch (sOperation)
            {
                case "AggiungiAppuntamentoPrepare":
                    bRet = false;
                    // The caller builds this name as AggiungiAppuntamento plus "Prepare", so the
                    // concatenation in AggiungiAppuntamento_WEBAPI has to match this label
                    // exactly.
                    BookingPrepare oBookingPrepare = JsonConvert.DeserializeObject<BookingPrepare>(sJSON);
                    request.AddJsonBody(oBookingPrepare);
                    break;

                case "AggiungiNotaDelGiorno":
                    bRet = false;
                    AnnotationInsert oAnnotationInsert = JsonConvert.DeserializeObject<AnnotationInsert>(sJSON);
                    request.AddJsonBody(oAnnotationInsert);
                    break;
            }

            if (bRet == false)
            {
                request.Resource = sResource;
                request.RequestFormat = DataFormat.Json;

                var response = client.Execute(request);
                HandleResponse(response, false);
                // The reply body replaces the input JSON, so on the sent path the caller gets the
                // server's JSON back, or null or empty after a failure.
                sJSON = response.Content;

                LogXMLRequestAndResponse(sResource, sOperation, sOptionalPostFix, client, request, response, false);
            }

            return sJSON;
        }

        // Per richieste di attributi o action registrate a parte del rest method base,
        // p.es. AggiungiAppuntamentoFinalize
        // quindi c'è un body della richiesta
        private static string MakePutRequest(string sJWTToken, string sOperation, string sOptionalPostFix, string sResource, string sJSON)
        {
            // Same pattern as MakePostRequest, using PUT. Only the three names below send
            // anything, and all three are deserialised as BookingFinalize, including the note
            // update. Any other name gets sJSON back unsent.
            bool bRet = true;

            RestClient client = new RestClient();

            client.Options.BaseUrl = new Uri(BaseURL);

            var request = new RestRequest();
            request.Method = Method.Put;

            client.Authenticator = new JwtAuthenticator(sJWTToken);
            client.Options.MaxTimeout = 60000;

            switch (sOperation)
            {
                case "AggiungiAppuntamentoFinalize":
                case "ModificaAppuntamento":
                case "ModificaNotaDelGiorno":
                    bRet = false;
                    // Newtonsoft ignores JSON members that BookingFinalize does not declare, so
                    // only its mapped properties reach the server, whichever of the three
                    // operations is calling.
                    BookingFinalize oBookingFinalize = JsonConvert.DeserializeObject<BookingFinalize>(sJSON);
                    request.AddJsonBody(oBookingFinalize);
                    break;
            }

            if (bRet == false)
            {
                request.Resource = sResource;
                request.RequestFormat = DataFormat.Json;

                var response = client.Execute(request);
                HandleResponse(response, false);
                sJSON = response.Content;

                LogXMLRequestAndResponse(sResource, sOperation, sOptionalPostFix, client, request, response, false);
            }

            return sJSON;
        }

        // Per richieste di cancellazione di una risorsa identificata dall'id contenuto nel json
        private static string MakeDelRequest(string sJWTToken, string sOperation, string sOptionalPostFix, string sResource, string sJSON)
        {
            // The resource carries an {ID} placeholder, filled from the caller's JSON:
            // medical/bookings/{ID} with a JSON object whose id is 42 becomes medical/bookings/42.
            RestClient client = new RestClient();

            client.Options.BaseUrl = new Uri(BaseURL);

            var request = new RestRequest(sResource, Method.Delete);

            client.Authenticator = new JwtAuthenticator(sJWTToken);
            client.Options.MaxTimeout = 60000;


            // Dynamic parse: the JSON must be an object with an id member, which is read as a
            // string.
            dynamic oJson = JsonConvert.DeserializeObject(sJSON);
            string sID = oJson.id;


            request.Resource = sResource;
            request.AddUrlSegment("ID", sID);
            request.RequestFormat = DataFormat.Json;

            // Sent directly through RestSharp, like the other WEBAPI helpers, so replay mode does
            // not cover deletes.
            var response = client.Execute(request);
            HandleResponse(response, false);

            // The return value is not the server body but a JSON summary of the status code,
            // status description, response status, error message and exception. Callers push that
            // summary through the stylesheet, so a 204 with an empty body still yields a non-empty
            // document.
            sJSON = JsonConvert.SerializeObject(new
            {
                response.StatusCode,
                response.StatusDescription,
                response.ResponseStatus,
                response.ErrorMessage,
                response.ErrorException
            });

            LogXMLRequestAndResponse(sResource, sOperation, sOptionalPostFix, client, request, response, false);

            return sJSON;
        }

        /// <summary>
        /// Single send point for the FHIR route; the ref parameters are only read. When
        /// disabilita_execute_request_agenda reads "yes" in the utente_debug section, no network
        /// call happens. Instead the reply is rebuilt from the Responses .json file that the
        /// request log wrote during an earlier live run, with the same adapter, operation, postfix
        /// and resource, so a captured session can be replayed offline.
        /// </summary>
        private static RestResponse ExecuteRequest(ref RestClient oRestClient, ref RestRequest oRequest, string sResource, string sOperation, string sOptionalPostFix, bool bFHIR)
        {
            RestResponse? oRet = null;

            string sBypassExecute = DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("utente_debug", "disabilita_execute_request_agenda");

            string sMsg = "";

            // Per debuggare cattura/salvataggio offline della response
            if ("yes".Equals(sBypassExecute, StringComparison.OrdinalIgnoreCase) == false)
            {
                // oSalutePersonale is optional, and while it is null the ?. calls log nothing.
                oSalutePersonale?.LogLine($"ExecuteRequest: {sOperation} forwarded", SalutePersonale.DebugLevel.Info);

                // The elapsed milliseconds feed the closing log line. In replay mode sMsg stays
                // empty, so that line reads done - with no number before ms.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                oRet = oRestClient.Execute(oRequest);
                sw.Stop();

                sMsg = sw.ElapsedMilliseconds.ToString();
            }
            else
            {
                string sFileName = "";

                if (string.IsNullOrEmpty(sOptionalPostFix) == true)
                {
                    sFileName = sOperation;
                }
                else
                {
                    sFileName = sOperation + "_" + sOptionalPostFix;
                }

                oRet = new RestResponse();

                string sAdapter = bFHIR == true ? "FHIR" : "WEBAPI";
                // This must match the path built by LogXMLRequestAndResponse character for
                // character, including the bracketed resource, or the capture is not found.
                string sPath = TempPath + @"\Responses\" + sAdapter + "_" + sFileName + "_(" + sResource.Replace("/", "_") + @").json";
                oSalutePersonale?.LogLine($"ExecuteRequest: {sOperation} Bypassed, response read from {sPath}", SalutePersonale.DebugLevel.Info);

                // ReadAllLines throws FileNotFoundException when no capture exists for that
                // operation, postfix and resource.
                string[] aJS = System.IO.File.ReadAllLines(sPath);

                StringBuilder sb = new StringBuilder();

                // Everything from the fourth line onward is body. Each line is appended again with
                // a line ending, so the replayed content ends in a newline but parses the same way
                // as JSON.
                for (int i = 3; i < aJS.Length; i++)
                {
                    sb.AppendLine(aJS[i]);
                }

                // The first line must be an absolute URI, and the second must be a HttpStatusCode
                // name such as OK or NotFound; Enum.Parse also accepts the numeric form.
                oRet.ResponseUri = new Uri(aJS[0]);
                oRet.StatusCode = (HttpStatusCode)Enum.Parse(typeof(HttpStatusCode), aJS[1]);
                oRet.ErrorMessage = aJS[2];
                oRet.Content = sb.ToString();
            }

            // Logged in both modes, so the trace shows every FHIR call, whether forwarded or
            // bypassed.
            oSalutePersonale?.LogLine($"ExecuteRequest: {sOperation}, done - {sMsg} ms", SalutePersonale.DebugLevel.Info);

            return oRet;
        }

        private static string MakeFHIROperationRequest(string sJWTToken, string sOperation, string sResource, params string[] aParams)
        {
            return "";
        }

        /// <summary>
        /// Only replies with ErrorException set update LastError, by copying ErrorMessage. Nothing
        /// here throws, so callers carry on with whatever Content came back.
        /// </summary>
        private static void HandleResponse(RestResponse response, bool allowNoContent)
        {
            if (response.ErrorException != null)
            {
                LastError = response.ErrorMessage;
            }
        }
        
        /// <summary>
        /// The template comes from url_configurazione_agende_cloud_fhir, or from the built-in
        /// address when that setting is empty. The three placeholders are then replaced by plain
        /// string substitution. Values are inserted as given, and a template without one of the
        /// placeholders simply leaves that value out.
        /// </summary>
        public static string GetUrlForContestSwap(string sJWTToken, string sOrganizationID, string sNoteBookID, string sUserCF)
        {
            string sUrl = string.Empty;

            sUrl = DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "url_configurazione_agende_cloud_fhir");

            if (string.IsNullOrEmpty(sUrl) == true)
            {
                string sBase = "https://agenda.calendar-portal.example";
                string sWellKnown = "access-or-login";
                // The default query string carries the three placeholders in the order cf,
                // organizationId, scheduleId.
                string sQueryString = "cf={cf_medico}&organizationId={id_organizzazione}&scheduleId={id_agenda}";

                sUrl = sBase + @"/" + sWellKnown + @"?" + sQueryString;
            }

            // Replace is case-sensitive, so a configured template must spell the placeholders
            // exactly as {cf_medico}, {id_organizzazione} and {id_agenda}.
            sUrl = sUrl.Replace("{cf_medico}", sUserCF);
            sUrl = sUrl.Replace("{id_organizzazione}", sOrganizationID);
            sUrl = sUrl.Replace("{id_agenda}", sNoteBookID);

            return sUrl;
        }

        /// <summary>
        /// Returns whatever HandleResponse last stored: an empty string until the first transport
        /// failure, and that message from then on.
        /// </summary>
        public static string GetLastError()
        {
            return LastError;
        }

        /// <summary>
        /// Dispatch pattern shared by the public operations: IsFHIRMethod chooses the _FHIR or the
        /// _WEBAPI variant, and the FHIR-only arguments are dropped on the WEBAPI route.
        /// </summary>
        public static string ListaAmbulatori(string sJWTToken, string sFHIRRefOrganization = "", string sFHIRRefPractitioner = "")
        {
            string sXML = "";

            string sOperation = "ListaAmbulatori";

            if (IsFHIRMethod(sOperation) == true)
            {
                sXML = ListaAmbulatori_FHIR(sJWTToken, sFHIRRefOrganization, sFHIRRefPractitioner);
            }
            else
            {
                sXML = ListaAmbulatori_WEBAPI(sJWTToken);
            }

            return sXML;
        }

        /// <summary>
        /// Asks Location/$find for the surgeries of an organisation and practitioner. The result is
        /// an AMBULATORI element holding one AMBULATORIO per Location entry, with the FHIR id and
        /// name as the id and descrizione attributes. Entries of other resource types are skipped,
        /// and an empty bundle gives an empty AMBULATORI element.
        /// </summary>
        public static string ListaAmbulatori_FHIR(string sJWTToken, string sFHIRRefOrganization, string sFHIRRefPractitioner)
        {
            string sXML = "";

            string sOperation = "ListaAmbulatori";
            string sJSON = "";

            bool bUseFhirClient = false;

            Bundle? bBundle = null;
            XmlDocument oXML = new XmlDocument();
            // The XML is built by hand from the Bundle, so no stylesheet is involved on this
            // route, and the attribute names are fixed here.
            XmlElement eListaAmbulatori = oXML.CreateElement("AMBULATORI");
            oXML.AppendChild(eListaAmbulatori);

            Parameters oParams = new Parameters();
            // Empty references are still sent, as Organization/ and Practitioner/ with nothing
            // after the slash.
            oParams.Add("organization-reference", new ResourceReference("Organization/" + sFHIRRefOrganization));
            oParams.Add("practitioner-reference", new ResourceReference("Practitioner/" + sFHIRRefPractitioner));

            if (bUseFhirClient == true)
            {
                FhirClient oClient = new FhirClient(FHIRBaseURL);
                oClient.Settings.PreferredFormat = ResourceFormat.Json;
                oClient.Settings.Timeout = 60000;

                UriBuilder oUriBuilder = new UriBuilder(FHIRBaseURL);
                oUriBuilder.Path = "Location";

                Resource oResource = oClient.Operation(oUriBuilder.Uri, @"find", oParams, false);

                if (oResource is Bundle)
                {
                    bBundle = oResource as Bundle;

                    foreach (var bEntry in bBundle.Entry)
                    {
                        if (bEntry.Resource is Location)
                        {
                            Location oLocation = (Location)bEntry.Resource;

                            string sID = oLocation.Id;
                            string sLocation = oLocation.Name;

                            XmlElement eElement = oXML.CreateElement("AMBULATORIO");
                            eElement.SetAttribute("id", sID);
                            eElement.SetAttribute("descrizione", sLocation);

                            eListaAmbulatori.AppendChild(eElement);
                        }
                    }

                    sXML = oXML.InnerXml;
                }
                else
                {
                    throw new Exception($"Operation call must return a bundle resource");
                }
            }

            {
                // The Parameters resource is serialised with ToJson and posted as the raw JSON
                // body to Location/$find on the FHIR base.
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;


                string sLocationResource = "Location/$find";
                RestRequest oRequest = new RestRequest();
                oRequest.Method = Method.Post;

                sJSON = oParams.ToJson();
                oRequest.AddParameter("application/json", sJSON, ParameterType.RequestBody);

                oRequest.Resource = sLocationResource;
                oRequest.RequestFormat = DataFormat.Json;

                // ExecuteRequest either sends the request or replays a capture. The log call that
                // follows writes under the same name the replay reads, with an empty postfix.
                RestResponse rep = ExecuteRequest(ref oClient, ref oRequest, sLocationResource, sOperation, "", true);

                HandleResponse(rep, false);
                LogXMLRequestAndResponse(sLocationResource, sOperation, "", oClient, oRequest, rep, true);

                FhirJsonParser parser = new FhirJsonParser();

                sJSON = rep.Content;
                // Parse<Bundle> throws if the content is not a JSON Bundle, for example an
                // OperationOutcome or an empty body after a failed call, so errors surface here as
                // exceptions.
                bBundle = parser.Parse<Bundle>(sJSON);

                // Entry order from the server is kept, so the AMBULATORIO elements appear in the
                // bundle's order.
                foreach (var bEntry in bBundle.Entry)
                {
                    if (bEntry.Resource is Location)
                    {

                        {
                            Location oLocation = (Location)bEntry.Resource;

                            string sID = oLocation.Id;
                            string sLocation = oLocation.Name;

                            XmlElement eElement = oXML.CreateElement("AMBULATORIO");
                            eElement.SetAttribute("id", sID);
                            eElement.SetAttribute("descrizione", sLocation);

                            eListaAmbulatori.AppendChild(eElement);
                        }
                    }
                }

                sXML = oXML.InnerXml;

                LogXMLReturnedToMW(sLocationResource, sOperation, "", sXML, true);
            }

            return sXML;
        }

        /// <summary>
        /// GET medical/surgeries with no query parameters. The JSON reply goes through
        /// Agenda_ListaAmbulatori_JSON2XML.xsl when that file exists, so the element names the host
        /// sees on this route depend on that file, not on this code.
        /// </summary>
        public static string ListaAmbulatori_WEBAPI(string sJWTToken)
        {
            string xml = "";


            bool bUseXSLT = true;



            string sOperation = "ListaAmbulatori";

            string json = "";
            string resource = "medical/surgeries";

            List<MParameter> lParams = new List<MParameter>();

            json = MakeGetRequest(sJWTToken, sOperation, "", resource, lParams);

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
                XmlDocument oXML = new XmlDocument();
                dynamic item = JsonConvert.DeserializeObject(json);

                XmlElement eListaAmbulatori = oXML.CreateElement("AMBULATORI");
                oXML.AppendChild(eListaAmbulatori);

                for (int i = 0; i < item.Count; i++)
                {
                    string sID = item[i].id;
                    string sLocation = item[i].name;
                    XmlElement eElemento = oXML.CreateElement("Ambulatorio");
                    eElemento.SetAttribute("Id", sID);
                    eElemento.SetAttribute("Descrizione", sLocation);
                    eListaAmbulatori.AppendChild(eElemento);
                }

                xml = oXML.InnerXml;
            }

            LogXMLReturnedToMW(resource, sOperation, "", xml, false);

            return xml;
        }

        /// <summary>
        /// sFHIRRefPractitioner only matters on the FHIR route, where it is added to the actor
        /// search.
        /// </summary>
        public static string ListaAgendePerAmbulatorio(string sJWTToken, string sSurgeryID, string sFHIRRefPractitioner = "")
        {
            string xml = "";

            string sOperation = "ListaAgendePerAmbulatorio";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = ListaAgendePerAmbulatorio_FHIR(sJWTToken, sSurgeryID, sFHIRRefPractitioner);
            }
            else
            {
                xml = ListaAgendePerAmbulatorio_WEBAPI(sJWTToken, sSurgeryID);
            }

            return xml;
        }

        /// <summary>
        /// Searches Schedule by actor and returns an AGENDE element holding one AGENDA per
        /// Schedule, with the id, Schedule.comment as descrizione, and the location id as
        /// id_ambulatorio.
        /// </summary>
        public static string ListaAgendePerAmbulatorio_FHIR(string sJWTToken, string sSurgeryID, string sFHIRRefPractitioner)
        {
            string sXML = "";

            string sOperation = "ListaAgendePerAmbulatorio";
            string sResource = "";

            bool bUseFhirClient = false;

            Bundle? bBundle = null;
            XmlDocument oXML = new XmlDocument();
            // Built before the request, so an empty bundle still returns an empty AGENDE element
            // rather than an empty string.
            XmlElement eListaAgende = oXML.CreateElement("AGENDE");
            oXML.AppendChild(eListaAgende);

            if (bUseFhirClient == true)
            {
                FhirClient oClient = new FhirClient(FHIRBaseURL);
                oClient.Settings.PreferredFormat = ResourceFormat.Json;
                oClient.Settings.Timeout = 60000;

                UriBuilder oUriBuilder = new UriBuilder(FHIRBaseURL);
                oUriBuilder.Path = "Schedule";

                SearchParams oParams = new SearchParams();
                oParams.Parameters.Add(new Tuple<string, string>("actor", "Location/" + sSurgeryID));

                Resource oResource = oClient.Search(@"Schedule", new string[] { "actor=Location/" + sSurgeryID });


                if (oResource is Bundle)
                {
                    bBundle = oResource as Bundle;

                    foreach (var bEntry in bBundle.Entry)
                    {
                        if (bEntry.Resource is Schedule)
                        {
                            Schedule schedule = (Schedule)bEntry.Resource;

                            string sID = schedule.Id;
                            string sSchedule = schedule.Comment;


                            var sReferenceHeader = @"Location/";
                            string sLocation = schedule.Actor.Find(T => T.Reference.StartsWith(sReferenceHeader)).Reference.Replace(sReferenceHeader, "");

                            XmlElement eElement = oXML.CreateElement("AGENDA");
                            eElement.SetAttribute("id", sID);

                            eElement.SetAttribute("descrizione", sSchedule);

                            eElement.SetAttribute("id_ambulatorio", sLocation);

                            eListaAgende.AppendChild(eElement);
                        }
                    }

                    sXML = oXML.InnerXml;
                }
                else
                {
                    throw new Exception($"Operation call must return a bundle resource");
                }
            }


            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;

                string sScheduleResource = "Schedule";
                RestRequest oRequest = new RestRequest();
                oRequest.Method = Method.Get;

                // A single actor value lists the practitioner and the location separated by a
                // comma. In FHIR search a comma means OR, so schedules linked to either one match.
                oRequest.AddParameter("actor", new FhirString("Practitioner/" + sFHIRRefPractitioner + ",Location/" + sSurgeryID), ParameterType.GetOrPost);

                oRequest.Resource = sScheduleResource;
                oRequest.RequestFormat = DataFormat.Json;

                // Postfix for the debug and replay file names: the first two plus the last two
                // characters of the surgery id, so SURG0042 gives SU42. An id shorter than two
                // characters makes Substring throw before any request is sent.
                sResource = sSurgeryID.Substring(0, 2) + sSurgeryID.Substring(sSurgeryID.Length - 2);


                RestResponse rep = ExecuteRequest(ref oClient, ref oRequest, sScheduleResource, sOperation, sResource, true);

                HandleResponse(rep, false);
                LogXMLRequestAndResponse(sScheduleResource, sOperation, sResource, oClient, oRequest, rep, true);

                FhirJsonParser parser = new FhirJsonParser();

                // From here on sResource holds the reply body, no longer the postfix.
                sResource = rep.Content;
                bBundle = parser.Parse<Bundle>(sResource);

                // Only Schedule entries are read; any included resources in the bundle are
                // skipped.
                foreach (var bEntry in bBundle.Entry)
                {
                    if (bEntry.Resource is Schedule)
                    {

                        {
                            Schedule schedule = (Schedule)bEntry.Resource;

                            string sID = schedule.Id;
                            string sSchedule = schedule.Comment;

                            var sReferenceHeader = @"Location/";
                            // Takes the first actor whose reference starts with Location/ and
                            // keeps only the id after the prefix. A schedule with none leaves
                            // id_ambulatorio empty.
                            string sLocation = schedule.Actor.Find(T => T.Reference?.StartsWith(sReferenceHeader) == true)?.Reference.Replace(sReferenceHeader, "") ?? "";

                            XmlElement eElement = oXML.CreateElement("AGENDA");
                            eElement.SetAttribute("id", sID);
                            eElement.SetAttribute("descrizione", sSchedule);

                            //additional non reperibili in SearchParameter
                            eElement.SetAttribute("id_ambulatorio", sLocation);

                            eListaAgende.AppendChild(eElement);
                        }
                    }
                }

                sXML = oXML.InnerXml;

                // The same four-character postfix is computed again, so the _MW.xml file sits next
                // to the request and response files of this call.
                LogXMLReturnedToMW(sScheduleResource, sOperation, sSurgeryID.Substring(0, 2) + sSurgeryID.Substring(sSurgeryID.Length - 2), sXML, true);
            }

            return sXML;
        }

        /// <summary>
        /// GET medical/calendars/surgery?surgeryId=&lt;id&gt;. The output shape is whatever
        /// Agenda_ListaAgendePerAmbulatorio_JSON2XML.xsl makes of the LISTA_ELEMENTI document.
        /// </summary>
        public static string ListaAgendePerAmbulatorio_WEBAPI(string sJWTToken, string sSurgeryID)
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "ListaAgendePerAmbulatorio";

            string json = "";
            string resource = "medical/calendars/surgery";

            List<MParameter> lParams = new List<MParameter>();
            AddParameter(lParams, "surgeryId", sSurgeryID, ParameterType.GetOrPost);

            json = MakeGetRequest(sJWTToken, sOperation, "", resource, lParams);

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
            }

            LogXMLReturnedToMW(resource, sOperation, "", xml, false);


            return xml;
        }

        /// <summary>
        /// FHIR only: with the FHIR setting off, or the name removed from IsFHIRMethod's list, it
        /// returns an empty string. sFHIRRefOrganization is passed on, but the FHIR variant sends
        /// only the practitioner reference.
        /// </summary>
        public static string ListaAgendePerMedico(string sJWTToken, string sFHIRRefOrganization = "", string sFHIRRefPractitioner = "")
        {
            string xml = "";

            string sOperation = "ListaAgendePerMedico";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = ListaAgendePerMedico_FHIR(sJWTToken, sFHIRRefOrganization, sFHIRRefPractitioner);
            }
            else
            {
            }

            return xml;
        }

        /// <summary>
        /// Posts a practitioner reference to Schedule/$find and builds the same AGENDE/AGENDA shape
        /// as ListaAgendePerAmbulatorio_FHIR, so the host can read both lists the same way.
        /// </summary>
        public static string ListaAgendePerMedico_FHIR(string sJWTToken, string sFHIRRefOrganization, string sFHIRRefPractitioner)
        {
            string sXML = "";

            string sOperation = "ListaAgendePerMedico";
            string sJSON = "";

            bool bUseFhirClient = false;

            Bundle? bBundle = null;
            XmlDocument oXML = new XmlDocument();
            XmlElement eListaAgende = oXML.CreateElement("AGENDE");
            oXML.AppendChild(eListaAgende);



            // parameters
            Parameters oParams = new Parameters();
            oParams.Add("practitioner-reference", new ResourceReference("Practitioner/" + sFHIRRefPractitioner));

            if (bUseFhirClient == true)
            {
                FhirClient oClient = new FhirClient(FHIRBaseURL);
                oClient.Settings.PreferredFormat = ResourceFormat.Json;
                oClient.Settings.Timeout = 60000;

                UriBuilder oUriBuilder = new UriBuilder(FHIRBaseURL);
                oUriBuilder.Path = "Location";

                Resource oResource = oClient.Operation(oUriBuilder.Uri, @"find", oParams, false);

                if (oResource is Bundle)
                {
                    bBundle = oResource as Bundle;

                    foreach (var bEntry in bBundle.Entry)
                    {
                        if (bEntry.Resource is Location)
                        {
                            Location oLocation = (Location)bEntry.Resource;

                            string sID = oLocation.Id;
                            string sLocation = oLocation.Name;

                            XmlElement eElement = oXML.CreateElement("AGENDA");
                            eElement.SetAttribute("id", sID);
                            eElement.SetAttribute("descrizione", sLocation);

                            eListaAgende.AppendChild(eElement);
                        }
                    }

                    sXML = oXML.InnerXml;
                }
                else
                {
                    throw new Exception($"Operation call must return a bundle resource");
                }
            }


            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;


                // The operation is posted to Schedule/$find with the Parameters JSON as its body,
                // not sent as a search on Schedule.
                string sScheduleResource = "Schedule/$find";
                RestRequest oRequest = new RestRequest();
                oRequest.Method = Method.Post;

                sJSON = oParams.ToJson();
                oRequest.AddParameter("application/json", sJSON, ParameterType.RequestBody);

                oRequest.Resource = sScheduleResource;
                oRequest.RequestFormat = DataFormat.Json;

                RestResponse response = ExecuteRequest(ref oClient, ref oRequest, sScheduleResource, sOperation, "", true);

                HandleResponse(response, false);
                LogXMLRequestAndResponse(sScheduleResource, sOperation, "", oClient, oRequest, response, true);

                FhirJsonParser parser = new FhirJsonParser();

                sJSON = response.Content;
                bBundle = parser.Parse<Bundle>(sJSON);

                // Non-Schedule entries are skipped, as in the per-surgery list.
                foreach (var bEntry in bBundle.Entry)
                {
                    if (bEntry.Resource is Schedule)
                    {

                        {
                            Schedule schedule = (Schedule)bEntry.Resource;

                            string sID = schedule.Id;
                            string sSchedule = schedule.Comment;

                            var sReferenceHeader = @"Location/";

                            string sLocation = "";
                            // Takes the last Location actor, whereas
                            // ListaAgendePerAmbulatorio_FHIR takes the first, so a schedule with
                            // several locations reports a different id_ambulatorio in the two
                            // lists. A schedule with no Location actor leaves the attribute empty.
                            ResourceReference? oLocationReference = schedule.Actor.FindLast(T => T.Reference.StartsWith(sReferenceHeader));
                            if (oLocationReference != null)
                            {
                                sLocation = oLocationReference.Reference.Replace(sReferenceHeader, "");
                            }

                            XmlElement eElement = oXML.CreateElement("AGENDA");
                            eElement.SetAttribute("id", sID);
                            eElement.SetAttribute("descrizione", sSchedule);

                            eElement.SetAttribute("id_ambulatorio", sLocation);

                            eListaAgende.AppendChild(eElement);
                        }
                    }
                }

                sXML = oXML.InnerXml;

                LogXMLReturnedToMW(sScheduleResource, sOperation, "", sXML, true);
            }

            return sXML;
        }

        /// <summary>
        /// FHIR only; on the other route it returns an empty string.
        /// </summary>
        public static string DettagliAgenda(string sJWTToken, string sNoteBookID)
        {
            string sXML = "";

            string sOperation = "DettagliAgenda";
            if (IsFHIRMethod(sOperation) == true)
            {
                sXML = DettagliAgenda_FHIR(sJWTToken, sNoteBookID);
            }
            else
            {
            }

            return sXML;
        }

        /// <summary>
        /// Reads one Schedule by id and hands the JSON to Agenda_DettagliAgenda_FHIRJSON2XML.xsl.
        /// Without that file the caller gets the LISTA_ELEMENTI form of the single resource.
        /// </summary>
        public static string DettagliAgenda_FHIR(string sJWTToken, string sNoteBookID)
        {
            string sRet = "";

            string sOperation = "DettagliAgenda";
            string sJSON = "";

            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;

                string sScheduleResource = "Schedule/{NoteBookID}";
                RestRequest oRequest = new RestRequest(sScheduleResource, Method.Get);

                // AddUrlSegment fills the {NoteBookID} placeholder. Assigning the same template to
                // Resource again below keeps the placeholder, so the segment still applies. Log
                // and replay names use the template, so every notebook shares one capture file.
                oRequest.AddUrlSegment("NoteBookID", sNoteBookID);

                oRequest.Resource = sScheduleResource;
                oRequest.RequestFormat = DataFormat.Json;

                RestResponse response = ExecuteRequest(ref oClient, ref oRequest, sScheduleResource, sOperation, "", true);

                HandleResponse(response, false);
                LogXMLRequestAndResponse(sScheduleResource, sOperation, "", oClient, oRequest, response, true);

                sJSON = response.Content;
                sRet = ConvertResponseWithXSLT(sJSON, sOperation, "");

                LogXMLReturnedToMW(sScheduleResource, sOperation, "", sRet, true);
            }

            return sRet;
        }

        /// <summary>
        /// FHIR only; on the other route it returns an empty string.
        /// </summary>
        public static string PartecipantiAgenda(string sJWTToken, string sNoteBookID)
        {
            string sXML = "";

            string sOperation = "PartecipantiAgenda";
            if (IsFHIRMethod(sOperation) == true)
            {
                sXML = PartecipantiAgenda_FHIR(sJWTToken, sNoteBookID);
            }
            else
            {
            }

            return sXML;
        }

        public static string PartecipantiAgenda_FHIR(string sJWTToken, string sNoteBookID)
        {
            string sRet = "";

            string sOperation = "PartecipantiAgenda";
            string sJSON = "";

            // parameters
            Parameters oParams = new Parameters();
            // The schedule is passed as a reference inside a Parameters body, not in the URL.
            oParams.Add("schedule-reference", new ResourceReference("Schedule/" + sNoteBookID));

            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;

                // The leading slash becomes an underscore in file names, so the captures are named
                // with (_Schedule_$findPractitionerRole).
                string sScheduleResource = "/Schedule/$findPractitionerRole";
                RestRequest oRequest = new RestRequest();
                oRequest.Method = Method.Post;

                sJSON = oParams.ToJson();
                oRequest.AddParameter("application/json", sJSON, ParameterType.RequestBody);

                oRequest.Resource = sScheduleResource;
                oRequest.RequestFormat = DataFormat.Json;

                RestResponse response = ExecuteRequest(ref oClient, ref oRequest, sScheduleResource, sOperation, "", true);

                HandleResponse(response, false);
                LogXMLRequestAndResponse(sScheduleResource, sOperation, "", oClient, oRequest, response, true);

                sJSON = response.Content;
                sRet = ConvertResponseWithXSLT(sJSON, sOperation, "");

                LogXMLReturnedToMW(sScheduleResource, sOperation, "", sRet, true);
            }

            return sRet;
        }


        /// <summary>
        /// Month summary of appointments for one agenda. On the FHIR route the month range is
        /// computed here; on the WEBAPI route sDate is passed on as given.
        /// </summary>
        public static string DistribuzioneAppuntamentiPerAgenda(string sJWTToken, string sNoteBookID, string sDate)
        {
            string xml = "";

            string sOperation = "DistribuzioneAppuntamentiPerAgenda";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = DistribuzioneAppuntamentiPerAgenda_FHIR(sJWTToken, sNoteBookID, sDate);
            }
            else
            {
                xml = DistribuzioneAppuntamentiPerAgenda_WEBAPI(sJWTToken, sNoteBookID, sDate);
            }

            return xml;
        }

        /// <summary>
        /// Sends the whole month containing sDate, from the first to the last day, both at day
        /// precision; any April date gives the 1st and the 30th. The reply from
        /// Appointment/$slotSummary goes through
        /// Agenda_DistribuzioneAppuntamentiPerAgenda_FHIRJSON2XML.xsl.
        /// </summary>
        public static string DistribuzioneAppuntamentiPerAgenda_FHIR(string sJWTToken, string sNoteBookID, string sDate)
        {
            string sXML = "";

            string sOperation = "DistribuzioneAppuntamentiPerAgenda";
            string sJSON = "";

            bool bUseFhirClient = false;

            Parameters oParams = new Parameters();
            // The string FirstDayOfMonth runs first, so a date not in yyyy-MM-dd form throws
            // FormatException before any request is sent.
            oParams.Add("start", new FhirDateTime(FirstDayOfMonth(sDate)));
            oParams.Add("end", new FhirDateTime(LastDayOfMonth(sDate)));
            oParams.Add("schedule-reference", new ResourceReference("Schedule/" + sNoteBookID));

            if (bUseFhirClient == true)
            {
                FhirClient oClient = new FhirClient(FHIRBaseURL);

                try
                {
                    oClient.Settings.PreferredFormat = ResourceFormat.Json;
                    oClient.Settings.ParserSettings.PermissiveParsing = true;
                    oClient.Settings.Timeout = 60000;

                    UriBuilder oUriBuilder = new UriBuilder(FHIRBaseURL);
                    oUriBuilder.Path = "Appointment";

                    Resource oResource = oClient.Operation(oUriBuilder.Uri, @"slotSummary", oParams, false);

                    if (oResource is Bundle)
                    {
                        XmlDocument oXML = new XmlDocument();
                        XmlElement eListaAmbulatori = oXML.CreateElement("AMBULATORI");
                        oXML.AppendChild(eListaAmbulatori);

                        Bundle? bBundle = oResource as Bundle;

                        foreach (var bEntry in bBundle.Entry)
                        {
                            if (bEntry.Resource is Location)
                            {
                                Location oLocation = (Location)bEntry.Resource;

                                string sID = oLocation.Id;
                                string sLocation = oLocation.Name;

                                XmlElement eElement = oXML.CreateElement("AMBULATORIO");
                                eElement.SetAttribute("id", sID);
                                eElement.SetAttribute("descrizione", sLocation);

                                eListaAmbulatori.AppendChild(eElement);
                            }
                        }

                        sXML = oXML.InnerXml;
                    }
                    else
                    {
                        throw new Exception($"Operation call must return a bundle resource");
                    }
                }
                catch (Exception ex)
                {
                    sXML = ex.Message;
                }
            }

            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;


                // The reply is not parsed as a Bundle here; the stylesheet alone decides the
                // output.
                string sSlotSummaryResource = "Appointment/$slotSummary";
                RestRequest oRequest = new RestRequest();
                oRequest.Method = Method.Post;

                sJSON = oParams.ToJson();
                oRequest.AddParameter("application/json", sJSON, ParameterType.RequestBody);

                oRequest.Resource = sSlotSummaryResource;
                oRequest.RequestFormat = DataFormat.Json;

                RestResponse rep = ExecuteRequest(ref oClient, ref oRequest, sSlotSummaryResource, sOperation, "", true);

                HandleResponse(rep, false);
                LogXMLRequestAndResponse(sSlotSummaryResource, sOperation, "", oClient, oRequest, rep, true);

                sJSON = rep.Content;
                sXML = ConvertResponseWithXSLT(sJSON, sOperation, "");

                LogXMLReturnedToMW(sSlotSummaryResource, sOperation, "", sXML, true);
            }

            return sXML;
        }

        /// <summary>
        /// GET medical/summary with calendarId and the date unchanged; on this route the server,
        /// not this code, widens the date to a period.
        /// </summary>
        public static string DistribuzioneAppuntamentiPerAgenda_WEBAPI(string sJWTToken, string sNoteBookID, string sDate)
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "DistribuzioneAppuntamentiPerAgenda";

            string json = "";
            string resource = "medical/summary";

            List<MParameter> lParams = new List<MParameter>();
            AddParameter(lParams, "calendarId", sNoteBookID, ParameterType.GetOrPost);
            AddParameter(lParams, "date", sDate, ParameterType.GetOrPost);

            json = MakeGetRequest(sJWTToken, sOperation, "", resource, lParams);

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
                dynamic item = JsonConvert.DeserializeObject(json);

                XmlDocument doc = new XmlDocument();
                XmlElement eListaAppuntamenti = doc.CreateElement("APPUNTAMENTI");
                doc.AppendChild(eListaAppuntamenti);

                for (int i = 0; i < item.Count; i++)
                {
                    for (int j = 0; j < item[i].bookings.Count; j++)
                    {
                        string day = item[i].bookings[j].name;
                        string appuntamenti = item[i].bookings[j].value;

                        if (doc.SelectSingleNode("//Appuntamento[@day='" + day + "']") == null)
                        {
                            XmlElement eAppuntamento = doc.CreateElement("Appuntamento");
                            eAppuntamento.SetAttribute("day", day);
                            eAppuntamento.SetAttribute("bookings", appuntamenti);

                            eListaAppuntamenti.AppendChild(eAppuntamento);
                        }
                    }
                }

                xml = doc.InnerXml;
            }

            LogXMLReturnedToMW(resource, sOperation, "", xml, false);

            return xml;
        }

        /// <summary>
        /// Notes for the month containing sDate, on both routes.
        /// </summary>
        public static string DistribuzioneNotePerAgenda(string sJWTToken, string sNoteBookID, string sDate)
        {
            string sRet = "";

            string sOperation = "DistribuzioneNotePerAgenda";
            if (IsFHIRMethod(sOperation) == true)
            {
                sRet = DistribuzioneNotePerAgenda_FHIR(sJWTToken, sNoteBookID, sDate);
            }
            else
            {
                sRet = DistribuzioneNotePerAgenda_WEBAPI(sJWTToken, sNoteBookID, sDate);
            }

            return sRet;
        }

        /// <summary>
        /// GETs gp-api/DailyNotes on the FHIR base with calendarId and the month bounds as query
        /// values. The reply is not parsed as a Bundle; it goes straight to the stylesheet step.
        /// </summary>
        public static string DistribuzioneNotePerAgenda_FHIR(string sJWTToken, string sNoteBookID, string sDate)
        {
            string sXML = "";

            string sOperation = "DistribuzioneNotePerAgenda";
            string sJSON = "";

            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.Timeout = 60000;

                string sDailyNotesResource = "gp-api/DailyNotes";
                RestRequest oRequest = new RestRequest();
                oRequest.Method = Method.Get;

                // AddParameter with just a name and a value uses GetOrPost, which RestSharp sends
                // as the query string on a GET.
                oRequest.AddParameter("calendarId", sNoteBookID);
                oRequest.AddParameter("start", FirstDayOfMonth(sDate));
                oRequest.AddParameter("end", LastDayOfMonth(sDate));

                oRequest.Resource = sDailyNotesResource;
                oRequest.RequestFormat = DataFormat.Json;

                RestResponse rep = ExecuteRequest(ref oClient, ref oRequest, sDailyNotesResource, sOperation, "", true);

                HandleResponse(rep, false);
                LogXMLRequestAndResponse(sDailyNotesResource, sOperation, "", oClient, oRequest, rep, true);

                sJSON = rep.Content;
                sXML = ConvertResponseWithXSLT(sJSON, sOperation, "");

                LogXMLReturnedToMW(sDailyNotesResource, sOperation, "", sXML, true);
            }

            return sXML;
        }

        /// <summary>
        /// Filters medical/calendar-notes with calendarId.in and an inclusive range from the first
        /// to the last day of sDate's month.
        /// </summary>
        public static string DistribuzioneNotePerAgenda_WEBAPI(string sJWTToken, string sNoteBookID, string sDate)
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "DistribuzioneNotePerAgenda";

            string resource = "medical/calendar-notes";

            // ParseExact here makes a malformed sDate throw FormatException before the parameters
            // are built.
            DateTime date = DateTime.ParseExact(sDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);

            List<MParameter> lParams = new List<MParameter>();
            AddParameter(lParams, "calendarId.in", sNoteBookID, ParameterType.GetOrPost);
            AddParameter(lParams, "date.greaterThanOrEqual", FirstDayOfMonth(sDate), ParameterType.GetOrPost);
            AddParameter(lParams, "date.lessThanOrEqual", LastDayOfMonth(sDate), ParameterType.GetOrPost);

            string json = MakeGetRequest(sJWTToken, sOperation, "", resource, lParams);

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
            }

            LogXMLReturnedToMW(resource, sOperation, "", xml, false);

            return xml;
        }

        /// <summary>
        /// Slot counts for the month containing sDate.
        /// </summary>
        public static string DistribuzioneSlotPerAgenda(string sJWTToken, string sNoteBookID, string sDate)
        {
            string xml = "";

            string sOperation = "DistribuzioneSlotPerAgenda";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = DistribuzioneSlotPerAgenda_FHIR(sJWTToken, sNoteBookID, sDate);
            }
            else
            {
                xml = DistribuzioneSlotPerAgenda_WEBAPI(sJWTToken, sNoteBookID, sDate);
            }

            return xml;
        }

        /// <summary>
        /// Same $slotSummary call and month range as DistribuzioneAppuntamentiPerAgenda_FHIR. Only
        /// the operation name differs, which selects a different stylesheet and different debug
        /// file names.
        /// </summary>
        public static string DistribuzioneSlotPerAgenda_FHIR(string sJWTToken, string sNoteBookID, string sDate)
        {
            string sXML = "";

            string sOperation = "DistribuzioneSlotPerAgenda";
            string sJSON = "";

            Parameters oParams = new Parameters();
            oParams.Add("start", new FhirDateTime(FirstDayOfMonth(sDate)));
            oParams.Add("end", new FhirDateTime(LastDayOfMonth(sDate)));
            oParams.Add("schedule-reference", new ResourceReference("Schedule/" + sNoteBookID));

            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;


                string sSlotsummaryResource = "Appointment/$slotSummary";
                RestRequest oRequest = new RestRequest();
                oRequest.Method = Method.Post;

                sJSON = oParams.ToJson();
                oRequest.AddParameter("application/json", sJSON, ParameterType.RequestBody);

                oRequest.Resource = sSlotsummaryResource;
                oRequest.RequestFormat = DataFormat.Json;

                RestResponse response = ExecuteRequest(ref oClient, ref oRequest, sSlotsummaryResource, sOperation, "", true);

                HandleResponse(response, false);
                LogXMLRequestAndResponse(sSlotsummaryResource, sOperation, "", oClient, oRequest, response, true);

                sJSON = response.Content;
                sXML = ConvertResponseWithXSLT(sJSON, sOperation, "");

                LogXMLReturnedToMW(sSlotsummaryResource, sOperation, "", sXML, true);
            }

            return sXML;
        }


        /// <summary>
        /// medical/slots/agenda with typeView month. ListaSlotAgendaPerGiorno_WEBAPI calls the same
        /// endpoint with typeView day, so the two outputs differ only by that value and their
        /// stylesheets.
        /// </summary>
        public static string DistribuzioneSlotPerAgenda_WEBAPI(string sJWTToken, string sNoteBookID, string sDate)
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "DistribuzioneSlotPerAgenda";

            string json = "";
            string resource = "medical/slots/agenda";

            List<MParameter> lParams = new List<MParameter>();
            AddParameter(lParams, "calendarId", sNoteBookID, ParameterType.GetOrPost);
            AddParameter(lParams, "typeView", "month", ParameterType.GetOrPost);
            AddParameter(lParams, "date", sDate, ParameterType.GetOrPost);

            json = MakeGetRequest(sJWTToken, sOperation, "", resource, lParams);

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
            }

            LogXMLReturnedToMW(resource, sOperation, "", xml, false);

            return xml;
        }

        /// <summary>
        /// sFHIRRefPractitioner is used only on the FHIR route.
        /// </summary>
        public static string ListaSlotAgendaPerGiorno(string sJWTToken, string sNoteBookID, string sDate, string sFHIRRefPractitioner = "")
        {
            string xml = "";

            string sOperation = "ListaSlotAgendaPerGiorno";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = ListaSlotAgendaPerGiorno_FHIR(sJWTToken, sNoteBookID, sDate, sFHIRRefPractitioner);
            }
            else
            {
                xml = ListaSlotAgendaPerGiorno_WEBAPI(sJWTToken, sNoteBookID, sDate);
            }

            return xml;
        }

        /// <summary>
        /// Start and end are both sDate, so the query covers a single day. The practitioner
        /// reference is sent alongside the schedule to Appointment/$findByGp.
        /// </summary>
        public static string ListaSlotAgendaPerGiorno_FHIR(string sJWTToken, string sNoteBookID, string sDate, string sFHIRRefPractitioner)
        {
            string sXML = "";

            string sOperation = "ListaSlotAgendaPerGiorno";
            string sJSON = "";

            Parameters oParams = new Parameters();
            // FhirDateTime takes the string as given. Unlike the month helpers, nothing here
            // checks its format before sending.
            oParams.Add("start", new FhirDateTime(sDate));
            oParams.Add("end", new FhirDateTime(sDate));
            oParams.Add("schedule-reference", new ResourceReference("Schedule/" + sNoteBookID));
            oParams.Add("practitioner-reference", new ResourceReference("Practitioner/" + sFHIRRefPractitioner));

            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;


                string sSlotSummaryResource = "Appointment/$findByGp";
                RestRequest oRequest = new RestRequest();
                oRequest.Method = Method.Post;

                sJSON = oParams.ToJson();
                oRequest.AddParameter("application/json", sJSON, ParameterType.RequestBody);

                oRequest.Resource = sSlotSummaryResource;
                oRequest.RequestFormat = DataFormat.Json;

                RestResponse rep = ExecuteRequest(ref oClient, ref oRequest, sSlotSummaryResource, sOperation, "", true);

                HandleResponse(rep, false);
                LogXMLRequestAndResponse(sSlotSummaryResource, sOperation, "", oClient, oRequest, rep, true);

                sJSON = rep.Content;
                sXML = ConvertResponseWithXSLT(sJSON, sOperation, "");

                LogXMLReturnedToMW(sSlotSummaryResource, sOperation, "", sXML, true);
            }

            return sXML;
        }
        /// <summary>
        /// The trailing practitioner argument is not sent on this route.
        /// </summary>
        public static string ListaSlotAgendaPerGiorno_WEBAPI(string sJWTToken, string sNoteBookID, string sDate, string sFHIRRefPractitioner = "")
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "ListaSlotAgendaPerGiorno";

            string json = "";
            string resource = "medical/slots/agenda";

            List<MParameter> lParams = new List<MParameter>();
            AddParameter(lParams, "calendarId", sNoteBookID, ParameterType.GetOrPost);
            AddParameter(lParams, "typeView", "day", ParameterType.GetOrPost);
            AddParameter(lParams, "date", sDate, ParameterType.GetOrPost);

            json = MakeGetRequest(sJWTToken, sOperation, "", resource, lParams);

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
            }

            LogXMLReturnedToMW(resource, sOperation, "", xml, false);

            return xml;
        }


        /// <summary>
        /// The booking arrives as XML. Each route deserialises it into its own bean type, so the
        /// same document must fit BookingBean or FHIRBookingBean depending on the setting.
        /// </summary>
        public static string AggiungiAppuntamento(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string sXML = "";

            string sOperation = "AggiungiAppuntamento";
            if (IsFHIRMethod(sOperation) == true)
            {
                sXML = AggiungiAppuntamento_FHIR(sJWTToken, sNoteBookID, sBookingXML);
            }
            else
            {
                sXML = AggiungiAppuntamento_WEBAPI(sJWTToken, sNoteBookID, sBookingXML);
            }

            return sXML;
        }

        /// <summary>
        /// Two-step booking on the FHIR server. First, $holdByGp locks the slot named by the bean's
        /// BookingID and returns a Bundle. Then, for each Appointment in it, a $bookByGp request
        /// confirms the booking with patient, contact, service and practitioner data. Confirmed
        /// appointments are collected as APPUNTAMENTO elements under APPUNTAMENTI, with id_agenda
        /// taken from the bean's CalendarID rather than from the reply.
        /// </summary>
        public static string AggiungiAppuntamento_FHIR(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string xml = "";

            string sOperation = "AggiungiAppuntamento";
            string json = "";

            bool bUseFhirClient = false;

            Bundle? oBundle;
            XmlDocument oXML = new XmlDocument();
            XmlElement eListaAppuntamenti = oXML.CreateElement("APPUNTAMENTI");
            oXML.AppendChild(eListaAppuntamenti);

            string sResource = "";

            // Deserialisation happens before any request, so a booking document that does not fit
            // FHIRBookingBean throws without touching the server.
            FHIRBookingBean oBooking = GetFHIRBookingFromXML(sBookingXML);

            if (bUseFhirClient == true)
            {
            }
            else
            {
                // Blocco di Slot e Appuntamento
                sResource = "Appointment/{BookingID}/$holdByGp";

                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;


                RestRequest oRequest = new RestRequest();
                oRequest.Method = Method.Post;

                oRequest.Resource = sResource;

                // The hold request has no body; only the {BookingID} segment identifies the slot.
                oRequest.AddUrlSegment("BookingID", oBooking.BookingID);

                oRequest.RequestFormat = DataFormat.Json;

                RestResponse rep = ExecuteRequest(ref oClient, ref oRequest, sResource, sOperation, "", true);

                HandleResponse(rep, false);
                LogXMLRequestAndResponse(sResource, sOperation, "", oClient, oRequest, rep, true);

                FhirJsonParser parser = new FhirJsonParser();

                json = rep.Content;
                // A hold reply that is not a Bundle, such as an error outcome, makes Parse throw
                // before anything is booked.
                oBundle = parser.Parse<Bundle>(json);


                // Prenotazione dello Slot bloccato
                foreach (var bEntry in oBundle.Entry)
                {
                    if (bEntry.Resource is Appointment)
                    {
                        Appointment oApptLocked = (Appointment)bEntry.Resource;

                        string sID = oApptLocked.Id;
                        // The held appointment's id is passed to SetID before oBooking.BookingID
                        // is read again for the book request's URL segment.
                        oBooking.SetID(sID);

                        Parameters oParams = new Parameters();

                        // additional fields
                        if (string.IsNullOrEmpty(oBooking.Code) == false)
                        {
                            Identifier oIdent = new Identifier("http://hl7.it/sid/codiceFiscale", oBooking.Code);
                            oParams.Add("patient-identifier", oIdent);
                        }

                        // Email and phone are always sent, even when they are empty strings.
                        oParams.Add("email", new FhirString(oBooking.EMail));
                        oParams.Add("sms", new FhirString(oBooking.Phone));

                        CodeableConcept ccServiceCategory = new CodeableConcept();
                        Coding cServiceCategory = new Coding();
                        cServiceCategory.System = "http://apiframework.teltaza.eu/fhir/CodeSystem/SCT-DefaultDomain-ServiceCategories";
                        // Categories is either code#display or a bare code. C1#Visit gives Code C1
                        // and Display Visit, while a value with no # or with more than one # is
                        // sent whole as the code.
                        string[] aCodedCategory = oBooking.Categories.Split('#');
                        if (aCodedCategory.Length == 2)
                        {
                            cServiceCategory.Code = aCodedCategory[0];
                            cServiceCategory.Display = aCodedCategory[1];
                        }
                        else
                        {
                            cServiceCategory.Code = oBooking.Categories;
                        }
                        ccServiceCategory.Coding.Add(cServiceCategory);
                        oParams.Add("service-category", ccServiceCategory);

                        // Services is a |-separated list of code#display pairs or bare codes:
                        // A#Alpha|B| gives two codings, A with display Alpha and B, because empty
                        // pieces are skipped. Split always yields at least one piece, so
                        // service-Type is added even when Services is empty, and then it has no
                        // codings.
                        string[] aServiceTypes = oBooking.Services.Split('|');
                        if (aServiceTypes.Length > 0)
                        {
                            CodeableConcept ccServicesType = new CodeableConcept();
                            foreach (string sServices in aServiceTypes)
                            {
                                if (sServices != "")
                                {
                                    Coding cServicesType = new Coding();
                                    cServicesType.System = "http://apiframework.teltaza.eu/fhir/CodeSystem/SCT-DefaultDomain-Services";
                                    string[] aCodedServices = sServices.Split('#');
                                    if (aCodedServices.Length == 2)
                                    {
                                        cServicesType.Code = aCodedServices[0];
                                        cServicesType.Display = aCodedServices[1];
                                    }
                                    else
                                    {
                                        cServicesType.Code = sServices;
                                    }
                                    ccServicesType.Coding.Add(cServicesType);
                                }
                            }

                            oParams.Add("service-Type", ccServicesType);
                        }

                        string[] aPractitioners = oBooking.Practitioner.Split('#');
                        if (aPractitioners.Length == 2)
                        {
                            // Practitioner follows the same id#display rule and becomes the
                            // reference Practitioner/<id> with the display text. Without exactly
                            // one #, the whole value is used as the id.
                            oParams.Add("practitioner-reference", new ResourceReference("Practitioner/" + aPractitioners[0], aPractitioners[1]));
                        }
                        else
                        {
                            oParams.Add("practitioner-reference", new ResourceReference("Practitioner/" + oBooking.Practitioner));
                        }

                        // Location is optional: an empty string adds no location-reference, and
                        // otherwise the id#display rule applies.
                        if (oBooking.Location.Length > 0)
                        {
                            string[] aLocations = oBooking.Location.Split('#');
                            if (aLocations.Length == 2)
                            {
                                oParams.Add("location-reference", new ResourceReference("Location/" + aLocations[0], aLocations[1]));
                            }
                            else
                            {
                                oParams.Add("location-reference", new ResourceReference("Location/" + oBooking.Location));
                            }
                        }

                        // The note is always sent as comment, and the appointment's comment in the
                        // reply becomes the nota attribute.
                        oParams.Add("comment", new FhirString(oBooking.Note));

                        // Resource is reassigned here, so LogXMLReturnedToMW below files the final
                        // XML under the $bookByGp name when at least one appointment was held, and
                        // under $holdByGp otherwise.
                        sResource = "Appointment/{BookingID}/$bookByGp";
                        RestRequest oBookRequest = new RestRequest();
                        oBookRequest.Method = Method.Post;

                        oBookRequest.Resource = sResource;

                        oBookRequest.AddUrlSegment("BookingID", oBooking.BookingID);

                        json = oParams.ToJson();
                        oBookRequest.AddParameter("application/json", json, ParameterType.RequestBody);

                        // The client from the hold call is reused, so the same base URL, token and
                        // timeout apply to the book call.
                        rep = ExecuteRequest(ref oClient, ref oBookRequest, sResource, sOperation, "", true);

                        HandleResponse(rep, false);
                        LogXMLRequestAndResponse(sResource, sOperation, "", oClient, oBookRequest, rep, true);

                        parser = new FhirJsonParser();

                        json = rep.Content;
                        oBundle = parser.Parse<Bundle>(json);

                        foreach (var bBookedEntry in oBundle.Entry)
                        {
                            if (bBookedEntry.Resource is Appointment)
                            {
                                Appointment oAppt = (Appointment)bBookedEntry.Resource;

                                string sApptID = oAppt.Id;
                                string sNota = oAppt.Comment;
                                string sIDAgenda = oBooking.CalendarID;

                                XmlElement eElemento = oXML.CreateElement("APPUNTAMENTO");
                                eElemento.SetAttribute("id", sApptID);
                                eElemento.SetAttribute("id_agenda", sIDAgenda);
                                eElemento.SetAttribute("nota", sNota);

                                eListaAppuntamenti.AppendChild(eElemento);
                            }
                        }

                        // Assigned inside the loop while oXML keeps growing, so after several held
                        // appointments the string holds every confirmed APPUNTAMENTO. With none
                        // held it stays empty.
                        xml = oXML.InnerXml;
                    }
                }
            }

            LogXMLReturnedToMW(sResource, sOperation, "", xml, true);

            return xml;
        }

        /// <summary>
        /// Prepare-then-finalize on the web API: POST medical/lock with the bean's Prepare JSON,
        /// read bookingDTO.id from the reply, store it with SetID, then PUT medical/finalize with
        /// the Finalize JSON. The operation name plus Prepare or Finalize is what the POST and PUT
        /// helpers switch on, so renaming either suffix stops that request from being sent.
        /// </summary>
        public static string AggiungiAppuntamento_WEBAPI(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "AggiungiAppuntamento";

            string json = "";

            string sPrepare = "Prepare";

            string resource = "medical/lock";

            BookingBean oBooking = GetBookingFromXML(sBookingXML);
            string sJSONPrepare = oBooking.GetJSON("Prepare");

            // MakePostRequest returns the lock reply, or null or empty after a failure, and the
            // dynamic parse below reads bookingDTO from it.
            json = MakePostRequest(sJWTToken, sOperation + sPrepare, "", resource, sJSONPrepare);

            dynamic prepare = JsonConvert.DeserializeObject(json);



            // No bookingDTO in the reply means no lock was obtained: finalize is skipped and the
            // method returns an empty string.
            if (prepare.bookingDTO != null)
            {
                // The dynamic value is converted to int, so a missing or non-numeric id throws at
                // runtime.
                int id = prepare.bookingDTO.id;

                oBooking.SetID(id);

                string sFinalize = "Finalize";
                resource = "medical/finalize";
                // Produced after SetID, so the Finalize JSON can carry the id obtained from the
                // lock.
                string sJSONFinalize = oBooking.GetJSON("Finalize");

                json = MakePutRequest(sJWTToken, sOperation + sFinalize, "", resource, sJSONFinalize);

                dynamic final = JsonConvert.DeserializeObject(json);

                if (bUseXSLT == true)
                {
                    // The finalize reply goes through the stylesheet under the plain
                    // AggiungiAppuntamento name, that is,
                    // Agenda_AggiungiAppuntamento_JSON2XML.xsl.
                    xml = ConvertResponseWithXSLT(json, sOperation, "");
                }
                else
                {
                }
            }

            // resource is medical/finalize if finalize ran and medical/lock otherwise, which
            // changes the debug file name.
            LogXMLReturnedToMW(resource, sOperation, "", xml, true);

            return xml;
        }

        public static string AggiungiAppuntamento(string sJWTToken, string sSurgeryID, string sNoteBookID, string sXML)
        {
            string sOperation = "AggiungiAppuntamento";
            string resource = "medical/bookings";

            return MakePostRequest(sJWTToken, sOperation, "", resource, sXML);
        }

        public static string EliminaAppuntamento(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string xml = "";

            string sOperation = "EliminaAppuntamento";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = EliminaAppuntamento_FHIR(sJWTToken, sNoteBookID, sBookingXML);
            }
            else
            {
                xml = EliminaAppuntamento_WEBAPI(sJWTToken, sNoteBookID, sBookingXML);
            }

            return xml;
        }

        /// <summary>
        /// Cancels with a bodyless POST to Appointment/{BookingID}/$cancelByGp, taking the id from
        /// the FHIR booking bean.
        /// </summary>
        public static string EliminaAppuntamento_FHIR(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string xml = "";

            string sOperation = "EliminaAppuntamento";
            string sJSON = "";

            FHIRBookingBean oBooking = GetFHIRBookingFromXML(sBookingXML);

            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;


                string sResource = "Appointment/{BookingID}/$cancelByGp";
                RestRequest oRequest = new RestRequest();
                oRequest.Method = Method.Post;

                oRequest.Resource = sResource;
                // Only BookingID is read from the bean; the other booking fields play no part in a
                // cancel.
                oRequest.AddUrlSegment("BookingID", oBooking.BookingID);

                oRequest.RequestFormat = DataFormat.Json;

                RestResponse rep = ExecuteRequest(ref oClient, ref oRequest, sResource, sOperation, "", true);

                HandleResponse(rep, false);
                LogXMLRequestAndResponse(sResource, sOperation, "", oClient, oRequest, rep, true);

                sJSON = rep.Content;

                LogXMLReturnedToMW(sResource, sOperation, "", xml, true);
            }

            return xml;
        }

        /// <summary>
        /// DELETE medical/bookings/{ID}, with MakeDelRequest taking the id from the bean's Delete
        /// JSON. What gets transformed is MakeDelRequest's status summary, so
        /// Agenda_EliminaAppuntamento_JSON2XML.xsl sees StatusCode and the other summary fields
        /// rather than a booking.
        /// </summary>
        public static string EliminaAppuntamento_WEBAPI(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "EliminaAppuntamento";

            string json = "";

            BookingBean oBooking = GetBookingFromXML(sBookingXML);

            string resource = "medical/bookings/{ID}";

            string sJSON = oBooking.GetJSON("Delete");

            json = MakeDelRequest(sJWTToken, sOperation, "", resource, sJSON);

            dynamic delete = JsonConvert.DeserializeObject(json);

            if (bUseXSLT == true)
            {

                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
            }

            LogXMLReturnedToMW(resource, sOperation, "", xml, false);

            return xml;
        }

        // Da qui in linea generale viene ritornato lo stesso Bundle che viene usato in AggiungiAppuntamento...
        public static string ModificaAppuntamento(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string xml = "";

            string sOperation = "ModificaAppuntamento";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = ModificaAppuntamento_FHIR(sJWTToken, sNoteBookID, sBookingXML);
            }
            else
            {
                xml = ModificaAppuntamento_WEBAPI(sJWTToken, sNoteBookID, sBookingXML);
            }

            return xml;
        }

        /// <summary>
        /// Only the note changes on this route. A Parameters resource holding comment is posted to
        /// Appointment/{BookingID}/$updateByGp, and the returned Bundle is turned into the same
        /// APPUNTAMENTI shape as AggiungiAppuntamento_FHIR.
        /// </summary>
        public static string ModificaAppuntamento_FHIR(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string xml = "";

            string sOperation = "ModificaAppuntamento";
            string json = "";

            FHIRBookingBean oBooking = GetFHIRBookingFromXML(sBookingXML);


            Bundle? oBundle = null;
            XmlDocument oXML = new XmlDocument();
            XmlElement eListaAppuntamenti = oXML.CreateElement("APPUNTAMENTI");
            oXML.AppendChild(eListaAppuntamenti);

            {
                Parameters oParams = new Parameters();
                oParams.Add("comment", new FhirString(oBooking.Note));

                RestClient? oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;


                string sScheduleResource = "Appointment/{BookingID}/$updateByGp";
                RestRequest oRequest = new RestRequest();
                oRequest.Method = Method.Post;

                oRequest.RequestFormat = DataFormat.Json;
                oRequest.Resource = sScheduleResource;

                oRequest.AddUrlSegment("BookingID", oBooking.BookingID);

                string sReq = oParams.ToJson();
                oRequest.AddParameter("application/json", sReq, ParameterType.RequestBody);


                RestResponse response = ExecuteRequest(ref oClient, ref oRequest, sScheduleResource, sOperation, "", true);

                HandleResponse(response, false);
                LogXMLRequestAndResponse(sScheduleResource, sOperation, "", oClient, oRequest, response, true);

                FhirJsonParser parser = new FhirJsonParser();

                json = response.Content;
                oBundle = parser.Parse<Bundle>(json);

                // id_agenda again comes from the bean, not from the reply, so it reflects what the
                // caller sent.
                foreach (var bEntry in oBundle.Entry)
                {
                    if (bEntry.Resource is Appointment)
                    {
                        Appointment oAppointment = (Appointment)bEntry.Resource;

                        string sID = oAppointment.Id;
                        string sNota = oAppointment.Comment;
                        string sIDAgenda = oBooking.CalendarID;

                        XmlElement eElemento = oXML.CreateElement("APPUNTAMENTO");
                        eElemento.SetAttribute("id", sID);
                        eElemento.SetAttribute("id_agenda", sIDAgenda);
                        eElemento.SetAttribute("nota", sNota);

                        eListaAppuntamenti.AppendChild(eElemento);
                    }
                }

                xml = oXML.InnerXml;

                LogXMLReturnedToMW(sScheduleResource, sOperation, "", xml, true);
            }

            return xml;
        }

        /// <summary>
        /// Reuses the finalize endpoint with PUT and the bean's Finalize JSON. MakePutRequest sends
        /// it because ModificaAppuntamento is one of its three accepted names.
        /// </summary>
        public static string ModificaAppuntamento_WEBAPI(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "ModificaAppuntamento";

            string json = "";

            BookingBean oBooking = GetBookingFromXML(sBookingXML);

            string resource = "medical/finalize";

            string sJSON = oBooking.GetJSON("Finalize");

            json = MakePutRequest(sJWTToken, sOperation, "", resource, sJSON);

            dynamic unlock = JsonConvert.DeserializeObject(json);

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
            }

            LogXMLReturnedToMW(resource, sOperation, "", xml, false);

            return xml;
        }

        /// <summary>
        /// FHIR only; on the other route it returns an empty string.
        /// </summary>
        public static string AggiungiAppuntamentoFuoriOrario(string sJWTToken, string sNoteBookID, string sBookingXML, string sFHIRRefPractitioner, string sUserCF)
        {
            string xml = "";

            string sOperation = "AggiungiAppuntamentoFuoriOrario";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = AggiungiAppuntamentoFuoriOrario_FHIR(sJWTToken, sNoteBookID, sBookingXML, sFHIRRefPractitioner, sUserCF);
            }
            else
            {
            }

            return xml;
        }

        /// <summary>
        /// Books outside the agenda's slots in one call to Appointment/$bookOutScheduleByGp. Start
        /// and end come from the bean's date and times and the patient from its fiscal code; the
        /// rest follows the same Categories, Services, Practitioner and Location rules as
        /// AggiungiAppuntamento_FHIR.
        /// </summary>
        public static string AggiungiAppuntamentoFuoriOrario_FHIR(string sJWTToken, string sNoteBookID, string sBookingXML, string sFHIRRefPractitioner, string sUserCF)
        {
            string xml = "";

            string sOperation = "AggiungiAppuntamentoFuoriOrario";
            string json = "";

            bool bUseFhirClient = false;
            bool bPractitionerInForm = false;

            FHIRBookingBean oBooking = GetFHIRBookingFromXML(sBookingXML);

            Bundle oBundle;

            XmlDocument oXML = new XmlDocument();
            XmlElement eListaAppuntamenti = oXML.CreateElement("APPUNTAMENTI");
            oXML.AppendChild(eListaAppuntamenti);

            Parameters oParams = new Parameters();
            // Date and TimeStart are joined with a space and parsed by DateTime.Parse in the
            // current culture, so Date must be in a form that culture reads, with a time such as
            // 09:30. SpecifyKind Local followed by the DateTimeOffset cast attaches the machine's
            // UTC offset to the time sent.
            DateTime datStart = DateTime.Parse(oBooking.Date + " " + oBooking.TimeStart);
            oParams.Add("start", new FhirDateTime((DateTimeOffset)DateTime.SpecifyKind(datStart, DateTimeKind.Local)));

            DateTime datEnd = DateTime.Parse(oBooking.Date + " " + oBooking.TimeEnd);
            oParams.Add("end", new FhirDateTime((DateTimeOffset)DateTime.SpecifyKind(datEnd, DateTimeKind.Local)));

            // The schedule comes from the sNoteBookID argument here, not from the bean.
            oParams.Add("schedule-reference", new ResourceReference("Schedule/" + sNoteBookID));
            Identifier oIdent = new Identifier("http://hl7.it/sid/codiceFiscale", oBooking.Code);
            oParams.Add("patient-identifier", oIdent);

            // With bPractitionerInForm false, the else branch identifies the practitioner by
            // sUserCF as a codiceFiscale identifier, and the note is not sent.
            // sFHIRRefPractitioner is read only in the other branch.
            if (bPractitionerInForm == true)
            {
                oParams.Add("practitioner-reference", new ResourceReference("Practitioner/" + sFHIRRefPractitioner));
                oParams.Add("comment", new FhirString(oBooking.Note));
            }
            else
            {
                oIdent = new Identifier("http://hl7.it/sid/codiceFiscale", sUserCF);
                oParams.Add("practitioner-identifier", oIdent);
            }

            oParams.Add("email", new FhirString(oBooking.EMail));
            oParams.Add("sms", new FhirString(oBooking.Phone));

            CodeableConcept ccServiceCategory = new CodeableConcept();
            Coding cServiceCategory = new Coding();
            cServiceCategory.System = "http://apiframework.teltaza.eu/fhir/CodeSystem/SCT-DefaultDomain-ServiceCategories";
            string[] aCodedCategory = oBooking.Categories.Split('#');
            if (aCodedCategory.Length == 2)
            {
                cServiceCategory.Code = aCodedCategory[0];
                cServiceCategory.Display = aCodedCategory[1];
            }
            else
            {
                cServiceCategory.Code = oBooking.Categories;
            }
            ccServiceCategory.Coding.Add(cServiceCategory);
            oParams.Add("service-category", ccServiceCategory);

            string[] aServiceTypes = oBooking.Services.Split('|');
            if (aServiceTypes.Length > 0)
            {
                CodeableConcept ccServicesType = new CodeableConcept();
                foreach (string sServices in aServiceTypes)
                {
                    if (sServices != "")
                    {
                        Coding cServicesType = new Coding();
                        cServicesType.System = "http://apiframework.teltaza.eu/fhir/CodeSystem/SCT-DefaultDomain-Services";
                        string[] aCodedServices = sServices.Split('#');
                        if (aCodedServices.Length == 2)
                        {
                            cServicesType.Code = aCodedServices[0];
                            cServicesType.Display = aCodedServices[1];
                        }
                        else
                        {
                            cServicesType.Code = sServices;
                        }
                        ccServicesType.Coding.Add(cServicesType);
                    }
                }

                oParams.Add("service-Type", ccServicesType);
            }

            // practitioner-reference is added here in any case, so the request carries both the
            // identifier and this reference.
            string[] aPractitioners = oBooking.Practitioner.Split('#');
            if (aPractitioners.Length == 2)
            {
                oParams.Add("practitioner-reference", new ResourceReference("Practitioner/" + aPractitioners[0], aPractitioners[1]));
            }
            else
            {
                oParams.Add("practitioner-reference", new ResourceReference("Practitioner/" + oBooking.Practitioner));
            }

            if (oBooking.Location.Length > 0)
            {
                string[] aLocations = oBooking.Location.Split('#');
                if (aLocations.Length == 2)
                {
                    oParams.Add("location-reference", new ResourceReference("Location/" + aLocations[0], aLocations[1]));
                }
                else
                {
                    oParams.Add("location-reference", new ResourceReference("Location/" + oBooking.Location));
                }
            }


            if (bUseFhirClient == true)
            {
            }
            else
            {
                {
                    RestClient oClient = new RestClient();
                    oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                    oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                    oClient.Options.MaxTimeout = 60000;


                    RestRequest oRequest = new RestRequest();
                    oRequest.Method = Method.Post;

                    string sRequest = "Appointment/$bookOutScheduleByGp";
                    oRequest.Resource = sRequest;

                    oRequest.RequestFormat = DataFormat.Json;

                    string sReq = oParams.ToJson();
                    oRequest.AddParameter("application/json", sReq, ParameterType.RequestBody);

                    RestResponse response = ExecuteRequest(ref oClient, ref oRequest, sRequest, sOperation, "", true);

                    HandleResponse(response, false);
                    LogXMLRequestAndResponse(sRequest, sOperation, "", oClient, oRequest, response, true);

                    FhirJsonParser parser = new FhirJsonParser();

                    json = response.Content;
                    // As with the other Bundle parsers, a non-Bundle reply throws here, and no XML
                    // is returned.
                    oBundle = parser.Parse<Bundle>(json);

                    foreach (var bEntry in oBundle.Entry)
                    {
                        if (bEntry.Resource is Appointment)
                        {
                            Appointment oAppointment = (Appointment)bEntry.Resource;

                            string sID = oAppointment.Id;
                            string sNote = oAppointment.Comment;
                            string sIDAgenda = oBooking.CalendarID;

                            XmlElement eElemento = oXML.CreateElement("APPUNTAMENTO");
                            eElemento.SetAttribute("id", sID);
                            eElemento.SetAttribute("id_agenda", sIDAgenda);
                            eElemento.SetAttribute("nota", sNote);

                            eListaAppuntamenti.AppendChild(eElemento);
                        }
                    }

                    xml = oXML.InnerXml;


                    LogXMLReturnedToMW(sRequest, sOperation, "", xml, true);
                }
            }

            return xml;
        }

        /// <summary>
        /// Routed on the AggiungiAppuntamento entry of IsFHIRMethod, and the third argument is
        /// passed on as the appointment id.
        /// </summary>
        public static string URLTelevisita(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string xml = "";

            string sOperation = "AggiungiAppuntamento";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = URLTelevisita_FHIR(sJWTToken, sNoteBookID, sBookingXML);
            }
            else
            {
            }

            return xml;
        }

        /// <summary>
        /// POSTs with no body to Appointment/{AppointmentID}/$getAppointmentMeetingUrl and returns
        /// the raw reply content, with no JSON-to-XML or stylesheet step.
        /// </summary>
        public static string URLTelevisita_FHIR(string sJWTToken, string sNoteBookID, string sAppointmentID)
        {
            string xml = "";

            string sOperation = "URLTelevisita";
            string sResource = "";

            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;


                string sResource2 = "Appointment/{AppointmentID}/$getAppointmentMeetingUrl";
                RestRequest oRequest = new RestRequest(sResource2, Method.Post);

                oRequest.RequestFormat = DataFormat.Json;
                // The id fills the {AppointmentID} placeholder, while the log and replay names
                // keep the template, so every appointment shares one capture file.
                oRequest.AddUrlSegment("AppointmentID", sAppointmentID);

                RestResponse response = ExecuteRequest(ref oClient, ref oRequest, sResource2, sOperation, "", true);

                HandleResponse(response, false);
                LogXMLRequestAndResponse(sResource2, sOperation, "", oClient, oRequest, response, true);


                xml = response.Content;

                LogXMLReturnedToMW(sResource2, sOperation, "", xml, true);
            }

            return xml;
        }


        public static string LeggiNotaDelGiorno(string sJWTToken, string sNoteBookID, string sDate)
        {
            string xml = "";

            string sOperation = "LeggiNotaDelGiorno";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = LeggiNotaDelGiorno_FHIR(sJWTToken, sNoteBookID, sDate);
            }
            else
            {
                xml = LeggiNotaDelGiorno_WEBAPI(sJWTToken, sNoteBookID, sDate);
            }

            return xml;
        }

        /// <summary>
        /// Same DailyNotes query as DistribuzioneNotePerAgenda_FHIR, but with start and end both
        /// equal to sDate, so one day's notes come back.
        /// </summary>
        public static string LeggiNotaDelGiorno_FHIR(string sJWTToken, string sNoteBookID, string sDate)
        {
            string xml = "";

            string sOperation = "LeggiNotaDelGiorno";
            string sJSON = "";

            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;

                string sSlotSummaryResource = "gp-api/DailyNotes";
                RestRequest oRequest = new RestRequest();
                oRequest.Method = Method.Get;

                oRequest.AddParameter("calendarId", sNoteBookID);
                oRequest.AddParameter("start", sDate);
                oRequest.AddParameter("end", sDate);

                oRequest.Resource = sSlotSummaryResource;
                oRequest.RequestFormat = DataFormat.Json;

                RestResponse rep = ExecuteRequest(ref oClient, ref oRequest, sSlotSummaryResource, sOperation, "", true);

                HandleResponse(rep, false);
                LogXMLRequestAndResponse(sSlotSummaryResource, sOperation, "", oClient, oRequest, rep, true);

                sJSON = rep.Content;
                xml = ConvertResponseWithXSLT(sJSON, sOperation, "");

                LogXMLReturnedToMW(sSlotSummaryResource, sOperation, "", xml, true);
            }

            return xml;
        }

        /// <summary>
        /// An inclusive range of a single day: both date bounds are sDate.
        /// </summary>
        public static string LeggiNotaDelGiorno_WEBAPI(string sJWTToken, string sNoteBookID, string sDate)
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "LeggiNotaDelGiorno";

            string json = "";
            string resource = "medical/calendar-notes";

            List<MParameter> lParams = new List<MParameter>();
            AddParameter(lParams, "calendarId.in", sNoteBookID, ParameterType.GetOrPost);
            AddParameter(lParams, "date.greaterThanOrEqual", sDate, ParameterType.GetOrPost);
            AddParameter(lParams, "date.lessThanOrEqual", sDate, ParameterType.GetOrPost);

            json = MakeGetRequest(sJWTToken, sOperation, "", resource, lParams);

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
            }

            LogXMLReturnedToMW(resource, sOperation, "", xml, false);

            return xml;
        }

        public static string AggiungiNotaDelGiorno(string sJWTToken, string sNoteBookID, string sDate, string sAnnotation)
        {
            string xml = "";

            string sOperation = "AggiungiNotaDelGiorno";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = AggiungiNotaDelGiorno_FHIR(sJWTToken, sNoteBookID, sDate, sAnnotation);
            }
            else
            {
                xml = AggiungiNotaDelGiorno_WEBAPI(sJWTToken, sNoteBookID, sDate, sAnnotation);
            }

            return xml;
        }

        /// <summary>
        /// The note body is built by FHIRAnnotationBean with an empty id and posted to
        /// gp-api/DailyNotes.
        /// </summary>
        public static string AggiungiNotaDelGiorno_FHIR(string sJWTToken, string sNoteBookID, string sDate, string sAnnotation)
        {
            string xml = "";

            string sOperation = "AggiungiNotaDelGiorno";
            string sResponse = "";

            FHIRAnnotationBean oAnnotation = new FHIRAnnotationBean(sNoteBookID, "", sDate, sAnnotation);
            string sJSON = oAnnotation.GetJSON(FHIRAnnotationBean.FHIRAnnotationOperation.Insert);

            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;


                string sResource = "gp-api/DailyNotes";
                // The resource is given to the constructor, and the Insert JSON goes in as the raw
                // request body.
                RestRequest oRequest = new RestRequest(sResource, Method.Post);
                oRequest.AddParameter("application/json", sJSON, ParameterType.RequestBody);

                oRequest.RequestFormat = DataFormat.Json;

                RestResponse rep = ExecuteRequest(ref oClient, ref oRequest, sResource, sOperation, "", true);

                HandleResponse(rep, false);
                LogXMLRequestAndResponse(sResource, sOperation, "", oClient, oRequest, rep, true);

                sResponse = rep.Content;
                xml = ConvertResponseWithXSLT(sResponse, sOperation, "");

                LogXMLReturnedToMW(sResource, sOperation, "", xml, true);
            }

            return xml;
        }

        /// <summary>
        /// Posts the AnnotationBean Insert JSON to medical/calendar-notes. MakePostRequest re-reads
        /// it as AnnotationInsert, so only properties of that type reach the server.
        /// </summary>
        public static string AggiungiNotaDelGiorno_WEBAPI(string sJWTToken, string sNoteBookID, string sDate, string sAnnotation)
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "AggiungiNotaDelGiorno";

            string json = "";

            string resource = "medical/calendar-notes";

            AnnotationBean oAnnotation = new AnnotationBean(sNoteBookID, "", sDate, sAnnotation);
            string sJSON = oAnnotation.GetJSON(AnnotationBean.AnnotationOperation.Insert);

            json = MakePostRequest(sJWTToken, sOperation, "", resource, sJSON);

            dynamic delete = JsonConvert.DeserializeObject(json);

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
            }

            // Writes the final XML as Responses\AggiungiNotaDelGiorno_mw.xml, a name with no
            // adapter or resource, so each call overwrites the previous capture.
            if (LogXML() == true)
            {
                string path = TempPath + @"\Responses\" + sOperation.Replace("/", "_") + @"_mw.xml";
                System.IO.File.WriteAllText(path, xml);
            }

            return xml;
        }

        public static string EliminaNotaDelGiorno(string sJWTToken, string sNoteBookID, string sAnnotationID)
        {
            string xml = "";

            string sOperation = "EliminaNotaDelGiorno";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = EliminaNotaDelGiorno_FHIR(sJWTToken, sNoteBookID, sAnnotationID);
            }
            else
            {
                xml = EliminaNotaDelGiorno_WEBAPI(sJWTToken, sNoteBookID, sAnnotationID);
            }

            return xml;
        }

        /// <summary>
        /// DELETE gp-api/DailyNotes/{ID}. The bean is built only to supply ID, whose ToString fills
        /// the segment.
        /// </summary>
        public static string EliminaNotaDelGiorno_FHIR(string sJWTToken, string sNoteBookID, string sAnnotationID)
        {
            string xml = "";

            string sOperation = "EliminaNotaDelGiorno";
            string sJSON = "";

            FHIRAnnotationBean oAnnotation = new FHIRAnnotationBean(sNoteBookID, sAnnotationID, "", "");

            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.Timeout = 60000;

                string sResource = "gp-api/DailyNotes/{ID}";
                RestRequest oRequest = new RestRequest(sResource, Method.Delete);
                oRequest.AddUrlSegment("ID", oAnnotation.ID.ToString());

                oRequest.RequestFormat = DataFormat.Json;

                RestResponse rep = ExecuteRequest(ref oClient, ref oRequest, sResource, sOperation, "", true);

                HandleResponse(rep, false);
                LogXMLRequestAndResponse(sResource, sOperation, "", oClient, oRequest, rep, true);

                sJSON = rep.Content;
                xml = ConvertResponseWithXSLT(sJSON, sOperation, "");

                LogXMLReturnedToMW(sResource, sOperation, "", xml, true);
            }

            return xml;
        }

        /// <summary>
        /// As in EliminaAppuntamento_WEBAPI, the stylesheet input is MakeDelRequest's status
        /// summary, not a server body.
        /// </summary>
        public static string EliminaNotaDelGiorno_WEBAPI(string sJWTToken, string sNoteBookID, string sAnnotationID)
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "EliminaNotaDelGiorno";

            string json = "";
            string resource = "medical/calendar-notes/{ID}";

            AnnotationBean oAnnotation = new AnnotationBean(sNoteBookID, sAnnotationID, "", "");

            string sJSON = oAnnotation.GetJSON(AnnotationBean.AnnotationOperation.Delete);

            json = MakeDelRequest(sJWTToken, sOperation, "", resource, sJSON);

            dynamic delete = JsonConvert.DeserializeObject(json);

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
            }

            if (LogXML() == true)
            {
                string path = TempPath + @"\Responses\" + sOperation.Replace("/", "_") + @"_mw.xml";
                System.IO.File.WriteAllText(path, xml);
            }

            return xml;
        }

        public static string ModificaNotaDelGiorno(string sJWTToken, string sNoteBookID, string sAnnotationID, string sAnnotation)
        {
            string xml = "";

            string sOperation = "ModificaNotaDelGiorno";
            if (IsFHIRMethod(sOperation) == true)
            {
                xml = ModificaNotaDelGiorno_FHIR(sJWTToken, sNoteBookID, sAnnotationID, sAnnotation);
            }
            else
            {
                xml = ModificaNotaDelGiorno_WEBAPI(sJWTToken, sNoteBookID, sAnnotationID, sAnnotation);
            }

            return xml;
        }

        /// <summary>
        /// PUT gp-api/DailyNotes/{ID} with the bean's Update JSON; the bean gets an empty date.
        /// </summary>
        public static string ModificaNotaDelGiorno_FHIR(string sJWTToken, string sNoteBookID, string sAnnotationID, string sAnnotation)
        {
            string xml = "";

            string sOperation = "ModificaNotaDelGiorno";
            string sResponse = "";

            FHIRAnnotationBean oAnnotation = new FHIRAnnotationBean(sNoteBookID, sAnnotationID, "", sAnnotation);
            string sJSON = oAnnotation.GetJSON(FHIRAnnotationBean.FHIRAnnotationOperation.Update);

            {
                RestClient oClient = new RestClient();
                oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
                oClient.Authenticator = new JwtAuthenticator(sJWTToken);
                oClient.Options.MaxTimeout = 60000;


                string sResource = "gp-api/DailyNotes/{ID}";
                RestRequest oRequest = new RestRequest();

                oRequest.Method = Method.Put;

                oRequest.Resource = sResource;
                oRequest.AddUrlSegment("ID", oAnnotation.ID.ToString());

                oRequest.AddParameter("application/json", sJSON, ParameterType.RequestBody);

                oRequest.RequestFormat = DataFormat.Json;

                RestResponse rep = ExecuteRequest(ref oClient, ref oRequest, sResource, sOperation, "", true);

                HandleResponse(rep, false);
                LogXMLRequestAndResponse(sResource, sOperation, "", oClient, oRequest, rep, true);

                sResponse = rep.Content;
                xml = ConvertResponseWithXSLT(sResponse, sOperation, "");

                LogXMLReturnedToMW(sResource, sOperation, "", xml, true);
            }

            return xml;
        }

        /// <summary>
        /// PUTs to medical/calendar-notes with no id in the path, so the id travels inside the
        /// Update JSON, which MakePutRequest re-reads as BookingFinalize before sending.
        /// </summary>
        public static string ModificaNotaDelGiorno_WEBAPI(string sJWTToken, string sNoteBookID, string sAnnotationID, string sAnnotation)
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "ModificaNotaDelGiorno";

            string json = "";

            string resource = "medical/calendar-notes";

            AnnotationBean oAnnotation = new AnnotationBean(sNoteBookID, sAnnotationID, "", sAnnotation);
            string sJSON = oAnnotation.GetJSON(AnnotationBean.AnnotationOperation.Update);

            json = MakePutRequest(sJWTToken, sOperation, "", resource, sJSON);

            dynamic delete = JsonConvert.DeserializeObject(json);

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
            }

            if (LogXML() == true)
            {
                string path = TempPath + @"\Responses\" + sOperation.Replace("/", "_") + @"_mw.xml";
                System.IO.File.WriteAllText(path, xml);
            }

            return xml;
        }

        /// <summary>
        /// Returns a message document read from a file chosen by operation and, for Operation, by
        /// user id. No request is made. An unknown operation or user leaves the path empty,
        /// File.Exists then returns false, and the result is an empty string. Only the Start case
        /// resolves under BasePath.
        /// </summary>
        public static string ElencoMessaggiCloud(string sUserID, string sOperation)
        {
            string sRet = "";
            string sPath = "";

            switch (sOperation)
            {
                case "AgendaCloudSelected":
                    sPath = @"D:\Jira\MWIN-9004\messaggi\message_00011_agendacloudselected_all.xml";
                    break;

                case "Start":
                    sPath = BasePath + @"\messaggi\msg_A.xml";
                    break;

                case "Operation":
                    switch (sUserID)
                    {
                        case "RF6MQ7B":
                            sPath = @"D:\Jira\MWIN-9004\messaggi\message_00002_operation_bravo.xml";
                            break;
                        case "P5SRTVJ":
                            sPath = @"D:\Jira\MWIN-9004\messaggi\message_00003_operation_charlie.xml";
                            break;
                        case "Y3YY5NA":
                            sPath = @"D:\Jira\MWIN-9004\messaggi\message_00002_operation_delta.xml";
                            break;
                        case "X5KMTRF":
                            sPath = @"D:\Jira\MWIN-9004\messaggi\message_00005_operation_echo.xml";
                            break;
                        default:
                            sPath = "";
                            break;
                    }
                    break;
            }

            if (File.Exists(sPath) == true)
            {
                sRet = File.ReadAllText(sPath);
            }

            return sRet;
        }

        /// <summary>
        /// GETs Practitioner?identifier=&lt;fiscal code&gt; and returns the FHIR id of a
        /// Practitioner in the Bundle. With several matches the loop keeps overwriting, so the last
        /// one wins; with none the result is empty. The debug files use the name GetFHIRIDFromJWT.
        /// </summary>
        public static string GetFHIRIDFromFiscalCode(string sFiscalCode, string sJWTToken)
        {
            string sRet = "";

            string sOperation = "GetFHIRIDFromJWT";
            string sJSON = "";

            Bundle? oBundle = null;

            string sParamName = "identifier";
            // Passed as an object value, so the query string carries whatever the FhirString
            // converts to as text.
            object oParamValue = new FhirString(sFiscalCode);

            RestClient oClient = new RestClient();
            oClient.Options.BaseUrl = new Uri(FHIRBaseURL);
            oClient.Authenticator = new JwtAuthenticator(sJWTToken);
            oClient.Options.MaxTimeout = 60000;

            string sPractitionerResource = "Practitioner";
            RestRequest oRequest = new RestRequest();
            oRequest.Method = Method.Get;

            oRequest.AddParameter(sParamName, oParamValue, ParameterType.GetOrPost);

            oRequest.Resource = sPractitionerResource;
            oRequest.RequestFormat = DataFormat.Json;

            string sPostFix = "";

            RestResponse rep = ExecuteRequest(ref oClient, ref oRequest, sPractitionerResource, sOperation, sPostFix, true);

            HandleResponse(rep, false);
            LogXMLRequestAndResponse(sPractitionerResource, sOperation, sPostFix, oClient, oRequest, rep, true);

            FhirJsonParser parser = new FhirJsonParser();

            sJSON = rep.Content;
            // An error reply that is not a Bundle makes Parse throw, so a failed lookup surfaces
            // as an exception rather than an empty id.
            oBundle = parser.Parse<Bundle>(sJSON);

            foreach (var bEntry in oBundle.Entry)
            {
                if (bEntry.Resource is Practitioner)
                {
                    Practitioner oPractitioner = (Practitioner)bEntry.Resource;

                    sRet = oPractitioner.Id;
                }
            }

            LogXMLReturnedToMW(sPractitionerResource, sOperation, "", sRet, true);

            return sRet;
        }

        /// <summary>
        /// Reads the fiscal code from the token's extension_CodiceFiscale claim and looks up the
        /// practitioner with it. The JwtSecurityToken constructor decodes the token only to read
        /// its claims.
        /// </summary>
        public static string GetFHIRIDFromJWT(string sJWTToken)
        {
            string sFiscalCode = "";

            // One literal token value is matched first and mapped to a fixed fiscal code instead
            // of being decoded.
            if (sJWTToken.Equals("@@@@@@@@@@@@@@@@"))
            {
                sFiscalCode = "RSSMRA80A01H501U";
            }
            else
            {
                System.IdentityModel.Tokens.Jwt.JwtSecurityToken oToken = new System.IdentityModel.Tokens.Jwt.JwtSecurityToken(sJWTToken);

                // Without the claim, FirstOrDefault gives null, and a null fiscal code is passed
                // on to the lookup.
                sFiscalCode = oToken.Claims?.FirstOrDefault(c => c.Type.Equals("extension_CodiceFiscale"))?.Value;
            }

            return GetFHIRIDFromFiscalCode(sFiscalCode, sJWTToken);
        }

        /// <summary>
        /// WEBAPI only, with no dispatcher: GET medical/bookings/calendar/&lt;notebook&gt; limited
        /// to the month of sDate, then the stylesheet step and an _mw.xml capture named after the
        /// operation alone.
        /// </summary>
        public static string ListaAppuntamentiPerAgenda(string sJWTToken, string sNoteBookID, string sDate)
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "ListaAppuntamentiPerAgenda";

            // The notebook id is concatenated into the path as given, while the date bounds travel
            // as query values.
            string resource = "medical/bookings/calendar/" + sNoteBookID;

            string sStartDate = FirstDayOfMonth(sDate);
            string sEndDate = LastDayOfMonth(sDate);

            List<MParameter> lParams = new List<MParameter>();
            AddParameter(lParams, "date.greaterThanOrEqual", sStartDate, ParameterType.GetOrPost);
            AddParameter(lParams, "date.lessThanOrEqual", sEndDate, ParameterType.GetOrPost);

            string json = MakeGetRequest(sJWTToken, sOperation, "", resource, lParams);

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
            }

            if (LogXML() == true)
            {
                string path = TempPath + @"\Responses\" + sOperation.Replace("/", "_") + @"_mw.xml";
                System.IO.File.WriteAllText(path, xml);
            }

            return xml;
        }

        /// <summary>
        /// Returns the raw JSON of medical/surgeries, with no XML conversion and no debug files.
        /// </summary>
        public static string ListaAmbulatori_old(string sJWTToken)
        {
            string resource = "medical/surgeries";

            RestClient client = new RestClient();
            client.Options.BaseUrl = new Uri(BaseURL);

            var request = new RestRequest();
            request.Resource = resource;
            request.Method = Method.Get;

            client.Authenticator = new JwtAuthenticator(sJWTToken);
            client.Options.MaxTimeout = 60000;

            request.Resource = resource;
            request.RequestFormat = DataFormat.Json;

            RestResponse response = client.Execute(request);
            HandleResponse(response, false);

            return response.Content;
        }

        /// <summary>
        /// An empty sDate defaults to today in yyyy-MM-dd. The reply goes through the same
        /// ListaAgendePerAmbulatorio stylesheet as the current WEBAPI variant, although the
        /// endpoint differs.
        /// </summary>
        public static string ListaAgendePerAmbulatorio_old(string sJWTToken, string sSurgeryID, string sDate = "")
        {
            string xml = "";
            bool bUseXSLT = true;
            string sOperation = "ListaAgendePerAmbulatorio";

            string resource = "medical/calendars/bookings";

            if (sDate.Equals(""))
            {
                sDate = DateTime.Now.ToString("yyyy-MM-dd");
            }

            // The surgery id, "month" and the date become path segments:
            // medical/calendars/bookings/<surgery>/month/<date>.
            string json = MakeGetRequest(sJWTToken, sOperation, "", resource, new string[] { sSurgeryID, "month", sDate });

            if (bUseXSLT == true)
            {
                xml = ConvertResponseWithXSLT(json, sOperation, "");
            }
            else
            {
                dynamic item = JsonConvert.DeserializeObject(json);

                XmlDocument doc = new XmlDocument();
                XmlElement eListaAgende = doc.CreateElement("AGENDE");
                doc.AppendChild(eListaAgende);

                for (int i = 0; i < item.Count; i++)
                {
                    string sID = item[i].calendarId;
                    string sTitle = item[i].calendarTitle;

                    if (doc.SelectSingleNode("//Agenda[@id='" + sID + "']") == null)
                    {
                        XmlElement eAgenda = doc.CreateElement("Agenda");
                        eAgenda.SetAttribute("id", sID);
                        eAgenda.SetAttribute("descrizione", sTitle);
                        eAgenda.SetAttribute("id_ambulatorio", sSurgeryID);

                        eListaAgende.AppendChild(eAgenda);
                    }
                }

                xml = doc.InnerXml;
            }

            if (LogXML() == true)
            {
                string path = TempPath + @"\Responses\" + sOperation.Replace("/", "_") + @"_mw.xml";
                System.IO.File.WriteAllText(path, xml);
            }

            return xml;
        }

        /// <summary>
        /// Builds the resource by appending the surgery id, day and sDate as path pieces, and
        /// returns the raw JSON with no conversion or debug files.
        /// </summary>
        public static string ListaAgendePerAmbulatorio_old_old(string sJWTToken, string sSurgeryID, string sDate)
        {
            string resource = "medical/calendars/bookings/";

            RestClient client = new RestClient();
            client.Options.BaseUrl = new Uri(BaseURL);

            var request = new RestRequest();
            request.Method = Method.Get;

            client.Authenticator = new JwtAuthenticator(sJWTToken);
            client.Options.MaxTimeout = 60000;

            request.Resource = resource;
            request.RequestFormat = DataFormat.Json;

            request.Resource = request.Resource + "/" + sSurgeryID;
            request.Resource += "/day";
            request.Resource = request.Resource + "/" + sDate;

            RestResponse response = client.Execute(request);
            HandleResponse(response, false);

            return response.Content;
        }
    }
}
