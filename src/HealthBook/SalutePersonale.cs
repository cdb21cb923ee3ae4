/*
 * Exposes a COM object through which the host application reaches a cloud calendar and messaging
 * service, checks for pending requests and sends mail; results come back as JSON or as error text
 * in plain strings. Each constructor writes the database parameters, proxy, service URLs and
 * timeout into static fields, so all instances share them, together with static caches keyed by
 * user id or fiscal code (users, fiscal codes, authentications, licenses, doctors, messages). The
 * public calendar methods pack their arguments into an array and pass through GlobalStub, which
 * resolves the token, organization and FHIR id before it calls the connection class. The host
 * polls SegnalaPendenzeEX, which limits the check to an interval chosen from the user's
 * permissions. It hands the network check to a BackgroundWorker, whose result is stored in
 * _pendenzePresenti for later polls to return.
 */
using System;
using System.Runtime.InteropServices;
using Millennium.Millewin.Contract;
using log4net;
using MyHealthBook.Client;
using MyHealthBook.Web.Api.Dto;
using MyHealthBook.Manager;
using System.ComponentModel;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using System.Collections.Generic;
using Millennium;
using DAO;
using DAO.Millewin;
using MilleBridge;
using MilleBridge.Adapter;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DAO_BASE;
using HealthBook.Utility;
using HealthBook.Forms;
using MyHealthBookConnection = HealthBook.MilleCalendar_Service;

