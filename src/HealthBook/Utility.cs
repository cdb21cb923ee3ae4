/*
 * Wraps calls to a FHIR server and to an older service for booking appointments, getting a
 * video-visit link and reading, adding, deleting and changing per-day notes. The public entry
 * methods check a setting ("UseFHIR" or "FHIRSTU3") and pass their arguments to a FHIR* or Legacy*
 * variant. Each FHIR variant builds its own RestSharp client on FHIRBaseURL with the caller's JWT
 * and a 60-second timeout, sends one request, and then calls GetResponseFromCMS,
 * CheckResultForError, SaveExchangeFiles and InvalidateCacheByKeyPattern in that order, all with
 * one random operation ID. Legacy variants serialize an AnnotationBean or a parameter list and
 * hand it to helper methods instead of using RestSharp. Results come back as strings, most of them
 * converted by ExtractXMLFromJson.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using HealthBook;
using RestSharp.Authenticators;
using RestSharp;
using Hl7.Fhir.Serialization;
using Hl7.Fhir.Model;
using Newtonsoft.Json;

namespace HealthBook
{
    internal static partial class Utility
    {
        /// <summary>
        /// Books the slot described by sBookingXML through the $hb-appointment-create operation. It
        /// returns a &lt;BookingState&gt; XML string with one &lt;AppointmentLocal&gt; child for
        /// each Appointment in the reply Bundle. The request is built as a FHIR Parameters resource
        /// from the booking bean. This method makes no settings check and has no legacy path.
        /// </summary>
        public static string CreateAppointmentInFreeSlot(string sJWTToken, string sNoteBookID, string sBookingXML, string sAppointmentTypeID, string p_Reason)
        {
            string strReturn = "";
            string sOperationID = UserIdHelper.GetRandomString();
            string strData = "";
            bool operationEnded = false;
            int iErrorCode = 0;

            // The bean's Categories, Services and Practitioner are split, and Location.Length is
            // read, with no null checks. These fields must therefore be non-null, or a
            // NullReferenceException is thrown before any request is sent.
            FHIRBookingBean objBean = DeserializeFHIRBookingBean(sBookingXML);
            XmlDocument xml_bookingState_doc = new XmlDocument();
            // The root is created before the call, so a reply with no Appointment entries still
            // yields an empty "<BookingState />" rather than an empty string.
            XmlElement bookingState_element = xml_bookingState_doc.CreateElement("BookingState");
            xml_bookingState_doc.AppendChild(bookingState_element);

            Parameters objParam = new Parameters();

            // Date and time are joined with "T" and read by DateTime.Parse using the current
            // culture, so text that cannot be parsed throws a FormatException here. Kind is forced
            // to Local so the value is not left Unspecified.
            objParam.Add("start", new Hl7.Fhir.Model.FhirDateTime(System.DateTime.SpecifyKind(System.DateTime.Parse(objBean.Date + "T" + objBean.TimeStart), DateTimeKind.Local)));
            objParam.Add("end", new Hl7.Fhir.Model.FhirDateTime(System.DateTime.SpecifyKind(System.DateTime.Parse(objBean.Date + "T" + objBean.TimeEnd), DateTimeKind.Local)));
            objParam.Add("patient", new Hl7.Fhir.Model.ResourceReference("Patient/" + sNoteBookID));
            // This identifier object is added now. Reassigning the variable in the else branch
            // below creates a new object and leaves this parameter unchanged.
            Hl7.Fhir.Model.Identifier ident = new Hl7.Fhir.Model.Identifier("HEALTHBOOK", objBean.Code);
            objParam.Add("identifier", ident);

            // Exactly one of two shapes is sent. With a type id, the request carries an
            // appointment-type reference plus the bean's Note as comments. Without one, it carries
            // reason-code, an Identifier built from p_Reason.
            if (!string.IsNullOrEmpty(sAppointmentTypeID))
            {
                objParam.Add("appointment-type", new Hl7.Fhir.Model.ResourceReference("AppointmentType/" + sAppointmentTypeID));
                objParam.Add("comments", new Hl7.Fhir.Model.FhirString(objBean.Note));
            }
            else
            {
                ident = new Hl7.Fhir.Model.Identifier("HEALTHBOOK", p_Reason);
                objParam.Add("reason-code", ident);
            }

            // The bean's EMail and Phone values are sent as plain FHIR strings under these two
            // parameter names.
            objParam.Add("desired-telemedicine-service", new Hl7.Fhir.Model.FhirString(objBean.EMail));
            objParam.Add("preferred-telemedicine-contact", new Hl7.Fhir.Model.FhirString(objBean.Phone));
            Hl7.Fhir.Model.CodeableConcept cc = new Hl7.Fhir.Model.CodeableConcept();
            Hl7.Fhir.Model.Coding cd = new Hl7.Fhir.Model.Coding();
            cd.System = "4.1/categories";
            // Categories uses a "code#display" form. For example, "C1#Cardio" splits into two
            // parts, giving Code "C1" and Display "Cardio". "C1" alone, or "A#B#C", does not give
            // exactly two parts, so the whole string becomes the Code.
            string[] sCategory = objBean.Categories.Split(new char[] { '#' });
            if (sCategory.Length == 2)
            {
                cd.Code = sCategory[0];
                cd.Display = sCategory[1];
            }
            else
                cd.Code = objBean.Categories;

            cc.Coding.Add(cd);
            objParam.Add("speciality", cc);

            // Services is a '|'-separated list, and each item uses the same '#' rule. Split on a
            // string always returns at least one element, so this parameter is added even when no
            // coding ends up inside it. For example, "S1#Echo||S2" gives three pieces. The empty
            // middle piece is skipped, leaving codings S1/Echo and S2 in one CodeableConcept.
            String[] sServices = objBean.Services.Split(new char[] { '|' });
            if (sServices.Length > 0)
            {
                Hl7.Fhir.Model.CodeableConcept ccs = new Hl7.Fhir.Model.CodeableConcept();
                foreach (String sService in sServices)
                {
                    if (sService != "")
                    {
                        Hl7.Fhir.Model.Coding cds = new Hl7.Fhir.Model.Coding();
                        cds.System = "4.1/perfType";
                        string[] sDesc = sService.Split(new char[] { '#' });
                        if (sDesc.Length == 2)
                        {
                            cds.Code = sDesc[0];
                            cds.Display = sDesc[1];
                        }
                        else
                            cds.Code = sService;

                        ccs.Coding.Add(cds);
                    }
                }

                objParam.Add("performance-type", ccs);
            }
            // "P7#Name" becomes a reference to Practitioner/P7 with display text "Name". Any value
            // that does not split into exactly two parts is used whole as the id.
            string[] strPract = objBean.Practitioner.Split(new char[] { '#' });
            if (strPract.Length == 2)
            {
                objParam.Add("practitioner", new Hl7.Fhir.Model.ResourceReference("Practitioner/" + strPract[0], strPract[1]));
            }
            else
            {
                objParam.Add("practitioner", new Hl7.Fhir.Model.ResourceReference("Practitioner/" + objBean.Practitioner));
            }

            // The location is optional. An empty string leaves the parameter out entirely, and a
            // non-empty value follows the same '#' rule as the practitioner.
            if (objBean.Location.Length > 0)
            {
                string[] strLocation = objBean.Location.Split(new char[] { '#' });
                if (strLocation.Length == 2)
                {
                    objParam.Add("location", new Hl7.Fhir.Model.ResourceReference("Location/" + strLocation[0], strLocation[1]));
                }
                else
                {
                    objParam.Add("location", new Hl7.Fhir.Model.ResourceReference("Location/" + objBean.Location));
                }
            }

            if (!operationEnded)
            {
                RestClient objclient = new RestClient();

                // JwtAuthenticator sends the token as a Bearer Authorization header. MaxTimeout is
                // in milliseconds, so 60000 is one minute.
                objclient.Options.BaseUrl = new Uri(FHIRBaseURL);
                objclient.Authenticator = new JwtAuthenticator(sJWTToken);
                objclient.Options.MaxTimeout = 60000;
                RestRequest objRequest = new RestRequest();
                objRequest.Method = Method.Post;
                String sResource = "Appointment/$hb-appointment-create";
                objRequest.Resource = sResource;
                objRequest.RequestFormat = DataFormat.Json;

                // ToJson uses the FHIR serializer, so the body is a standard Parameters resource
                // in JSON form.
                strData = objParam.ToJson();

                objRequest.AddParameter("parameters", strData, ParameterType.RequestBody);
                // The same sOperationID goes to every helper, tying the request, any saved
                // exchange files and the cache call to one operation. The response passes through
                // CheckResultForError before it is saved or parsed.
                RestResponse res = GetResponseFromCMS(ref objclient, ref objRequest, sResource, sOperationID, "", true);
                CheckResultForError(res, false);
                SaveExchangeFiles(sResource, sOperationID, "", objclient, objRequest, res, true);
                FhirJsonParser parser = new FhirJsonParser(null);

                strData = res.Content;

                // The reply must be a Bundle. Parse throws if the content is not valid FHIR Bundle
                // JSON, and in that case no XML is returned.
                Hl7.Fhir.Model.Bundle bundle = parser.Parse<Hl7.Fhir.Model.Bundle>(strData);

                foreach (Bundle.EntryComponent entry in bundle.Entry)
                {
                    // Entries of any other resource type are skipped. CalendarID is taken from the
                    // request bean, not from the reply, so every element written here carries the
                    // same calendar id.
                    if (entry.Resource is Appointment)
                    {
                        Appointment Appo = (Hl7.Fhir.Model.Appointment)entry.Resource;
                        String idappointment = Appo.Id;
                        String comment = Appo.Comment;
                        String calendarID = objBean.CalendarID;
                        XmlElement appointment_element = xml_bookingState_doc.CreateElement("AppointmentLocal");
                        appointment_element.SetAttribute("ID", idappointment);
                        appointment_element.SetAttribute("CalendarID", calendarID);
                        appointment_element.SetAttribute("Comment", comment);
                        bookingState_element.AppendChild(appointment_element);
                    }
                }

                // InnerXml gives the element markup without an XML declaration.
                strReturn = xml_bookingState_doc.InnerXml;
                // Cache invalidation runs only after the result string is built, and it receives
                // that string.
                InvalidateCacheByKeyPattern(sResource, sOperationID, "", strReturn, true);
            }

            return strReturn;
        }

        /// <summary>
        /// Returns an empty string unless the FHIRSTU3 setting is enabled. No other path exists.
        /// </summary>
        public static string URLTelevisita(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string strReturn = "";
            if (IsSettingEnabled("FHIRSTU3"))
            {
                strReturn = FHIRURLTelevisita(sJWTToken, sNoteBookID, sBookingXML);
            }
            return strReturn;
        }

        /// <summary>
        /// The sBookingXML argument is placed into the {idappointment} path segment, and the POST
        /// carries no body. The raw response content is returned without passing through
        /// ExtractXMLFromJson, unlike the note methods.
        /// </summary>
        public static string FHIRURLTelevisita(string sJWTToken, string sNoteBookID, string sBookingXML)
        {
            string strReturn = "";
            string sOperationID = UserIdHelper.GetRandomString();

            RestClient objclient = new RestClient();

            objclient.Options.BaseUrl = new Uri(FHIRBaseURL);
            objclient.Authenticator = new JwtAuthenticator(sJWTToken);
            objclient.Options.MaxTimeout = 60000;
            String sResource = "Appointment/{idappointment}/$hb-appointment-create-link";
            RestRequest objRequest = new RestRequest(sResource, Method.Post);
            objRequest.RequestFormat = DataFormat.Json;

            // AddUrlSegment fills the {idappointment} placeholder in the resource template and
            // URL-encodes the value by default.
            objRequest.AddUrlSegment("idappointment", sBookingXML);

            RestResponse res = GetResponseFromCMS(ref objclient, ref objRequest, sResource, sOperationID, "", true);
            CheckResultForError(res, false);
            SaveExchangeFiles(sResource, sOperationID, "", objclient, objRequest, res, true);

            strReturn = res.Content;
            InvalidateCacheByKeyPattern(sResource, sOperationID, "", strReturn, true);
            return strReturn;
        }

        /// <summary>
        /// Picks the FHIR or the legacy reader from the "UseFHIR" setting. Both variants return XML
        /// text converted from the JSON response.
        /// </summary>
        public static string LeggiNotaDelGiorno(string sJWTToken, string sNoteBookID, string sDate)
        {
            string strReturn = "";
            if (IsSettingEnabled("UseFHIR"))
            {
                strReturn = FHIRGetNoteByDay(sJWTToken, sNoteBookID, sDate);
            }
            else
            {
                strReturn = LegacyGetNoteByDay(sJWTToken, sNoteBookID, sDate);
            }
            return strReturn;
        }
        /// <summary>
        /// Sends a GET to Patient/{notebook}/$hb-agenda-notes. Because start and end are both
        /// sDate, the requested range covers a single day.
        /// </summary>
        public static string FHIRGetNoteByDay(string sJWTToken, string sNoteBookID, string sDate)
        {
            string strReturn = "";
            string strOperationID = UserIdHelper.GetRandomString();

            RestClient objclient = new RestClient();

            objclient.Options.BaseUrl = new Uri(FHIRBaseURL);
            objclient.Authenticator = new JwtAuthenticator(sJWTToken);
            objclient.Options.MaxTimeout = 60000;
            String sResource = "/Patient/" + sNoteBookID + "/$hb-agenda-notes";

            RestRequest objRequest = new RestRequest();
            objRequest.Method = Method.Get;
            // For a GET request, RestSharp puts GetOrPost parameters into the query string. The
            // notebook id therefore appears both in the path and as the "note" parameter.
            objRequest.AddParameter("note", sNoteBookID, ParameterType.GetOrPost);
            objRequest.AddParameter("start", sDate, ParameterType.GetOrPost);
            objRequest.AddParameter("end", sDate, ParameterType.GetOrPost);
            objRequest.Resource = sResource;
            objRequest.RequestFormat = DataFormat.Json;

            RestResponse res = GetResponseFromCMS(ref objclient, ref objRequest, sResource, strOperationID, "", true);
            CheckResultForError(res, false);
            SaveExchangeFiles(sResource, strOperationID, "", objclient, objRequest, res, true);
            strReturn = ExtractXMLFromJson(res.Content, strOperationID, "");
            InvalidateCacheByKeyPattern(sResource, strOperationID, "", strReturn, true);

            return strReturn;
        }
        /// <summary>
        /// Builds a ManagerParameter list (tokenclient, start, end) and sends it through
        /// GetResponsefromWCF to Annotation/$getdaybyday. iParseResponse is fixed at 1, so
        /// extraction always runs. The cache call passes false as its last flag, where the FHIR
        /// variants pass true.
        /// </summary>
        public static string LegacyGetNoteByDay(string sJWTToken, string sNoteBookID, string sDate)
        {
            string strReturn = "";
            int iParseResponse = 1;

            string sOperationID = "";
            string strResourceGroup = "Annotation/$getdaybyday";
            List<ManagerParameter> ListParameters = new List<ManagerParameter>();

            AddParameterToList(ListParameters, "tokenclient", sNoteBookID, ParameterType.GetOrPost);
            AddParameterToList(ListParameters, "start", sDate, ParameterType.GetOrPost);
            AddParameterToList(ListParameters, "end", sDate, ParameterType.GetOrPost);

            string strJSON = GetResponsefromWCF(sJWTToken, sOperationID, "", strResourceGroup, ListParameters);
            if (iParseResponse != 0)
            {
                strReturn = ExtractXMLFromJson(strJSON, sOperationID, "");
            }
            InvalidateCacheByKeyPattern(strResourceGroup, sOperationID, "", strReturn, false);

            return strReturn;
        }
        /// <summary>
        /// Picks the FHIR or the legacy insert from the "UseFHIR" setting.
        /// </summary>
        public static string AggiungiNotaDelGiorno(string sJWTToken, string sNoteBookID, string sDate, string sAnnotation)
        {
            string strReturn = "";
            if (IsSettingEnabled("UseFHIR"))
            {
                strReturn = FHIRAddNoteByDay(sJWTToken, sNoteBookID, sDate, sAnnotation);
            }
            else
            {
                strReturn = LegacyAddNoteByDay(sJWTToken, sNoteBookID, sDate, sAnnotation);
            }
            return strReturn;
        }

        /// <summary>
        /// Builds the insert body with FHIRAnnotationBean, passing an empty id together with the
        /// date and text. It POSTs this JSON to the Annotation resource and converts the JSON reply
        /// to XML.
        /// </summary>
        public static string FHIRAddNoteByDay(string sJWTToken, string sNoteBookID, string sDate, string sAnnotation)
        {
            string strData = "";
            string sOperationID = UserIdHelper.GetRandomString();


            int iErrorCode = 0;

            FHIRAnnotationBean objBean = new FHIRAnnotationBean(sNoteBookID, "", sDate, sAnnotation);

            string strJSON = objBean.GetJSON(FHIRAnnotationBean.FHIRAnnotationOperation.Insert);

            if (iErrorCode == 0)
            {
                RestClient objclient = new RestClient();

                objclient.Options.BaseUrl = new Uri(FHIRBaseURL);
                objclient.Authenticator = new JwtAuthenticator(sJWTToken);
                objclient.Options.MaxTimeout = 60000;
                String sResource = "Annotation";
                RestRequest objRequest = new RestRequest(sResource, Method.Post);
                objRequest.AddParameter("application/json", strJSON, ParameterType.RequestBody);
                objRequest.RequestFormat = DataFormat.Json;

                RestResponse res = GetResponseFromCMS(ref objclient, ref objRequest, sResource, sOperationID, "", true);
                CheckResultForError(res, false);
                SaveExchangeFiles(sResource, sOperationID, "", objclient, objRequest, res, true);
                strData = ExtractXMLFromJson(res.Content, sOperationID, "");
                InvalidateCacheByKeyPattern(sResource, sOperationID, "", strData, true);
            }

            return strData;
        }

        /// <summary>
        /// Serializes an AnnotationBean for the Insert operation and sends it through
        /// PRPSTMethodToCMSService to Annotation/$insert/. Afterwards it checks, extracts and
        /// optionally saves the reply.
        /// </summary>
        public static string LegacyAddNoteByDay(string sJWTToken, string sNoteBookID, string sDate, string sAnnotation)
        {
            string strReturn = "";
            int iParseResponse = 1;
            string sOperationID = "";
            string strResourceGroup = "Annotation/$insert/";

            AnnotationBean objBean = new AnnotationBean(sNoteBookID, "", sDate, sAnnotation);


            string strJSON = objBean.GetJSON(AnnotationBean.AnnotationOperation.Insert);
            string strJSONRess = PRPSTMethodToCMSService(sJWTToken, sOperationID, "", strResourceGroup, strJSON);

            // The parsed object is discarded. The call's only effect is that malformed JSON makes
            // Newtonsoft throw here, before extraction runs.
            Newtonsoft.Json.JsonConvert.DeserializeObject(strJSONRess);

            if (iParseResponse != 0)
            {
                strReturn = ExtractXMLFromJson(strJSONRess, sOperationID, "");
            }
            // When SaveFiles() is true, the extracted XML is written to the temporary folder. The
            // file name is the operation id with the DB prefix removed, plus "_out.xml", and
            // WriteAllText replaces any existing file with that name.
            if (SaveFiles())
            {
                System.IO.File.WriteAllText(GetTemporaryPath() + "\\" + sOperationID.Replace(GetDbPrefix(), "") + "_out.xml", strReturn);
            }


            return strReturn;
        }
        /// <summary>
        /// Picks the FHIR or the legacy delete from the "UseFHIR" setting. The third argument is
        /// the id of the annotation to remove.
        /// </summary>
        public static string EliminaNotaDelGiorno(string sJWTToken, string sNoteBookID, string sAnnotationID)
        {
            string strReturn = "";
            if (IsSettingEnabled("UseFHIR"))
            {
                strReturn = FHIRDeleteNoteByDay(sJWTToken, sNoteBookID, sAnnotationID);
            }
            else
            {
                strReturn = LegacyDeleteNoteByDay(sJWTToken, sNoteBookID, sAnnotationID);
            }
            return strReturn;
        }

        /// <summary>
        /// Sends DELETE to Annotation/{id} with no body. The bean is built only to supply the id,
        /// and date and text are left empty. This method sets Options.Timeout, where the others set
        /// MaxTimeout.
        /// </summary>
        public static string FHIRDeleteNoteByDay(string sJWTToken, string sNoteBookID, string sAnnotation)
        {


            string strData = "";
            string strOperationID = UserIdHelper.GetRandomString();

            int iErrorCode = 0;

            FHIRAnnotationBean objBean = new FHIRAnnotationBean(sNoteBookID, sAnnotation, "", "");

            if (iErrorCode == 0)
            {

                RestClient objclient = new RestClient();

                objclient.Options.BaseUrl = new Uri(FHIRBaseURL);
                objclient.Authenticator = new JwtAuthenticator(sJWTToken);
                objclient.Options.Timeout = 60000;
                String sResource = "Annotation/{id}";
                RestRequest objRequest = new RestRequest();
                objRequest.Method = Method.Delete;
                objRequest.Resource = sResource;
                // The id segment comes from the bean's ID property, turned into text with
                // ToString.
                objRequest.AddUrlSegment("id", objBean.ID.ToString());
                objRequest.RequestFormat = DataFormat.Json;

                RestResponse res = GetResponseFromCMS(ref objclient, ref objRequest, sResource, strOperationID, "", true);
                CheckResultForError(res, false);
                SaveExchangeFiles(sResource, strOperationID, "", objclient, objRequest, res, true);
                strData = ExtractXMLFromJson(res.Content, strOperationID, "");
                InvalidateCacheByKeyPattern(sResource, strOperationID, "", strData, true);
            }
            return strData;
        }

        /// <summary>
        /// Serializes a Delete AnnotationBean and sends it through DeleteMethodToCMSService to
        /// Annotation/$delete/. Its reply handling, extraction and optional file save match the
        /// legacy insert.
        /// </summary>
        public static string LegacyDeleteNoteByDay(string sJWTToken, string sNoteBookID, string sAnnotationID)
        {
            string strReturn = "";
            int iParseResponse = 1;

            string sOperationID = "";
            string strResourceGroup = "Annotation/$delete/";

            AnnotationBean objBean = new AnnotationBean(sNoteBookID, sAnnotationID, "", "");

            string strJSON = objBean.GetJSON(AnnotationBean.AnnotationOperation.Delete);

            string strJSONRess = DeleteMethodToCMSService(sJWTToken, sOperationID, "", strResourceGroup, strJSON);
            Newtonsoft.Json.JsonConvert.DeserializeObject(strJSONRess);

            if (iParseResponse != 0)
            {
                strReturn = ExtractXMLFromJson(strJSONRess, sOperationID, "");
            }
            if (SaveFiles())
            {
                System.IO.File.WriteAllText(GetTemporaryPath() + "\\" + sOperationID.Replace(GetDbPrefix(), "") + "_out.xml", strReturn);
            }

            return strReturn;
        }
        /// <summary>
        /// Picks the FHIR or the legacy update from the "UseFHIR" setting.
        /// </summary>
        public static string ModificaNotaDelGiorno(string sJWTToken, string sNoteBookID, string sAnnotationID, string sAnnotation)
        {
            string strReturn = "";
            if (IsSettingEnabled("UseFHIR"))
            {
                strReturn = FHIRUpdateNoteByDay(sJWTToken, sNoteBookID, sAnnotationID, sAnnotation);
            }
            else
            {
                strReturn = LegacyUpdateNoteByDay(sJWTToken, sNoteBookID, sAnnotationID, sAnnotation);
            }
            return strReturn;
        }

        /// <summary>
        /// Sends a PUT to Annotation/{id}. The JSON body comes from the bean's Update serialization
        /// and carries the id and new text, with the date left empty.
        /// </summary>
        public static string FHIRUpdateNoteByDay(string sJWTToken, string sNoteBookID, string sAnnotationID, string sAnnotation)
        {
            string strData = "";
            string strOperationID = UserIdHelper.GetRandomString();

            int iErrorCode = 0;

            FHIRAnnotationBean objBean = new FHIRAnnotationBean(sNoteBookID, sAnnotationID, "", sAnnotation);

            string strJSON = objBean.GetJSON(FHIRAnnotationBean.FHIRAnnotationOperation.Update);

            if (iErrorCode == 0)
            {
                RestClient objclient = new RestClient();

                objclient.Options.BaseUrl = new Uri(FHIRBaseURL);
                objclient.Authenticator = new JwtAuthenticator(sJWTToken);
                objclient.Options.MaxTimeout = 60000;
                String sResource = "Annotation/{id}";
                RestRequest objRequest = new RestRequest();
                objRequest.Method = Method.Put;
                objRequest.Resource = sResource;
                objRequest.AddUrlSegment("id", objBean.ID.ToString());
                objRequest.AddParameter("application/json", strJSON, ParameterType.RequestBody);
                objRequest.RequestFormat = DataFormat.Json;

                RestResponse res = GetResponseFromCMS(ref objclient, ref objRequest, sResource, strOperationID, "", true);
                CheckResultForError(res, false);
                SaveExchangeFiles(sResource, strOperationID, "", objclient, objRequest, res, true);
                strData = ExtractXMLFromJson(res.Content, strOperationID, "");
                InvalidateCacheByKeyPattern(sResource, strOperationID, "", strData, true);
            }

            return strData;
        }

        /// <summary>
        /// Serializes an Update AnnotationBean and sends it through UpdateMethodToCMSService to
        /// Annotation/$update/. It then validates, extracts and optionally saves the reply like the
        /// other legacy methods.
        /// </summary>
        public static string LegacyUpdateNoteByDay(string sJWTToken, string sNoteBookID, string sAnnotationID, string sAnnotation)
        {
            string strReturn = "";
            int iParseResponse = 1;

            string sOperationID = "";
            string strResourceGroup = "Annotation/$update/";

            AnnotationBean objBean = new AnnotationBean(sNoteBookID, sAnnotationID, "", sAnnotation);

            string strJSON = objBean.GetJSON(AnnotationBean.AnnotationOperation.Update);

            string strJSONRess = UpdateMethodToCMSService(sJWTToken, sOperationID, "", strResourceGroup, strJSON);
            Newtonsoft.Json.JsonConvert.DeserializeObject(strJSONRess);

            if (iParseResponse != 0)
            {
                strReturn = ExtractXMLFromJson(strJSONRess, sOperationID, "");
            }

            if (SaveFiles())
            {
                System.IO.File.WriteAllText(GetTemporaryPath() + "\\" + sOperationID.Replace(GetDbPrefix(), "") + "_out.xml", strReturn);
            }

            return strReturn;
        }
    }
}
