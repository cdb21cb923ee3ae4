/*
 * Runs the monitor window for the doctor or other professional signed in to the host. When the
 * window is first shown, managePrivacyConsensi creates the account if needed, records consents and
 * gets the access tokens. It also fills the per-doctor dictionaries, keyed by codice fiscale, with
 * each doctor's authentication, profile and locations. AggiornaDati then reloads each listed
 * doctor's patients and pending counts, and InitTimer starts polling only when a refresh interval
 * was chosen from the doctor's permissions. Every setup failure sets _istErrorExit, closes the
 * form and returns false, so the data load and the timer never run.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using log4net;
using System.Data.SqlClient;
using System.Threading;
using Millennium.Millewin.Contract;
using DAO_BASE;
using System.Collections.Generic;
using Hl7.Fhir.Model;
using Microsoft.Win32;
using HealthBook.Utility;
using System.Linq;
using MyHealthBook.Web.Api.Dto;
using MyHealthBook.Manager;
using MilleBridge;
using System.Diagnostics;
using MilleSSO;
using System.Security.Cryptography.X509Certificates;
using MyHealthBook;
using MyHealthBook.Client;
using Utility;

namespace HealthBook.Forms
{
    public partial class frmMonitorSalutePersonale : System.Windows.Forms.Form
    {
        /// <summary>
        /// Host facade for the signed-in user. The constructor and the setup code read the user's
        /// id, name, type, region and codice fiscale from it, and write user options back through
        /// it.
        /// </summary>
        private IMillewin _millewin;
        public global::Utility.DBConnectionParams _connectionParams;
        /// <summary>
        /// Proxy built from the connection parameters and handed to every remote client this form
        /// creates.
        /// </summary>
        private System.Net.WebProxy _wp;
        private string _redirect_uri;
        /// <summary>
        /// Timeout from the host configuration, passed unchanged to each authentication and
        /// calendar client.
        /// </summary>
        private int _timeoutpost;
        /// <summary>Address of the customer's site.</summary>
        private string _siteUrl;
        /// <summary>
        /// Host id of the signed-in user, copied in the constructor and written to the user history
        /// whenever the user is a MEDICO.
        /// </summary>
        public string user_id_mb;
        public string nome_utente_mb;
        /// <summary>
        /// One logger shared by all instances of the form, named after the form.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger("HealthBook", "frmMonitorSalutePersonale");
        /// <summary>
        /// Authentication of the signed-in user itself. Setup builds it before the consent step,
        /// and both the consent and token calls then use it.
        /// </summary>
        private MMGAuthentication _MmgAuthentication;
        /// <summary>
        /// Authentication of each doctor the form can act for, keyed by codice fiscale. Setup
        /// removes any entry for a codice fiscale before adding it, so running setup again replaces
        /// entries instead of duplicating them.
        /// </summary>
        private Dictionary<string, MMGAuthentication> _mmgAuthList = new Dictionary<string, MMGAuthentication>();
        /// <summary>
        /// Profile of each listed doctor, keyed by codice fiscale, read from the server during
        /// setup.
        /// </summary>
        public Dictionary<string, DoctorDto2> _datiMedicoList = new Dictionary<string, DoctorDto2>();
        /// <summary>
        /// Locations of each listed doctor, keyed by codice fiscale, read from the calendar service
        /// with that doctor's JWT.
        /// </summary>
        private Dictionary<string, List<MilleLocation>> _ambulatoriMedicoList = new Dictionary<string, List<MilleLocation>>();
        /// <summary>
        /// Filled only for a CAREGIVER. It is true for an associated doctor when at least one of
        /// that doctor's notifications has no start date.
        /// </summary>
        private Dictionary<string, bool> _authToPatientsMsgList = new Dictionary<string, bool>();
        private Dictionary<string, List<NotificationDto2>> _usrMsgForPatientsList = new Dictionary<string, List<NotificationDto2>>();
        /// <summary>Patients of each doctor, keyed by the doctor's codice fiscale.</summary>
        private Dictionary<string, List<PazienteGestito>> _pazienti_gestiti = new Dictionary<string, List<PazienteGestito>>();
        /// <summary>Doctors shown in the tree: the logged doctor, or those a secretary works for.</summary>
        private List<Beans.User> _medici = new List<Beans.User>();
        /// <summary>Pending items of each doctor's patients, keyed by the doctor's codice fiscale.</summary>
        private Dictionary<string, int> _pendenzeTotaliPerMedico = new Dictionary<string, int>();
        /// <summary>Fonts of the tree's patient nodes: with pending items, not created, disabled.</summary>
        private System.Drawing.Font _bold, _italic, _strike;
        /// <summary>
        /// Codice fiscale of the doctor selected in the tree. PendenzeTotali reads and writes with
        /// it as the key, so it must be set before that property is used, because a dictionary
        /// rejects a null key.
        /// </summary>
        private string CodFiscMedSelezionato;
        private string CodFiscPazSelezionato;
        private string _selectPatientId;
        /// <summary>
        /// Starts true, so the first base view can be told apart from later refreshes.
        /// </summary>
        private bool firstBaseView = true;
        /// <summary>
        /// True when the host's region resource equals UTConstants.MMG1. It chooses between the
        /// single-sign-on signup path and the interactive sign-in path in managePrivacyConsensi.
        /// </summary>
        private bool isIntegrato;
        /// <summary>
        /// Set on every path where setup gives up and closes the form, so closing code can tell a
        /// failed start from a normal close.
        /// </summary>
        private bool _istErrorExit;
        /// <summary>
        /// Interval handed to the polling timer. It stays 0 unless manageRefreshNotifiche finds a
        /// matching permission, and at 0 InitTimer creates no timer.
        /// </summary>
        private int _tempoRefreshNotifiche;
        /// <summary>
        /// Polling timer whose Elapsed event runs myTimer_Tick. SynchronizingObject is set to the
        /// form, so the event can touch the form's controls.
        /// </summary>
        private global::Utility.Timer _timer;
        private global::Utility.Timer _closePopUpTimer;
        /// <summary>
        /// Flags a reload asked for while another may still be running.
        /// </summary>
        private bool _reloadRequested;
        private string _modalitaMonitor;
        private string opzioneRegistrazione;
        private string lang;
        // Filters of the patient list: every patient of the doctor is listed.
        private ToolStripMenuItem mnxPendenze = new ToolStripMenuItem { Checked = true };
        private ToolStripMenuItem mnxDisabilitato = new ToolStripMenuItem();
        private ToolStripMenuItem mnxUtenteNonCreato = new ToolStripMenuItem();
        private ToolStripMenuItem mnxMieiPazienti = new ToolStripMenuItem();
        private ToolStripMenuItem mnxMieiPazientiCovid = new ToolStripMenuItem();
        private ToolStripMenuItem mnxPrescrizioni = new ToolStripMenuItem();
        private ToolStripMenuItem mnxPrescrizioniSA = new ToolStripMenuItem();
        // Items of the monitor-mode menu, which this window does not show.
        private ToolStripMenuItem mnxModalitaMonitor1, mnxModalitaMonitor2, mnxModalitaMonitor3, mnxModalitaMonitor4, mnxModalitaMonitor5, mnxModalitaMonitor6, mnxModalitaMonitor7;
        private ToolStripStatusLabel toolStripStatusLabel_modalitaMonitor;

        /// <summary>
        /// The doctor's monitor, created by the host for its logged user.
        /// </summary>
        public frmMonitorSalutePersonale(IMillewin millewin, global::Utility.DBConnectionParams connectionParams, ISalutePersonale salutePersonale)
        {
            // The host user and the connection come in first, because the proxy and the user
            // fields below are derived from them.
            _millewin = millewin;
            _connectionParams = connectionParams;
            _wp = GenericUtility.GetProxy(connectionParams);
            _redirect_uri = salutePersonale.Url;
            _siteUrl = salutePersonale.SiteUrl;
            _timeoutpost = salutePersonale.Timeout;
            // The user's id and display name are copied before InitializeComponent, so setup can
            // use them without going back to the host.
            user_id_mb = millewin.User.IdMw.IdStr;
            nome_utente_mb = millewin.User.Cognome + " " + millewin.User.Nome;
            InitializeComponent();
        }

        /// <summary>
        /// Pending items of the selected doctor's patients; answering one in the pending panel
        /// takes it off.
        /// </summary>
        public int PendenzeTotali
        {
            // Returns 0 for a doctor with no pending count yet, rather than throwing a missing-key
            // error.
            get { return PendenzeTotaliPerMedico(CodFiscMedSelezionato); }
            // The indexer adds the key if it is missing, so the first write for a doctor creates
            // that doctor's entry.
            set { _pendenzeTotaliPerMedico[CodFiscMedSelezionato] = value; }
        }

        /// <summary>
        /// Pending count for any doctor by codice fiscale. A doctor not yet counted gives 0, so
        /// totals summed over all listed doctors stay correct before every count is loaded.
        /// </summary>
        public int PendenzeTotaliPerMedico(string cfMedico)
        {
            return _pendenzeTotaliPerMedico.ContainsKey(cfMedico) ? _pendenzeTotaliPerMedico[cfMedico] : 0;
        }

        /// <summary>
        /// Opening: sign-in and consents, then the tree of doctors and patients, then polling.
        /// </summary>
        private void frmMonitorSalutePersonale_Shown(object sender, EventArgs e)
        {
            // The window is brought to the front before any modal sign-in or consent dialog opens,
            // so those dialogs appear over it.
            SalutePersonale_Shown();
            inizializzaVariabiliPulsanti();
            // A false result means setup already closed the form. In that case the data load and
            // polling are skipped, and no timer is left running on a closed window.
            if (managePrivacyConsensi())
            {
                AggiornaDati();
                InitTimer();
            }
        }

        /// <summary>
        /// Reloads every doctor's patients with their pending requests and rebuilds the tree.
        /// </summary>
        private void AggiornaDati()
        {
            // The worker handler is called directly on the UI thread with a null argument. The
            // `as` cast therefore passes a null summary list, and SetPazientiGestiti has to fetch
            // the summaries itself.
            reloadManager_DoWork(reloadManager, new DoWorkEventArgs(null));
            // Runs only after every doctor's patients and counts have been rebuilt, so the check
            // sees the complete lists.
            CheckForPendingRequests();
        }

        /// <summary>
        /// The summaries handed in by the poll, when there are any, spare a second request.
        /// </summary>
        private void reloadManager_DoWork(object sender, DoWorkEventArgs e)
        {
            // Cleared first, so a doctor no longer listed in _medici leaves no stale patient list
            // behind.
            _pazienti_gestiti.Clear();
            foreach (Beans.User medico in _medici)
            {
                // The argument is cast with `as`, so an argument that is not a summary list
                // arrives as null instead of throwing.
                SetPazientiGestiti(medico.CodiceFiscale, e.Argument as List<PendingRequestSummaryDto>);
                UpdateNumberOfPendingNotificationsByUser(medico.CodiceFiscale);
            }
        }

        private void reloadManager_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When the background reload finishes, the pending check runs again on the fresh data
            // and the timer activity is turned back on.
            CheckForPendingRequests();
            PingTimerActivity(true);
        }

        private void toolStripMenuItem_disattiva_Click(object sender, EventArgs e)
        {
            // The deactivation runs between PingTimerActivity(false) and PingTimerActivity(true),
            // so the timer activity is off while the patient is being changed.
            this.PingTimerActivity(false);
            DisattivaPaziente();
            this.PingTimerActivity(true);
        }

        /// <summary>
        /// Marks the chosen web link as the one the notifications button opens again, and opens
        /// it when asked.
        /// </summary>
        private void UnHighlightBtnsMenu(object sender, bool apri)
        {
            foreach (ToolStripMenuItem item in new ToolStripMenuItem[] { toolStripMenuItem_cmd_home, toolStripMenuItem_cmd_mhb, toolStripMenuItem_cmd_mhb_Pro, toolStripMenuItem_cmd_pds, toolStripMenuItem_cmd_recupera, toolStripMenuItem_cmd_priretor, toolStripMenuItem_cmd_video })
            {
                // Exactly one item ends up checked when the sender is one of the seven links. Any
                // other sender leaves all seven unchecked.
                item.Checked = item == sender;
            }
            if (apri)
            {
                // The chosen link is passed on as the sender of the body-click handler, so that
                // handler knows which link to open.
                toolStripMenuItem_cmd_corpo_Click(sender, EventArgs.Empty);
            }
        }

        private bool managePrivacyConsensi()
        {
            string ssoToken = string.Empty;
            // The region code read from the host properties decides the integrated path. This flag
            // steers both the account creation and the way the token is obtained below.
            isIntegrato = UTConstants.MMG1.Equals(DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation(string.Empty, ResourceHubBeans.ResourceHubTag.CODEREGION.getTag()));
            if (_mmgAuthList == null)
                _mmgAuthList = new Dictionary<string, MMGAuthentication>();
            List<ConsensoRegistratoDetailDto> consensoChange = new List<ConsensoRegistratoDetailDto>();
            // Emptied so that setup repeated on the same form rebuilds the doctor list from
            // scratch.
            _medici.Clear();
            // The account manager is disposed when setup ends, on the success path and on every
            // early return alike.
            using (var mgr = new manageUserAccounts(_millewin.User.IdMw.IdStr))
            {
                _MmgAuthentication = new MMGAuthentication(_redirect_uri, _millewin.User, _timeoutpost, _wp);

                // The account lookup is cached by codice fiscale in the shared _userExistence map.
                // Setup later sets that entry to true after creating an account, so later windows
                // skip creation.
                bool accountExist = GenericUtility.ExistAccountForCF(SalutePersonale._userExistence, _millewin.User.CodiceFiscale, _wp);

                // isDoctor keeps the first answer. If the jwt retry below sets accountExist to
                // false, isDoctor stays true, which skips the signup and later reuses the session
                // token.
                bool isDoctor = accountExist;
                bool isValidDoctor = false;

                // The doctor lookup runs only for a MEDICO without an account. Any other user
                // keeps isValidDoctor false.
                if (!accountExist && _millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO)
                {
                    isValidDoctor = _MmgAuthentication.GetDoctorByCf(_millewin.User.CodiceFiscale) != null;
                }

                try
                {
                    // registraConsenso returns the consent changes through consensoChange; they
                    // are sent only after any account creation further down.
                    if (!registraConsenso(accountExist, isValidDoctor, _MmgAuthentication, true, out consensoChange))
                    {
                        _istErrorExit = true;
                        this.Close();
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // On the integrated path, an error mentioning "jwt" causes one retry with
                    // accountExist set to false. That also sends the flow through the
                    // account-creation branch below. Any other error goes up to the caller.
                    if (isIntegrato && ex.Message.ToLower().Contains("jwt"))
                    {
                        accountExist = false;
                        if (!registraConsenso(accountExist, isValidDoctor, _MmgAuthentication, true, out consensoChange))
                        {
                            _istErrorExit = true;
                            this.Close();
                            return false;
                        }

                    }
                    else
                    {
                        throw ex;
                    }


                }
                if (!accountExist)
                {
                    if (isIntegrato)
                    {
                        // On the integrated path, the credentials dialog is followed by a signup
                        // unless the first lookup found an account. Cancelling the dialog ends
                        // setup.
                        frmCredenzialiMedicoOnAzure creaUtenzaMillebook = new frmCredenzialiMedicoOnAzure(_MmgAuthentication, _millewin.User.IdMw, _connectionParams, _wp) { TopMost = true };
                        var dlgCreaUtenza = creaUtenzaMillebook.ShowDialog();
                        if (dlgCreaUtenza != DialogResult.OK)
                        {
                            _istErrorExit = true;
                            this.Close();
                            return false;
                        }
                        if (!isDoctor)
                        {
                            string msg = string.Empty;
                            MilleSSO.MilleSSO sso = new MilleSSO.MilleSSO();
                            // The signup token becomes the password for GetAccessTokenByUserAndPwd
                            // below. Both steps run under the same !isDoctor condition on the
                            // integrated path, so that token is filled when it is used.
                            ssoToken = sso.Signup(_millewin.User, ref msg);
                            if (string.IsNullOrWhiteSpace(ssoToken))
                            {
                                MessageBox.Show(msg, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                _istErrorExit = true;
                                this.Close();
                                return false;
                            }
                        }
                        // Its errors are shown and logged inside the method and are not rethrown,
                        // so setup continues even when the refresh fails.
                        SetAndRefreshToken();
                    }
                    else
                    {
                        frmCredenzialiMedicoOnAzure azureDlg = new frmCredenzialiMedicoOnAzure(_MmgAuthentication, _millewin.User.IdMw, _connectionParams, _wp) { TopMost = true };
                        var dlgLogin = azureDlg.ShowDialog();
                        if (dlgLogin != DialogResult.OK)
                        {
                            _istErrorExit = true;
                            this.Close();
                            return false;
                        }
                    }
                    if (_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO)
                    {
                        // A new MEDICO account gets both the SSO and profile options set to
                        // ATTIVO. The profile option is deleted again further down, once setup has
                        // gone that far.
                        _millewin.SetOpzione(Beans.TipoOpzione.STRING, UTConstants.MEDMOBILE_SSO, UTConstants.ATTIVO);
                        _millewin.SetOpzione(Beans.TipoOpzione.STRING, UTConstants.MEDMOBILE_AZURE_PROFILO, UTConstants.ATTIVO);
                        _millewin.AggiuntiUtenteinUt_Story(user_id_mb, nome_utente_mb);
                    }

                    // Marks the account as existing in the shared cache and drops any shared
                    // authentication cached for this codice fiscale, so the MEDICO path below
                    // stores a fresh one.
                    SalutePersonale._userExistence[_millewin.User.CodiceFiscale] = true;
                    if (SalutePersonale._mmgAuthList != null && SalutePersonale._mmgAuthList.ContainsKey(this._millewin.User.CodiceFiscale))
                        SalutePersonale._mmgAuthList.Remove(this._millewin.User.CodiceFiscale);
                }

                if (consensoChange != null && consensoChange.Count > 0)
                {
                    try
                    {
                        // A failure here closes the form, which keeps the form from running with
                        // consents that were not saved.
                        _MmgAuthentication.SetConsenso(_MmgAuthentication, consensoChange);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Si è verificato un errore: " + Environment.NewLine + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        _logger.Error(ex);
                        _istErrorExit = true;
                        this.Close();
                        return false;
                    }
                }

                String ssoEmail = String.Empty;
                String msEntraToken = String.Empty;
                String microsoftAccountId = String.Empty;
                if (isIntegrato)
                {
                    ssoEmail = MilleSSO.MilleSSO.GetSsoEmailFromLocal(_millewin.User);

                    if (!isDoctor)
                    {
                        string msg;
                        // The token and the error message are stored in the session parameters, so
                        // other parts of the host can reuse them.
                        msEntraToken = mgr.GetAccessTokenByUserAndPwd(ssoEmail, ssoToken, manageUserAccounts.CachingMode.USE_CACHE, out msg);
                        MW_SessionParams.Put("AZURETOKEN", msEntraToken);
                        MW_SessionParams.Put("AZUREINTERACTIVEERROR", msg);
                    }
                    else
                    {
                        // With an existing account, the token already held by the host session is
                        // reused and no new sign-in is made.
                        msEntraToken = MW_SessionParams.GetSSOToken(false);
                    }
                }
                else
                {
                    try
                    {
                        // A failure of the silent attempt leaves the token empty, and the
                        // interactive sign-in below then runs.
                        msEntraToken = mgr.GetAccessTokenSilent();
                    }
                    catch (Exception ex)
                    {
                    }

                    if (String.IsNullOrEmpty(msEntraToken))
                    {
                        ssoEmail = GenericUtility.GetAzureUsername(_connectionParams, _millewin.User.IdMw);
                        try
                        {
                            _logger.Debug("Authentication by username interactive: " + _millewin.User.IdMw.IdStr);
                            // The e-mail is passed by ref, so the address actually used to sign in
                            // replaces the one read from the configuration. It is saved further
                            // down.
                            msEntraToken = mgr.GetAccessTokenInteractiveByUsername(ref ssoEmail, _millewin.User.CodiceFiscale, Handle, manageUserAccounts.CachingMode.NO_CACHE, ref microsoftAccountId);
                        }
                        catch (Exception e)
                        {
                            _logger.Error("Errore durante Authentication con username interactive:");
                            _logger.Error(e);
                            // Only this error code gives the specific warning and stops at once.
                            // Any other failure falls through to the empty-token check, which
                            // shows the generic message.
                            if (e.Message.ToLower().StartsWith("aadsts50105"))
                            {
                                MessageBox.Show("La connessione con il backend non va a buon fine. Accedere con un account per il quale è attivo HealthBook", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                _istErrorExit = true;
                                this.Close();
                                return false;
                            }
                        }
                    }
                }

                // Reached with an empty token on both paths. Everything after this line needs a
                // token, so setup stops here.
                if (String.IsNullOrEmpty(msEntraToken))
                {
                    MessageBox.Show("La connessione con il backend non va a buon fine.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _istErrorExit = true;
                    this.Close();
                    return false;
                }

                // The sign-in e-mail is stored for the non-integrated path only, so the next
                // interactive sign-in can start from it.
                if (!string.IsNullOrEmpty(ssoEmail) && !isIntegrato)
                {
                    GenericUtility.SetAzureUsername(_connectionParams, _millewin.User.IdMw, ssoEmail);
                }

                if (_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO)
                {
                    _millewin.SetOpzione(Beans.TipoOpzione.STRING, UTConstants.MEDMOBILE_SSO, UTConstants.ATTIVO);
                    _millewin.AggiuntiUtenteinUt_Story(user_id_mb, nome_utente_mb);
                }
                else
                {
                    // A user who is not a MEDICO gets an organization, read from the database or
                    // created when none is stored, before the doctor record is set.
                    using (var connection = new MilleDbStorage(_connectionParams))
                    {
                        string org = connection.getOrganization();
                        if (String.IsNullOrEmpty(org))
                        {
                            org = GenericUtility.ManageOrganization(_millewin.User, _connectionParams, _MmgAuthentication);
                        }
                        _MmgAuthentication.SetDoctor2(org, ssoEmail);
                    }
                }

                using (var connection = new MilleDbStorage(_connectionParams))
                {
                    // Both stored options are cleared here. For a newly created MEDICO, the
                    // profile option set above therefore lasts only until this line.
                    connection.DeleteUserOpzioni(_millewin.User.IdMw.IdStr, UTConstants.MEDMOBILE_CONF_CONSENSO);
                    connection.DeleteUserOpzioni(_millewin.User.IdMw.IdStr, UTConstants.MEDMOBILE_AZURE_PROFILO);
                }

                MMGCrud m = new MMGCrud();

                if (_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO)
                {
                    // The access token is exchanged for the service JWT with an empty codice
                    // fiscale, so the JWT is for the user itself. The profile and calendar calls
                    // below use that JWT.
                    _MmgAuthentication.GetJwtToken_ByAzureToken(_MmgAuthentication, msEntraToken, string.Empty);

                    var doctor = m.getDoctorDto2(_MmgAuthentication);

                    // Any earlier entry for the user is removed before the professional is added,
                    // so the user is listed once.
                    _medici.RemoveAll(x => x.IdMw.IdStr.Equals(_millewin.User.IdMw.IdStr));
                    _medici.Add(_millewin.GetProfessionista(_millewin.User.IdMw));

                    if (_mmgAuthList.ContainsKey(_millewin.User.CodiceFiscale))
                    {
                        _mmgAuthList.Remove(_millewin.User.CodiceFiscale);
                    }
                    _mmgAuthList.Add(_millewin.User.CodiceFiscale, _MmgAuthentication);
                    // The shared authentication list is written with add-or-replace, so other
                    // windows see this form's current authentication for the user.
                    if (!SalutePersonale._mmgAuthList.ContainsKey(_millewin.User.CodiceFiscale))
                    {
                        SalutePersonale._mmgAuthList.Add(_millewin.User.CodiceFiscale, _MmgAuthentication);
                    }
                    else
                    {
                        SalutePersonale._mmgAuthList[_millewin.User.CodiceFiscale] = _MmgAuthentication;
                    }
                    _datiMedicoList.Add(_millewin.User.CodiceFiscale, doctor);

                    MMGCalendarInfo calendarAgent = new MMGCalendarInfo(GenericUtility.GetCalendarUrl(), _timeoutpost, _wp);
                    // The doctor id for the calendar call is read out of the JWT itself, so the
                    // locations belong to the same identity the token was issued to.
                    _ambulatoriMedicoList.Add(_millewin.User.CodiceFiscale, calendarAgent.LocationList(GenericUtility.GetDoctorIdFromToken(_MmgAuthentication.JwtToken), _MmgAuthentication.JwtToken));

                    // Only the MEDICO path sets the polling interval here. On the other path this
                    // code leaves it at its current value.
                    manageRefreshNotifiche(doctor.Permessi);
                }
                else
                {
                    if (_mmgAuthList.ContainsKey(_millewin.User.CodiceFiscale))
                    {
                        _mmgAuthList.Remove(_millewin.User.CodiceFiscale);
                    }
                    // A professional who is not a MEDICO keeps the raw access token. Each
                    // associated doctor then gets a JWT obtained from it below.
                    _MmgAuthentication.AzureJwtToken = msEntraToken;
                    _mmgAuthList.Add(_millewin.User.CodiceFiscale, _MmgAuthentication);

                    // Un professionista può sia gestire altri account in millewin, sia essere associato come professionista in un altro account
                    // queste due liste possono contenere il medesimo elemento

                    var elencoAssociati = _millewin.GetListaAssocianti(_millewin.User.IdMw);
                    // Each associated doctor is handled on its own. A failure only shows label2
                    // and logs that doctor's codice fiscale, and the next doctor is still tried.
                    foreach (var item in elencoAssociati)
                    {
                        MMGAuthentication temp = new MMGAuthentication(_redirect_uri, _millewin.User, _timeoutpost, _wp);
                        try
                        {
                            // Passing the associated doctor's codice fiscale asks for a JWT for
                            // acting on that doctor's behalf. A doctor with no token is not
                            // listed.
                            temp.GetJwtToken_ByAzureToken(temp, msEntraToken, item.CodiceFiscale);

                            if (!string.IsNullOrEmpty(temp?.JwtToken))
                            {
                                // Checked before adding, because the same codice fiscale can
                                // already be present when a professional appears in both lists.
                                if (!_mmgAuthList.ContainsKey(item.CodiceFiscale))
                                {
                                    _mmgAuthList.Add(item.CodiceFiscale, temp);
                                }

                                _medici.Add(item);

                                _datiMedicoList.Add(item.CodiceFiscale, m.getDoctorDto2(temp));

                                MMGCalendarInfo calendarAgent = new MMGCalendarInfo(GenericUtility.GetCalendarUrl(), _timeoutpost, _wp);
                                _ambulatoriMedicoList.Add(item.CodiceFiscale, calendarAgent.LocationList(GenericUtility.GetDoctorIdFromToken(temp.JwtToken), temp.JwtToken));

                                if (_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.CAREGIVER)
                                {
                                    var response = m.GetNotifications(temp, true);
                                    // True when at least one notification has no start date. For
                                    // example, three notifications that all have a start date give
                                    // false.
                                    _authToPatientsMsgList.Add(item.CodiceFiscale, response.Exists(notification => notification.StartDate == null));
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            label2.Visible = true;
                            _logger.Error("Impossibile recuperare dati medico: " + item.CodiceFiscale);
                        }
                    }
                }

                if (!accountExist)
                {
                    // After an account has just been created, a welcome prompt can open the chat,
                    // but only when the user's region resolves to UTConstants.MMG1.
                    var connectionType = DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("", SenderInfo.RegionCode, _millewin.User.CodiceRegione);
                    if (connectionType == UTConstants.MMG1)
                        if (MessageBox.Show("Benvenuto sono arrivati nuovi messaggi\n Aprire la Chat?", "Benvenuto", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            toolStripMenuItem_invia_messaggi_Click(null, null);
                }
                else
                {
                    if (_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO)
                    {
                        var nation = DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation(SalutePersonale.SystemPath, UTConstants.COUNTRY_CODE);
                        // For an existing MEDICO, the documents message is shown only when the
                        // nation flag converts to true. An empty flag is read as
                        // UTConstants.False.
                        if (GenericUtils.string2logic(string.IsNullOrEmpty(nation) ? UTConstants.False : nation))
                        {
                            MilleMessage.MilleMessage msgDialog = new MilleMessage.MilleMessage(MilleMessage.MilleMessageType.DOCUMENTS, _millewin);
                            msgDialog.ShowDialog();
                        }
                    }
                    var organization = DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForNation(SalutePersonale.SystemPath, UTConstants.TYPE_USER);
                    if (organization != null)
                    {
                        // The first letter of the user type name is searched in the resource
                        // string. For a MEDICO it is "M", so a resource containing "M" shows the
                        // message.
                        if (organization.Contains(_millewin.User.Tipo.ToString().Substring(0, 1)))
                        {
                            MilleMessage.MilleMessage msgDialog = new MilleMessage.MilleMessage(MilleMessage.MilleMessageType.ITA, _millewin);
                            msgDialog.ShowDialog();
                        }
                    }
                }
            }
            // Reached only when every step above succeeded. The caller then loads the data and
            // starts the timer.
            return true;
        }

        /// <summary>
        /// Makes sure the server has a doctor record tied to the organization of the signed-in
        /// user. A doctor found by codice fiscale gets its organization list replaced with that
        /// single organization; otherwise a new record is set from the local SSO e-mail. A
        /// confirmation message follows. Errors are shown and logged instead of rethrown.
        /// </summary>
        private void SetAndRefreshToken()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                using (var mgr = new manageUserAccounts(_millewin.User.IdMw.IdStr))
                {
                    using (var connection = new MilleDbStorage(_connectionParams))
                    {
                        string org = connection.getOrganization();
                        // An empty stored organization is resolved or created through
                        // GenericUtility, so the doctor record below always gets a value.
                        if (String.IsNullOrEmpty(org))
                        {
                            org = GenericUtility.ManageOrganization(_millewin.User, _connectionParams, _MmgAuthentication);
                        }

                        MyHealthBook.Web.Api.Dto.DoctorDto doctorLoc = null;
                        if (_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO)
                        {
                            // Only a MEDICO is looked up. For any other user doctorLoc stays null,
                            // and the SetDoctor2 branch runs.
                            doctorLoc = _MmgAuthentication.GetDoctorByCf(_millewin.User.CodiceFiscale);
                        }

                        if (doctorLoc != null)
                        {
                            MMGCrud crud = new MMGCrud();
                            DoctorDto2 doctorDto2 = GenericUtility.DocToDto2(doctorLoc);
                            // The organization list is rebuilt with only the current organization,
                            // so any organizations the server returned are dropped in the update.
                            doctorDto2.OrganizationId = new List<String>();
                            doctorDto2.OrganizationId.Add(org);
                            crud.setDatiMedico(_MmgAuthentication, doctorDto2);
                        }
                        else
                        {
                            _MmgAuthentication.SetDoctor2(org, MilleSSO.MilleSSO.GetSsoEmailFromLocal(_millewin.User));
                        }
                    }

                    this.Cursor = Cursors.Default;
                    string message = string.Empty;
                    // The message wording depends on whether the region resolves to
                    // UTConstants.MMG1. A MEDICO gets an extra line in both versions.
                    if ((string)DAO.Millewin.ManagerProxy.getInstance().PropertiesManager.getResourceForRegion(string.Empty, ResourceHubBeans.ResourceHubTag.CODEREGION.getTag(), _millewin.User.CodiceRegione) == UTConstants.MMG1)
                        message = "Benvenuto nella applicazione" + Environment.NewLine + "Utente :" + _millewin.User.Nome + ' ' + _millewin.User.Cognome + (_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO ? Environment.NewLine + "Dottore" : string.Empty);
                    else
                        message = "Aggiornato Token di :" + Environment.NewLine + _millewin.User.Nome + ' ' + _millewin.User.Cognome + (_millewin.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.MEDICO ? Environment.NewLine + "Medico di base" : string.Empty);
                    MessageBox.Show(message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);


                }
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                MessageBox.Show("Refresh Token Error:" + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _logger.Error(ex);
            }
            finally
            {
                // The finally block resets the cursor on every exit, including when the message
                // box call throws.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Copies registered consents into plain consent objects field by field, detail rows
        /// included. Each input's Detail list must be non-null, because it is iterated directly. An
        /// empty input gives an empty list.
        /// </summary>
        private List<ConsensoDto> ConvertiConsensiRegistrati(List<ConsensoRegistratoDto> modifiche)
        {
            List<ConsensoDto> result = new List<ConsensoDto>();
            foreach (ConsensoRegistratoDto consenso_in in modifiche)
            {
                ConsensoDto consenso_out = new ConsensoDto();
                consenso_out.Id = consenso_in.Id;
                consenso_out.Descrizione = consenso_in.Descrizione;
                consenso_out.Url = consenso_in.Url;
                consenso_out.Ordine = consenso_in.Ordine;
                consenso_out.Detail = new List<ConsensoDetailDto>();
                foreach (ConsensoRegistratoDetailDto detail_in in consenso_in.Detail)
                {
                    ConsensoDetailDto detail_out = new ConsensoDetailDto();
                    detail_out.Id = detail_in.Id;
                    detail_out.Ordine = detail_in.Ordine;
                    detail_out.Label = detail_in.Label;
                    detail_out.Obbligatorio = detail_in.Obbligatorio;
                    detail_out.DefaultValue = detail_in.DefaultValue;
                    detail_out.MandatoryDate = detail_in.MandatoryDate;
                    consenso_out.Detail.Add(detail_out);
                }
                result.Add(consenso_out);
            }
            return result;
        }


        /// <summary>
        /// Creates and starts the polling timer only when an interval was set. With 0, no timer
        /// exists and myTimer_Tick never runs.
        /// </summary>
        void InitTimer()
        {
            if (this._tempoRefreshNotifiche != 0)
            {
                _timer = new global::Utility.Timer(this._tempoRefreshNotifiche);
                // Setting the form as the synchronizing object lets the tick handler work with the
                // form's controls.
                _timer.SynchronizingObject = this;
                _timer.Elapsed += myTimer_Tick;
                _timer.Start();
            }
        }

        /// <summary>
        /// Picks the polling interval from the first permission in this fixed order that is
        /// granted. For example, permissions with READ_DOCUMENTS and CHAT_ALL give 600000, because
        /// READ_DOCUMENTS is tested first. When none match, the interval is left unchanged.
        /// </summary>
        void manageRefreshNotifiche(List<Permesso> permessi)
        {
            if (GenericUtility.PermessoConcesso(permessi, Beans.Constants.Constants.READ_CLINICAL_NOTE))
            {
                _tempoRefreshNotifiche = 600000;
            }
            else if (GenericUtility.PermessoConcesso(permessi, Beans.Constants.Constants.READ_DOCUMENTS))
            {
                _tempoRefreshNotifiche = 600000;
            }
            else if (GenericUtility.PermessoConcesso(permessi, Beans.Constants.Constants.NEW_DOCUMENTS))
            {
                _tempoRefreshNotifiche = 600000;
            }
            else if (GenericUtility.PermessoConcesso(permessi, Beans.Constants.Constants.UPDATE_DOCUMENTS))
            {
                _tempoRefreshNotifiche = 600000;
            }
            else if (GenericUtility.PermessoConcesso(permessi, Beans.Constants.Constants.CHAT_ALL))
            {
                _tempoRefreshNotifiche = 900000;
            }
            else if (GenericUtility.PermessoConcesso(permessi, Beans.Constants.Constants.CAN_SEND_EMERGENCY_ALERT))
            {
                _tempoRefreshNotifiche = 1200000;
            }
        }

        void SalutePersonale_Shown()
        {
            this.Activate();

            // Setting TopMost and clearing it again raises the window above other applications
            // without leaving it pinned there.
            this.TopMost = true;  // Make your form topmost
            this.BringToFront();  // Make also have its focus
            // Lets pending window messages run, so the raise takes effect before TopMost is
            // cleared and the setup dialogs open.
            Application.DoEvents();
            this.TopMost = false;
        }
    }
}
