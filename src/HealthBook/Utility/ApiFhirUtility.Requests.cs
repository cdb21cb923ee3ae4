/*
 * Builds service URLs and sends REST calls for the clinic list and an integration service, then
 * turns the replies into results for the caller. Each call goes through ExecuteRequest. Depending
 * on a configuration property, ExecuteRequest either makes the real HTTP call or reads a canned
 * reply from a local text file. After a call, SaveLastError records any transport error in the
 * shared LastError field, which GetLastError reads back later. The clinic list can come from a
 * FHIR Bundle turned into flat XML rows, or from a legacy path.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Net;
using RestSharp;
using Newtonsoft.Json;
using RestSharp.Authenticators;
using Newtonsoft.Json.Linq;
using HealthBook;
using System.IO;
using Hl7.Fhir.Serialization;
using Hl7.Fhir.Model;
using System.Xml;

namespace HealthBook.Utility
{
    static partial class ApiFhirUtility
    {
        public static string GetCdaConvertUrl(string sXSLsPath, string sClinicalContentId, string sCountryLanguage, string sEPOutputPath)
        {
            string sMyMimicConvertUrl = string.Empty;

            // The configured URL template is looked up first. The three constants below are used
            // only when this property is null or empty.
            sMyMimicConvertUrl = DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "CDAConvertAndRender_ConvertWebService");

            if (string.IsNullOrEmpty(sMyMimicConvertUrl))
            {
                string sMYMIMIC_CDACONVERTANDRENDER_HOST = "cde:TXRlY0hJZDpUZW9ub1VybDpNTU'";
                string sMYMIMIC_CDACONVERTANDRENDER_PORT = "MDMxOjp0ZXIyOllVcQ008";
                string sMYMIMIC_CDACONVERTANDRENDER_SITE = "1/7vnHb73/+oFfGZ0LD3Mv9WDd";

                // URL HARDCODED in CASO NON TROVATA PROPRIETA'
                sMyMimicConvertUrl = sMYMIMIC_CDACONVERTANDRENDER_HOST + ":" + sMYMIMIC_CDACONVERTANDRENDER_PORT + "/" + sMYMIMIC_CDACONVERTANDRENDER_SITE;
            }

            // Placeholders are filled from {3} down to {0}. A value inserted earlier that itself
            // contains a later placeholder such as "{0}" gets replaced too.
            sMyMimicConvertUrl = sMyMimicConvertUrl.Replace("{3}", sEPOutputPath);
            // For example, with the template "…/{0}/{1}" and sClinicalContentId "X", the result is
            // "…/{0}/X" until the next line fills in {0}.
            sMyMimicConvertUrl = sMyMimicConvertUrl.Replace("{2}", sXSLsPath);
            sMyMimicConvertUrl = sMyMimicConvertUrl.Replace("{1}", sClinicalContentId);
            sMyMimicConvertUrl = sMyMimicConvertUrl.Replace("{0}", sCountryLanguage);

            return sMyMimicConvertUrl;
        }

        private static string CallIntegrationService(string sJWTToken, string sFHIRRefOrganization, string sFHIRRefPractitioner, string sResource, string sParameters)
        {
            var client = new RestClient();
            client.Options.BaseUrl = new Uri("https://integration.example/IntegrSrv/api/");
            RestRequest request = new RestRequest(sResource, Method.Delete);

            client.Authenticator = new JwtAuthenticator(sJWTToken);
            client.Options.MaxTimeout = 60000;

            // Parsing and then calling ToString turns the input into Newtonsoft's formatted JSON
            // text. Input that is not valid JSON throws here, before any request is sent.
            dynamic parameters = JsonConvert.DeserializeObject(sParameters);

            string sStringParameters = parameters.ToString();

            request.Resource = sResource;

            // The JSON text is URL-encoded into the "sStringParameters" segment, so sResource must
            // contain that placeholder for it to appear in the path.
            request.AddUrlSegment("sStringParameters", sStringParameters, true);

            request.RequestFormat = DataFormat.Json;
            var response = client.Execute(request);

            SaveLastError(response, false);
            // The caller gets a JSON summary of the status and error fields, not the response
            // body. The same summary is returned whether the call succeeded or failed.
            sParameters = JsonConvert.SerializeObject(new
            {
                StatusCode = response.StatusCode,
                StatusDescription = response.StatusDescription,
                ResponseStatus = response.ResponseStatus,
                ErrorMessage = response.ErrorMessage,
                ErrorException = response.ErrorException
            });

            LogXMLRequestAndResponse(sResource, sFHIRRefOrganization, sFHIRRefPractitioner, client, request, response, false);
            return sParameters;
        }

        private static RestResponse ExecuteRequest(ref RestClient client, ref RestRequest request, string sResource, string sCallName, string sParameters, bool log)
        {
            RestResponse response = null;
            
            // The call is sent for real only when this property holds some text. An empty value
            // switches to reading a binding file instead.
            string mimicModeStatus = DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation(string.Empty, "MYMIMIC_MODE_STATUS");
            // In real mode this ends up holding the elapsed milliseconds for the log line below.
            // In file mode it stays empty.
            string bindingFile = "";

            if (!"".Equals(mimicModeStatus, StringComparison.OrdinalIgnoreCase))
            {
                oSalutePersonale?.LogLine("fhir call" + sCallName, HealthBook.SalutePersonale.DebugLevel.Info);
                System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
                watch.Start();
                response = client.Execute(request);
                watch.Stop();
                bindingFile = watch.ElapsedMilliseconds.ToString();
            }
            else
            {
                string replaceParameters = "";

                if (string.IsNullOrEmpty(sParameters))
                {
                    // The file name key is the call name, with "_" and the parameters added only
                    // when parameters are given.
                    replaceParameters = sCallName;
                }
                else
                {
                    replaceParameters = sCallName + "_" + sParameters;
                }

                response = new RestResponse();

                string sType = log?"_log":"_in";

                // For example, CaricaListaAmbulatori passes log=true, the call name
                // "ListaAmbulatori", no parameters and the resource "ListaAmbulatori". That reads
                // "<appdir>MyMimicBindings_log\binding_ListaAmbulatori_ListaAmbulatori.txt". Any
                // dots in the resource become underscores.
                string bindingFilePath = GetApplicationDir() + "MyMimicBindings" + sType + @"\binding_" + replaceParameters + "_" + sResource.Replace(@".", @"_") + ".txt";

                oSalutePersonale?.LogLine("fhir call (mimic):" + sCallName + " " + bindingFilePath, HealthBook.SalutePersonale.DebugLevel.Info);

                // A missing file throws here, and a file with fewer than three lines throws at the
                // indexing below.
                string[] bindingFileReaded = File.ReadAllLines(bindingFilePath);

                StringBuilder bindingFileReadedParsed = new StringBuilder();

                // Lines from index 3 on form the body. Each line is appended with a line ending,
                // so the content always ends with a newline.
                for (int i = 3; i < bindingFileReaded.Length; i++)
                {
                    bindingFileReadedParsed.AppendLine(bindingFileReaded[i]);
                }

                // The first line must be an absolute URI. The second must be an HttpStatusCode
                // name such as "OK" or a number such as "200".
                response.ResponseUri = new Uri(bindingFileReaded[0]);
                response.StatusCode = (HttpStatusCode)Enum.Parse(typeof(HttpStatusCode), bindingFileReaded[1]);
                response.ErrorMessage = bindingFileReaded[2];
                response.Content = bindingFileReadedParsed.ToString();
            }

            oSalutePersonale?.LogLine("fhir call note" + sCallName + " time elapsed" + bindingFile + " ms", HealthBook.SalutePersonale.DebugLevel.Info);

            return response;
        }

        private static string BuildBindingName(string sResource, string sJWTToken, string sClientParameters, params string[] aParams)
        {
            return "";
        }

        private static void SaveLastError(RestResponse response, bool log)
        {
            // LastError is overwritten only when there is an exception. A successful call leaves
            // the previous error in place.
            if (response.ErrorException != null)
            {
                LastError = response.ErrorMessage;
            }
        }

        public static string GetLastError()
        {
            return LastError;
        }

        #region /* LISTA AMBULATORI */

        /// <summary>
        /// Ricarica la lista degli ambulatori
        /// </summary>
        public static string ListaAmbulatori(string sJWTToken, string sFHIRRefOrganization = "", string sFHIRRefPractitioner = "")
        {
            string algo = "";

            // The FHIR path is chosen when IsFHIRMethod("ricarica") is true. Otherwise the legacy
            // call gets only the token.
            if (IsFHIRMethod("ricarica"))
            {
                algo = CaricaListaAmbulatori(sJWTToken, sFHIRRefOrganization, sFHIRRefPractitioner);
            }
            else
            {
                algo = ListaAmbulatoriLegacy(sJWTToken);
            }

            return algo;
        }

        public static string CaricaListaAmbulatori(string sJWTToken, string sFHIRRefOrganization, string sFHIRRefPractitioner)
        {
            string sRetVal = "";
            string sParameters = "";

            string resourceName = "ListaAmbulatori";

            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xmlRoot = xmlDoc.CreateElement("rows");
            xmlDoc.AppendChild(xmlRoot);

            Parameters p = new Parameters();
            // Empty ids still produce the references "Organization/" and "Practitioner/".
            p.Add("fhirreforganization", new ResourceReference("Organization/" + sFHIRRefOrganization));
            p.Add("fhirrefpractitioner", new ResourceReference("Practitioner/" + sFHIRRefPractitioner));

            RestClient client = new RestClient();
            client.Options.BaseUrl = new Uri(FHIRBaseURL);
            client.Authenticator = new JwtAuthenticator(sJWTToken);
            client.Options.MaxTimeout = 60000;

            string sResource = "ListaAmbulatori";
            RestRequest request = new RestRequest();
            request.Method = Method.Post;
            sParameters = p.ToJson();
            // The FHIR Parameters JSON is posted as the raw request body, not as a query value.
            request.AddParameter("sStringParameters", sParameters, ParameterType.RequestBody, true);
            request.Resource = sResource;
            request.RequestFormat = DataFormat.Json;

            // An empty parameter string and log=true select the "_log" binding file when the call
            // is served from a file.
            RestResponse response = ExecuteRequest(ref client, ref request, sResource, resourceName, "", true);
            SaveLastError(response, false);
            LogXMLRequestAndResponse(sResource, resourceName, "", client, request, response, true);

            FhirJsonParser parser = new FhirJsonParser();
            sParameters = response.Content;

            // The content must parse as a FHIR Bundle, or the parser throws. Entries that are not
            // a Location are skipped, so an empty Bundle or one without Location entries gives
            // "<rows />".
            foreach (var bundleEntry in parser.Parse<Bundle>(sParameters).Entry)
            {
                if (bundleEntry.Resource is Hl7.Fhir.Model.Location)
                {
                    Hl7.Fhir.Model.Location r = (Hl7.Fhir.Model.Location)bundleEntry.Resource;

                    var id = r.Id;
                    var name = r.Name;

                    XmlElement xmlElementRow = xmlDoc.CreateElement("row");
                    xmlElementRow.SetAttribute("Id", id);
                    xmlElementRow.SetAttribute("Name", name);
                    xmlRoot.AppendChild(xmlElementRow);
                }
            }

            // For example, one Location with Id "7" and Name "A" gives <rows><row Id="7" Name="A"
            // /></rows>.
            sRetVal = xmlDoc.InnerXml;

            LogXMLReturnedToMW(sResource, resourceName, "", sRetVal, true);
            return sRetVal;
        }
        #endregion
    }
}
