/*
 * Slot lookup and appointment booking helpers for ApiFhirUtility, each returning the response body
 * as a string. The public entry points DistribuzioneSlotPerAgenda, ListaSlotAgendaPerGiorno and
 * AggiungiAppuntamento ask IsFHIRMethod with a per-operation key and call either a Fhir or a
 * Legacy variant with the same inputs. Fhir variants build an Hl7 Parameters resource, serialize
 * it to JSON and POST it through a fresh RestSharp client (FHIRBaseURL, JWT authenticator, 60 s
 * timeout) via ExecuteRequest, then call SaveLastError and LogXMLRequestAndResponse before
 * trimming the content. Legacy variants and GetSlotsByDay instead fill a RequestParameter list and
 * call executeRestGet. Every method ends by passing its result to LogXMLReturnedToMW.
 */
namespace HealthBook.Utility
{
	using System;
	using RestSharp;
	using RestSharp.Authenticators;
	using Hl7.Fhir.Model;
	using System.IdentityModel.Tokens.Jwt;
    using Hl7.Fhir.Serialization;
    using RequestParameters;
	using C3FDRDvsrBdfdf49r0E;
    using System.Xml;
    using System.Collections.Generic;
    using System.Globalization;

	internal static partial class ApiFhirUtility
	{
        /// <summary>
        /// Return list of slot for the specific date
        /// </summary>
        public static string GetSlotsByDay(string _JWTToken, string _CalendarID, string _Date)
        {
            string retvalue = "";

            // FUNCTIONNAME and RESTUrl are kept in locals because the same values go both to
            // executeRestGet and to the final LogXMLReturnedToMW call, so the request and the
            // returned-value log carry the same labels.
            string FUNCTIONNAME = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-53037985 ^ -53022457);
            string RESTUrl = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1152660731 ^ 788784456 ^ -1807198019);

