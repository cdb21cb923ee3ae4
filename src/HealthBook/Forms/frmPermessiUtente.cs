using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Eu.Teltaza.MilleCommons.Beans;
using HealthBook.Utility;
using MyHealthBook.Web.Api.Dto;
using Millennium.Millewin.Contract;

namespace HealthBook.Forms
{
    public partial class frmPermessiUtente : Form
    {
        /// <summary>
        /// This stays false until grbPermessiUtente reports a change.
        /// </summary>
        private bool modificaPermessiPazienti;
        /// <summary>
        /// Indica se le modifiche ai permessi possono essere fatte
        /// </summary>
        public bool ModificaPermessiPazienti
        {
            get { return modificaPermessiPazienti; }
        }
        private List<Permesso> oPermessiUser;
        /// <summary>
        /// Imposta i permessi dell'utente in input.
        /// </summary>
        public List<Permesso> PermessiMedico
        {
            get { return oPermessiUser; }
            set { oPermessiUser = value; }
        }

        private bool nuovoUtente = false;
        /// <summary>
        /// Imposta lo stato dell'utente, se è del tipo Nuovo Utente
        /// </summary>
        public bool NuovoUtente
        {
            get { return nuovoUtente; }
            set { nuovoUtente = value; }
        }

        private IMillewin dataManager = null;
        private bool enableMsgToCollabs = false;
        private bool enableCollabsToAddPatients = false;
        /// <summary>
        /// This value follows chkEnableMsgToCollabs through its CheckedChanged handler, so the
        /// caller can read it after the dialog closes.
        /// </summary>
        public bool EnableMsgToCollabs
        {
            get { return enableMsgToCollabs; }
            set { enableMsgToCollabs = value; }
        }
        public bool EnableCollabsToAddPatients
        {
            get { return enableCollabsToAddPatients; }
            set { enableCollabsToAddPatients = value; }
        }

