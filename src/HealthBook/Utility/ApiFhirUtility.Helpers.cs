/*
 * Helpers for the booking client. They build and send GET, POST and PUT calls to one fixed REST
 * API with a JWT bearer token, and return the raw response text. Each call passes through
 * SaveLastError and LogXMLRequestAndResponse. When the nation property InhealtlogActive is "Y",
 * those helpers write text files under BasePath. JSON responses are converted to XML by wrapping
 * them in a Message root. GetTrimmedFhirResponse can then rewrite that XML with a per-operation
 * file from the Processed folder. BasePath must be set before any folder property is read, because
 * Path.Combine throws on a null path.
 */
using HealthBook;using System; using System . Collections . Generic; using System . Linq; using System . Text; using System . IO; using System . Xml ; using System . Xml . Serialization ; using System . Net ; using System . Globalization ; using Newtonsoft.Json; using RestSharp; using RestSharp.Authenticators; using Eu.Dedalus.MilleCommons.Utility;namespace HealthBook.Utility {

internal static partial class ApiFhirUtility {

public static  SalutePersonale oSalutePersonale;

  static string LastError;
  static string FHIRBaseURL;

  static string BasePath;

/// <summary>
/// Always appends a new entry, so a second call with the same name leaves both parameters in the
/// list.
/// </summary>
private static void AddOrUpdateAppendParameterString(this   List<RequestParameters . RequestParameter> list  , string name , string value , ParameterType type   ) {RequestParameters . RequestParameter  parameter  = new RequestParameters . RequestParameter();   parameter . Name = name ; parameter . Value = value ; parameter . Type = type ; list.Add( parameter ); }

/// <summary>
/// Drops the time of day: the result is midnight on day 1 of the same month.
/// </summary>
public static   DateTime FirstDayOfMonth(this   DateTime date  )
    {      return new  DateTime( date.Year , date.Month,1);
    }

/// <summary>
/// DaysInMonth accounts for leap years, so any day in February of a leap year gives day 29 at
/// midnight.
/// </summary>
public static   DateTime LastDayOfMonth(this   DateTime date  )
    {
return new  DateTime( date.Year, date.Month,DateTime.DaysInMonth( date.Year, date.Month));
    }

/// <summary>
/// The input must be exactly yyyyMMdd, or ParseExact throws FormatException. For example, the 15th
/// of a month becomes the 1st of that month, in the same format.
/// </summary>
public static   string GetDateStart   (this   String date  )
    {
      return DateTime.ParseExact( date , "yyyyMMdd" , CultureInfo.InvariantCulture ) . FirstDayOfMonth() . ToString("yyyyMMdd") ;
    }
    /// <summary>
    /// Same parsing rule as GetDateStart. The 15th of February in a leap year becomes the 29th.
    /// </summary>
    public static   string GetDateEnd   (this   String date  )
    { 

      return DateTime.ParseExact( date , "yyyyMMdd" , CultureInfo.InvariantCulture ) .LastDayOfMonth() . ToString("yyyyMMdd") ;
    }

/// <summary>
/// Reading this property creates the Processed folder under BasePath if it does not exist yet.
/// </summary>
private static string ProcessedFolder {

     get {
         string path = Path.Combine(   BasePath , "Processed" ) ;
            if ( !Directory.Exists( path ) ) {
                Directory.CreateDirectory( path ) ;
            }
            return path ; }   set {
     } }

/// <summary>
/// Receive and Send subfolders are only created together with a missing main folder. The log
/// writers below put the word Receive or Send in the file name, inside this folder itself.
/// </summary>
private static string TransactionLogFolder {       
    get {
         string path = Path.Combine(  BasePath, "Log_TRANSACTION"  );
            if ( !Directory.Exists( path ) ) {
                Directory.CreateDirectory( path ) ;
                Directory.CreateDirectory( Path.Combine( path , "Receive") );
                Directory.CreateDirectory( Path.Combine( path , "Send") );

            }

            return path ; }

     set {

    } }

 /// <summary>
 /// Master switch for every log file written here. The check is case-insensitive, and a null
 /// setting gives false.
 /// </summary>
 private static bool CheckResponseForFile(){
    String nationCode = DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation(  ""    , "InhealtlogActive"  ) ;
          return  "Y".Equals(nationCode , StringComparison.OrdinalIgnoreCase)  ;
}

   /// <summary>
   /// With omitRootObject set to true, the root element name is dropped, so
   /// &lt;a&gt;&lt;b&gt;1&lt;/b&gt;&lt;/a&gt; becomes {"b":"1"}. Malformed XML throws XmlException.
   /// </summary>
   private static string XML2JSON ( string xml ) { 
    XmlDocument doc = new  XmlDocument() ; doc . LoadXml( xml ) ;return JsonConvert.SerializeXmlNode( doc  , Newtonsoft.Json.Formatting . None , true)  ; }

   /// <summary>
   /// XmlSerializer throws InvalidOperationException when the XML root or content does not match
   /// BookingBean.
   /// </summary>
   private static BookingBean GetBookingFromXML( string xml ){
       
       BookingBean t ;
       XmlSerializer xmlds = new  XmlSerializer( typeof(   BookingBean    ) );

        using( TextReader readerds = new StringReader(    xml )){
        t =  ( BookingBean)xmlds.Deserialize( readerds) ;   }
       return t;
}

/// <summary>
/// Same behaviour as GetBookingFromXML, but for FHIRBookingBean.
/// </summary>
private static FHIRBookingBean GetFHIRBookingFromXML(  String xml  ){
       
    FHIRBookingBean t ;
    XmlSerializer xmlds = new  XmlSerializer( typeof( FHIRBookingBean) );

     using( TextReader readerds = new StringReader(  xml   )){
     t = (  FHIRBookingBean)xmlds.Deserialize( readerds) ; }
    return t;
}

/// <summary>
/// Reads the setting on every call. The result chooses the FHIR_ or OLD_XML log prefix and which
/// Processed transform file is used.
/// </summary>
private static bool IsFHIRMethod(   string service ){
    bool toReturn =false;
     string nationCode = DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation( ""  , "INHEALTLOG_FHIR_ENABLED"  ) ;

      if ( "Y"  .Equals (  nationCode , StringComparison.OrdinalIgnoreCase) ){
          // True only when INHEALTLOG_FHIR_ENABLED is "Y" (a null setting counts as not "Y")
          // and the service exactly matches one of the three lowercase names. The match is
          // case-sensitive, so "Uscita" returns false.
          toReturn =new List<string>  (  "uscita|accettazione|denti"  .Split('|')).Contains(service);

      }
      return toReturn;
}
 
        /// <summary>
        /// The file name is built from key and url, with "?" replaced by "_". A call to "slots?x"
        /// for operation "Get" with request number "7" writes "Send_Get_7_slots_x.txt". Every
        /// caller in this file passes false, which selects the Send prefix.
        /// </summary>
        private static void LogXMLRequestAndResponse( String url, String operation , String reqNumber ,  RestClient client , RestRequest req , RestResponse res  ,Boolean updateAppDataFolder ){
          
    if(  CheckResponseForFile() ){

         String key = "" ;
         if (String.IsNullOrEmpty( reqNumber )){

             key = operation;
    }else    {

         key = operation + "_"+     reqNumber ;
    }
    // Any value other than "N", including a missing setting, keeps transaction logging on.
    String nationCode = DAO . Millewin .ManagerProxy . getInstance().PropertiesManager . getResourceForNation ( ""  , "Store_Transaction_Processed"  ) ;

       if ( !   "N".Equals(  nationCode , StringComparison.OrdinalIgnoreCase)){
        
    // BuildUri includes the base URL, the resource and the encoded query parameters.
    String tempUrl = client.BuildUri(    req ).ToString();
     String stringPage = "";
      String stringBookingId = "";
      // Only the PatientPage and Id parameters are recorded in the request line. Each stays empty
      // when the parameter is absent.
      Parameter par = req.Parameters.FirstOrDefault( t => t.Name == "PatientPage");
      if (par != null)
      {
          stringPage = par.Value.ToString();
      }

      par = req.Parameters.FirstOrDefault( t => t.Name == "Id");
      if (par != null)
      {
          stringBookingId = par.Value.ToString();
      }

      // Holds the response URI. The numeric status is added separately through res.StatusCode.
      String statusCode = res . ResponseUri . ToString();
      String content = res .Content;

      String externalFolder = ( updateAppDataFolder ) ? "Receive" : "Send"  ;

         File.WriteAllText(    TransactionLogFolder + @"\" + externalFolder + "_" + key + "_"   + url.Replace("?", "_") + ".txt", "Metodo:"+ req.Method+" Start URL: "+tempUrl+ " Body: " + stringPage +"  Id:"+stringBookingId )  ;

      String risultato = String.Format("URL: {0} - Status: {1} - Error: {2} - Content: {3}", statusCode, res.StatusCode,res.ErrorMessage, res.Content);      

                File.WriteAllText( TransactionLogFolder + @"\" + externalFolder + "_" + key +  "_"   + url.Replace("?", "_")  + ".txt",     risultato ) ;

             // This also writes a FHIR_ or OLD_XML file unless url is "booking".
             String response =  ConvertJSONToXML ( content , operation , reqNumber, url ) ;
            File.WriteAllText(   TransactionLogFolder + @"\" + externalFolder + "_" + key + "_"   + url.Replace("?", "_")  + ".txt"  , response)     ;
   // An extra error summary is written only for statuses other than 200 OK.
   if  (    res.StatusCode != HttpStatusCode.OK )    { 
            String aggInformazioni = String. Format("Error code: {0} - Error: {1} - Problem: {2}",  res.StatusCode, res.ErrorMessage, res.Content);

    File.WriteAllText(  TransactionLogFolder + @"\" + externalFolder + "_" + key + "_"   + url.Replace("?", "_") + ".txt"  , aggInformazioni  ) ;
} } } }
        /// <summary>
        /// Writes the given query text under the same naming scheme as LogXMLRequestAndResponse.
        /// Only InhealtlogActive gates it; Store_Transaction_Processed is not checked here.
        /// </summary>
        private static void LogXMLReturnedToMW(  String url , String operation , String reqNumber , string query , bool updateAppDataFolder ){ if(  CheckResponseForFile() ){
   String key = "" ;
         if (String.IsNullOrEmpty( reqNumber )){

             key = operation;
    }else    {

         key = operation + "_"+     reqNumber ;
    }


String externalFolder = ( updateAppDataFolder ) ? "Receive" : "Send"  ;
File . WriteAllText( TransactionLogFolder + @"\" +externalFolder + "_"+key + "_"   + url.Replace("?","_")  + ".txt" , query ) ; } }

        /// <summary>
        /// Content is inserted without escaping, so it must already be a JSON value. {"a":1}
        /// becomes { "Message": { "Header": "InhealtlogMessage", "Content": {"a":1} } }.
        /// </summary>
        private static string AddRootToJSON ( string content ) {
            string header = "InhealtlogMessage";
            string section = "Content";
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("{ \"Message\": {");
            sb.AppendLine("\"Header\": \"" + header + "\",");
            // Line breaks are removed so the whole body fits on the single Content line.
            string body = content.Replace("\r", "").Replace("\n", " ");
            sb.AppendLine("\"" + section + "\": " + body);
            sb.AppendLine("}");
            sb.AppendLine("}");
            return sb.ToString(); }

        /// <summary>
        /// An empty string returns an empty string. A null content is not equal to "", so it
        /// reaches content.Replace in AddRootToJSON and throws NullReferenceException.
        /// </summary>
        private static string ConvertJSONToXML(string content , string operation ,  string reqNumber , string url )
        {
            string toReturn = "";
            string key = "";
            if (string.IsNullOrEmpty( reqNumber ))
            {

                key = operation;
            }
            else
            {

                key = operation + "_" + reqNumber;
            }

            if (content != "")
            {
                String j =  AddRootToJSON(content) ;
                // The "booking" url value is how GetTrimmedFhirResponse avoids this extra file.
                if (CheckResponseForFile() && url !="booking")
                {
                    String inhealtlogFolder = IsFHIRMethod(operation) ? "FHIR" : "OLD_XML" ;

                    File.WriteAllText(    TransactionLogFolder + @"\" + inhealtlogFolder + "_" +key + "_"   + url.Replace("?", "_") + ".txt"    , j) ;
                }

                // The wrapper gives a single root, so the XML is
                // <Message><Header>InhealtlogMessage</Header><Content>…</Content></Message>.
                // InnerXml returns that markup as a string.
                toReturn = JsonConvert.DeserializeXmlNode(  j ).InnerXml;
                
            }

            return toReturn;
        }

        /// <summary>
        /// Converts the response to XML, then looks for Processed\operation.xml (FHIR operations)
        /// or Processed\operation_old.xml. When that file is missing, the untransformed XML is
        /// returned.
        /// </summary>
        private static string GetTrimmedFhirResponse(String content, String operation, String reqNumber) {
            String toRet = ConvertJSONToXML(content ,  operation , reqNumber , "booking");
            String localPath = "";

             if ( IsFHIRMethod(operation) ) { 

             localPath = ProcessedFolder + @"\" + operation + ".xml" ;

             }
             else {
                 localPath = ProcessedFolder + @"\" + operation + "_old.xml";
             }

            if  (File.Exists(        localPath) )
            {
                 String substitute = File.ReadAllText(  localPath)  ; 
                // The file text is passed to TransformXml together with the shared XmlResolver
                // from the manager instance.
                toRet = toRet.TransformXml( substitute , DAO.Millewin.ManagerProxy.getInstance().XmlResolver) ;
            }
            return toRet;
        }

        /// <summary>
        /// Builds a new client and request on every call and sends a GET with a 60000 ms limit. It
        /// returns the raw response Content, after SaveLastError and logging.
        /// </summary>
        private static string executeRestGet(String sJWTToken, String operation, String reqNumber, String servname, List<RequestParameters.RequestParameter> aParams) {
            const string mpuri = "https://api.health-region.example/wslg/healthbook-api/api/"   ;
            RestClient restClient = new RestClient();
            restClient.Options.BaseUrl = new Uri(mpuri);
            RestRequest req = new RestRequest();
            req.Method = Method.Get;
            // The sJWTToken argument is sent as the bearer token, not as a query string.
            restClient.Authenticator = new JwtAuthenticator(  sJWTToken);
            restClient.Options.Timeout = 60000;
            // Each parameter's Type decides where RestSharp places it. The true argument asks
            // RestSharp to encode the value.
            if (aParams != null && aParams.Count > 0 ) {
                foreach (
                var par in aParams ) {req.AddParameter( par.Name , par.Value , par.Type , true ); } }
   
    req.Resource = servname ;
                req.RequestFormat = DataFormat.Json;
                
                RestResponse restRes =  restClient.Execute  ( req ) ;
                SaveLastError(restRes , false )    ;
                String ReturnToSendBack =  restRes.Content;

                LogXMLRequestAndResponse(servname , operation , reqNumber , restClient, req, restRes , false) ;
               return ReturnToSendBack;}

        /// <summary>
        /// Same flow as executeRestGet, but the values are appended to the resource path rather
        /// than added as parameters.
        /// </summary>
        private static String executeRestGetWithParams(String sJWTToken, String operation, String reqNumber, String servname, params string[] aParams) { 
            
            RestClient restClient = new RestClient();

            restClient.Options.BaseUrl = new Uri("https://api.health-region.example/wslg/healthbook-api/api/");
    RestRequest req = new RestRequest();
            req.Method = Method.Get; restClient.Authenticator = new JwtAuthenticator(sJWTToken); restClient.Options.MaxTimeout = 60000;
            // Each argument becomes a path segment, so servname "slots" with "A1" and "2024"
            // becomes "slots/A1/2024". No escaping is applied. The log file is named
            // "slots_A1_2024", so it stays in the log folder.
            if (aParams != null && aParams.Length != 0) {StringBuilder stringBuilder = new StringBuilder(servname); 

                foreach ( string par in aParams) {
                    stringBuilder.AppendFormat("/{0}", par);}
                
                servname = stringBuilder.ToString(); }
            req.Resource = servname ;

                            req.RequestFormat = DataFormat.Json;
                
                RestResponse restRes = restClient.Execute( req ) ;
                                        SaveLastError(restRes , false )    ;
                String ReturnToSendBack  = restRes.Content;
                LogXMLRequestAndResponse(servname.Replace("/", "_"), operation , reqNumber , restClient, req , restRes , false);

               return ReturnToSendBack;}

        /// <summary>
        /// Only the operations "Booking" and "AddAnnotation" send a request. For any other
        /// operation, nothing is sent and the input body is returned unchanged.
        /// </summary>
        private static string executeRestPost( string sJWTToken,  string operation, string reqNumber, string servname, string body) {
            bool has = true;
            RestClient restClient = new RestClient();

            restClient.Options.BaseUrl = new Uri("https://api.health-region.example/wslg/healthbook-api/api/");
            RestRequest req = new RestRequest();

            req.Method = Method.Post ; restClient.Authenticator = new JwtAuthenticator(sJWTToken); restClient.Options.MaxTimeout = 60000;
    
            // The JSON is first deserialized into the typed bean and then serialized again by
            // AddJsonBody. Json.NET ignores members the bean lacks, so they are not sent.
            // Malformed JSON throws before any request is made.
            if (operation == "Booking" ){ has = false;req.AddJsonBody(JsonConvert.DeserializeObject<BookingPrepare>(body)); }
            else if (operation == "AddAnnotation" ) {has = false;req.AddJsonBody(JsonConvert.DeserializeObject<AnnotationInsert>(body));            }
            // has stays true when no known operation matched.
            if (!has){
                req.Resource = servname;
                req.RequestFormat = DataFormat.Json;
                
                RestResponse restRes = restClient.Execute  ( req ) ;
                SaveLastError(restRes , false )    ;
                // On the sending path, the response content replaces the request body as the
                // return value.
                body = restRes.Content;
                LogXMLRequestAndResponse(servname , operation , reqNumber ,  restClient, req, restRes , false) ;
                
            }
                return body;}
        /// <summary>
        /// Sends a PUT only for BookingFinalize, BookingReject and BookingEdit, and all three use
        /// the BookingFinalize shape. Any other operation returns the input body unchanged.
        /// </summary>
        private static string executeRestPut(  string sJWTToken,   string operation, string reqNumber, string servname, string body) {bool has=true;  
            RestClient restClient = new RestClient();
            restClient.Options.BaseUrl = new Uri("https://api.health-region.example/wslg/healthbook-api/api/"); RestRequest req = new RestRequest();

            req.Method = Method.Put ; restClient.Authenticator = new JwtAuthenticator( sJWTToken );restClient.Options.MaxTimeout = 60000;if (operation == "BookingFinalize"|| operation =="BookingReject" || operation =="BookingEdit" )            {has = false;req.AddJsonBody(JsonConvert.DeserializeObject<BookingFinalize>(body)); }
            if (!has){ req.Resource = servname; req.RequestFormat = DataFormat.Json;

                RestResponse restRes =  restClient.Execute  ( req ) ;
                SaveLastError(restRes , false )    ;

                body = restRes.Content;


                LogXMLRequestAndResponse(servname, operation , reqNumber , restClient , req, restRes , false )     ;                } 
             
                return body;}}}