            // The parsed value is discarded; the call acts only as a format check, because
            // ParseExact throws FormatException when _Date does not match the pattern, so a
            // malformed date stops the method before any request is sent.
            DateTime.ParseExact(_Date, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-(1706055405)) ^ -1706045777), CultureInfo.InvariantCulture);

            List<RequestParameter> parmList = new List<RequestParameter>();
                                
            // The calendar id is sent as given, while the date is widened by GetDateStart and
            // GetDateEnd into two separate bounds of the same day.
            AddOrUpdateAppendParameterString(parmList, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-31708709 >> 4 ^ -1985091), _CalendarID, RestSharp.ParameterType.GetOrPost);
            AddOrUpdateAppendParameterString(parmList, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-389462882 ^ -389467232), GetDateStart(_Date), RestSharp.ParameterType.GetOrPost);
            AddOrUpdateAppendParameterString(parmList, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-785630011 >> 6 ^ -12269693), GetDateEnd(_Date), RestSharp.ParameterType.GetOrPost);

            string response = executeRestGet(_JWTToken, FUNCTIONNAME, "", RESTUrl, parmList);
            
            if (true)
            {
                retvalue = GetTrimmedFhirResponse(response, FUNCTIONNAME, "");
            }

            // Legacy paths pass false as the last argument here and FHIR paths pass true, so that
            // flag is how the two call styles can be told apart in the log.
            LogXMLReturnedToMW(RESTUrl, FUNCTIONNAME, "", retvalue, false);

            return retvalue;
        }

        /// <summary>
        /// DistribuzioneSlotPerAgenda
        /// </summary>
        public static string DistribuzioneSlotPerAgenda(string sJWTToken, string sNoteBookID, string sDate)
        {
            string retvalue = "";

            // Both branches receive the same three arguments unchanged; only the transport and the
            // request shape differ.
            if (IsFHIRMethod(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-(1895089356)) ^ -1895072092)))
            {
                retvalue = DistribuzioneSlotPerAgendaFhir(sJWTToken, sNoteBookID, sDate);
            }
            else
            {
                retvalue = DistribuzioneSlotPerAgendaLegacy(sJWTToken, sNoteBookID, sDate);
            }

            return retvalue;
        }

        /// <summary>
        /// Return list of slot for the specific date
        /// </summary>
        public static string DistribuzioneSlotPerAgendaFhir(string _JWTToken, string _CalendarID, string _Date)
        {
            string retvalue = "";

            string FUNCTIONNAME = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1641310660 ^ -1641294932);
            string sJson = "";

            Parameters myParams = new Parameters();
            // The window is built from GetDateStart and GetDateEnd of the one date, and the
            // calendar reference is formed by appending _CalendarID to a fixed prefix string.
            myParams.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1452558366 >> 1 ^ 726290825), new FhirDateTime(GetDateStart(_Date)));
            myParams.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(386858959 ^ 386828891), new FhirDateTime(GetDateEnd(_Date)));
            myParams.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-247880912 ^ -247867850), new ResourceReference(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(797097380 ^ 797100170) + _CalendarID));

            // A new client is created for every call, so no authenticator or timeout state is
            // shared between requests.
            var client = new RestClient();
            client.Options.BaseUrl = new Uri(FHIRBaseURL);
            client.Authenticator = new JwtAuthenticator(_JWTToken);
            client.Options.MaxTimeout = 60000;

            string RESTUrl = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(~-1909425179 ^ 1909453256);

            RestRequest request_ = new RestRequest();
            request_.Method = RestSharp.Method.Post;

            // The Parameters resource is serialized with the Hl7 serializer and sent as the raw
            // request body, not as form fields.
            sJson = myParams.ToJson();
            request_.AddParameter(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1739051504 >> 6 ^ 27183405), sJson, RestSharp.ParameterType.RequestBody);

            request_.Resource = RESTUrl;
            request_.RequestFormat = RestSharp.DataFormat.Json;

            // Client and request are passed by ref, so after this call both locals hold whatever
            // ExecuteRequest leaves in them, and the logging below uses those values.
            var response_ = ExecuteRequest(ref client, ref request_, RESTUrl, FUNCTIONNAME, "", true);

            // SaveLastError runs before the content is read, so the last error is recorded even
            // when the body turns out to be empty.
            SaveLastError(response_, false);
            LogXMLRequestAndResponse(RESTUrl, FUNCTIONNAME, "", client, request_, response_, true);

            sJson = response_.Content;

            retvalue = GetTrimmedFhirResponse(sJson, FUNCTIONNAME, "");

            LogXMLReturnedToMW(RESTUrl, FUNCTIONNAME, "", retvalue, true);

            return retvalue;
        }
        
        /// <summary>
        /// Return list of slot for the specific date
        /// </summary>
        public static string DistribuzioneSlotPerAgendaLegacy(string _JWTToken, string _CalendarID, string _Date)
        {
            string retvalue = "";

            // funcCode is set to 1 and not changed, so the check below always passes and the
            // trimmed response is always returned.
            int funcCode = 1;
            string FUNCTIONNAME = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(881372781 ^ 881388541);
            string sJson = "";
            string RESTUrl = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(~2138451199 ^ -2138463076);

            List<RequestParameter> parmList = new List<RequestParameter>();

            AddOrUpdateAppendParameterString(parmList, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(~2031441847 ^ -2031428000), _CalendarID, RestSharp.ParameterType.GetOrPost);
            // The second parameter's value is a fixed string returned by
            // ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9 rather than anything the caller supplies.
            AddOrUpdateAppendParameterString(parmList, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1354310552 ^ 1354323024), ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-(-1369002459)) ^ 1368991239), RestSharp.ParameterType.GetOrPost);
            // Unlike GetSlotsByDay, the date is passed through unvalidated and is not converted
            // into start and end bounds.
            AddOrUpdateAppendParameterString(parmList, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-132545645 ^ 1226440835 ^ -1325140656), _Date, RestSharp.ParameterType.GetOrPost);
            
            sJson = executeRestGet(_JWTToken, FUNCTIONNAME, "", RESTUrl, parmList);

            if (funcCode != 0)
            {
                retvalue = GetTrimmedFhirResponse(sJson, FUNCTIONNAME, "");
            }

            LogXMLReturnedToMW(RESTUrl, FUNCTIONNAME, "", retvalue, false);

            return retvalue;
        }

        /// <summary>
        /// Return the list of available time table for the specific date
        /// </summary>
        public static string ListaSlotAgendaPerGiorno(string sJWTToken, string sNoteBookID, string sDate, string sFHIRRefPractitioner = "")
        {
            string retvalue = "";

            if (IsFHIRMethod(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1004921088 ^ 1004905672)))
            {
                retvalue = ListaSlotAgendaPerGiornoFhir(sJWTToken, sNoteBookID, sDate, sFHIRRefPractitioner);
            }
            else
            {
                // The practitioner argument is dropped on this branch; the Legacy variant is
                // always called with an empty practitioner.
                retvalue = ListaSlotAgendaPerGiornoLegacy(sJWTToken, sNoteBookID, sDate, "");
            }

            return retvalue;
        }

        /// <summary>
        /// Return the list of available time table for the specific date
        /// </summary>
        public static string ListaSlotAgendaPerGiornoFhir(string sJWTToken, string sNoteBookID, string sDate, string sFHIRRefPractitioner)
        {
            string retvalue = "";

            string FUNCTIONNAME = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(444453431 ^ 444438527);
            string RESTUrl = "";
            string sJson = "";

            int inHealthApp = 0;

            Parameters myParams = new Parameters();
            // Both date parameters receive the same sDate, unchanged, whereas
            // DistribuzioneSlotPerAgendaFhir derives separate start and end values.
            myParams.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(1603215511 + 1254451697) ^ -1437270258), new FhirDateTime(sDate));
            myParams.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1534287814 << 5 ^ 1852542292), new FhirDateTime(sDate));
            myParams.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1979784921 ^ -1979804639), new ResourceReference(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1818286076 ^ 1818272466) + sNoteBookID));
            // The practitioner reference is added even when sFHIRRefPractitioner is empty (its
            // default), in which case the reference consists of the prefix alone.
            myParams.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(~-237001347 ^ 236988574), new ResourceReference(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-(2089889174)) ^ -2089902042) + sFHIRRefPractitioner));

            // inHealthApp is 0 and not changed, so this block always runs; RESTUrl stays empty
            // only for the log call if the block were skipped.
            if (inHealthApp == 0)
            {
                var client = new RestClient();
                client.Options.BaseUrl = new Uri(FHIRBaseURL);
                client.Authenticator = new JwtAuthenticator(sJWTToken);
                client.Options.MaxTimeout = 60000;
                RESTUrl = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-31708709 >> 4 ^ -1985181);

                RestRequest request_ = new RestRequest();
                request_.Method = RestSharp.Method.Post;

                sJson = myParams.ToJson();

                request_.AddParameter(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-(-1369002459)) ^ 1368983473), sJson, RestSharp.ParameterType.RequestBody);
                request_.Resource = RESTUrl;
                request_.RequestFormat = RestSharp.DataFormat.Json;

                var response_ = ExecuteRequest(ref client, ref request_, RESTUrl, FUNCTIONNAME, "", true);

                SaveLastError(response_, false);
                LogXMLRequestAndResponse(RESTUrl, FUNCTIONNAME, "", client, request_, response_, true);

                sJson = response_.Content;

                retvalue = GetTrimmedFhirResponse(sJson, FUNCTIONNAME, "");
            }

            LogXMLReturnedToMW(RESTUrl, FUNCTIONNAME, "", retvalue, true);

            return retvalue;
        }

        /// <summary>
        /// Return the list of available time table for the specific date
        /// </summary>
        public static string ListaSlotAgendaPerGiornoLegacy(string _JWTToken, string _CalendarID, string _Date, string _FHIRRefPractitioner = "")
        {
            string retvalue = "";

            // inHealthApp is 1 here, so the check below always passes and the trimmed response is
            // returned.
            int inHealthApp = 1;

            string FUNCTIONNAME = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-(-1369002459)) ^ 1368986643);
            string sJson = "";
            // _FHIRRefPractitioner is not used by this variant; only calendar id, a fixed value
            // and the date are sent.
            string RESTUrl = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(787677350 ^ 787707706);

            List<RequestParameter> parmList = new List<RequestParameter>();

            AddOrUpdateAppendParameterString(parmList, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1518714461 ^ 1518717045), _CalendarID, RestSharp.ParameterType.GetOrPost);
            AddOrUpdateAppendParameterString(parmList, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-446786409 ^ -446766241), ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(1603215511 + 1254451697) ^ -1437270968), RestSharp.ParameterType.GetOrPost);
            AddOrUpdateAppendParameterString(parmList, ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-926044777 << 2 ^ 590790684), _Date, RestSharp.ParameterType.GetOrPost);

            sJson = executeRestGet(_JWTToken, FUNCTIONNAME, "", RESTUrl, parmList);

            if (inHealthApp != 0)
            {
                retvalue = GetTrimmedFhirResponse(sJson, FUNCTIONNAME, "");
            }

            LogXMLReturnedToMW(RESTUrl, FUNCTIONNAME, "", retvalue, false);

            return retvalue;
        }

        /// <summary>
        /// Create booking appointment
        /// </summary>
        public static string AggiungiAppuntamento(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string retvalue = "";

            if (IsFHIRMethod(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(917457104 ^ 228792226 ^ 990648974)))
            {
                retvalue = AggiungiAppuntamentoFhir(sJWTToken, sNoteBookID, sBookingXML);
            }
            else
            {
                retvalue = AggiungiAppuntamentoLegacy(sJWTToken, sNoteBookID, sBookingXML);
            }

            return retvalue;
        }

        /// <summary>
        /// Create booking appointment
        /// </summary>
        public static string AggiungiAppuntamentoFhir(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string retvalue = "";

            string FUNCTIONNAME = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(225050064 ^ 225032236);
            string sJson = "";

            int funcCode = 0;

            // The result is built as an XML document with one root element; a child is appended
            // per appointment found in the second response.
            XmlDocument xmlresponse = new XmlDocument();
            XmlElement root1 = xmlresponse.CreateElement(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(10011611 ^ 10011311));
            xmlresponse.AppendChild(root1);
            
            string RESTUrl = "";

            // The booking XML is turned into a FHIRBookingBean whose BookingID, Categories,
            // Services, Practitioner, Location and the other fields feed both requests;
            // Categories, Services, Practitioner and Location must be non-null because Split or
            // Length is called on them.
            HealthBook.FHIRBookingBean btnewAppointment = GetFHIRBookingFromXML(sBookingXML);

            if (funcCode == 0)
            {
                RESTUrl = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(444453431 ^ 444443163);
                RestSharp.RestClient client = new RestSharp.RestClient();
                client.Options.BaseUrl = new Uri(FHIRBaseURL);
                client.Authenticator = new JwtAuthenticator(sJWTToken);
                client.Options.MaxTimeout = 60000;
                RestRequest request_ = new RestRequest();
                request_.Method = RestSharp.Method.Post;
                request_.Resource = RESTUrl;

                // The first POST carries no body; the booking is identified only by BookingID
                // filled into a URL segment of RESTUrl.
                request_.AddUrlSegment(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1376865279 << 4 ^ 555009922), btnewAppointment.BookingID);

                request_.RequestFormat = RestSharp.DataFormat.Json;

                var response_ = ExecuteRequest(ref client, ref request_, RESTUrl, FUNCTIONNAME, "", true);

                SaveLastError(response_, false);
                LogXMLRequestAndResponse(RESTUrl, FUNCTIONNAME, "", client, request_, response_, true);

                FhirJsonParser parser_ = new FhirJsonParser();
                sJson = response_.Content;
                // The response is parsed as a Bundle; FhirJsonParser throws on content that is not
                // a valid Bundle, which ends the method before anything is returned.
                Bundle bundle_ = parser_.Parse<Bundle>(sJson);
                string sAppointmentID = "";

                // For each Appointment entry a full second request is made, and retvalue is
                // overwritten after each one with the XML gathered so far; with no Appointment
                // entries retvalue stays empty.
                foreach (Bundle.EntryComponent entry in bundle_.Entry)
                {
                    if (entry.Resource is Appointment)
                    {
                        sAppointmentID = ((Appointment)entry.Resource).Id;
                        // The new appointment id is stored on the booking bean before the
                        // follow-up parameters are built from it.
                        btnewAppointment.SetID(sAppointmentID);
                        var rs = new Parameters();

                        // The identifier parameter is added only when Code is non-empty; EMail and
                        // Phone below are always added, even if empty.
                        if (!String.IsNullOrEmpty(btnewAppointment.Code))
                        {
                            var citentifier = new Identifier(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-(839786534)) ^ -839801006), btnewAppointment.Code);
                            rs.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1462871811 ^ -1462886345), citentifier);
                        }
                        rs.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1534287814 << 5 ^ 1852538930), new FhirString(btnewAppointment.EMail));
                        rs.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-652439545 + -2004679357) ^ 1637870666), new FhirString(btnewAppointment.Phone));

                        var cds = new CodeableConcept();
                        var cd = new Coding();

                        cd.System = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1374670254 ^ -1374663848);
                        // Category text is split on '#': exactly two parts give code and display,
                        // e.g. "A1#Visit" gives Code "A1" and Display "Visit"; anything else, such
                        // as "A1" or "A#B#C", becomes the whole code with no display.
                        string[] vCat = btnewAppointment.Categories.Split('#');
                        if (vCat.Length == 2)
                        {
                            cd.Code = vCat[0];
                            cd.Display = vCat[1];
                        }
                        else
                        {
                            cd.Code = btnewAppointment.Categories;
                        }

                        cds.Coding.Add(cd);

                        rs.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-264997250 ^ -265023540), cds);

                        // Services are separated by '|'. Split always returns at least one
                        // element, so the concept is always added, possibly with no codings when
                        // Services is empty. E.g. "S1#Ecg||S2" skips the empty middle item and
                        // yields codings S1/Ecg and S2 with no display.
                        string[] vSarv = btnewAppointment.Services.Split('|');
                        if (vSarv.Length > 0)
                        {
                            var cdss = new CodeableConcept();

                            foreach (string svc in vSarv)
                            {
                                if (svc != "")
                                {
                                    var cdn = new Coding();
                                    cdn.System = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1518714461 ^ 1518716811);
                                    string[] vSarvs = svc.Split('#');

                                    if (vSarvs.Length == 2)
                                    {
                                        cdn.Code = vSarvs[0];
                                        cdn.Display = vSarvs[1];
                                    }
                                    else
                                    {
                                        cdn.Code = svc;
                                    }

                                    cdss.Coding.Add(cdn);
                                }
                            }

                            rs.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(797097380 ^ 797099976), cdss);
                        }

                        // Practitioner uses the same rule: "id#name" gives a reference of prefix
                        // plus id with name as display; any other form appends the whole string to
                        // the prefix.
                        string[] orderparam___ = btnewAppointment.Practitioner.Split('#');
                        if (orderparam___.Length == 2)
                        {
                            rs.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-659343640 ^ -659340044), new ResourceReference(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1217264039 ^ 1217235947) + orderparam___[0], orderparam___[1]));
                        }
                        else
                        {
                            rs.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-(1798376261)) ^ -1798404441), new ResourceReference(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1818286076 ^ 1818273200) + btnewAppointment.Practitioner));
                        }

                        // The location parameter is added only when Location is non-empty, then
                        // split on '#' like the practitioner.
                        if (btnewAppointment.Location.Length > 0)
                        {
                            string[] orderparamloc = btnewAppointment.Location.Split('#');
                            if (orderparamloc.Length == 2)
                            {
                                rs.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1922848627 ^ -1922838011), new ResourceReference(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(959054053 ^ 959083313) + orderparamloc[0], orderparamloc[1]));
                            }
                            else
                            {
                                rs.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1793466062 ^ 1793483846), new ResourceReference(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-(-1369002459)) ^ 1368990223) + btnewAppointment.Location));
                            }
                        }

                        // The note is always added as a string, even when empty.
                        rs.Add(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1922848627 ^ -1922837955), new FhirString(btnewAppointment.Note));

                        // The second request reuses the same client and authenticator but a new
                        // request object, again keyed by BookingID in the URL.
                        RESTUrl = ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(1452558366 >> 1 ^ 726294221);
                        RestRequest requestB = new RestRequest();
                        requestB.Method = RestSharp.Method.Post;

                        requestB.Resource = RESTUrl;
                        requestB.AddUrlSegment(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-1445420169 ^ -1445405947), btnewAppointment.BookingID);

                        sJson = rs.ToJson();
                        requestB.AddParameter(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-446786409 ^ -446774531), sJson, RestSharp.ParameterType.RequestBody);

                        // response_ is reassigned here, so the first response is no longer
                        // reachable after this point.
                        response_ = ExecuteRequest(ref client, ref requestB, RESTUrl, FUNCTIONNAME, "", true);

                        SaveLastError(response_, false);

                        LogXMLRequestAndResponse(RESTUrl, FUNCTIONNAME, "", client, requestB, response_, true);

                        FhirJsonParser parserb = new FhirJsonParser();
                        sJson = response_.Content;
                        Bundle bundleb = parserb.Parse<Bundle>(sJson);

                        // Each Appointment in the second Bundle adds one element holding the
                        // appointment id, the booking's CalendarID and the appointment Comment, in
                        // that attribute order.
                        foreach (Bundle.EntryComponent enty in bundleb.Entry)
                        {
                            if (enty.Resource is Appointment)
                            {
                                Appointment ap = (Appointment)enty.Resource;

                                string PLValue = ap.Id;
                                string ststart = ap.Comment;
                                string stend = btnewAppointment.CalendarID;

                                XmlElement entryslot = xmlresponse.CreateElement(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(1432461117 - 1762052960) ^ -329593337));
                                entryslot.SetAttribute(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(-802229982 ^ -802229316), PLValue);
                                entryslot.SetAttribute(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(-1910607386 - -666755932) ^ -1243861430), stend);
                                entryslot.SetAttribute(ixZisavIZ0op6g4Dj7Y.rv6vCCw8l9(unchecked(1432461117 - 1762052960) ^ -329602877), ststart);

                                root1.AppendChild(entryslot);
                            }
                        }

                        // InnerXml serializes the whole document, root and every element appended
                        // so far, as the return value.
                        retvalue = xmlresponse.InnerXml;
                    }
                }
            }

            // When the first Bundle has no Appointment, RESTUrl still holds the first request's
            // URL and an empty result is logged and returned.
            LogXMLReturnedToMW(RESTUrl, FUNCTIONNAME, "", retvalue, true);

            return retvalue;
        }
        
    }
}