        /// <summary>
        /// Form per la gestione dei permessi per l'utente all'Health
        /// </summary>
        /// <param name="dataManager"></param>
        ///<param name="enableMsgToCollabs"></param>
        public frmPermessiUtente(IMillewin dataManager, bool enableMsgToCollabs, bool enableCollabsToAddPatients)
        {
            InitializeComponent();
            this.dataManager = dataManager;
            EnableMsgToCollabs = enableMsgToCollabs;
            // Setting Checked here raises the CheckedChanged handler wired in InitializeComponent,
            // which writes the same value back to the field.
            this.chkEnableMsgToCollabs.Checked = EnableMsgToCollabs;
            EnableCollabsToAddPatients = enableCollabsToAddPatients;
            this.chkEnableCollabsToAddPatients.Checked = EnableCollabsToAddPatients;
        }
        /// <summary>
        /// Associa all'handler del controllo il metodo dichiarato per la verifica del cambio 
        /// ai permessi richiesti
        /// </summary>
        /// <param name="c"></param>
        private void AttachChangeHandler(Control c)
        {
            if (c is CheckBox)
                ((CheckBox)c).CheckedChanged += new EventHandler(CheckBox_OnChange);
            if (c is RadioButton)
                ((RadioButton)c).CheckedChanged += new EventHandler(CheckBox_OnChange);
            if (c is NumericUpDown)
                ((NumericUpDown)c).ValueChanged += new EventHandler(CheckBox_OnChange);
            if (c is ComboBox)
                ((ComboBox)c).SelectedIndexChanged += new EventHandler(CheckBox_OnChange);
        }
        /// <summary>
        /// Un permesso è stato cambiato, se non ci sono le condizioni per salvarlo 
        /// l'utente non potrà salvare i suoi permessi
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_OnChange(object sender, EventArgs e)
        {
            // The Save button is enabled only for a Delegato user, whatever control changed. For
            // any other user type, a change turns Save off.
            this.btnSave.Enabled = this.dataManager.User.Tipo == TipoUtente.Delegato;
        }
        void grbPermessiUtente_OnUserControl_ControlChanged(object sender, EventArgs e)
        {
            this.btnSave.Enabled = this.dataManager.User.Tipo == TipoUtente.Delegato;
            // modificaPermessiPazienti only becomes true here, after a grbPermessiUtente change by
            // a Delegato. Only in that case does saving ask for confirmation.
            modificaPermessiPazienti = this.btnSave.Enabled;
        }
        /// <summary>
        /// Aggiorna tutti i permessi di inizio
        /// </summary>
        private void InitializeSettings()
        {
            chkEnableHealthFunc.Checked = GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.HealthFunction);
            // Share options count as enabled when any one of the six share permissions is granted.
            chkEnableShareOptions.Checked = GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ShareIncreaseOption1) ||
                                            GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ShareIncreaseOption2) ||
                                            GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ShareIncreaseOption3) ||
                                            GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ShareIncreaseOption4) ||
                                            GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ShareDefaultOption) ||
                                            GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ShareIncreaseOption5);
            chkEnableMsgCheckBox.Checked = GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ReceiveASLCommunicationManagement);
            Dictionary<int, string> ds = new Dictionary<int, string>();
            ds.Add(120, Messages.S_TXT_PERMESSI_DURATA_2_MESI);
            ds.Add(180, Messages.S_TXT_PERMESSI_DURATA_3_MESI);
            ds.Add(240, Messages.S_TXT_PERMESSI_DURATA_4_MESI);
            // Binding a Dictionary makes each item a KeyValuePair. Key is the stored number of
            // days and Value is the label shown.
            cmbDaysForShare.DataSource = new BindingSource(ds, null);
            cmbDaysForShare.DisplayMember = "Value";
            cmbDaysForShare.ValueMember = "Key";
            int valoreSelezionato = 180;
            // A default of 180 is selected first, so the combo still shows a valid item when no
            // share option is granted. A new KeyValuePair can match the bound item because the
            // struct compares by its key and value.
            cmbDaysForShare.SelectedItem = new KeyValuePair<int, string>(valoreSelezionato, ds[valoreSelezionato]);
            cmbDaysForShare.Enabled = chkEnableShareOptions.Checked;
            // The options are checked in a fixed order and the first granted one wins. For
            // example, a user holding both ShareIncreaseOption2 and ShareIncreaseOption5 gets 120,
            // not 240.
            if (chkEnableShareOptions.Checked)
            {
                if (GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ShareIncreaseOption1))
                    valoreSelezionato = 120;
                else if (GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ShareIncreaseOption2))
                    valoreSelezionato = 120;
                else if (GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ShareIncreaseOption3))
                    valoreSelezionato = 120;
                else if (GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ShareIncreaseOption4))
                    valoreSelezionato = 120;

                else if (GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ShareDefaultOption))
                    valoreSelezionato = 180;

                else if (GenericUtility.PermessoConcesso(oPermessiUser, PermessiCustom.ShareIncreaseOption5))
                    valoreSelezionato = 240;

                cmbDaysForShare.SelectedItem = new KeyValuePair<int, string>(valoreSelezionato, ds[valoreSelezionato]);
            }
        }
        /// <summary>
        /// Handler del pulsante di salvataggio, valorizza tutte le impostazioni sul permesso di collaborazione e, se ci sono i diritti 
        /// per salvare procede al salvataggio delle informazioni
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Without a prior change in grbPermessiUtente by a Delegato, saving goes ahead with no
            // confirmation prompt.
            if (modificaPermessiPazienti)
            {
                if (MessageBox.Show(Messages.S_TXT_PROMPT_SALVA_PERMESSI + Environment.NewLine +
                    Messages.S_TXT_CONFERMO_SALVATAGGIO_INFORMAZIONI + Environment.NewLine +
                    Messages.S_TXT_CONFERMO, SalutePersonale.programName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                    return;
            }
            // The field is pointed at the new list from grbPermessiUtente; the list the caller
            // passed in through PermessiMedico is left as it was, so a save stopped below and then
            // cancelled keeps the caller's permissions. The property returns the new list.
            oPermessiUser = grbPermessiUtente.GetSettings();
            // When grbPermessiUtente returns no settings, the form stays open with no DialogResult
            // set.
            if (oPermessiUser.Count == 0)
            {
                MessageBox.Show(Messages.S_TXT_NO_PERMESSI_ESTESI, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (chkEnableHealthFunc.Checked)
                oPermessiUser.Add(new Permesso(PermessiCustom.HealthFunction));
            if (chkEnableMsgCheckBox.Checked)
                oPermessiUser.Add(new Permesso(PermessiCustom.ReceiveASLCommunicationManagement));
            if (chkEnableShareOptions.Checked)
            {
                // SelectedItem is a KeyValuePair<int, string> because the DataSource is a
                // BindingSource over a Dictionary<int, string>. The combo only ever holds the keys
                // 120, 180 and 240.
                if (((KeyValuePair<int, string>)cmbDaysForShare.SelectedItem).Key == 6)
                    oPermessiUser.Add(new Permesso(PermessiCustom.ShareIncreaseOption1));
                else if (((KeyValuePair<int, string>)cmbDaysForShare.SelectedItem).Key == 12)
                    oPermessiUser.Add(new Permesso(PermessiCustom.ShareIncreaseOption2));
                else if (((KeyValuePair<int, string>)cmbDaysForShare.SelectedItem).Key == 60)
                    oPermessiUser.Add(new Permesso(PermessiCustom.ShareIncreaseOption3));
                else if (((KeyValuePair<int, string>)cmbDaysForShare.SelectedItem).Key == 120)
                    oPermessiUser.Add(new Permesso(PermessiCustom.ShareIncreaseOption4));
                else if (((KeyValuePair<int, string>)cmbDaysForShare.SelectedItem).Key == 180)
                    oPermessiUser.Add(new Permesso(PermessiCustom.ShareDefaultOption));
                else if (((KeyValuePair<int, string>)cmbDaysForShare.SelectedItem).Key == 240)
                    oPermessiUser.Add(new Permesso(PermessiCustom.ShareIncreaseOption5));
            }
            // This permission code comes from MMGCrud rather than PermessiCustom, unlike the
            // permissions added above.
            if (chkEnableCollabsToAddPatients.Checked)
                oPermessiUser.Add(new Permesso(MMGCrud.PermessoCustomCode(MMGCrud.PermessiCustom.AllowCollabsToInvitePatients)));
            // The caller reads the result through PermessiMedico and the EnableMsgToCollabs and
            // EnableCollabsToAddPatients properties once DialogResult is OK.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }
        /// <summary>
        /// Cambia la posizione EnableMsgToColl dove settare il flag per abilitare la gestione dei messaggi ai collaboratori
        /// per il paziente selezionato.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkEnableMsgToCollabs_CheckChanged(object sender, EventArgs e)
        {
            enableMsgToCollabs = chkEnableMsgToCollabs.Checked;
        }
        /// <summary>
        /// Cambo la posizione EnableCollabsToAddPatients dove setto il flag per abilitare la gestione dell'invio di inviti
        /// tra utenti medici e pazienti.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkEnableCollabsToAddPatients_CheckChanged(object sender, EventArgs e)
        {
            enableCollabsToAddPatients = chkEnableCollabsToAddPatients.Checked;
        }
        /// <summary>
        /// Gestisce il messaggio di tooltip per il pulsante di abilitazione dell'invio di inviti 
        /// ai pazienti
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkEnableCollabsToAddPatients_MouseHover(object sender, EventArgs e)
        {
            theInfo.SetToolTip(chkEnableCollabsToAddPatients, Messages.S_TXT_ENABLE_ADD_PATIENT_DOCTOR_ALERT_MSG);
        }
        /// <summary>
        /// Cambia la selezione della durata dello shae.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkEnableShareOptions_CheckedChanged(object sender, EventArgs e)
        {
            // The duration can only be chosen while share options are checked, and
            // InitializeSettings applies the same rule at load.
            cmbDaysForShare.Enabled = chkEnableShareOptions.Checked;
        }

        /// <summary>
        /// Evento iniziale del form, utile per aggiornamento dei permessi utente
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmPermessiUtente_Load(object sender, EventArgs e)
        {
            // Change handlers are hooked only on the direct children of gbxOtherSettings. The
            // checkboxes in grpMessaging are not hooked. Because this runs before
            // InitializeSettings, the values that method sets programmatically also raise
            // CheckBox_OnChange.
            foreach (Control Ctrl in gbxOtherSettings.Controls)
            {
                AttachChangeHandler(Ctrl);
            }
            if (nuovoUtente)
            {
                // A new user starts from the health function, the default share option and the
                // message permission. Because PermessiMedico reads this same field,
                // SetDefaultSettings below receives this list.
                oPermessiUser = new List<Permesso>()
                {
                    new Permesso(PermessiCustom.HealthFunction),
                    new Permesso(PermessiCustom.ShareDefaultOption),
                    new Permesso(PermessiCustom.ReceiveASLCommunicationManagement)
                };
                this.btnSave.Enabled = true;
                // A new user sees only Save, which is moved into the slot freed by the hidden
                // button.
                this.btnOk.Visible = false;
                this.btnSave.Left = this.btnOk.Left;
            }
            else
            {
                this.btnSave.Enabled = false;
            }
            // This must run before InitializeSettings and before the ControlChanged hook is
            // attached. Otherwise the defaults loaded into grbPermessiUtente would be reported as
            // user changes.
            grbPermessiUtente.SetDefaultSettings(PermessiMedico, string.Empty);
            this.InitializeSettings();
            grbPermessiUtente.OnUserControl_ControlChanged += new grbPermessi.ControlChangedEventHandler(grbPermessiUtente_OnUserControl_ControlChanged);
            // Collaudo and Collaboratore users get every group disabled, so the window is
            // read-only for them. This is applied last, so nothing earlier in the load can turn
            // the groups back on.
            if (dataManager.User.Tipo == TipoUtente.Collaudo || dataManager.User.Tipo == TipoUtente.Collaboratore)
            {
                grbPermessiUtente.Enabled = false;
                gbxOtherSettings.Enabled = false;
                grpMessaging.Enabled = false;
                chkEnableCollabsToAddPatients.Enabled = false;
            }
        }
        /// <summary>
        /// Annulla tutte le modifiche o permessi impostati
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAnnulla_Click(object sender, EventArgs e)
        {
            // Cancel leaves the caller's list as it was loaded, because saving builds a new list.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }
        /// <summary>
        /// Rimane attivo il pulsante di salvataggio anche se c'è qualcosa di sbagliato, il messaggio
        /// informa l'utente
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_MouseHover(object sender, EventArgs e)
        {
            theInfo.SetToolTip(btnSave, Messages.S_TXT_WARNING_MSG);
        }
        /// <summary>
        /// Rimane attivo il pulsante di salvataggio ed Ok anche se c'è qualcosa di sbagliato, il messaggio
        /// informa l'utente
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_MouseHover(object sender, EventArgs e)
        {
            theInfo.SetToolTip(btnOk, Messages.S_TXT_WARNING_MSG_OUT);
        }
    }
}