namespace HealthBook
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients see only the members of ISalutePersonale, through
    /// the default interface. The ProgId is the name used to create the object late-bound.
    /// </summary>
    [ComVisible(true),
        ProgId("SalutePersonale.1.0"),
        ClassInterface(ClassInterfaceType.None),
        ComDefaultInterface(typeof(ISalutePersonale))
    ]
    public class SalutePersonale : ISalutePersonale, IDisposable
    {
        #region master-login

        /// <summary>
        /// This is an instance field, not a static one, so every new instance probes the URL again
        /// on its first poll.
        /// </summary>
        private bool VersioneAggiornata = true;  // forza il controllo dell'url del servizio alla prima segnalazione delle pendenze
        /// <summary>
        /// Set from IsValidMilleBookUrl. While it is false, SegnalaPendenzeEX makes no network
        /// calls and only returns the last stored _pendenzePresenti.
        /// </summary>
        private bool DoctorCalendarAbilitato = true;  // blocca il polling se il servizio nella piattaforma non è attivo
        /// <summary>
        /// Becomes true once the polling interval has been chosen, or once the doctor lookup failed
        /// with "not found". After that the permission lookup is not repeated, and an interval of 0
        /// makes SegnalaPendenzeEX return at its first check.
        /// </summary>
        private bool CheckCalendarAbilitato = false;
        /// <summary>
        /// Seconds between real checks, compared with the time since CheckCalendarLastTime. A value
        /// of 0 with CheckCalendarAbilitato set turns checking off for this instance.
        /// </summary>
        private int intervalloCheck = 0;
        private string calendarLoggedUserId = string.Empty;
        /// <summary>
        /// Starts at construction time. For a doctor without the Agenda permission and an interval
        /// of 600, the first background check therefore waits until about 570 seconds after
        /// construction.
        /// </summary>
        private DateTime CheckCalendarLastTime = System.DateTime.Now;
        /// <summary>
        /// Created only by the constructor that takes IMillewin, which also sets loggedUser and
        /// lstMDOLUserList; the polling methods read all three.
        /// </summary>
        private System.ComponentModel.BackgroundWorker bwMonitor;

        #endregion

        /// <summary>
        /// LogLine maps each value to the log4net method of the same level.
        /// </summary>
        public enum DebugLevel
        {
            Info,
            Debug,
            Warning,
            Error,
            Fatal
        }
        /// <summary>
        /// Caches FHIR ids by user id. Nothing in this class removes entries, so an id stays cached
        /// for the life of the process.
        /// </summary>
        private static Dictionary<string, string> _fhirlst = new Dictionary<string, string>();
        /// <summary>
        /// Guards InizializzaLogger inside one instance, while Logger itself is static. A later
        /// instance skips initialization because its callers first test whether Logger is null.
        /// </summary>
        private bool loggerDaInizializzare = true;

        /// <summary>
        /// Shared by all instances. Most methods assume it is already set, because every
        /// constructor initializes it first.
        /// </summary>
        public static log4net.ILog Logger;
        public static string user_demat_name = string.Empty;
        public static string user_demat_password = string.Empty;
        public const string REGISTRO_MILLEBOOK = "REG0037";  // "MilleBook"
        public const string REGISTRO_MILLEBOOK_LIGHT = "REG0046";  // "MilleBook Light"
        public const string REGISTRO_MILLEBOOK_ARRUOLAMENTO_INCOMPLETO = "REG0047";  // "MilleBook Onboarding"
        public const string MSG_TO_ENABLE_COLLABS_TO_SEE_PATIENTS_MSG = "AVVISO: il tuo medico ha attivato la condivisione dei messaggi e delle automisurazioni con i sostituti";
        public static string programName = "Millewin";
        /// <summary>Section of the host's settings that belong to the plug-in.</summary>
        public const string SystemPath = "SalutePersonale";
        /// <summary>
        /// GetUrl falls back to this when the settings hold no value. Every constructor overwrites
        /// the static fields below, so the most recently built instance decides the settings for
        /// all instances.
        /// </summary>
        private static string strDefaultCloudUrl = "https://dev2.agenda-cloud.example/apiportal/v2/milleBook";
        private static string strDefaultSiteUrl = "";
        private static string strCloudUrl;
        private static string strSiteUrl;
        /// <summary>
        /// Default value only; every constructor replaces it with GenericUtility.GetTimeout(). It
        /// is passed on to MMGAuthentication and MMGCalendarInfo.
        /// </summary>
        private static int intTimeout = 15000;
        private static WebProxy webProxy;
        private static global::Utility.DBConnectionParams dbPars;
        private static global::Beans.User loggedUser;
        /// <summary>
        /// Authentications keyed by fiscal code and filled by GetMMGAuthenticationByAzureAccount.
        /// The MmgAuthList property can replace the whole dictionary from outside.
        /// </summary>
        public static Dictionary<string, MMGAuthentication> _mmgAuthList = new Dictionary<string, MMGAuthentication>();
        /// <summary>
        /// Users keyed by the user-id string, filled by GetUserFromCod.
        /// </summary>
        private static Dictionary<string, global::Beans.User> _MilleBookUserList = new Dictionary<string, global::Beans.User>();
        /// <summary>
        /// Maps user id to fiscal code. GetMasterRef reads only this cache, so a user's master
        /// reference stays empty until GetCodiceFiscaleFromUserId has run for that user.
        /// </summary>
        private static Dictionary<string, string> _codFiscalList = new Dictionary<string, string>();
        /// <summary>
        /// Passed to the GenericUtility account checks, which read it and may fill it.
        /// </summary>
        public static Dictionary<string, bool> _userExistence = new Dictionary<string, bool>();
        /// <summary>
        /// Authentications for API calls, keyed by the target user id and created on first use. An
        /// entry is removed when its token exchange throws.
        /// </summary>
        private static Dictionary<string, MMGAuthentication> _mmgAuthAPIList;
        /// <summary>
        /// Message lists keyed by fiscal code. Start clears it, so the next ElencoMessaggiCloud
        /// call loads the messages again.
        /// </summary>
        private static Dictionary<string, List<string>> _messageExtendeList;
        private static Dictionary<string, License> _licenseList;
        private static Dictionary<string, DoctorDto2> _doctorList;
        /// <summary>
        /// Written by the worker's completion handler and by SegnalaPendenzeEX. It is what every
        /// early return of the poll reports.
        /// </summary>
        private static bool _pendenzePresenti = false;
        /// <summary>
        /// Ids of the doctors whose service is active for the logged user, built by
        /// InizializzaCheckPendenze. An empty list makes the poll report no pending requests.
        /// </summary>
        private static List<string> lstMDOLUserList = new List<string>();

        #region proprietà
        /// <summary>
        /// Url MilleBook
        /// </summary>
        public string Url
        {
            get
            {
                return strCloudUrl;
            }
        }
        /// <summary>
        /// Url Sito Del Cliente
        /// </summary>
        public string SiteUrl
        {
            get
            {
                return strSiteUrl;
            }
        }
        /// <summary>
        /// Timeout della connessione .Net con il server del cliente
        /// </summary>
        public int Timeout
        {
            get
            {
                return intTimeout;
            }
        }
        /// <summary>
        /// Lista delle autenticazioni dei medici.
        /// Chiave dizionario: cf medico
        /// </summary>
        public Dictionary<string, MMGAuthentication> MmgAuthList
        {
            // Reads and writes the static dictionary, so an assignment here replaces the cache for
            // every instance.
            get { return SalutePersonale._mmgAuthList; }
            set { SalutePersonale._mmgAuthList = value; }
        }
        #endregion proprietà

        /// <summary>
        /// Costruttore con parametri
        /// </summary>
        public SalutePersonale(global::Utility.DBConnectionParams dBConnectionParams, IMillewin dataManager)
        {
            // The logger comes first because the later steps log their failures.
            if (Logger == null)
            {
                InizializzaLogger();
            }
            dbPars = dBConnectionParams;
            loggedUser = (global::Beans.User)dataManager.User;
            // Called before GetUrl and GetSiteUrl, which read their settings through
            // ManagerProxy.getInstance().
            ManagerProxy.InitMW();
            webProxy = HealthBook.Utility.GenericUtility.GetProxy(dbPars);
            strCloudUrl = GetUrl();
            strSiteUrl = GetSiteUrl();
            intTimeout = HealthBook.Utility.GenericUtility.GetTimeout();

            // Needs loggedUser and dbPars, which are assigned above.
            InizializzaCheckPendenze();

            // The worker runs Thread_CheckPendingRequest_Function. Its boolean result reaches
            // _pendenzePresenti only through the completion handler.
            this.bwMonitor = new BackgroundWorker();
            bwMonitor.DoWork += new DoWorkEventHandler(bwMonitor_DoWork);
            bwMonitor.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwMonitor_RunWorkerCompleted);
        }

        /// <summary>
        /// Costruttore che legge le la connessione di Millewin dal file MilleSolution.config
        /// </summary>
        public SalutePersonale()
        {
            if (Logger == null)
            {
                InizializzaLogger();
            }

            // The connection parameters come from the connection string. This constructor sets
            // neither loggedUser nor the worker, so the polling path depends on state left by the
            // IMillewin constructor.
            dbPars = global::Utility.GenericUtils.GetParamsFromMillePs_dsn(
                global::Utility.GenericUtils.MilleDbCnnString());

            try
            {
                webProxy = HealthBook.Utility.GenericUtility.GetProxy(dbPars);
                strCloudUrl = GetUrl();
                strSiteUrl = GetSiteUrl();
                intTimeout = HealthBook.Utility.GenericUtility.GetTimeout();

                // GestisciTabella logs and swallows its own errors. Only failures in the proxy,
                // URL or timeout steps reach the catch below and are rethrown.
                GestisciTabella();
            }
            catch (System.Exception exc)
            {
                Logger.Error(exc);
                throw;
            }
        }

        /// <summary>
        /// Sets only the connection settings. It creates no message table, no pending-user list and
        /// no worker.
        /// </summary>
        public SalutePersonale(global::Utility.DBConnectionParams dBConnectionParams)
        {
            if (Logger == null)
            {
                InizializzaLogger();
            }
            dbPars = dBConnectionParams;
            webProxy = HealthBook.Utility.GenericUtility.GetProxy(dbPars);
            strCloudUrl = GetUrl();
            strSiteUrl = GetSiteUrl();
            intTimeout = HealthBook.Utility.GenericUtility.GetTimeout();
        }

        /// <summary>
        /// Strips &lt;!-- ... --&gt; blocks, then escapes every &amp; so the text can be read as
        /// XML. The loop only matches a comment that is not at position 0, because of inizio &gt;
        /// 0. For example, "a&lt;!--x--&gt;b" becomes "ab". Note that the &amp; replacement also
        /// turns an existing "&amp;amp;" into "&amp;amp;amp;". A comment opener with no closer
        /// stops the loop and stays in the text.
        /// </summary>
        private static string PulisciMessaggio(string messaggio)
        {
            string inizioBlocco = "<!--";
            string fineBlocco = "-->";
            string result = messaggio;
            // The first search runs on the input and later searches run on the shortened result.
            // Each pass therefore removes the first comment block that remains.
            int inizio = messaggio.IndexOf(inizioBlocco);
            while (inizio > 0)
            {
                int fine = result.IndexOf(fineBlocco, inizio + inizioBlocco.Length);
                if (fine < 0)
                {
                    break;
                }
                result = result.Substring(0, inizio) + result.Substring(fine + fineBlocco.Length);
                inizio = result.IndexOf(inizioBlocco);
            }
            result = result.Replace("&", "&amp;");
            return result;
        }

        /// <summary>
        /// Returns null when cleaning or deserialization fails. ElencoMessaggiCloud treats null as
        /// an invalid message.
        /// </summary>
        private static MessageBean ParseMessaggio(string messaggio)
        {
            MessageBean result = null;
            try
            {
                string xml = PulisciMessaggio(messaggio);
                XmlSerializer serializer = new XmlSerializer(typeof(MessageBean));
                using (TextReader reader = new StringReader(xml))
                {
                    result = (MessageBean)serializer.Deserialize(reader);
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }
            return result;
        }

        public string VersioneCalendar()
        {
            // Returns a fixed string; nothing here computes it.
            return "20.0.51";
        }

        public string GetLastError()
        {
            // Returns the error text kept by the static connection class.
            return MyHealthBookConnection.GetLastError();
        }

        public string GetAmbient()
        {
            string ambiente = "prd";

            string cloudURL = HealthBook.Utility.GenericUtility.GetCalendarUrl();

            const string separatore = "://";
            int iEndSchema, iStartHost;
            iEndSchema = cloudURL.IndexOf(separatore);
            if (iEndSchema > 0)
            {
                iEndSchema += separatore.Length;

                iStartHost = cloudURL.IndexOf(".", iEndSchema);
                ambiente = cloudURL.Substring(iEndSchema, iStartHost - iEndSchema);
            }

            return ambiente;
        }

        private void InizializzaCheckPendenze()
        {
            // Rebuilt on every call. A doctor gets only their own id. Any other user type gets
            // each associated titular doctor whose service is active.
            lstMDOLUserList = new List<string>();
            try
            {
                if (loggedUser.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO)
                {
                    if (HealthBook.Utility.GenericUtility.IsMilleBookAttivo(loggedUser.IdMw.IdStr, dbPars))
                    {
                        lstMDOLUserList.Add(loggedUser.IdMw.IdStr);
                    }
                }
                else
                {
                    // An exception stops the loop, is logged by the outer catch, and leaves the
                    // ids added so far in the list.
                    foreach (string cfMedico in loggedUser.TitolariAssociati)
                    {
                        using (UserAdapter adapter = new UserAdapter(dbPars))
                        {
                            // The titular doctors are known only by fiscal code, so each one is
                            // resolved to a user id before the activity check.
                            string idMW = adapter.GetUserFromCF(cfMedico).IdMw.IdStr;
                            if (HealthBook.Utility.GenericUtility.IsMilleBookAttivo(idMW, dbPars))
                            {
                                lstMDOLUserList.Add(idMW);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }
        }

        void bwMonitor_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When the worker failed, _pendenzePresenti keeps its previous value. e.Result is read
            // only on success.
            if (e.Error != null)
            {
                Logger.Error(e.Error);
                return;
            }
            _pendenzePresenti = (bool)e.Result;
        }

        void bwMonitor_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, not on the caller's thread.
            e.Result = Thread_CheckPendingRequest_Function();
        }

        /// <summary>
        /// Sends a RECALL_CALLONSINGLE_FUNC command for the patient through the redirect endpoint
        /// with a 5000 timeout, and ignores any failure. Clearing the message cache first makes the
        /// next message request load fresh data.
        /// </summary>
        public void Start(string Username, string Password, string Ruolo, string idPaziente)
        {
            try
            {
                if (_messageExtendeList != null)
                {
                    _messageExtendeList.Clear();
                }

                if (Logger == null)
                {
                    InizializzaLogger();
                }

                JObject rgFuncCtx = new JObject();
                // SerializeObject on a string produces a JSON string literal, so for idPaziente 42
                // the property holds the text "42" with its quotes.
                rgFuncCtx.Add("pazienteId", JsonConvert.SerializeObject(idPaziente));

                RGRegoleFuncProt rgRegoleFuncProt = new RGRegoleFuncProt("RECALL_CALLONSINGLE_FUNC", true);
                rgRegoleFuncProt.AddParamByRef(rgFuncCtx.ToString());

                string rgRegeoleComd = JsonConvert.SerializeObject(rgRegoleFuncProt);

                HttpChiamataMMG(rgRegeoleComd, 5000);
            }
            catch
            {
                // probabilmente il redirect non è abilitato, non intercettiamo: se necessario, sarà intercettata qualsiasi successiva chiamata a URL_REDIRECT
            }
        }

        /// <summary>
        /// An empty setting counts as missing, like a null one, and falls back to
        /// strDefaultCloudUrl.
        /// </summary>
        private static string GetUrl()
        {
            string strValue = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("SalutePersonaleURL", "SalutePersonaleURL", (string)null);
            // Chiave tecnica registrata in ..\Millennium\URLs\herited.globals 
            if (string.IsNullOrEmpty(strValue))
            {
                strValue = strDefaultCloudUrl;
            }
            return strValue;
        }

        /// <summary>
        /// An empty setting counts as missing, like a null one, and falls back to
        /// strDefaultSiteUrl, which is itself empty.
        /// </summary>
        private string GetSiteUrl()
        {
            string strValue = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("SalutePersonaleSITE", "SalutePersonaleSITE", (string)null);
            // Chiave tecnica registrata in ..\Millennium\URLs\herited.globals 
            if (string.IsNullOrEmpty(strValue))
            {
                strValue = strDefaultSiteUrl;
            }
            return strValue;
        }

        /// <summary>
        /// Posts the command to the redirect endpoint of the settings with a Guid.Empty UserId cookie and no
        /// proxy. The explicit rethrows reset the stack trace.
        /// </summary>
        private string HttpChiamataMMG(string rgRegeoleComd, int timeout)
        {
            string result = string.Empty;
            string servizio = "/rgregole";
            try
            {
                string reqUri = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("MMGRedirect", "MMGRedirectURL", "https://mmg-redirect.example");
                // The service path is appended to the configured base, so a base of X gives
                // X/rgregole.
                reqUri += servizio;

                string cookieName = "UserId";
                Cookie cookie = new Cookie(cookieName, Guid.Empty.ToString());
                result = new global::Utility.BReq().HttpPost(reqUri, rgRegeoleComd, "POST", "", cookie, timeout, (WebProxy)null);
            }
            catch (TimeoutException timeoutException)
            {
                throw timeoutException;
            }
            catch (Exception exception)
            {
                throw exception;
            }

            return result;
        }

        /// <summary>
        /// The result depends only on the reply to a CHECK_PENDENZE command sent to the redirect
        /// endpoint. A RetValue of "True" gives true. A null RetValue gives false through
        /// Convert.ToBoolean. Any exception, including a null or unparsable reply, is logged and
        /// gives false.
        /// </summary>
        public bool SegnalaPendenze(string Username, string Password, string CodiceFiscale, string Cognome, string Nome, string CAP, string Provincia, string Asl, string CodiceRegione)
        {
            bool result = false;
            try
            {
                if (Logger == null)
                {
                    InizializzaLogger();
                }

                RGRegoleFuncProt rgRegoleFuncProt = new RGRegoleFuncProt("CHECK_PENDENZE");
                string rgRegeoleComd = JsonConvert.SerializeObject(rgRegoleFuncProt);
                rgRegoleFuncProt = JsonConvert.DeserializeObject<RGRegoleFuncProt>(HttpChiamataMMG(rgRegeoleComd, 5000));
                Logger.Debug("SegnalaPendenze: RetValue=" + rgRegoleFuncProt.RetValue?.ToString());
                result = Convert.ToBoolean(rgRegoleFuncProt.RetValue);
            }
            catch (Exception exc)
            {
                Logger.Error("SegnalaPendenze: " + exc.Message);
            }
            return result;
        }

        /// <summary>
        /// Polled by the host. The checks run in this order: setup already done with checking off,
        /// the URL probe, no active doctors, no authentication, the one-time setup, the time
        /// window, and then the start of the background check. Most paths return the stored
        /// _pendenzePresenti instead of a fresh value.
        /// </summary>
        public bool SegnalaPendenzeEX(string Username, string Password, string CodiceFiscale, HealthBook.Forms.frmMonitorSalutePersonale monitorSalutePersonale)
        {
            MMGAuthentication mmgAuth = null;

            if (Logger == null)
            {
                InizializzaLogger();
            }

            // Once setup has given an interval of 0, every later call ends here and does no
            // further work.
            if (CheckCalendarAbilitato && intervalloCheck == 0)
            {
                return _pendenzePresenti;
            }

            if (VersioneAggiornata)
            {
                VersioneAggiornata = false;
                DoctorCalendarAbilitato = IsValidMilleBookUrl(strCloudUrl);
            }

            if (!DoctorCalendarAbilitato)
            {
                return _pendenzePresenti;
            }

            // No doctor has the service active, so no pending requests are reported and the stored
            // value is reset to false.
            if (lstMDOLUserList.Count == 0)
            {
                _pendenzePresenti = false;
                return _pendenzePresenti;
            }

            // When no authentication can be built for the logged user, the poll reports true,
            // meaning pending requests are present.
            mmgAuth = GetMMGAuthenticationByAzureAccount(loggedUser.IdMw.IdStr);
            if (mmgAuth == null)
            {
                _pendenzePresenti = true;
                return _pendenzePresenti;
            }

            try
            {
                // A secretary or substitute reads the interval from configuration on every call
                // and never goes through the doctor permission lookup.
                if (loggedUser.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.SECRETARIO || loggedUser.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO_SOST)
                {
                    intervalloCheck = HealthBook.Utility.GenericUtility.GetIntervalloCheckPerSegretaria();
                    CheckCalendarAbilitato = true;
                }
                else if (!CheckCalendarAbilitato)
                {
                    DoctorDto doctor;
                    try
                    {
                        doctor = GetDoctor(loggedUser.IdMw.IdStr, mmgAuth);
                    }
                    catch (Exception exc)
                    {
                        // A "not found" error marks setup as done with an interval of 0. The
                        // exception still reaches the outer catch, and later calls return at the
                        // first check.
                        if (exc.Message.ToLower().Contains("not found"))
                        {
                            CheckCalendarAbilitato = true;
                        }
                        throw;
                    }

                    // The first permission granted decides the interval. Agenda, Prescrizioni,
                    // Messaggi and Televisita give 600, Automisurazioni gives 900 and Documenti
                    // gives 1200. A doctor with both Documenti and Automisurazioni gets 900.
                    if (HealthBook.Utility.GenericUtility.PermessoConcesso(doctor.Permessi, "Agenda"))
                    {
                        intervalloCheck = 600;
                        Logger.Debug("SegnalaPendenzeEX: permesso Agenda, intervallo 600 secondi");
                    }
                    else if (HealthBook.Utility.GenericUtility.PermessoConcesso(doctor.Permessi, "Prescrizioni"))
                    {
                        intervalloCheck = 600;
                        Logger.Debug("SegnalaPendenzeEX: permesso Prescrizioni, intervallo 600 secondi");
                    }
                    else if (HealthBook.Utility.GenericUtility.PermessoConcesso(doctor.Permessi, "Messaggi"))
                    {
                        intervalloCheck = 600;
                        Logger.Debug("SegnalaPendenzeEX: permesso Messaggi, intervallo 600 secondi");
                    }
                    else if (HealthBook.Utility.GenericUtility.PermessoConcesso(doctor.Permessi, "Televisita"))
                    {
                        intervalloCheck = 600;
                        Logger.Debug("SegnalaPendenzeEX: permesso Televisita, intervallo 600 secondi");
                    }
                    else if (HealthBook.Utility.GenericUtility.PermessoConcesso(doctor.Permessi, "Automisurazioni"))
                    {
                        intervalloCheck = 900;
                        Logger.Debug("SegnalaPendenzeEX: permesso Automisurazioni, intervallo 900 secondi");
                    }
                    else if (HealthBook.Utility.GenericUtility.PermessoConcesso(doctor.Permessi, "Documenti"))
                    {
                        intervalloCheck = 1200;
                        Logger.Debug("SegnalaPendenzeEX: permesso Documenti, intervallo 1200 secondi");
                    }
                    else
                    {
                        intervalloCheck = 0;
                        Logger.Debug("SegnalaPendenzeEX: nessun permesso, controllo pendenze disattivato");
                    }

                    // With the Agenda permission, a background check starts at once during setup
                    // instead of waiting for the first window to pass.
                    if (HealthBook.Utility.GenericUtility.PermessoConcesso(doctor.Permessi, "Agenda") && !bwMonitor.IsBusy)
                    {
                        bwMonitor.RunWorkerAsync();
                    }

                    CheckCalendarAbilitato = true;
                }

                // Returns false without changing _pendenzePresenti, so later early returns report
                // the older stored value.
                if (CheckCalendarAbilitato && intervalloCheck == 0)
                {
                    return false;
                }

                // Inside the window, which is the interval minus 30 seconds, counts come from the
                // monitor form and not from the network. With 600: 400 seconds since the last
                // check gives 400 <= 570 and the form path, while 580 seconds starts a new check.
                // An interval below 30 makes the limit negative, so a new check starts on every
                // call.
                if (System.DateTime.Now.Subtract(CheckCalendarLastTime).TotalSeconds <= intervalloCheck - 30)
                {
                    if (monitorSalutePersonale != null && monitorSalutePersonale.IsHandleCreated)
                    {
                        if (loggedUser.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.SECRETARIO || loggedUser.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO_SOST)
                        {
                            foreach (string cfMedico in loggedUser.TitolariAssociati)
                            {
                                try
                                {
                                    // Stops at the first doctor with a non-zero total. A doctor
                                    // whose lookup throws is skipped, and _pendenzePresenti keeps
                                    // the last value assigned.
                                    _pendenzePresenti = monitorSalutePersonale.PendenzeTotaliPerMedico(cfMedico) != 0;
                                    if (_pendenzePresenti)
                                    {
                                        break;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                _pendenzePresenti = monitorSalutePersonale.PendenzeTotaliPerMedico(loggedUser.CodiceFiscale) != 0;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    return _pendenzePresenti;
                }

                // The timestamp is set before the worker starts. The worker's result arrives later
                // through RunWorkerCompleted, so this call still returns the earlier value.
                CheckCalendarLastTime = System.DateTime.Now;
                // The network check runs only when the form cannot be asked. When the form is
                // there, resetting the timestamp sends the next calls back to the form path.
                if (monitorSalutePersonale == null || !monitorSalutePersonale.IsHandleCreated)
                {
                    if (!bwMonitor.IsBusy)
                    {
                        bwMonitor.RunWorkerAsync();
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }
            finally
            {
                Logger.Debug("SegnalaPendenzeEX: " + System.DateTime.Now.ToLongTimeString());
            }

            return _pendenzePresenti;
        }

        /// <summary>
        /// For a secretary or substitute, each active doctor gets an API authentication through
        /// GetMilleBookToken_ByMWAzureAccount_ForMBUser, whose return value is not used. Only
        /// appointments and prescriptions count, and the loop stops at the first doctor with any.
        /// Errors for one doctor are logged and the loop moves on. Other users check every pending
        /// summary under their own authentication. A rethrown error reaches the completion handler
        /// as e.Error.
        /// </summary>
        public bool Thread_CheckPendingRequest_Function()
        {
            bool result = false;
            try
            {
                MMGAuthentication mmgAuth = null;
                if (loggedUser.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.SECRETARIO || loggedUser.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO_SOST)
                {
                    foreach (string mbUserid in lstMDOLUserList)
                    {
                        try
                        {
                            GetMilleBookToken_ByMWAzureAccount_ForMBUser(loggedUser.IdMw.IdStr, mbUserid);
                            if (_mmgAuthAPIList.ContainsKey(mbUserid))
                            {
                                mmgAuth = _mmgAuthAPIList[mbUserid];
                                result = CheckPendenze(mmgAuth, true);
                                if (result)
                                {
                                    return result;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            Logger.Error("Thread_CheckPendingRequest_Function: errore nel controllo delle pendenze per l'utente " + mbUserid + ".");
                            Logger.Error(exc);
                        }
                    }
                }
                else
                {
                    mmgAuth = GetMMGAuthenticationByAzureAccount(loggedUser.IdMw.IdStr);
                    if (mmgAuth != null)
                    {
                        result = CheckPendenze(mmgAuth, false);
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// With the filter on, a summary with Appuntamenti 0 and Prescrizioni 2 counts, while one
        /// with neither does not. Without the filter, any returned summary counts, whatever its
        /// figures.
        /// </summary>
        private static bool CheckPendenze(MMGAuthentication mmgAuth, bool soloAppuntamentiEPrescrizioni)
        {
            MMGCheck check = new MMGCheck();
            List<PendingRequestSummaryDto> pendingRequests = check.CheckPendingRequests(mmgAuth);
            if (soloAppuntamentiEPrescrizioni)
            {
                return pendingRequests.FindAll(item => item.Appuntamenti > 0 || item.Prescrizioni > 0).Count != 0;
            }
            return pendingRequests.Count != 0;
        }

        public string GetUrlForContestSwap(string sUserID, string sNoteBookID)
        {
            string sRet = "";
            // The organization and master reference are resolved outside the try, so their
            // exceptions reach the caller. Errors inside the try come back as the message text.
            string Organization = GetLocalOrganizationForUserid(sUserID);
            string MasterRef = GetMasterRef(sUserID);
            try
            {
                sRet = MyHealthBookConnection.GetUrlForContestSwap(GetJwtTokenByUserid(sUserID), Organization, sNoteBookID, MasterRef);
            }
            catch (Exception ex)
            {
                sRet = ex.Message;
            }
            LogLine("function return:" + sRet, DebugLevel.Info);
            return sRet;
        }

        /// <summary>
        /// Returns the token or, on failure, the exception text. GetJwtTokenByUserid already
        /// catches its own errors, so a failure usually shows as an empty string.
        /// </summary>
        public string GetJWTFromUserID(string sUserID)
        {
            string sRet = "";

            try
            {
                sRet = GetJwtTokenByUserid(sUserID);
            }
            catch (Exception ex)
            {
                sRet = ex.Message;
            }

            return sRet;
        }

        /// <summary>
        /// The order is: a configured URL-SalutePersonale value returned as it is, then the cache,
        /// then a lookup. Without SSO, the lookup uses the target's fiscal code and the logged
        /// user's token. With SSO, it uses the target user's own token.
        /// </summary>
        public string GetFHIRIDFromUserID(string sLoggedUserID, string sUserID)
        {
            string sRet = "";

            string salute_personaleUrl = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation(
                "URL-SalutePersonale",
                "URL-SalutePersonale");

            if (!(String.IsNullOrEmpty(salute_personaleUrl)))
            {
                sRet = salute_personaleUrl;
                return sRet;
            }

            if (_fhirlst == null)
                _fhirlst = new Dictionary<string, string>();

            if (_fhirlst.ContainsKey(sUserID))
            {
                sRet = _fhirlst[sUserID];
            }
            else
            {
                // The comparison is exact and case-sensitive, so a setting of "True" takes the
                // non-SSO path.
                if (((string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation("UseSSO", "UseSSO"))
                    != "true")
                {
                    string sJwt = GetJWTFromUserID(sLoggedUserID);
                    // Whatever the service returns, an empty id included, is cached.
                    // GetCodiceFiscaleFromUserId also fills _codFiscalList, which GetMasterRef
                    // reads.
                    string fhirId = MyHealthBookConnection.GetFHIRIDFromFiscalCode(GetCodiceFiscaleFromUserId(sUserID), sJwt);
                    _fhirlst.Add(sUserID, fhirId);
                    sRet = _fhirlst[sUserID];
                }
                else
                {
                    string sJWT = GetJWTFromUserID(sUserID);

                    if ((String.IsNullOrEmpty(sJWT) == false))
                    {
                        string sFHIRID = MyHealthBookConnection.GetFHIRIDFromJWT(sJWT);
                        _fhirlst.Add(sUserID, sFHIRID);
                        sRet = _fhirlst[sUserID];
                        LogLine("Trovato sFHIRID [" + sUserID + ", " + sRet, DebugLevel.Info);
                    }
                    else
                    {
                        // Nothing is cached here, so the next call for this user tries the lookup
                        // again.
                        sRet = "";
                        LogLine("Non trovato sFHIRID [" + sUserID + "]: non restituisco niente", DebugLevel.Info);
                    }
                }
            }

            return sRet;
        }

        /// <summary>
        /// aParams[0] is the user id, used both as the logged user and as the target for the FHIR
        /// id. aParams[1] is the agenda or surgery id, and aParams[2] and aParams[3] carry
        /// call-specific values. Errors come back as the exception message in place of the JSON. An
        /// unknown funcName returns "".
        /// </summary>
        string GlobalStub(string funcName, params string[] aParams)
        {
            string sRet = "";
            string sJWT = "";
            string sNoteBookId = "";

            try
            {
                string sUserID = aParams[0];
                // These lookups run before the switch for every call, so a failure in any of them
                // makes every operation return the exception message.
                string sFHIRID = this.GetFHIRIDFromUserID(sUserID, sUserID);
                string sOrgCode = GetLocalOrganizationForUserid(sUserID);

                sJWT = GetJwtTokenByUserid(sUserID);
                // ListaAmbulatori takes no agenda or surgery id, unlike the other calls.
                if (funcName != "ISalutePersonale.ListaAmbulatori")
                {
                    if (aParams.Length > 1)
                    {
                        sNoteBookId = aParams[1];
                    }
                }

                string sParams = "";
                string result = "";
                string sMasterRef;

                switch (funcName)
                {
                    case "ISalutePersonale.ListaAmbulatori":
                        result = MyHealthBookConnection.ListaAmbulatori(sJWT, sOrgCode, sFHIRID);
                        break;

                    case "ISalutePersonale.ListaAgendePerAmbulatorio":
                        result = MyHealthBookConnection.ListaAgendePerAmbulatorio(sJWT, sNoteBookId, sFHIRID);
                        break;

                    case "ISalutePersonale.ListaAgendePerMedico":
                        // Without a FHIR id, the service is not called and the host receives an
                        // empty string.
                        if (!string.IsNullOrEmpty(sFHIRID))
                        {
                            result = MyHealthBookConnection.ListaAgendePerMedico(sJWT, sOrgCode, sFHIRID);
                        }
                        else
                        {
                            LogLine("ListaAgendePerMedico: non ho identificato il medico; ritorno stringa vuota a Millewin. Utente: " + sUserID, DebugLevel.Warning);
                            result = "";
                        }
                        break;

                    case "ISalutePersonale.DettagliAgenda":
                        result = MyHealthBookConnection.DettagliAgenda(sJWT, sNoteBookId);
                        break;

                    case "ISalutePersonale.PartecipantiAgenda":
                        result = MyHealthBookConnection.PartecipantiAgenda(sJWT, sNoteBookId);
                        break;

                    case "ISalutePersonale.DistribuzioneAppuntamentiPerAgenda":
                        result = MyHealthBookConnection.DistribuzioneAppuntamentiPerAgenda(sJWT, sNoteBookId, aParams[2]);
                        break;

                    case "ISalutePersonale.DistribuzioneNotePerAgenda":
                        result = MyHealthBookConnection.DistribuzioneNotePerAgenda(sJWT, sNoteBookId, aParams[2]);
                        break;

                    case "ISalutePersonale.DistribuzioneSlotPerAgenda":
                        result = MyHealthBookConnection.DistribuzioneSlotPerAgenda(sJWT, sNoteBookId, aParams[2]);
                        break;

                    case "ISalutePersonale.ListaSlotAgendaPerGiorno":
                        result = MyHealthBookConnection.ListaSlotAgendaPerGiorno(sJWT, sNoteBookId, aParams[2], sFHIRID);
                        break;

                    case "ISalutePersonale.AggiungiAppuntamento":
                        result = MyHealthBookConnection.AggiungiAppuntamento(sJWT, sNoteBookId, aParams[2]);
                        break;

                    case "ISalutePersonale.EliminaAppuntamento":
                        result = MyHealthBookConnection.EliminaAppuntamento(sJWT, sNoteBookId, aParams[2]);
                        break;

                    case "ISalutePersonale.ModificaAppuntamento":
                        result = MyHealthBookConnection.ModificaAppuntamento(sJWT, sNoteBookId, aParams[2]);
                        break;

                    case "ISalutePersonale.AggiungiAppuntamentoFuoriOrario":
                        // Empty unless GetCodiceFiscaleFromUserId has already cached this user's
                        // fiscal code. In the non-SSO path, GetFHIRIDFromUserID above does this.
                        sMasterRef = GetMasterRef(sUserID);
                        result = MyHealthBookConnection.AggiungiAppuntamentoFuoriOrario(sJWT, sNoteBookId, aParams[2], sFHIRID, sMasterRef);
                        break;

                    case "ISalutePersonale.URLTelevisita":
                        result = MyHealthBookConnection.URLTelevisita(sJWT, sNoteBookId, aParams[2]);
                        break;

                    case "ISalutePersonale.LeggiNotaDelGiorno":
                        result = MyHealthBookConnection.LeggiNotaDelGiorno(sJWT, sNoteBookId, aParams[2]);
                        break;

                    case "ISalutePersonale.AggiungiNotaDelGiorno":
                        result = MyHealthBookConnection.AggiungiNotaDelGiorno(sJWT, sNoteBookId, aParams[2], aParams[3]);
                        break;

                    case "ISalutePersonale.EliminaNotaDelGiorno":
                        result = MyHealthBookConnection.EliminaNotaDelGiorno(sJWT, sNoteBookId, aParams[2]);
                        break;

                    case "ISalutePersonale.ModificaNotaDelGiorno":
                        result = MyHealthBookConnection.ModificaNotaDelGiorno(sJWT, sNoteBookId, aParams[2], aParams[3]);
                        break;

                    case "ISalutePersonale.ElencoMessaggiCloud":
                        // This call receives the user id and aParams[1] directly, not the token.
                        result = MyHealthBookConnection.ElencoMessaggiCloud(sUserID, aParams[1]);
                        break;
                }
                sRet = result;

                // Logged only after success. On failure only the catch below logs.
                sParams = funcName + ": userid=" + sUserID + " " +
                    "sOrgCode=" + sOrgCode + " " +
                    "sFHIRID=" + sFHIRID;
                LogLine(sParams, DebugLevel.Info);
            }
            catch (System.Exception exp)
            {
                LogLine(funcName + ": " + exp.Message, DebugLevel.Error);
                sRet = exp.Message;
            }
            return sRet;
        }

        /// <summary>
        /// Interroga il cloud per ottenere la lista degli ambulatori su cui lavora il dottore
        /// </summary>
        /// <param name="sUserID">Id Utente collegato al cloud</param>
        /// <returns>Il JSON del risultato se tutto o.k. altrimenti il testo del messaggio di errore</returns>
        public string ListaAmbulatori(string sUserID)
        {
            // Each public wrapper passes a name that must match a case label in GlobalStub
            // exactly, or the call returns an empty string.
            string strFuncName = "ISalutePersonale.ListaAmbulatori";
            return GlobalStub(strFuncName, new string[] { sUserID });
        }

        /// <summary>
        /// Interroga il cloud per ottenere la lista delle agende per l'ambulatorio selezionato
        /// </summary>
        /// <param name="sUserID">Id Utente collegato al cloud</param>
        /// <param name="sSurgeryID">Id ambulatorio selezionato</param>
        /// <returns>Il JSON del risultato se tutto o.k. altrimenti il testo del messaggio di errore</returns>
        public string ListaAgendePerAmbulatorio(string sUserID, string sSurgeryID)
        {
            string strFuncName = "ISalutePersonale.ListaAgendePerAmbulatorio";
            return GlobalStub(strFuncName, new string[] { sUserID, sSurgeryID });
        }

        /// <summary>
        /// Gives an empty result when GlobalStub cannot resolve a FHIR id for the user.
        /// </summary>
        public string ListaAgendePerMedico(string sUserID)
        {
            string strFuncName = "ISalutePersonale.ListaAgendePerMedico";
            return GlobalStub(strFuncName, new string[] { sUserID });
        }

        public string DettagliAgenda(string sUserID, string sNoteBookID)
        {
            string strFuncName = "ISalutePersonale.DettagliAgenda";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID });
        }

        public string PartecipantiAgenda(string sUserID, string sNoteBookID)
        {
            string strFuncName = "ISalutePersonale.PartecipantiAgenda";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID });
        }

        /// <summary>
        /// sDate is passed on unchanged as aParams[2]. Its format is whatever the connection class
        /// expects.
        /// </summary>
        public string DistribuzioneAppuntamentiPerAgenda(string sUserID, string sNoteBookID, string sDate)
        {
            string strFuncName = "ISalutePersonale.DistribuzioneAppuntamentiPerAgenda";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sDate });
        }

        public string DistribuzioneNotePerAgenda(string sUserID, string sNoteBookID, string sDate)
        {
            string strFuncName = "ISalutePersonale.DistribuzioneNotePerAgenda";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sDate });
        }

        public string DistribuzioneSlotPerAgenda(string sUserID, string sNoteBookID, string sDate)
        {
            string strFuncName = "ISalutePersonale.DistribuzioneSlotPerAgenda";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sDate });
        }

        public string ListaSlotAgendaPerGiorno(string sUserID, string sNoteBookID, string sDate)
        {
            string strFuncName = "ISalutePersonale.ListaSlotAgendaPerGiorno";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sDate });
        }

        public string AggiungiAppuntamento(string sUserID, string sNoteBookID, string sBookingXML)
        {
            string strFuncName = "ISalutePersonale.AggiungiAppuntamento";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sBookingXML });
        }

        public string EliminaAppuntamento(string sUserID, string sNoteBookID, string sBookingID)
        {
            string strFuncName = "ISalutePersonale.EliminaAppuntamento";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sBookingID });
        }

        public string ModificaAppuntamento(string sUserID, string sNoteBookID, string sBookingXML)
        {
            string strFuncName = "ISalutePersonale.ModificaAppuntamento";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sBookingXML });
        }

        /// <summary>
        /// Unlike the other booking calls, this one also sends the FHIR id and the master
        /// reference, which GlobalStub resolves.
        /// </summary>
        public string AggiungiAppuntamentoFuoriOrario(string sUserID, string sNoteBookID, string sBookingXML)
        {
            string strFuncName = "ISalutePersonale.AggiungiAppuntamentoFuoriOrario";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sBookingXML });
        }

        public string URLTelevisita(string sUserID, string sNoteBookID, string sAppointmentID)
        {
            string strFuncName = "ISalutePersonale.URLTelevisita";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sAppointmentID });
        }

        public string LeggiNotaDelGiorno(string sUserID, string sNoteBookID, string sDate)
        {
            string strFuncName = "ISalutePersonale.LeggiNotaDelGiorno";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sDate });
        }

        /// <summary>
        /// Four values go in, so GlobalStub passes both aParams[2] and aParams[3] to the connection
        /// call.
        /// </summary>
        public string AggiungiNotaDelGiorno(string sUserID, string sNoteBookID, string sDate, string sAnnotation)
        {
            string strFuncName = "ISalutePersonale.AggiungiNotaDelGiorno";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sDate, sAnnotation });
        }

        public string EliminaNotaDelGiorno(string sUserID, string sNoteBookID, string sAnnotationID)
        {
            string strFuncName = "ISalutePersonale.EliminaNotaDelGiorno";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sAnnotationID });
        }

        public string ModificaNotaDelGiorno(string sUserID, string sNoteBookID, string sAnnotationID, string sAnnotation)
        {
            string strFuncName = "ISalutePersonale.ModificaNotaDelGiorno";
            return GlobalStub(strFuncName, new string[] { sUserID, sNoteBookID, sAnnotationID, sAnnotation });
        }

        /// <summary>
        /// Only a URL-BookApiMessages value equal to "false", in any case, turns messages off; a
        /// missing value leaves them on. Among messages that are valid, shown for sOperation and
        /// without a recipient, the one with the greatest ID wins, and its raw text is returned.
        /// </summary>
        public string ElencoMessaggiCloud(string sUserID, string sUserIDEmbodied, string sOperation)
        {
            // Gives the static connection class a reference to this instance.
            MyHealthBookConnection.oSalutePersonale = this;
            string strFuncName = "ISalutePersonale.ElencoMessaggiCloud";
            string sRet = "";
            string showApiMessages = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "URL-BookApiMessages");
            bool showAppMessages = !("false".Equals(showApiMessages, StringComparison.OrdinalIgnoreCase));
            bool areMessagesForUserId = false;

            if (sRet == "")
            {
                if (showAppMessages)
                {
                    List<string> messageList = GetCalendarMessages(sUserID);
                    string candidate = "";

                    LogLine(strFuncName + ": Found " + messageList.Count + " messages, sOperation=" + sOperation + ", sUserId=" + sUserID + ", sUserIDEmbodied=" + sUserIDEmbodied, DebugLevel.Info);

                    int itemCount;

                    itemCount = 0;
                    foreach (string item in messageList)
                    {
                        itemCount += 1;

                        LogLine(string.Format("{0}: Content{1}/{2}: {3}",
                            strFuncName,
                            itemCount,
                            messageList.Count,
                            item
                                .Replace("\r\n", "")
                                .Replace("   ", "")
                                .Replace("  ", "")),
                            DebugLevel.Info);
                    }

                    itemCount = 0;
                    foreach (string item1 in messageList)
                    {
                        itemCount = (itemCount + 1);
                        areMessagesForUserId = false;
                        // Items that begin with an XML declaration are skipped entirely. They are
                        // neither parsed nor logged as invalid.
                        if (!(item1.StartsWith("<?xml")))
                        {
                            MessageBean itemMsg = ParseMessaggio(item1);
                            if (itemMsg != null)
                            {
                                LogLine(strFuncName +
                                    ": Messaggio è valido : ShowOn=" + itemMsg.ShowOn +
                                    " - Recipient=" + itemMsg.Recipient + ".",
                                    DebugLevel.Info);

                                // ShowOn is a semicolon-separated list. For ShowOn "A;B" and
                                // sOperation "B", ";A;B;" contains ";B;" and matches, while
                                // sOperation "A;B" does not match because ";A;B;;" is not found.
                                string sShowOn = ";" + itemMsg.ShowOn + ";";
                                if (sShowOn.Contains(";" + sOperation + ";"))
                                {
                                    // Both branches give the same test, so whoever is embodied,
                                    // only a message with no recipient qualifies.
                                    if (sUserID.Equals(sUserIDEmbodied) || sUserIDEmbodied.Equals(""))
                                    {
                                        areMessagesForUserId = (itemMsg.Recipient == null) || (itemMsg.Recipient == "");
                                    }
                                    else
                                    {
                                        areMessagesForUserId = (itemMsg.Recipient == null) || (itemMsg.Recipient == "");
                                    }
                                }
                            }
                            else
                            {
                                LogLine(string.Format("{0}: Content{1}/{2}: Messaggio invalido e non processabile",
                                    strFuncName,
                                    itemCount,
                                    messageList.Count),
                                    DebugLevel.Info);
                            }

                            if (areMessagesForUserId)
                            {
                                LogLine(string.Format("{0}: Content{1}/{2}: Messaggio per la visualizzazione corrente",
                                    strFuncName,
                                    itemCount,
                                    messageList.Count),
                                    DebugLevel.Info);

                                if (candidate == "")
                                {
                                    candidate = itemMsg.ID;
                                    sRet = item1;
                                }
                                else if (string.Compare(itemMsg.ID, candidate) > 0)
                                {
                                    candidate = itemMsg.ID;
                                    sRet = item1;
                                }
                            }
                            else
                            {
                                LogLine(string.Format("{0}: Content{1}/{2}: Messaggio non per la visualizzazione corrente",
                                    strFuncName,
                                    itemCount,
                                    messageList.Count),
                                    DebugLevel.Info);
                            }
                        }
                    }
                }
                else
                {
                    sRet = "";
                }
            }

            LogLine(strFuncName + ": return :" + sRet + ".", DebugLevel.Info);
            return sRet;
        }

        /// <summary>
        /// User id "-1" gives a fixed placeholder. Otherwise a configured CodiceOrganizzazione
        /// takes priority over the organization read from the database.
        /// </summary>
        private string GetLocalOrganizationForUserid(string sUserId)
        {
            string sRet = "";
            string configurationValue =
                (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation("CodiceOrganizzazione", "CodiceOrganizzazione");

            if (sUserId.Equals("-1"))
            {
                sRet = "NULL-ORG_CODE";
                LogLine("GetLocalOrganizationForUserid: " + sUserId + " return:" + sRet, DebugLevel.Info);
            }
            else if (!(String.IsNullOrEmpty(configurationValue)))
            {
                sRet = configurationValue;
            }
            else
            {
                sRet = GetLocalOrganization(sUserId);
                LogLine("GetLocalOrganizationForUserid: " + sUserId + "-" + sRet, DebugLevel.Info);
            }
            return sRet;
        }

        /// <summary>
        /// Same order as the organization lookup: the "-1" placeholder, then CodiceMedico from
        /// configuration, then the id taken from the user's token.
        /// </summary>
        private string GetDoctorIDForUserid(string sUserId)
        {
            string sRet = "";
            string configurationValue =
                (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation("CodiceMedico", "CodiceMedico");

            if (sUserId.Equals("-1"))
            {
                sRet = "NULL-DOCTOR_ID";
                LogLine("GetDoctorIDForUserid return:" + sRet, DebugLevel.Info);
            }
            else if (!(String.IsNullOrEmpty(configurationValue)))
            {
                sRet = configurationValue;
            }
            else
            {
                sRet = GetDoctorId(sUserId);
                LogLine("GetDoctorIDForUserid: " + sUserId + "-" + sRet, DebugLevel.Info);
            }
            return sRet;
        }

        /// <summary>
        /// Reads only the fiscal-code cache and never loads the user, so the result is "" until
        /// that user's fiscal code has been cached.
        /// </summary>
        private string GetMasterRef(string sUserId)
        {
            string ret = "";
            if (_codFiscalList != null && _codFiscalList.ContainsKey(sUserId))
            {
                ret = _codFiscalList[sUserId];
            }
            return ret;
        }

        /// <summary>
        /// The logger starts lazily, so this can be called before any other setup. Every line gets
        /// the same prefix.
        /// </summary>
        public void LogLine(string sLine, DebugLevel oLevel)
        {
            if (Logger == null)
            {
                InizializzaLogger();
            }

            switch (oLevel)
            {
                case DebugLevel.Info:
                    Logger.Info("SalutePersonale - " + sLine);
                    break;
                case DebugLevel.Debug:
                    Logger.Debug("SalutePersonale - " + sLine);
                    break;
                case DebugLevel.Warning:
                    Logger.Warn("SalutePersonale - " + sLine);
                    break;
                case DebugLevel.Error:
                    Logger.Error("SalutePersonale - " + sLine);
                    break;
                case DebugLevel.Fatal:
                    Logger.Fatal("SalutePersonale - " + sLine);
                    break;
            }
        }

        /// <summary>
        /// Returns a descriptive line that wraps the raw service result, not the result alone.
        /// </summary>
        private string ListaAppuntamentiPerAgenda(string sUserID, string sNoteBookID, string sDate)
        {
            string strFuncName = "ISalutePersonale.ListaAppuntamentiPerAgenda";
            string sJWT = GetJwtTokenByUserid(sUserID);
            string result = MyHealthBookConnection.ListaAppuntamentiPerAgenda(sJWT, sNoteBookID, sDate);
            return strFuncName + ": sUserId=" + sUserID + " sJWT=" + sJWT + " results=" + result;
        }

        /// <summary>
        /// A private four-argument overload, separate from the public three-argument
        /// AggiungiAppuntamento that goes through GlobalStub.
        /// </summary>
        private string AggiungiAppuntamento(string sUserID, string sSurgeryID, string sNoteBookID, string sXML)
        {
            string strFuncName = "ISalutePersonale.AggiungiAppuntamento";
            string sJWT = GetJwtTokenByUserid(sUserID);
            string result = MyHealthBookConnection.AggiungiAppuntamento(sJWT, sSurgeryID, sNoteBookID, sXML);
            return strFuncName + ": sUserId=" + sUserID + " sJWT=" + sJWT + " results=" + result;
        }

        /// <summary>
        /// Returns the token stored on the cached authentication without checking that it is still
        /// valid. Any error gives an empty string.
        /// </summary>
        public string GetJwtTokenByUserid(string userid)
        {
            Logger.Debug($"GetJwtTokenByUserid: {userid}");
            string jwtToken = string.Empty;

            try
            {
                MMGAuthentication mmgAuth = GetMMGAuthenticationByAzureAccount(userid);
                if (mmgAuth != null) jwtToken = mmgAuth.AzureJwtToken;

            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }

            return jwtToken;
        }

        /// <summary>
        /// The user is read from the database on every call, before the cache is checked. A missing
        /// user or fiscal code throws. A license is fetched from the network only on the first call
        /// for each fiscal code. All errors are logged and rethrown.
        /// </summary>
        public License GetCalendarUserInfo(string userid)
        {
            Logger.Debug($"GetCalendarUserInfoRES: {userid}");

            License license = new License();

            try
            {
                global::Beans.User userReference;
                using (UserAdapter adapter = new UserAdapter(dbPars))
                {
                    userReference = (global::Beans.User)adapter.GetUserFromId(new global::Beans.IdMwUser(userid).IdStr);
                    if (userReference == null)
                    {
                        throw new Exception($"GetCalendarUserInfo: non ho trovato l'utente {userid}");
                    }
                }

                string cfMedico = userReference.CodiceFiscale;
                string sRegion = userReference.CodiceRegione;
                if (String.IsNullOrEmpty(cfMedico))
                {
                    throw new Exception($"Nessun codice fiscale associato all'utente {userid}");
                }

                if (_licenseList == null)
                {
                    _licenseList = new Dictionary<string, License>();

                }

                if (Logger == null) InizializzaLogger();

                if (_licenseList.ContainsKey(cfMedico))
                {
                    license = _licenseList[cfMedico];

                }
                else
                {
                    string url = HealthBook.Utility.GenericUtility.GetCalendarUrl();
                    WebProxy wProxy = DAO.MillepatPorting.GetProxy(dbPars);
                    MMGCalendarInfo mmgCalendarInfo = new MMGCalendarInfo(url, intTimeout, wProxy);
                    license = mmgCalendarInfo.GetCalendarUserInfo(cfMedico, sRegion);


                    _licenseList.Add(cfMedico, license);
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
                throw;
            }

            return license;
        }

        /// <summary>
        /// Message lists are cached per fiscal code. The first load combines the license messages
        /// with the database messages. A failure in the database part is logged on its own, so the
        /// license messages are still cached. Any other failure returns an empty list that is not
        /// cached. The caller receives the cached list itself.
        /// </summary>
        public List<string> GetCalendarMessages(string userid)
        {
            Logger.Debug($"GetCalendarMessagesRES: {userid}");

            List<string> messageList = new List<string>();

            if (Logger == null) InizializzaLogger();

            try
            {
                string codFiscalUser = GetCodiceFiscaleFromUserId(userid);
                if (String.IsNullOrEmpty(codFiscalUser))
                {
                    throw new Exception("Non ho trovato un codice fiscale associato con l'utente corrente. Credenziali sbagliate? Utente: " + userid);
                }

                if (_messageExtendeList == null)
                {
                    _messageExtendeList =
                        new Dictionary<string, List<string>>();

                }

                if (_messageExtendeList.ContainsKey(codFiscalUser))
                {
                    messageList = _messageExtendeList[codFiscalUser];
                }
                else
                {
                    License licenza = GetCalendarUserInfo(userid);
                    if (licenza != null && licenza.Messages != null)
                    {
                        messageList = licenza.Messages.Select(msg => msg.Value).ToList();
                    }

                    try
                    {
                        messageList.AddRange(GetMwMessages(userid));
                    }
                    catch (System.Exception exc)
                    {
                        Logger.Error(
                            "GetCalendarMessages: errore interno aggregazione con messaggi di MyHealthBook [Schema: milledb_dev]");
                        Logger.Error(exc);
                    }
                    _messageExtendeList.Add(codFiscalUser, messageList);
                }

            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }

            return messageList;
        }

        /// <summary>
        /// When no cloud account exists for the fiscal code, only a doctor the service knows
        /// receives MilleBook-type messages. When an account exists, a token is fetched: the
        /// specific "Could not find tokens" error gives NotificaMBLogged messages, an empty token
        /// (any other error included) gives Message-type messages, and a token that is present adds
        /// nothing.
        /// </summary>
        private List<string> GetMwMessages(string userid)
        {
            List<string> list = new List<string>();
            Logger.Debug("GetMwMessages: " + userid);
            global::Beans.User user = GetUserFromCod(userid);
            using (manageUserAccounts ssoAccountManager = new manageUserAccounts(user.IdMw.IdStr))
            {
                MMGAuthentication mmgAuth = new MMGAuthentication(strCloudUrl, user, intTimeout, webProxy);
                if (!HealthBook.Utility.GenericUtility.ExistAccountForCF(_userExistence, user.CodiceFiscale, webProxy))
                {
                    if (user.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO)
                    {
                        Logger.Debug("GetMwMessages: medico senza account, verifico la registrazione");

                        if (mmgAuth.GetDoctorByCf(user.CodiceFiscale) != null)
                        {
                            Logger.Debug(userid + ": cercherò in MW");

                            using (MwMessagesManager msgManager = new MwMessagesManager(dbPars))
                            {
                                list.AddRange(msgManager.GetActiveMessage(MwMessagesManager.MsgType.MilleBook, user.CodiceRegione));
                            }
                        }
                    }
                }
                else
                {
                    Logger.Debug("GetCalendarMessages: cercherò in MW");

                    string accessTokenValue = string.Empty;
                    bool flagInotificaMessage = false;
                    try
                    {
                        accessTokenValue = "true".Equals((string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation(string.Empty, "UseSSO"))
                            ? global::Utility.MW_SessionParams.GetSSOToken(true)
                            : ssoAccountManager.GetAccessTokenSilent();
                    }
                    catch (Exception exc)
                    {
                        if (exc.Message.Equals("Could not find tokens for this account"))
                        {
                            flagInotificaMessage = true;
                        }
                    }

                    if (flagInotificaMessage)
                    {
                        Logger.Debug("GetMwMessages: token non trovato per l'utente " + userid);
                        using (MwMessagesManager msgManager = new MwMessagesManager(dbPars))
                        {
                            list.AddRange(msgManager.GetActiveMessage(MwMessagesManager.MsgType.NotificaMBLogged, user.CodiceRegione));
                        }
                    }
                    else if (string.IsNullOrEmpty(accessTokenValue))
                    {
                        Logger.Debug("GetMwMessages: token vuoto per l'utente " + userid);
                        using (MwMessagesManager msgManager = new MwMessagesManager(dbPars))
                        {
                            list.AddRange(msgManager.GetActiveMessage(MwMessagesManager.MsgType.Message, user.CodiceRegione));
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Caches whatever fiscal code the user record holds, null included. A user that cannot be
        /// found throws from GetUserFromCod and nothing is cached.
        /// </summary>
        private static string GetCodiceFiscaleFromUserId(string userid)
        {
            string candidate = string.Empty;
            if (_codFiscalList == null)
            {
                _codFiscalList = new Dictionary<string, string>();
            }
            if (_codFiscalList.ContainsKey(userid))
            {
                candidate = _codFiscalList[userid];
            }
            else
            {
                global::Beans.User user = GetUserFromCod(userid);
                _codFiscalList.Add(userid, user.CodiceFiscale);
                candidate = _codFiscalList[userid];
            }
            return candidate;
        }

        /// <summary>
        /// A user that is not found throws before it is cached, so each later call for that id asks
        /// the database again.
        /// </summary>
        private static global::Beans.User GetUserFromCod(string userid)
        {
            if (_MilleBookUserList == null)
            {
                _MilleBookUserList = new Dictionary<string, global::Beans.User>();
            }
            global::Beans.User userReference;
            if (_MilleBookUserList.ContainsKey(userid))
            {
                userReference = _MilleBookUserList[userid];
            }
            else
            {
                using (UserAdapter adapter = new UserAdapter(dbPars))
                {
                    userReference = (global::Beans.User)adapter.GetUserFromId(new global::Beans.IdMwUser(userid).IdStr);
                    if (userReference == null)
                    {
                        throw new Exception($"GetCalendarMessages: non ho trovato l'utente {userid}");
                    }
                    _MilleBookUserList.Add(userid, userReference);
                }
            }
            return userReference;
        }

        /// <summary>
        /// The doctor is built once for each fiscal code, and organization handling happens inside
        /// the GenericUtility call. Errors are logged and rethrown.
        /// </summary>
        public DoctorDto2 GetDoctor(string userid, MMGAuthentication mmgAuth)
        {
            global::Beans.User userReference;
            DoctorDto2 doctor = null;

            try
            {
                string codFiscalUser = GetCodiceFiscaleFromUserId(userid);

                if (_doctorList == null)
                {
                    _doctorList =
                        new Dictionary<string, DoctorDto2>();
                }

                if (!_doctorList.ContainsKey(codFiscalUser))
                {
                    userReference = GetUserFromCod(userid);
                    doctor = HealthBook.Utility.GenericUtility.GetDoctorAndManageOrganization(userReference, dbPars, mmgAuth);
                    _doctorList.Add(userReference.CodiceFiscale, doctor);
                }
                else
                {
                    doctor = _doctorList[codFiscalUser];
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }

            return doctor;
        }

        /// <summary>
        /// The token comes from GetJwtTokenByUserid, which gives an empty string on failure; that
        /// empty token is passed on to the parser as it is.
        /// </summary>
        public string GetDoctorId(string userid)
        {
            Logger.Debug($"GetDoctorId: {userid}");
            string doctoruserid = string.Empty;
            try
            {
                doctoruserid = HealthBook.Utility.GenericUtility.GetDoctorIdFromToken(GetJwtTokenByUserid(userid));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }

            return doctoruserid;
        }

        /// <summary>
        /// The organization is read from the database, and userid is used only in the log line.
        /// Errors give an empty string.
        /// </summary>
        public string GetLocalOrganization(string userid)
        {
            Logger.Debug($"GetLocalOrganization: {userid}");

            string localOrganization = string.Empty;

            try
            {
                using (MilleDbStorage storage = new MilleDbStorage(dbPars))
                {
                    localOrganization = storage.getOrganization();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            return localOrganization;
        }

        /// <summary>
        /// Only checks that the user exists and throws if it does not. Nothing is stored.
        /// </summary>
        public void SetAgenda(string userid)
        {
            global::Beans.User user = null;

            using (UserAdapter adapter = new UserAdapter(dbPars))
            {
                user = (global::Beans.User)adapter.GetUserFromId(new global::Beans.IdMwUser(userid).IdStr);
                if (user == null)
                {
                    throw new Exception("Utente non trovato: " + userid);
                }
            }
        }

        /// <summary>
        /// Makes sure the message table exists. A failure is logged and construction goes on.
        /// </summary>
        private void GestisciTabella()
        {
            try
            {
                // Inizializza tabelle di messaggistica
                using (MwMessagesManager msgManager = new MwMessagesManager(dbPars))
                {
                    msgManager.CreateIfNotExists();
                }

            }
            catch (Exception exc)
            {
                Logger.Error("Impossibile inizializzare la tabella dei messaggi di MyHealthBook");
                Logger.Error(exc);
            }
        }

        /// <summary>
        /// Stores the id on this instance only.
        /// </summary>
        public void SetCalendarLoggedUserId(string userid)
        {
            Logger.Debug($"SetCalendarLoggedUserId: {userid}");
            calendarLoggedUserId = userid;
        }

        /// <summary>
        /// An unknown user throws from GetUserFromCod. The result of GetAuthentication is cached
        /// per fiscal code even when it is null, so later calls return null without trying again.
        /// </summary>
        public MMGAuthentication GetMMGAuthenticationByAzureAccount(string userid)
        {
            Logger.Debug($"GetMMGAuthenticationByAzureAccount: {userid}");
            global::Beans.User userRef = GetUserFromCod(userid);
            MMGAuthentication mmgAuth = null;

            if (_mmgAuthList == null)
            {
                _mmgAuthList =
                new Dictionary<string, MMGAuthentication>();
            }

            if (_mmgAuthList.ContainsKey(userRef.CodiceFiscale))
            {
                mmgAuth = _mmgAuthList[userRef.CodiceFiscale];

            }
            else
            {
                mmgAuth = HealthBook.Utility.GenericUtility.GetAuthentication(userRef, strCloudUrl, intTimeout, webProxy, _userExistence);
                _mmgAuthList.Add(userRef.CodiceFiscale, mmgAuth);
            }

            return mmgAuth;
        }

        /// <summary>
        /// A token that is not valid is refreshed silently on the cached authentication, which
        /// every caller shares. It is then exchanged for a service token scoped to the patient's
        /// doctor by fiscal code.
        /// </summary>
        public string GetMilleBookTokenByAzureAccount(string userid_utente_collegato, string cf_titolare_paziente)
        {
            Logger.Debug($"GetMilleBookTokenByAzureAccount: {userid_utente_collegato}");
            MMGAuthentication mmgAuth = null;

            mmgAuth = GetMMGAuthenticationByAzureAccount(userid_utente_collegato);
            if (mmgAuth == null)
            {
                Logger.Error($"Cannot Found userid: {userid_utente_collegato}");
                return string.Empty;
            }
            if (!global::Utility.GenericUtils.IsValidJwt(mmgAuth.AzureJwtToken))
            {
                using (manageUserAccounts ssoAccountManager = new manageUserAccounts(mmgAuth.MMGUser.IdMw.IdStr))
                {
                    mmgAuth.AzureJwtToken = ssoAccountManager.GetAccessTokenSilent();
                }
            }
            return mmgAuth.GetJwtToken_ByAzureToken(mmgAuth,
                mmgAuth.AzureJwtToken,
                cf_titolare_paziente);

        }

        /// <summary>
        /// A missing id is replaced by the other one, so ("", "7") becomes ("7", "7"). A new cache
        /// entry copies the logged user's authentication but sets cfMedico to the target's fiscal
        /// code. A stale cached token is refreshed, through SSO or silently. If the exchange
        /// throws, the entry is evicted so the next call rebuilds it.
        /// </summary>
        public string GetMilleBookToken_ByMWAzureAccount_ForMBUser(string mwUserid, string mbUserid)
        {
            Logger.Debug($"GetMilleBookToken_ByMWAzureAccount_ForMBUser: {mwUserid} - {mbUserid}");
            if (String.IsNullOrEmpty(mwUserid) && String.IsNullOrEmpty(mbUserid))
            {
                Logger.Debug("Entrambi utenti Nulli");
                return string.Empty;
            }

            if (String.IsNullOrEmpty(mwUserid))
            {
                Logger.Debug("L'UTENTE MW è NULLO");

                mwUserid = mbUserid;
            }
            if (String.IsNullOrEmpty(mbUserid))
            {
                Logger.Debug("L'UTENTE MILLEBOOK è NULLO");

                mbUserid = mwUserid;
            }

            MMGAuthentication mmgAuth = null;
            if (_mmgAuthAPIList == null)
            {
                _mmgAuthAPIList =
                new Dictionary<string, MMGAuthentication>();
            }

            if (_mmgAuthAPIList.ContainsKey(mbUserid))
            {
                if (!global::Utility.GenericUtils.IsValidJwt(_mmgAuthAPIList[mbUserid].AzureJwtToken))
                {
                    if ("true".Equals(
                    (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation(string.Empty, "UseSSO")))
                    {
                        _mmgAuthAPIList[mbUserid].AzureJwtToken = global::Utility.MW_SessionParams.GetSSOToken(true);
                    }
                    else
                    {
                        using (manageUserAccounts ssoAccountManager = new manageUserAccounts(_mmgAuthAPIList[mbUserid].MMGUser.IdMw.IdStr))
                        {
                            _mmgAuthAPIList[mbUserid].AzureJwtToken = ssoAccountManager.GetAccessTokenSilent();
                        }
                    }
                }
                mmgAuth = _mmgAuthAPIList[mbUserid];

            }
            else
            {
                MMGAuthentication result = GetMMGAuthenticationByAzureAccount(mwUserid);
                if (result != null)
                {
                    mmgAuth = new MMGAuthentication(strCloudUrl, result.MMGUser, intTimeout, webProxy);
                    global::Beans.User sostMedico = GetUserFromCod(mbUserid);
                    mmgAuth.cfMedico = sostMedico.CodiceFiscale;
                    mmgAuth.AzureJwtToken = result.AzureJwtToken;
                    _mmgAuthAPIList.Add(mbUserid, mmgAuth);
                }
            }

            if (mmgAuth == null)
            {
                Logger.Error($"Cannot Found userid: {mwUserid}");
                return string.Empty;
            }

            try
            {
                return mmgAuth.GetJwtToken(mmgAuth);

            }
            catch (Exception)
            {
                Logger.Error($"Token is Expired or W8 response for userid: {mbUserid}");
                _mmgAuthAPIList.Remove(mbUserid);
                return string.Empty;
            }
        }

        /// <summary>
        /// Does nothing and always reports success.
        /// </summary>
        public bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Uses an empty practitioner and a fixed mail type.
        /// </summary>
        public int SendMail(string strFrom, string strTo, string strSubject, string strBody)
        {
            return SendMail(strFrom, strTo, strSubject, strBody, "", "DEADBEEF");
        }

        /// <summary>
        /// Return codes: 0 on success, 1 for a bad sender, 2 for a bad recipient (overriding 1),
        /// and 3 when sending throws. The address checks only set the code and sending is still
        /// attempted. So both addresses bad with a successful send gives 2, and a failed send gives
        /// 3.
        /// </summary>
        public int SendMail(string strFrom, string strTo, string strSubject, string strBody, string cfMedico, string mail_type)
        {
            int intRet = 0;
            string paese = string.Empty;

            try
            {
                // A failure reading the country leaves it empty and the mail is still sent.
                paese =
                    (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation("SendMailMMGPaese", "SendMailMMGPaese");
            }
            catch (System.Exception)
            {

            }

            try
            {
                global::Utility.SMTPEmail.EmailAddress from = new global::Utility.SMTPEmail.EmailAddress();
                if (!from.Parse(strFrom))
                {
                    intRet = 1;
                }
                if (!from.Parse(strTo))
                {
                    intRet = 2;
                }

                global::Utility.SMTPEmail.MailProperties mailProperties = new global::Utility.SMTPEmail.MailProperties();

                mailProperties.Practitioner = cfMedico;
                mailProperties.Country = paese;
                mailProperties.KeyValues = new Dictionary<string, string>();
                mailProperties.KeyValues.Add("email_type", mail_type);

                WebProxy wProxy = DAO.MillepatPorting.GetProxy(dbPars);

                DAO_BASE.MailManager.SendEmailSSL(
                     strFrom.Replace("mailto:", string.Empty),
                     strTo,
                     strSubject,
                     string.Empty,
                     strBody,
                     string.Empty,
                     mailProperties,
                     wProxy);
            }
            catch (Exception)
            {
                intRet = 3;
            }

            return intRet;
        }

        #region Private Methods

        /// <summary>
        /// Cuts the URL at its last "api" and requests a fixed endpoint there: "base/api/v2/x"
        /// becomes "base/api/Dto/GetWritableRootDtos". A URL without "api" makes Substring throw,
        /// which is caught and gives false. So does any failed or error response.
        /// </summary>
        private static bool IsValidMilleBookUrl(string pstr)
        {
            try
            {
                using (System.Net.WebResponse response = System.Net.WebRequest.Create(pstr.Substring(0, pstr.LastIndexOf("api"))
                    + "api/Dto/GetWritableRootDtos").GetResponse())
                using (System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream()))
                {
                    reader.ReadToEnd();
                }
            }
            catch (ServerErrorException sex)
            {
                Logger.Error(sex);
                return false;
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Registers a file appender writing to Logs\HealthBook.txt under the application base
        /// directory, then takes the logger from that repository.
        /// </summary>
        private void InizializzaLogger()
        {
            if (loggerDaInizializzare)
            {
                loggerDaInizializzare = false;
                string strLogFile = System.IO.Path.Combine(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Logs"), "HealthBook.txt");
                Millennium.Log.LoggerManager.AddToLogger("MyHealthBook", new System.IO.FileInfo(strLogFile));
                Logger = log4net.LogManager.GetLogger("HealthBookRepository", "MyHealthBook");
            }
        }

        #endregion Private Methods

        /// <summary>
        /// Empty. The static caches and settings outlive every instance.
        /// </summary>
        ~SalutePersonale()
        {
        }

        /// <summary>
        /// Releases nothing, so disposing one instance leaves the shared static state in place.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
