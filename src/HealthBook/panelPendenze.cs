/*
 * Shows one patient's pending items of a single kind, chosen by tipoPendenzaOnSite ("messaggio",
 * "prescrizione", "appuntamento" or "misura"), in a grid with a reply panel, and sends the
 * doctor's answers. The constructor binds the given PendingRequestsDto to bsPendenze through
 * SetDataGridSource and lays out the columns. It then lets applicaFiltriEGestisciCaricamento show
 * either pending rows or history fetched with MMGCheck, depending on the radio buttons. Each
 * change of current row runs dataGridVisibleControl, which fills the texts and shows the buttons.
 * The buttons answer through InviaRisposta or InviaRispostaPrescrizioni, which call MMGCrud, mark
 * rows "Completata" and lower the owner form's counters, so owner must be set first.
 */
using Eu.Teltaza.MilleCommons.Beans.Beans;
using HealthBook.Forms;
using HealthBook.Manager.Services;
using log4net;
using Millennium.Millewin.Contract;
using MyHealthBook.Web.Api.Dto;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DtoMessage = MyHealthBook.Web.Api.Dto.Message;

namespace HealthBook
{
    public partial class panelPendenze : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger("HealthBook", "panelPendenze");
        /// <summary>
        /// Static, so one event is shared by every panelPendenze instance.
        /// verificaPazienteSelezionato resets it and waits on it while another thread changes the
        /// current patient, and StoptWaitForSelectPatient sets it. As an AutoResetEvent it releases
        /// a single waiter, and a Set with no waiter stays signalled until the next Reset.
        /// </summary>
        private static AutoResetEvent attesaSelezionePaziente = new AutoResetEvent(false);

        /// <summary>
        /// Value that the next click of btnSelezionaTutto gives to every row's Selected. It starts
        /// true, so the first click selects all rows; each click then flips it and the button text
        /// with it.
        /// </summary>
        private bool selezionaTutto;
        /// <summary>
        /// Compared with the selected patient's CodiceFiscale and passed to the patient lookups, so
        /// it holds the patient's fiscal code rather than an internal id.
        /// </summary>
        private string idPazienteOnSite;
        private string idMedicoOnSite;
        /// <summary>
        /// Drives every switch in the class. Only "messaggio", "prescrizione", "appuntamento" and
        /// "misura" have cases; any other value leaves the grid bound but with no columns set up
        /// and no answer path.
        /// </summary>
        private string tipoPendenzaOnSite;
        /// <summary>
        /// The pending requests shown in the default view. The constructor sets it, and
        /// OnClick_ManageLoadingAndUpdate replaces it after each answer with a fresh server copy.
        /// The filters read its lists through FindAll, which builds new lists, so sorting the grid
        /// never reorders this object.
        /// </summary>
        private PendingRequestsDto pendingRequestsDto;
        private MMGAuthentication mmgAuthentication;
        private string siteURI;
        /// <summary>
        /// Cache of the history list used by the "Storico" and "Assegnazioni" views. It is fetched
        /// only when null, so switching views reuses it. OnClick_InviaMessaggio sets it back to
        /// null so that a sent message appears on the next history load.
        /// </summary>
        private PendingRequestsDto newPendingRequestsDto;
        /// <summary>
        /// True for most of the constructor, so that setting cmbTipoMisura.SelectedIndex inside
        /// impostaComboBox does not run the measure filter before the data and columns exist.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Detailed measures of the patient, loaded in SetDataGridSource for the "misura" kind and
        /// searched by GUID when measures are forwarded by email. It is reloaded on every
        /// SetDataGridSource call.
        /// </summary>
        private MisuraDto misureDto;
        /// <summary>
        /// Set to true by dataGridVisibleControl when the selected prescription rows can still be
        /// answered and the patient currently selected by dataManager_ is not the request's
        /// patient.
        /// </summary>
        private bool _selectPatientForSendPrescriptions;
        private IMillewin dataManager_;
        /// <summary>
        /// Holder of the patient passed to the constructor; its IdMw is the key for the patient
        /// lookup in InviaDatiAvanzatiAAssistenzaOnSite. It is assigned only near the end of the
        /// constructor.
        /// </summary>
        private Beans.User user;
        /// <summary>
        /// Cast to frmMonitorSalutePersonale by nearly every action, for the activity timer, the
        /// pending total, the tree view and the connection parameters. It must be set through Owner
        /// before the user can click.
        /// </summary>
        private object owner;
        /// <summary>
        /// Designer positions of btnOK and btnAnnulla, read right after InitializeComponent.
        /// riposizionaButtonOKCancel uses them as a left slot (xPosBtnOK) and a right slot
        /// (xPosBtnAnnulla) for whichever buttons are visible.
        /// </summary>
        private int xPosBtnOK;
        private int xPosBtnAnnulla;
        /// <summary>
        /// Temp path of the last attachment opened from the grid, deleted when its viewer process
        /// exits. Opening another attachment overwrites it before the first viewer exits, so the
        /// delete then targets the newer path.
        /// </summary>
        private string percorsoAllegatoAperto;
        /// <summary>
        /// Sort state for header clicks. A second click on the same column flips the direction,
        /// while a click on a new column keeps the current direction. With the starting values 0
        /// and false, a first click on column 0 sorts ascending and a first click on column 3 sorts
        /// descending.
        /// </summary>
        private int ultimaColonnaOrdinata;
        private bool ordinamentoCrescente;
        /// <summary>
        /// Created with components in the constructor, so it is disposed together with the
        /// designer's container.
        /// </summary>
        private ToolTip toolTip;

        public bool SelectPatientForSendPrescriptions
        {
            get { return _selectPatientForSendPrescriptions; }
            set { _selectPatientForSendPrescriptions = value; }
        }

        /// <summary>
        /// Raised only through OnAggiornaPendenzePaziente, with the patient, doctor, kind and id
        /// carried in AggiornaPendenzePazienteEventArgs.
        /// </summary>
        public event EventHandler<AggiornaPendenzePazienteEventArgs> AggiornaPendenzePaziente;

        public void EnableDoubleBuffering()
        {
            // Applies to the user control itself, not to the grid. The constructor calls it before
            // InitializeComponent, so the style is in place before any child control is created.
            this.SetStyle(
                 ControlStyles.UserPaint |
                 ControlStyles.AllPaintingInWmPaint |
                 ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();
        }


        /// <summary>
        /// Write-only: the class reads the value only through its private field.
        /// </summary>
        public object Owner
        {
            set { owner = value; }
        }


        private void OnRowPrePaint_AdattaRiga(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Wired to RowPrePaint in the constructor. Every row is resized to its content just
            // before it is drawn, so wrapped Nota and Testo text is shown at full height even
            // after filtering or sorting rebinds the list.
            dgvPendenze.AutoResizeRow(e.RowIndex);
        }


        #region Constructor

        /// <summary>
        /// The order of the steps matters: controls must exist before positions are saved, the
        /// bound list must exist before the columns are set up, and loading must be cleared before
        /// the first filter. A null pendenze is replaced with an empty DTO, whose null lists
        /// SetDataGridSource then fills with empty ones.
        /// </summary>
        public panelPendenze(string idPaziente, string idMedico, string tipoPendenza, PendingRequestsDto pendenze, MMGAuthentication mmgAuth, string siteUrl, IMillewin dataManager, Beans.User titolarePaziente)
        {
            selezionaTutto = true;
            pendingRequestsDto = new PendingRequestsDto();
            loading = true;
            siteURI = siteUrl;
            if (pendenze == null)
                pendenze = new PendingRequestsDto();

            // Runs before InitializeComponent so the child controls are added to a control whose
            // paint style is already set.
            EnableDoubleBuffering();
            InitializeComponent();
            toolTip = new ToolTip(components);

            // Read after InitializeComponent, while the buttons are still at their designer
            // positions and before any repositioning moves them.
            xPosBtnOK = btnOK.Left;
            xPosBtnAnnulla = btnAnnulla.Left;
            idPazienteOnSite = idPaziente;
            idMedicoOnSite = idMedico;
            tipoPendenzaOnSite = tipoPendenza;
            mmgAuthentication = mmgAuth;
            dataManager_ = dataManager;

            // recupero richieste e inizializzo Bindings
            pendingRequestsDto = pendenze;
            // Hides the answer buttons, disables the reply and picks single or multiple selection
            // before any row becomes current.
            impostaControlliDati();
            SetDataGridSource(pendenze);

            // The grid is given bsPendenze only after SetDataGridSource has put the typed list in
            // it, so the columns come from the item type of that list.
            dgvPendenze.DataSource = bsPendenze;
            dgvPendenze.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvPendenze.RowPrePaint += new DataGridViewRowPrePaintEventHandler(OnRowPrePaint_AdattaRiga);
            // Under Mono the grid makes its columns from the data when its window is made, and
            // makes none once AutoGenerateColumns is off: the window is made first.
            IntPtr handle = dgvPendenze.Handle;

            // impostaDGColumns finds the columns by property name, so it needs the columns
            // generated from the bound type, which the handle step above provides.
            impostaDGColumns();

            // rinfresco UI
            dgvPendenze.Refresh();

            // The assignments view and the send-message button exist only for messages, and the
            // send button only for a user whose Tipo is Medico. The measure-type combo exists only
            // for measures.
            rbAssegnazioni.Visible = tipoPendenzaOnSite == "messaggio";
            btnInviaMessaggio.Visible = tipoPendenzaOnSite == "messaggio" && dataManager_.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.Medico;
            cmbTipoMisura.Visible = tipoPendenzaOnSite == "misura";
            if (cmbTipoMisura.Visible)
            {
                // Runs while loading is still true, so selecting index 0 inside impostaComboBox
                // does not start filtering.
                impostaComboBox();
            }

            // Cleared before the first filter so that, for measures,
            // applicaFiltriEGestisciCaricamento reaches OnSelectedIndexChanged_FiltraMisure
            // instead of returning early.
            loading = false;

            user = titolarePaziente;
            // rbPendenti is checked by the designer, so this first load shows the pending view.
            // The following DoEvents processes the queued layout and paint messages before the
            // constructor returns.
            applicaFiltriEGestisciCaricamento();
            Application.DoEvents();
        }

        private void impostaComboBox()
        {
            // Pairs of key and label for cmbTipoMisura. The filter takes the part of Measure.Nota
            // before the first ':' and looks for it among the key split on '|', so one key can
            // name several tags. "TUTTE" means no type filter.
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("TUTTE", "Tutte le misure"));
            values.Add(new KeyValuePair<string, string>(
                Common.Utility.GenericCommon.imageTags.manualBloodPressureTag,
                Common.Utility.GenericCommon.nameonTagBloodPressure));
            values.Add(new KeyValuePair<string, string>(
                Common.Utility.GenericCommon.imageTags.manualWeightTag,
                Common.Utility.GenericCommon.nameonTagWeight));
            values.Add(new KeyValuePair<string, string>(
                Common.Utility.GenericCommon.imageTags.manualInrTag,
                Common.Utility.GenericCommon.nameonTagInr));
            values.Add(new KeyValuePair<string, string>(
                Common.Utility.GenericCommon.imageTags.glycemiaCatchedTag,
                Common.Utility.GenericCommon.nameonTagGlycemiaCatched));
            values.Add(new KeyValuePair<string, string>(
                Common.Utility.GenericCommon.imageTags.heightTag,
                Common.Utility.GenericCommon.nameonTagHeight));
            values.Add(new KeyValuePair<string, string>(
                Common.Utility.GenericCommon.imageTags.respirationsCatchedTag,
                Common.Utility.GenericCommon.nameonTagRespirationCatched));
            values.Add(new KeyValuePair<string, string>(
                Common.Utility.GenericCommon.imageTags.heartbeatCatchedTag,
                Common.Utility.GenericCommon.nameonTagHeartbeatCatched));
            values.Add(new KeyValuePair<string, string>(
                Common.Utility.GenericCommon.imageTags.bloodOxygenCatchedTag,
                Common.Utility.GenericCommon.nameonTagOxygenSpO2));
            DataGridViewComboBoxCell comboCell = new DataGridViewComboBoxCell();

            foreach (KeyValuePair<string, string> item in values)
            {
                comboCell.Items.Add(item.Key);
            }
            // Items is emptied while the combo has no DataSource yet; afterwards the list comes
            // only from the binding, with Value shown and Key returned as SelectedValue.
            cmbTipoMisura.Items.Clear();
            cmbTipoMisura.DataSource = new BindingSource(values, null);
            cmbTipoMisura.DisplayMember = "Value";
            cmbTipoMisura.ValueMember = "Key";
            // Selects the "TUTTE" entry, which is the first pair added.
            cmbTipoMisura.SelectedIndex = 0;
        }

        /// <summary>
        /// Called by the constructor and on every radio-button change, so changing view hides OK
        /// and Annulla and disables the reply until a row becomes current. Prescriptions and
        /// measures allow selecting several rows for one answer; messages and appointments allow a
        /// single row.
        /// </summary>
        private void impostaControlliDati()
        {
            btnOK.Visible = false;
            btnAnnulla.Visible = false;
            txtRisposta.Enabled = false;

            riposizionaButtonOKCancel();

            // Select-all is offered only for the kinds that allow multiple selection.
            btnSelezionaTutto.Visible = tipoPendenzaOnSite == "prescrizione" || tipoPendenzaOnSite == "misura";

            // In base alla notifica selezionata, cambio il testo della gb ed il comportamento di Dgv
            if (tipoPendenzaOnSite == "prescrizione")
            {
                gbMessaggio.Text = "Note";
                dgvPendenze.MultiSelect = true;
                // Returns early so the "Messaggio" title and the single-row selection below do not
                // override the prescription settings.
                return;
            }
            gbMessaggio.Text = "Messaggio";
            dgvPendenze.MultiSelect = tipoPendenzaOnSite == "misura";
        }

        #endregion


        #region Metodi Privati

        private void impostaDGColumns()
        {
            try
            {
                dgvPendenze.ContextMenuStrip = null;
                // With column generation off, later rebinding by filters and sorts keeps the
                // columns, widths and order set here instead of rebuilding them from the new list.
                dgvPendenze.AutoGenerateColumns = false;
                // Rows grow to fit wrapped cells; OnRowPrePaint_AdattaRiga resizes each row again
                // as it is drawn.
                dgvPendenze.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                int colIndex;

                switch (tipoPendenzaOnSite)
                {
                    // For messages, the text, reply, state and attachment columns are hidden
                    // because dataGridVisibleControl shows them in the panel. Sender, dates and
                    // doctor are shown, and an unbound button column is added last.
                    case "messaggio":
                        colIndex = -1;
                        // nascondo le colonne che non devono essere mostrate
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("MessaggioID", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Messaggio", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Risposta", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("TipoRisposta", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Stato", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Document", dgvPendenze.Columns)].Visible = false;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("Mittente", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].Width = 160;
                        dgvPendenze.Columns[colIndex].DisplayIndex = 0;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("DataInserimento", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].DefaultCellStyle = new DataGridViewCellStyle();
                        dgvPendenze.Columns[colIndex].DefaultCellStyle.Format = "dd/MM/yyyy";
                        dgvPendenze.Columns[colIndex].Width = 100;
                        dgvPendenze.Columns[colIndex].HeaderText = "Data invio";
                        dgvPendenze.Columns[colIndex].DisplayIndex = 1;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("NomeMedico", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].Width = 180;
                        dgvPendenze.Columns[colIndex].DisplayIndex = 2;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("DataRichiesta", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].DefaultCellStyle = new DataGridViewCellStyle();
                        dgvPendenze.Columns[colIndex].DefaultCellStyle.Format = "dd/MM/yyyy";
                        dgvPendenze.Columns[colIndex].Width = 100;
                        dgvPendenze.Columns[colIndex].HeaderText = "Ricevuto il";
                        dgvPendenze.Columns[colIndex].DisplayIndex = 3;
                        // Unbound column with no DataPropertyName. OnCellPainting_IconaAllegato
                        // draws the attachment icon in it, apriAllegato opens the document on
                        // click, and the header sort ignores it.
                        DataGridViewButtonColumn colNota = new DataGridViewButtonColumn();
                        colNota.Name = "btnVediNote";
                        colNota.HeaderText = "";
                        colNota.Width = 20;
                        colNota.DisplayIndex = 4;
                        dgvPendenze.Columns.Add(colNota);
                        break;

                    // MINSAN, Risposta and Accettata are hidden but remain in the row, because
                    // OnCellFormatting_ColoraRighe and InviaRispostaPrescrizioni still read them
                    // by cell name or from the bound item.
                    case "prescrizione":
                        // nascondo le colonne che non devono essere mostrate
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("NomePaziente", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Stato", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("TipoRisposta", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("MINSAN", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Risposta", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Accettata", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Id", dgvPendenze.Columns)].Visible = false;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("Testo", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].Width = 160;
                        dgvPendenze.Columns[colIndex].DisplayIndex = 0;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("Confezioni", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].Width = 60;
                        dgvPendenze.Columns[colIndex].DisplayIndex = 1;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("Nota", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].Width = 90;
                        // Nota sizes to the displayed cells and wraps, so long notes make the row
                        // taller instead of being cut off.
                        dgvPendenze.Columns[colIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                        dgvPendenze.Columns[colIndex].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvPendenze.Columns[colIndex].DisplayIndex = 2;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("DataInserimento", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].DefaultCellStyle = new DataGridViewCellStyle();
                        dgvPendenze.Columns[colIndex].DefaultCellStyle.Format = "dd/MM/yyyy";
                        dgvPendenze.Columns[colIndex].Width = 80;
                        dgvPendenze.Columns[colIndex].HeaderText = "Data invio";
                        dgvPendenze.Columns[colIndex].DisplayIndex = 3;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("NomeMedico", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].Width = 80;
                        dgvPendenze.Columns[colIndex].DisplayIndex = 4;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("DataRichiesta", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].DefaultCellStyle = new DataGridViewCellStyle();
                        dgvPendenze.Columns[colIndex].DefaultCellStyle.Format = "dd/MM/yyyy";
                        dgvPendenze.Columns[colIndex].Width = 80;
                        dgvPendenze.Columns[colIndex].HeaderText = "Ricevuto il";
                        dgvPendenze.Columns[colIndex].DisplayIndex = 5;
                        break;

                    // For appointments, Accettata stays visible at display index 4, and
                    // OnCellFormatting_ColoraRighe colours answered rows from its value.
                    case "appuntamento":
                        // nascondo le colonne che non devono essere mostrate
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("RichiestaID", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Stato", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("TipoRisposta", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Risposta", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("DataRisposta", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Id", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Nominativo", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Nota", dgvPendenze.Columns)].Visible = false;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("Testo", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].Width = 300;
                        dgvPendenze.Columns[colIndex].DisplayIndex = 0;
                        dgvPendenze.Columns[colIndex].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("DataInserimento", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].DefaultCellStyle = new DataGridViewCellStyle();
                        dgvPendenze.Columns[colIndex].DefaultCellStyle.Format = "dd/MM/yyyy";
                        dgvPendenze.Columns[colIndex].Width = 100;
                        dgvPendenze.Columns[colIndex].HeaderText = "Data invio";
                        dgvPendenze.Columns[colIndex].DisplayIndex = 1;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("NomeMedico", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].Width = 180;
                        dgvPendenze.Columns[colIndex].DisplayIndex = 2;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("DataRichiesta", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].DefaultCellStyle = new DataGridViewCellStyle();
                        dgvPendenze.Columns[colIndex].DefaultCellStyle.Format = "dd/MM/yyyy";
                        dgvPendenze.Columns[colIndex].Width = 100;
                        dgvPendenze.Columns[colIndex].HeaderText = "Ricevuto il";
                        dgvPendenze.Columns[colIndex].DisplayIndex = 3;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("Accettata", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].DisplayIndex = 4;
                        break;

                    // For measures, every shown column is set to automatic sort, while the header
                    // click is also handled by OnColumnHeaderMouseClick_Ordina.
                    case "misura":
                        // nascondo le colonne che non devono essere mostrate
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("GUID", dgvPendenze.Columns)].Visible = false;
                        dgvPendenze.Columns[HealthBook.Utility.GenericUtility.GetColIndex("Automisurazione", dgvPendenze.Columns)].Visible = false;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("Nota", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].Width = 300;
                        dgvPendenze.Columns[colIndex].DisplayIndex = 0;
                        dgvPendenze.Columns[colIndex].HeaderText = "Nota";
                        dgvPendenze.Columns[colIndex].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvPendenze.Columns[colIndex].SortMode = DataGridViewColumnSortMode.Automatic;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("DataRilevazione", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].DefaultCellStyle = new DataGridViewCellStyle();
                        dgvPendenze.Columns[colIndex].DefaultCellStyle.Format = "dd/MM/yyyy";
                        dgvPendenze.Columns[colIndex].Width = 100;
                        dgvPendenze.Columns[colIndex].HeaderText = "Rilevata il";
                        dgvPendenze.Columns[colIndex].DisplayIndex = 1;
                        dgvPendenze.Columns[colIndex].SortMode = DataGridViewColumnSortMode.Automatic;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("DataRichiesta", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].DefaultCellStyle = new DataGridViewCellStyle();
                        dgvPendenze.Columns[colIndex].DefaultCellStyle.Format = "dd/MM/yyyy";
                        dgvPendenze.Columns[colIndex].Width = 100;
                        dgvPendenze.Columns[colIndex].HeaderText = "Ricevuto il";
                        dgvPendenze.Columns[colIndex].DisplayIndex = 2;
                        dgvPendenze.Columns[colIndex].SortMode = DataGridViewColumnSortMode.Automatic;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("NotaMedico", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].Width = 200;
                        dgvPendenze.Columns[colIndex].DisplayIndex = 3;
                        dgvPendenze.Columns[colIndex].HeaderText = "Nota medico";
                        dgvPendenze.Columns[colIndex].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvPendenze.Columns[colIndex].SortMode = DataGridViewColumnSortMode.Automatic;
                        colIndex = HealthBook.Utility.GenericUtility.GetColIndex("Accettata", dgvPendenze.Columns);
                        dgvPendenze.Columns[colIndex].Visible = true;
                        dgvPendenze.Columns[colIndex].DisplayIndex = 4;
                        dgvPendenze.Columns[colIndex].SortMode = DataGridViewColumnSortMode.Automatic;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception while the columns are set up is logged and shown. The columns
                // configured before the failing step keep their settings, and the rest keep their
                // generated defaults.
                log.Error(ex + " impostaDGColumns");
                MessageBox.Show("Errore: " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected virtual void OnAggiornaPendenzePaziente(AggiornaPendenzePazienteEventArgs e)
        {
            // The handler is copied to a local, so it cannot change between the null check and the
            // call made through ?.Invoke.
            EventHandler<AggiornaPendenzePazienteEventArgs> handler = AggiornaPendenzePaziente;
            handler?.Invoke(this, e);
        }

        #region Eventi di caricamento contenuti per righe selezionate
        //Evento scatenato dal cambio riga del componente globale
        private void OnSelectedChanged_UpdateControlStatus(object sender, EventArgs e)
        {
            // Wired to bsPendenze.CurrentChanged in SetDataGridSource, so every change of current
            // row, including the change caused by rebinding, refreshes the panel.
            dataGridVisibleControl();
        }

        /// <summary>
        /// Sets the visibility of OK, Annulla and the note box, and whether the reply is enabled.
        /// It also recomputes the send-message button, because earlier repositioning may have moved
        /// it. Passing all false, as the send methods do after an answer, hides everything.
        /// </summary>
        private void dataGridVisibleControl(bool bottoneOKVisibile, bool bottoneAnnullaVisibile, bool enableRisposta, bool notaVisibile)
        {
            btnInviaMessaggio.Visible = tipoPendenzaOnSite == "messaggio" && dataManager_.User.Tipo == Eu.Teltaza.MilleCommons.Beans.TipoUtente.Medico;
            btnOK.Visible = bottoneOKVisibile;
            btnAnnulla.Visible = bottoneAnnullaVisibile;
            txtNota.Visible = notaVisibile;
            txtRisposta.Enabled = enableRisposta;
        }

        private void dataGridVisibleControl()
        {
            // The panel is reset first, so any early return on a null current item leaves empty
            // texts, hidden buttons and a disabled reply.
            txtMessaggio.Text = string.Empty;
            txtNota.Text = string.Empty;
            chkRicettaBianca.Visible = false;
            dataGridVisibleControl(false, false, false, true);
            MMGCrud mmgCrud;
            mmgCrud = new MMGCrud();

            DtoMessage mess;
            bool allProposalChanged;
            AppointmentRequest app;
            Measure mis;

            switch (tipoPendenzaOnSite)
            {
                //Messaggio a paziente
                case "messaggio":
                    // Messages use the current item only; for this kind the grid allows a single
                    // selected row.
                    mess = (DtoMessage)bsPendenze.Current;
                    if (mess == null)
                        return;
                    if (mess.Messaggio.Equals("Assegnazione appuntamento"))
                        gbMessaggio.Text = "Assegnazione appuntamento del " + mess.DataInserimento;
                    else
                        gbMessaggio.Text = "Messaggio del " + mess.DataInserimento + (mess.DataRisposta.HasValue ? " - Risposta del " + mess.DataRisposta : string.Empty);
                    txtMessaggio.Text = mess.Messaggio;
                    txtRisposta.Text = mess.Risposta;
                    // A message can still be answered unless its Stato is "Completata" or
                    // "Risposto". Annulla is shown only when there is also an attached Document.
                    // For example, a message with a document and Stato "Risposto" gets both
                    // buttons hidden and a read-only reply.
                    bool daEvadere = mess.Stato != "Completata" && mess.Stato != "Risposto";
                    dataGridVisibleControl(daEvadere, mess.Document != null & daEvadere, true, false);
                    txtRisposta.ReadOnly = !daEvadere;
                    break;

                //Prescrizione terapia
                case "prescrizione":
                    // Prescriptions join every selected row into txtMessaggio, one line per drug.
                    // txtRisposta and the read-only state come from the last selected row that is
                    // processed.
                    chkRicettaBianca.Visible = true;
                    chkRicettaBianca.Checked = false;
                    allProposalChanged = true;
                    foreach (DataGridViewRow item in dgvPendenze.SelectedRows)
                    {
                        PrescriptionRequest richiesta = (PrescriptionRequest)item.DataBoundItem;
                        if (richiesta != null)
                        {
                            // Farmaco
                            if (!string.IsNullOrEmpty(txtMessaggio.Text))
                                txtMessaggio.Text += Environment.NewLine;
                            txtMessaggio.Text += richiesta.FARMACO;
                            // An empty MINSAN marks a request with notes only, so the note is
                            // shown in place of the pack count. OnCellFormatting_ColoraRighe
                            // blanks Confezioni for the same rows.
                            if (richiesta.MINSAN != "")
                                txtMessaggio.Text += "  Confezioni: " + richiesta.Confezioni + " ";
                            else
                                txtMessaggio.Text += "  Note: " + richiesta.Nota;
                            // Risposta
                            txtRisposta.Text = richiesta.Risposta;
                            txtRisposta.ReadOnly = richiesta.Stato == "Completata";
                            chkRicettaBianca.Enabled = richiesta.Stato != "Completata";
                            // Bottoni
                            if (richiesta.Stato == "Completata" || richiesta.Stato == "Risposto")
                                allProposalChanged = false;
                        }
                    }
                    dataGridVisibleControl(allProposalChanged, allProposalChanged, true, true);
                    if (allProposalChanged)
                    {
                        // When the batch can be answered but dataManager_ has a different patient
                        // selected, the flag is raised; InviaRispostaPrescrizioni later switches
                        // patient through verificaPazienteSelezionato.
                        Beans.Paziente pazienteSelezionato = dataManager_.GetUltimoPazienteSelezionatoLight();
                        if (pazienteSelezionato == null || pazienteSelezionato.CodiceFiscale != idPazienteOnSite)
                            SelectPatientForSendPrescriptions = true;
                    }
                    break;

                case "appuntamento":
                    app = (AppointmentRequest)bsPendenze.Current;
                    if (app == null)
                        return;
                    gbMessaggio.Text = "Richiesta appuntamento del " + app.DataInserimento + (app.DataRisposta.HasValue ? " - Risposta del " + app.DataRisposta : string.Empty);
                    txtMessaggio.Text = app.Testo;
                    // txtNota was emptied at the start, so this += leaves exactly the
                    // appointment's Nota.
                    txtNota.Text += app.Nota;
                    txtRisposta.Text = string.Empty;
                    txtRisposta.ReadOnly = app.Stato == "Completata";
                    // Appointments can be accepted or refused until their Stato is "Completata",
                    // and the note box stays visible for them.
                    dataGridVisibleControl(app.Stato != "Completata", app.Stato != "Completata", true, true);
                    break;

                //Misure di un paziente
                case "misura":
                    allProposalChanged = true;
                    // With selected rows, the title is generic and the notes of all selected
                    // measures are listed. Otherwise the current measure alone gives the title
                    // with its dates.
                    if (dgvPendenze.SelectedRows.Count > 0)
                        gbMessaggio.Text = "Note (Valori anomali o non inseriti)";
                    else
                    {
                        mis = (Measure)bsPendenze.Current;
                        if (mis == null)
                            return;
                        gbMessaggio.Text = "Nota del " + mis.DataRilevazione + (mis.DataRisposta.HasValue ? " - Risposta del " + mis.DataRisposta : string.Empty);
                    }
                    foreach (DataGridViewRow item in dgvPendenze.SelectedRows)
                    {
                        mis = (Measure)item.DataBoundItem;
                        if (mis != null)
                        {
                            if (!string.IsNullOrEmpty(txtMessaggio.Text))
                                txtMessaggio.Text += Environment.NewLine;
                            txtMessaggio.Text += mis.Nota;
                            // One selected measure with Accettata true hides OK for the whole
                            // selection. Annulla is never shown for measures.
                            if (mis.Accettata == true)
                                allProposalChanged = false;
                        }
                    }
                    dataGridVisibleControl(allProposalChanged, false, true, false);
                    break;
            }
            // Runs after the visibility for the kind is decided, so the visible buttons take the
            // right-hand slots.
            riposizionaButtonOKCancel();
        }

        /// <summary>
        /// Packs the visible buttons to the right using the two saved slots. With both visible,
        /// Annulla takes the right slot and OK the left. With only OK, OK moves right and the send
        /// button takes the left slot. With neither, the send button takes the right slot.
        /// BringToFront is needed because hidden or moved buttons can share the same position.
        /// </summary>
        private void riposizionaButtonOKCancel()
        {
            if (btnAnnulla.Visible)
            {
                btnAnnulla.Left = xPosBtnAnnulla;
                btnAnnulla.BringToFront();
                btnOK.Left = xPosBtnOK;
                btnOK.BringToFront();
            }
            else if (btnOK.Visible)
            {
                btnOK.Left = xPosBtnAnnulla;
                btnOK.BringToFront();
                btnInviaMessaggio.Left = xPosBtnOK;
                btnInviaMessaggio.BringToFront();
            }
            else
            {
                btnInviaMessaggio.Left = xPosBtnAnnulla;
                btnInviaMessaggio.BringToFront();
            }
        }
        #endregion

        #region Controlli: Aperture, Invio, Risposta, Ordinamenti colonne, Altro

        private void addMedicationRequestOnDatagridview(object sender, EventArgs e)
        {
            // Stops the owner's activity ping for the duration of the send and restores it
            // afterwards. Any exception is logged rather than rethrown, so the restore on the last
            // line is always reached.
            HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).PingTimerActivity(false);
            try
            {
                // Accepts only the first selected row, with the reply text as the note, and
                // reloads the pending list only if the send succeeded.
                if (dgvPendenze.SelectedRows.Count > 0 && InviaRisposta(true, true, txtRisposta.Text, dgvPendenze.SelectedRows[0], false))
                {
                    RicaricaPendenzeDopoInvio();
                }
            }
            catch (Exception ex)
            {
                log.Error(this, ex);
            }
            HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).PingTimerActivity(true);
        }

        private void aggiornaContatoriPendenze()
        {
            // Takes the first control named "treeView" anywhere inside the owner form, so the
            // owner must contain one. The numbers in the selected node's text are lowered, and
            // those in its parent's text too.
            TreeNode selectedTreeNode = ((TreeView)HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).Controls.Find("treeView", true)[0]).SelectedNode;
            if (selectedTreeNode != null)
            {
                TreeNodeManageMessageCounter(selectedTreeNode);
                if (selectedTreeNode.Parent != null && selectedTreeNode.Parent.GetType() == typeof(TreeNode))
                {
                    TreeNodeManageMessageCounter(selectedTreeNode.Parent);
                }
            }
        }
        private static void TreeNodeManageMessageCounter(TreeNode selectedTreeNode)
        {
            // Every run of digits in the node text is replaced, not just the last one.
            selectedTreeNode.Text = Regex.Replace(selectedTreeNode.Text, "[0-9]+", new MatchEvaluator(decrementaContatore), RegexOptions.Multiline);
        }
        /// <summary>
        /// Lowers one number by one, with a floor of zero. For example, "Lista 2 (5)" becomes
        /// "Lista 1 (4)", and "(0)" stays "(0)". A digit run beyond the range of Int32 makes
        /// Convert.ToInt32 throw.
        /// </summary>
        private static string decrementaContatore(Match m)
        {
            return (Convert.ToInt32(m.Value) - 1) < 0 ? 0.ToString() : (Convert.ToInt32(m.Value) - 1).ToString();
        }

        /// <summary>
        /// Invia al paziente la risposta alla singola richiesta
        /// </summary>
        private bool InviaRisposta(bool accetta, bool statusModificationIsValid, string notaeConfezioniPropostePerPaziente, DataGridViewRow dataGridViewRow, bool emailModal = false)
        {
            // Builds a ResponseDto for messages and appointments, or sends the measure acceptance
            // directly. For messages and appointments the answer is then sent with
            // SetPatientResponse. Only after a successful send does it lower the owner's total,
            // mark the row completed and lower the tree counters. It returns false when the
            // attachment cannot be stored or the send fails.
            bool valoreDelRitorno = false;
            MMGCrud mmgCrud = new MMGCrud();
            ResponseDto res = new ResponseDto();

            switch (tipoPendenzaOnSite)
            {
                case "messaggio":

                    DtoMessage m = (DtoMessage)dataGridViewRow.DataBoundItem;
                    res.MessaggioID = m.MessaggioID;
                    res.TipoRisposta = m.TipoRisposta;
                    res.Accettato = accetta;
                    res.Risposta = notaeConfezioniPropostePerPaziente;

                    // Only an accepted message with an attached Document asks about downloading
                    // it. Answering No skips storage entirely and the answer is still sent.
                    if (accetta && (m.Document != null))
                    {
                        if (System.Windows.Forms.MessageBox.Show("Vuoi scaricare l'allegato ?", "MyHealthBook", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                        {
                            #region scarica allegato

                            // A missing file or a failed download throws out of this method; the
                            // click handlers catch the exception, so no answer is sent for that
                            // row.
                            string filePath = DownloadDocumentFromUrl(m.Document);

                            String identificativoOnSite = dataManager_.GetIdPazienteByCodiceFiscale(idPazienteOnSite);

                            // The attachment note is the document's Filename plus "_allegato", cut
                            // to 60 characters. For example, a 70-character name gives 79
                            // characters, of which the first 60 are kept.
                            String fileName = m.Document.Filename + "_allegato";
                            if (fileName.Length > 60)
                            {
                                fileName = fileName.Substring(0, 60);
                            }
                            // The copy and the record are created under the patient's internal
                            // identifier resolved from the fiscal code. A null result means
                            // nothing was stored, and that aborts the send below.
                            Beans.Allegato allegato = MedicPatientInsertFileOnMobileFromWeb(identificativoOnSite, filePath, fileName);

                            if (allegato != null)
                            {
                                string nomeFile_System = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HealthBook.exe");

                                string cripta = "cripta";
                                if (!string.IsNullOrEmpty(cripta) && cripta.StringToLogic() && File.Exists(nomeFile_System))
                                {
                                    DialogResult mbInvioCriptato = System.Windows.Forms.MessageBox.Show(
                                        "Vuoi vedere il documento in forma leggibile? \n\nattenzione se stai usando un PC condiviso \nci potrebbero essere rischi di privacy.",
                                        "Salute Personale", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                                    if (mbInvioCriptato == DialogResult.Yes)
                                    {
                                        // Opens the stored document by starting the application's
                                        // own executable from the base directory. The query string
                                        // carries ID_ESA, the patient's code, the document id
                                        // taken from the attachment's Id, and visualizza=true.
                                        string query = "ID_ESA=" + dataManager_.User.IdMw.IdEsa;
                                        query += "&codice=" + identificativoOnSite;
                                        query += "&id_Documento=" + new Beans.IdMwGeneric(allegato.Id).IdEsa;
                                        query += "&visualizza=true";

                                        Process process = new Process
                                        {
                                            StartInfo = { Arguments = query, FileName = nomeFile_System }
                                        };

                                        process.Start();
                                    }
                                }
                            }
                            else
                            {
                                // The send is abandoned, so the request stays pending and can be
                                // answered again.
                                System.Windows.Forms.MessageBox.Show("Impossibile salvare l'allegato in cartella." + Environment.NewLine + "La richiesta resta da evadere.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }

                            #endregion
                        }
                    }
                    break;

                case "appuntamento":
                    AppointmentRequest a = (AppointmentRequest)dataGridViewRow.DataBoundItem;
                    res.MessaggioID = a.RichiestaID;
                    res.TipoRisposta = a.TipoRisposta;
                    res.Accettato = accetta;
                    res.Risposta = notaeConfezioniPropostePerPaziente;
                    break;

                case "misura":

                    // A measure is answered with SetMeasureAcceptance outside the try below, so a
                    // failure here goes straight to the caller. The local Measure is updated at
                    // once with the note, the answer time and the acceptance.
                    Measure misura = (Measure)dataGridViewRow.DataBoundItem;

                    MeasureAcceptanceDto dto = new MeasureAcceptanceDto();
                    dto.MisuraId = misura.GUID;
                    dto.NotaMedico = notaeConfezioniPropostePerPaziente;
                    dto.Accettata = accetta;
                    mmgCrud.SetMeasureAcceptance(mmgAuthentication, dto);
                    misura.NotaMedico = dto.NotaMedico;
                    misura.DataRisposta = DateTime.Now;
                    misura.Accettata = accetta;
                    // Only when the user chose email in OnClick_Conferma are the measure's
                    // detailed values forwarded through InviaDatiAvanzatiAAssistenzaOnSite.
                    if (emailModal)
                        InviaDatiAvanzatiAAssistenzaOnSite(misura);
                    break;

                default:
                    break;
            }

            String errorMessage = String.Empty;
            valoreDelRitorno = false;
            try
            {
                // Measures were already sent above, so for them nothing is sent here and
                // errorMessage stays empty, which means no message box appears.
                if (tipoPendenzaOnSite != "misura")
                {
                    mmgCrud.SetPatientResponse(mmgAuthentication, res);
                    errorMessage = "Proposta inviata con successo.";
                }
                valoreDelRitorno = true;
            }
            catch (Exception exc)
            {
                errorMessage = "Proposta non inviata.";
                errorMessage += Environment.NewLine + exc.Message;
            }

            if (!String.IsNullOrEmpty(errorMessage))
            {
                System.Windows.Forms.MessageBox.Show(errorMessage, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // Nothing was sent: the request stays to answer.
            if (!valoreDelRitorno)
                return false;

            // Reached only after a successful send. The owner's total drops by one for each
            // answered row.
            HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).PendenzeTotali--;

            var elementoRiga = dataGridViewRow.DataBoundItem;
            // The row is marked answered in memory, so the colouring and the panel treat it as
            // done until the next reload replaces the list.
            if (elementoRiga is BaseMessage item)
            {
                item.Stato = "Completata";
                item.Risposta = res.Risposta;
                item.DataRisposta = DateTime.Now;
            }
            // Appointments also record the decision, which OnCellFormatting_ColoraRighe shows as
            // green or coral.
            if (tipoPendenzaOnSite == "appuntamento")
                ((AppointmentRequest)elementoRiga).Accettata = accetta;
            dgvPendenze.Refresh();
            aggiornaContatoriPendenze();

            // Hides the buttons and disables the reply after each answered row, so a second click
            // cannot resend the same selection.
            dataGridVisibleControl(false, false, false, false);
            return valoreDelRitorno;
        }

        private Beans.Allegato MedicPatientInsertFileOnMobileFromWeb(string idPazienteMw, string fullPath, string annotazione)
        {
            // Checked before the try, so a missing file is not logged here and propagates to the
            // caller's handler.
            if (!System.IO.File.Exists(fullPath))
            {
                throw new Exception("Il file non esiste.");
            }

            try
            {
                string dirName = global::Utility.GenericUtils.GetDirImmagini();

                string fileName = Path.GetFileName(fullPath);
                var extension = Path.GetExtension(fileName);
                // The copy gets a new GUID name with the same extension. For example, "esito.PDF"
                // becomes "<guid>.PDF" in the images directory.
                fileName = Guid.NewGuid().ToString() + extension;
                fileName = Path.Combine(dirName, fileName);
                System.IO.File.Copy(fullPath, fileName);

                string cripta = "cripta";
                if (!string.IsNullOrEmpty(cripta) && cripta.StringToLogic())
                {
                    // Encrypts the copy in place. Its result is not used, and storing goes on
                    // either way.
                    CriptaESostituisciFile(fileName);
                }

                MilleBridge.Adapter.Interface.IAllegatiAdapter<Beans.Allegato> allegatiModel =
                   new MilleBridge.Adapter.AllegatiAdapter(
                       HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner)._connectionParams);

                Beans.Allegato a = new Beans.Allegato();
                a.Id = MilleBridge.MilleBridgeUtility.getUid6();

                // getUid6 is called again until CheckRowid finds no attachment of this patient
                // with that id, so the stored Id is unique for the patient.
                while (allegatiModel.CheckRowid(idPazienteMw, a.Id).Count > 0)
                {
                    a.Id = MilleBridge.MilleBridgeUtility.getUid6();
                }

                a.IdPazienteMw = new Beans.IdMwPatient(idPazienteMw);
                a.DataInserimento = DateTime.Now;
                a.DataAggiornamento = a.DataInserimento;
                a.NomeFile = System.IO.Path.GetFileName(fileName);
                a.FullPathName = fileName;
                a.NomeDirectory = dirName;

                // The type is chosen from the lower-cased extension: .jpg, .jpeg and .png give
                // Immagine and anything else gives Documento. For example, "x.JPEG" counts as an
                // image.
                if (a.NomeFile.ToLowerInvariant().EndsWith(".jpg") ||
                    a.NomeFile.ToLowerInvariant().EndsWith(".jpeg") ||
                    a.NomeFile.ToLowerInvariant().EndsWith(".png"))
                {
                    a.Tipo = Beans.TipoAllegato.Immagine;
                }
                else
                {
                    a.Tipo = Beans.TipoAllegato.Documento;
                }

                a.Riferimento = "MyHealthBook";
                a.Annotazione = annotazione;
                a.Pagina = 0;
                a.IdMedico = dataManager_.User.IdMw;
                a.Titolo = "Documento inviato dall'utente";
                a.Testo = null;

                // The new attachment is returned only when Store reports success; a false result
                // or any exception in this block gives null.
                if (allegatiModel.Store(new System.Collections.Generic.List<Beans.Allegato> { a }, true))
                {
                    return a;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// Cripta il file se non è già criptato e lo sostituisce al file originario
        /// </summary>
        public bool CriptaESostituisciFile(string fullPath)
        {
            // Returns true when the file already passes IsEncrypted or when it has been replaced
            // by an encrypted copy. After a failure the temp file is removed and the value reached
            // so far is returned.
            bool criptato = false;
            String pathFileTemp = null;
            try
            {
                String nomeFile = Path.GetFileName(fullPath);
                pathFileTemp = Path.Combine(Path.GetTempPath(), "temp_" + nomeFile);

                bool isEncrypted = false;
                // The stream is closed at the end of the using block, before encryption, so the
                // original file is not held open when it is overwritten below.
                using (FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read))
                {
                    if (!IsEncrypted(fs))
                    {
                        isEncrypted = true;
                    }
                    else
                    {
                        criptato = true;
                    }
                }

                if (isEncrypted)
                {
                    // Encrypts into "temp_<name>" in the system temp folder; the original is
                    // replaced only if that file exists afterwards.
                    EncryptAttachment(fullPath, pathFileTemp);
                }

                if (File.Exists(pathFileTemp) && isEncrypted)
                {
                    // Clears ReadOnly first, because File.Copy with overwrite cannot replace a
                    // read-only target.
                    File.SetAttributes(fullPath, File.GetAttributes(fullPath) & ~FileAttributes.ReadOnly);
                    File.Copy(pathFileTemp, fullPath, true);
                    criptato = true;
                    File.Delete(pathFileTemp);
                }

            }
            catch (Exception ex)
            {
                log.Error(ex);
                if (!String.IsNullOrEmpty(pathFileTemp) && File.Exists(pathFileTemp))
                {
                    File.Delete(pathFileTemp);
                }

            }
            return criptato;
        }

        /// <summary>
        /// Verifica se il file è criptato
        /// </summary>
        public bool IsEncrypted(Stream cs)
        {
            bool isEncrypted = false;
            try
            {
                // Any exception from the check is logged and reported as not encrypted.
                isEncrypted = new global::Utility.CryptoAttachment().IsEncrypted(cs);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return isEncrypted;
        }

        /// <summary>
        /// Cripta il file di input nel file di output
        /// </summary>
        public bool EncryptAttachment(string inFile, string outFile)
        {
            bool cripta = false;

            try
            {
                // True only if EncryptFile returned without throwing; errors are logged.
                new global::Utility.CryptoAttachment().EncryptFile(inFile, outFile);
                cripta = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return cripta;
        }

        private void InviaDatiAvanzatiAAssistenzaOnSite(Measure misura)
        {
            try
            {
                // Looks up the patient through the owner's connection parameters under the
                // holder's IdMw. If the patient is not found, a message is shown and nothing is
                // sent.
                PazienteService pazienteService = new PazienteService(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner)._connectionParams);

                dataManager_.AggiuntiUtenteinUt_Story(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).user_id_mb, HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).nome_utente_mb);

                Beans.PazienteMW paziente = pazienteService.GetPazienteByCodiceFiscale(user.IdMw, idPazienteOnSite);

                if (paziente == null)
                {
                    System.Windows.Forms.MessageBox.Show("Paziente non trovato!", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                String identificativoOnSite = paziente.IdMw.IdEsa;

                // misureDto lists are searched by GUID in a fixed order: BMI, heart rate,
                // glycaemia, INR, pressure, temperature, SpO2, breathing rate. The first kind with
                // a match is sent, and the method returns. BMI and pressure use FindAll because
                // one GUID can span several records, each carrying part of the values.
                var recordsBmi = misureDto.BMIS.FindAll(item => item.GUID == misura.GUID);
                if (recordsBmi != null && recordsBmi.Count > 0)
                {
                    InviaDatiAvanzatiAssistenzaOnSiteByBMI(pazienteService, identificativoOnSite, recordsBmi);
                    return;
                }

                var recordFcDto = misureDto.FCS.Find(item => item.GUID == misura.GUID);
                if (recordFcDto != null)
                {
                    InviaDatiAvanzatiAssistenzaOnSiteByHeartRate(pazienteService, identificativoOnSite, recordFcDto);
                    return;
                }

                var recordGlycema = misureDto.Glicemie.Find(item => item.GUID == misura.GUID);
                if (recordGlycema != null)
                {
                    InviaDatiAvanzatiAssistenzaOnSiteByGlycema(pazienteService, identificativoOnSite, recordGlycema);
                    return;
                }

                var recordInr = misureDto.INRS.Find(item => item.GUID == misura.GUID);
                if (recordInr != null)
                {
                    InviaDatiAvanzatiAAssistenzaOnSiteINR(pazienteService, identificativoOnSite, recordInr);
                    return;
                }

                var recordsPa = misureDto.PAS.FindAll(item => item.GUID == misura.GUID);
                if (recordsPa != null && recordsPa.Count > 0)
                {
                    InviaDatiAvanzatiAAssistenzaOnSiteByPressure(pazienteService, identificativoOnSite, recordsPa);
                    return;
                }

                var recordTemperatura = misureDto.Temperature.Find(item => item.GUID == misura.GUID);
                if (recordTemperatura != null)
                {
                    InviaDatiAvanzatiAAssistenzaOnSiteByTemperature(pazienteService, identificativoOnSite, recordTemperatura);
                    return;
                }

                var recordOXYGEN = misureDto.SPO2S.Find(item => item.GUID == misura.GUID);
                if (recordOXYGEN != null)
                {
                    InviaDatiAvanzatiAssistenzaOnSiteByOxygenSpO2(pazienteService, identificativoOnSite, recordOXYGEN);
                    return;
                }

                // A GUID with no match in any list sends nothing and shows no message.
                var recordRespiriratoria = misureDto.FRS.Find(item => item.GUID == misura.GUID);
                if (recordRespiriratoria != null)
                {
                    InviaDatiAvanzatiAssistenzaOnSiteByBreathFrequency(pazienteService, identificativoOnSite, recordRespiriratoria);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or the send is logged and shown. The acceptance has
                // already been sent by InviaRisposta, so it is not undone.
                log.Error(ex);
                System.Windows.Forms.MessageBox.Show("Errore:" + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void InviaDatiAvanzatiAssistenzaOnSiteByGlycema(PazienteService pazienteService, string identificativoOnSiteService, Glicemia recordGlycema)
        {
            Beans.Glicemia glicemia = new Beans.Glicemia();

            // Like the other senders, it builds a record dated at the detection time, with the
            // owner's user_id_mb as doctor, the patient's identifier and a fixed "OK" result.
            glicemia.DataEsecuzione = recordGlycema.DataRilevazione;
            glicemia.IdMedico = new Beans.IdMwUser(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).user_id_mb);
            glicemia.IdPazienteMw = new Beans.IdMwUser(identificativoOnSiteService);
            glicemia.Valore = recordGlycema.Glucosio.ToString();
            glicemia.Risultato = "OK";

            pazienteService.SetGlicemiaPaziente(glicemia);
        }

        private void InviaDatiAvanzatiAAssistenzaOnSiteByPressure(PazienteService pazienteService, string identificativoOnSite, List<PA>
            recordsPa)
        {
            Beans.MisurePressione misurapressione = new Beans.MisurePressione();


            // The last non-zero systolic and diastolic values win. For example, records {130, 0}
            // and {0, 85} give Massima "130" and Minima "85". The date comes from the first
            // record.
            foreach (var recordPa in recordsPa)
            {
                if (recordPa.Massima != 0.0F)
                {
                    misurapressione.Massima = recordPa.Massima.ToString();
                }

                if (recordPa.Minima != 0.0F)
                {
                    misurapressione.Minima = recordPa.Minima.ToString();
                }
            }

            misurapressione.DataEsecuzione = recordsPa[0].DataRilevazione;
            misurapressione.IdMedico = new Beans.IdMwUser(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).user_id_mb);
            misurapressione.IdPazienteMw = new Beans.IdMwUser(identificativoOnSite);
            misurapressione.Nota = "OK";

            pazienteService.SetMisurePressionePaziente(misurapressione);
        }

        private void InviaDatiAvanzatiAssistenzaOnSiteByHeartRate(PazienteService pazienteService, string identificativoOnSiteService, FC recordFcDto)
        {
            // Heart rate is stored as a MisurePressione with only FrequenzaCardiaca filled in.
            Beans.MisurePressione misura = new Beans.MisurePressione();
            misura.DataEsecuzione = recordFcDto.DataRilevazione;
            misura.IdMedico = new Beans.IdMwUser(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).user_id_mb);
            misura.IdPazienteMw = new Beans.IdMwUser(identificativoOnSiteService);
            misura.FrequenzaCardiaca = recordFcDto.Frequenza.ToString();
            misura.Nota = "OK";

            pazienteService.SetMisurePressionePaziente(misura);

        }

        private void InviaDatiAvanzatiAAssistenzaOnSiteINR(PazienteService pazienteService, string identificativoOnSiteService, INR recordInr)
        {
            Beans.Accertamento inr = new Beans.Accertamento();
            inr.DataEsecuzione = recordInr.DataRilevazione;
            inr.IdMedico = new Beans.IdMwUser(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).user_id_mb);
            inr.IdPazienteMw = new Beans.IdMwUser(identificativoOnSiteService);
            inr.ValoreBreve = recordInr.Valore.ToString();
            inr.Risultato = "OK";
            pazienteService.SetINRPaziente(inr);
        }

        private void InviaDatiAvanzatiAssistenzaOnSiteByBMI(PazienteService pazienteService, string identificativoOnSite, List<BMI>
            recordsBmi)
        {
            Beans.Peso pesoBasic = null;
            Beans.Altezza altezzaBasic = null;
            Beans.BMI bmiBasic = null;

            // Each record sends weight, height and BMI separately, and only when they are
            // non-zero. The beans keep the last one sent, for the fallback below.
            foreach (var recordBmi in recordsBmi)
            {
                if (recordBmi.Peso != 0.0F)
                {
                    pesoBasic = new Beans.Peso();
                    pesoBasic.DataEsecuzione = recordBmi.DataRilevazione;
                    pesoBasic.IdMedico = new Beans.IdMwUser(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).user_id_mb);
                    pesoBasic.IdPazienteMw = new Beans.IdMwUser(identificativoOnSite);
                    pesoBasic.Valore = recordBmi.Peso.ToString();
                    pesoBasic.Nota = "OK";

                    pazienteService.SetPesoPaziente(pesoBasic);
                }

                if (recordBmi.Altezza != 0.0F)
                {
                    altezzaBasic = new Beans.Altezza();
                    altezzaBasic.DataEsecuzione = recordBmi.DataRilevazione;
                    altezzaBasic.IdMedico = new Beans.IdMwUser(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).user_id_mb);
                    altezzaBasic.IdPazienteMw = new Beans.IdMwUser(identificativoOnSite);
                    altezzaBasic.Valore = recordBmi.Altezza.ToString();
                    altezzaBasic.Nota = "OK";

                    pazienteService.SetAltezzaPaziente(altezzaBasic);
                }

                if (recordBmi.IndiceBMI != 0.0F)
                {
                    bmiBasic = new Beans.BMI();
                    bmiBasic.DataEsecuzione = recordBmi.DataRilevazione;
                    bmiBasic.IdMedico = new Beans.IdMwUser(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).user_id_mb);
                    bmiBasic.IdPazienteMw = new Beans.IdMwUser(identificativoOnSite);
                    bmiBasic.Valore = recordBmi.IndiceBMI.ToString();
                    bmiBasic.Nota = "OK";

                    pazienteService.SetBMIPaziente(bmiBasic);
                }
            }

            // When no BMI was sent but a weight and a height were, BMI is computed from them with
            // the height taken in centimetres and rounded to two decimals. For example, "80" and
            // "180" give 80 / (1.8 × 1.8) = 24.691…, which becomes 24.69. The strings were written
            // and are read with the same current culture.
            if (bmiBasic == null && pesoBasic != null && altezzaBasic != null)
            {
                var bmi = Convert.ToDouble(pesoBasic.Valore) / ((Convert.ToDouble(altezzaBasic.Valore) / 100) * (Convert.ToDouble(altezzaBasic.Valore) / 100));
                bmi = (double)Math.Round((decimal)bmi, 2, MidpointRounding.AwayFromZero);

                bmiBasic = new Beans.BMI();
                bmiBasic.DataEsecuzione = pesoBasic.DataEsecuzione;
                bmiBasic.IdMedico = new Beans.IdMwUser(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).user_id_mb);
                bmiBasic.IdPazienteMw = new Beans.IdMwUser(identificativoOnSite);
                bmiBasic.Valore = bmi.ToString();

                pazienteService.SetBMIPaziente(bmiBasic);
            }
        }

        private void InviaDatiAvanzatiAAssistenzaOnSiteByTemperature(PazienteService pazienteService, string identificativoOnSite, Temperatura recordTemperatura)
        {
            Beans.Accertamento temperatura = new Beans.Accertamento();
            temperatura.DataEsecuzione = recordTemperatura.DataRilevazione;
            temperatura.IdMedico = new Beans.IdMwUser(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).user_id_mb);
            temperatura.IdPazienteMw = new Beans.IdMwUser(identificativoOnSite);
            temperatura.ValoreBreve = recordTemperatura.Valore.ToString();
            temperatura.Risultato = "OK";

            pazienteService.SetTemperaturaPaziente(temperatura);
        }
        private void InviaDatiAvanzatiAssistenzaOnSiteByOxygenSpO2(PazienteService pazienteService, string identificativoOnSite, SPO2 recordOXYGEN)
        {
            Beans.Accertamento ossigeno_spO2 = new Beans.Accertamento();
            ossigeno_spO2.DataEsecuzione = recordOXYGEN.DataRilevazione;
            ossigeno_spO2.IdMedico = new Beans.IdMwUser(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).user_id_mb);
            ossigeno_spO2.IdPazienteMw = new Beans.IdMwUser(identificativoOnSite);
            ossigeno_spO2.ValoreBreve = recordOXYGEN.Valore.ToString();
            ossigeno_spO2.Risultato = "OK";

            pazienteService.SetSaturazionePaziente(ossigeno_spO2);
        }
        private void InviaDatiAvanzatiAssistenzaOnSiteByBreathFrequency(PazienteService pazienteService, string identificativoOnSite, FR recordRespiriratoria)
        {
            Beans.Accertamento breathFrequency = new Beans.Accertamento();
            breathFrequency.DataEsecuzione = recordRespiriratoria.DataRilevazione;
            breathFrequency.IdMedico = new Beans.IdMwUser(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).user_id_mb);
            breathFrequency.IdPazienteMw = new Beans.IdMwUser(identificativoOnSite);
            breathFrequency.ValoreBreve = recordRespiriratoria.Valore.ToString();
            breathFrequency.Risultato = "OK";

            pazienteService.SetFRPaziente(breathFrequency);
        }
        #endregion

        #region Tooltip invio messaggio
        private void inviaMessaggioTooltip(object sender, System.EventArgs e)
        {
            toolTip.SetToolTip(btnInviaMessaggio, "Invia messaggio");
        }

        private void ricettaBiancaTooltip(object sender, System.EventArgs e)
        {
            toolTip.SetToolTip(chkRicettaBianca, "Segna la terapia come prescritta su ricetta bianca");
        }

        #endregion

        #region Utility
        public void StoptWaitForSelectPatient()
        {
            // Ends the wait in verificaPazienteSelezionato early. If nobody is waiting, the signal
            // stays until the next Reset.
            attesaSelezionePaziente.Set();
        }

        private bool InviaRispostaPrescrizioni(bool accetta, bool statusModificationIsValid,
            string notaeConfezioniPropostePerPaziente)
        {
            bool invioSuccesso = false;
            bool bDaPrescrivereTerapia = false;
            MMGCrud mmgCrud = new MMGCrud();
            ResponseDto res = new ResponseDto();
            Beans.Paziente pazienteSelezionato = null;

            // Only an acceptance needs the right patient open; a refusal keeps pazienteSelezionato
            // null and never reaches the prescribing call, which requires accetta.
            if (accetta && !verificaPazienteSelezionato(out pazienteSelezionato))
            {
                return false;
            }

            invioSuccesso = false;
            string messaggioEsito;

            try
            {
                // Each selected request is answered on its own, and rows that have MINSAN are
                // prescribed again first. If an exception stops the loop, the rows already
                // answered stay completed and counted, and the message asks the user to answer
                // again.
                foreach (DataGridViewRow item in dgvPendenze.SelectedRows)
                {
                    PrescriptionRequest richiesta = (PrescriptionRequest)item.DataBoundItem;

                    if (richiesta != null)
                    {
                        if (richiesta.MINSAN != "" & accetta)
                        {
                            // Prescrivi terapia
                            dataManager_.RiprescriviTerapia(richiesta.FARMACO, richiesta.MINSAN, string.Empty, pazienteSelezionato.IdMw.IdEsa, richiesta.Confezioni, richiesta.TerapiaId);
                            bDaPrescrivereTerapia = true;
                        }
                        // Rispondi
                        res.MessaggioID = richiesta.RichiestaID;
                        res.TipoRisposta = richiesta.TipoRisposta;
                        res.Accettato = accetta;
                        // An accepted answer with the checkbox ticked gets a suffix. For example,
                        // "Ritira" becomes "Ritira - Terapia prescritta su 'Ricetta bianca'".
                        res.Risposta = (notaeConfezioniPropostePerPaziente) + (accetta && chkRicettaBianca.Checked ? " - Terapia prescritta su 'Ricetta bianca'" : string.Empty);
                        mmgCrud.SetPatientResponse(mmgAuthentication, res);
                        // Rimozione della propostaTerapia dalla pendenze
                        HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).PendenzeTotali--;
                        aggiornaContatoriPendenze();

                        richiesta.Stato = "Completata";
                        richiesta.Risposta = res.Risposta;
                        richiesta.DataRisposta = DateTime.Now;
                        richiesta.Accettata = accetta;
                    }
                }

                // Counted after the loop over the same selection, so a single row gets the
                // singular wording and several rows the plural.
                bool isMoreSelectedRow = dgvPendenze.SelectedRows.Count > 1;
                if (accetta)
                {
                    if (bDaPrescrivereTerapia)
                    {
                        messaggioEsito = (isMoreSelectedRow ? "Prescrizione terapie" : "Prescrizione terapia") + " inviata al paziente."
                            + Environment.NewLine + "MyHealthBook si chiuderà ora per mostrarti la ricetta in stampa.";
                    }
                    else
                    {
                        messaggioEsito = "Risposta "
                            + (isMoreSelectedRow ? "alle richieste inviata" : "alla richiesta inviata") + Environment.NewLine
                            + "al paziente e archiviazione effettuata con successo.";
                    }
                }
                else
                {
                    messaggioEsito = (isMoreSelectedRow ? "Rifiuto alle richieste" : "Rifiuto alla richiesta") + " inviato"
                        + Environment.NewLine
                        + "al paziente e archiviazione effettuata con successo.";
                }
                invioSuccesso = true;
            }
            catch (Exception exc)
            {
                messaggioEsito = "Errore durante l'invio della risposta. Evadi nuovamente la richiesta.";
                messaggioEsito += Environment.NewLine + exc.Message;
            }

            MessageBox.Show(messaggioEsito, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            // When a therapy was prescribed, the owner window is minimised even if a later row
            // failed.
            if (bDaPrescrivereTerapia)
            {
                HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).WindowState = FormWindowState.Minimized;
            }
            //DataGridView
            dgvPendenze.Refresh();
            //Aggiorna bottoni
            dataGridVisibleControl(false, false, false, false);
            // Blocks the UI thread for two seconds before dataManager_ is asked to check messages
            // again.
            Thread.Sleep(2000);

            dataManager_.ForzaControlloMessaggi();
            return invioSuccesso;
        }

        private bool verificaPazienteSelezionato(out Beans.Paziente pazienteSelezionato)
        {
            bool pazienteIsOk = false;
            pazienteSelezionato = dataManager_.GetUltimoPazienteSelezionatoLight();

            // If the patient already selected has the request's fiscal code, nothing changes.
            if (pazienteSelezionato?.CodiceFiscale == idPazienteOnSite)
            {
                pazienteIsOk = true;
            }
            else
            {
                var idMedico = dataManager_.GetIdMwProfessionistaByCodiceFiscale(idMedicoOnSite);
                var idPaziente = dataManager_.GetIdPazienteByCodiceFiscaleAndTitolare(idPazienteOnSite, idMedico);
                // A signal left from an earlier selection must not end this wait.
                attesaSelezionePaziente.Reset();
                // The patient is changed on another task while this thread pumps messages once and
                // then waits up to 10000 ms on the shared event. The selection is read again
                // afterwards whether the wait ended by signal or by timeout.
                new System.Threading.Tasks.Task(() => dataManager_.SetCurrentPatient(idPaziente)).Start();
                System.Windows.Forms.Application.DoEvents();
                attesaSelezionePaziente.WaitOne(10000);
                pazienteSelezionato = dataManager_.GetUltimoPazienteSelezionatoLight();
                // A null or different patient after the wait shows a warning and returns false, so
                // the caller sends nothing.
                if (pazienteSelezionato == null || (pazienteSelezionato != null && pazienteSelezionato.CodiceFiscale != idPazienteOnSite))
                {
                    System.Windows.Forms.MessageBox.Show("Impossibile selezionare il paziente in cartella."
                        + Environment.NewLine
                        + "Invia la risposta alla richiesta dalla pendenza fino a quando evaderai con successo la richiesta", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    pazienteIsOk = false;
                }
                else pazienteIsOk = true;
            }

            return pazienteIsOk;
        }

        /// <summary>
        /// Ricarica le pendenze dopo l'invio della risposta
        /// </summary>
        private void RicaricaPendenzeDopoInvio()
        {
            // After a successful send, the pending list is fetched again from the server rather
            // than being updated in place.
            OnClick_ManageLoadingAndUpdate();
        }

        /// <summary>
        /// Filtra le pendenze tramite i radio button
        /// Gestisce il caricamento dei dati nella grid view
        /// </summary>
        private void applicaFiltriEGestisciCaricamento()
        {
            MMGCheck mmgCheck;
            // History is fetched once into newPendingRequestsDto and reused until that field is
            // set back to null. Measures go through the combo filter, which also decides the
            // ordering, and return without the refresh at the end.
            if (rbStorico.Checked)
            {
                if (newPendingRequestsDto == null)
                {
                    mmgCheck = new MMGCheck();
                    newPendingRequestsDto = mmgCheck.GetRequests(mmgAuthentication, idPazienteOnSite, tipoPendenzaOnSite, 30);
                }
                switch (tipoPendenzaOnSite)
                {
                    case "messaggio":
                        bsPendenze.DataSource = newPendingRequestsDto.Messaggi;
                        break;

                    case "prescrizione":
                        bsPendenze.DataSource = newPendingRequestsDto.Prescrizioni;
                        break;

                    case "appuntamento":
                        bsPendenze.DataSource = newPendingRequestsDto.Appuntamenti;
                        break;

                    case "misura":
                        OnSelectedIndexChanged_FiltraMisure(null, null);
                        return;
                }
            }
            else if (rbAssegnazioni.Checked && tipoPendenzaOnSite == "messaggio")
            {
                if (newPendingRequestsDto == null)
                {
                    // premuto bottone assegnazioni
                    MMGCheck mmgCheckAssegnazioni = new MMGCheck();
                    newPendingRequestsDto = mmgCheckAssegnazioni.GetRequests(mmgAuthentication, idPazienteOnSite, tipoPendenzaOnSite, 30);
                }
                bsPendenze.DataSource = newPendingRequestsDto.Messaggi.FindAll(m => m.Messaggio.Equals("Assegnazione appuntamento"));
            }
            else
            {
                // The pending view keeps every item whose Stato is not "Completata", so answered
                // rows with another state such as "Risposto" stay visible.
                switch (tipoPendenzaOnSite)
                {
                    case "messaggio":
                        bsPendenze.DataSource = pendingRequestsDto.Messaggi.FindAll(item => item.Stato != "Completata");
                        break;

                    case "prescrizione":
                        // Binding is suspended while the prescription list is swapped and resumed
                        // afterwards.
                        bsPendenze.SuspendBinding();
                        bsPendenze.DataSource = pendingRequestsDto.Prescrizioni.FindAll(item => item.Stato != "Completata");
                        bsPendenze.ResumeBinding();
                        Application.DoEvents();
                        break;

                    case "appuntamento":
                        bsPendenze.DataSource = pendingRequestsDto.Appuntamenti.FindAll(item => item.Stato != "Completata");
                        break;

                    case "misura":
                        OnSelectedIndexChanged_FiltraMisure(null, null);
                        return;
                }
            }
            dgvPendenze.Refresh();
            Application.DoEvents();
        }


        /// <summary>
        /// Recupera le richieste e aggiorna dataGridView
        /// </summary>
        private void OnClick_ManageLoadingAndUpdate()
        {
            try
            {
                MMGCheck mmgCheck = new MMGCheck();

                // Fetches the pending list again and rebinds it. For measures, SetDataGridSource
                // also reloads misureDto. The filter is then reapplied according to the checked
                // radio button.
                pendingRequestsDto = mmgCheck.GetPendingRequests(mmgAuthentication, idPazienteOnSite);
                SetDataGridSource(pendingRequestsDto);
                applicaFiltriEGestisciCaricamento();
                // With no rows left there is no current item to refresh the panel, so the texts of
                // the answered item are cleared here.
                if (dgvPendenze.RowCount <= 0)
                {
                    txtMessaggio.Text = "";
                    txtRisposta.Text = "";
                    txtNota.Text = "";
                }

            }
            catch (Exception ex)
            {
                log.Error(ex + " OnClick_ManageLoadingAndUpdate");
                MessageBox.Show("Errore: " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Configura dataGridView per accettare le richieste
        /// a seconda della tipologia
        /// </summary>
        private void SetDataGridSource(PendingRequestsDto pendenze)
        {
            MMGCrud mmgCrud;
            // For each kind, the BindingSource is first given the item type and then the list. A
            // missing list is replaced inside the DTO itself, so later FindAll calls on
            // pendingRequestsDto always have a list to work on.
            switch (tipoPendenzaOnSite)
            {
                case "messaggio":
                    bsPendenze.DataSource = typeof(DtoMessage);
                    if (pendenze.Messaggi == null)
                    {
                        pendenze.Messaggi = new List<DtoMessage>();
                    }

                    bsPendenze.DataSource = pendenze.Messaggi;
                    break;

                case "prescrizione":
                    bsPendenze.DataSource = typeof(PrescriptionRequest);
                    if (pendenze.Prescrizioni == null)
                    {
                        pendenze.Prescrizioni = new List<PrescriptionRequest>();
                    }

                    bsPendenze.DataSource = pendenze.Prescrizioni;
                    break;

                case "appuntamento":
                    bsPendenze.DataSource = typeof(AppointmentRequest);
                    if (pendenze.Appuntamenti == null)
                    {
                        pendenze.Appuntamenti = new List<AppointmentRequest>();
                    }

                    bsPendenze.DataSource = pendenze.Appuntamenti;
                    break;

                case "misura":
                    mmgCrud = new MMGCrud();
                    // Loads the patient's detailed measures used when forwarding by email. The
                    // call is repeated on every reload.
                    misureDto = mmgCrud.GetMeasures(mmgAuthentication, idPazienteOnSite, false, true);
                    bsPendenze.DataSource = typeof(Measure);
                    if (pendenze.Misure == null)
                    {
                        pendenze.Misure = new List<Measure>();
                    }

                    bsPendenze.DataSource = pendenze.Misure;
                    break;

                default:
                    break;
            }

            // Removing before adding keeps exactly one subscription, however many times the source
            // is reset.
            bsPendenze.CurrentChanged -= OnSelectedChanged_UpdateControlStatus;
            bsPendenze.CurrentChanged += OnSelectedChanged_UpdateControlStatus;
        }
        #endregion Utility


        #region Conferma richiesta messaggio

        #region Bottone conferma
        private void OnClick_Conferma(object sender, EventArgs e)
        {
            // The owner's activity ping is paused while answering. Every exception is caught
            // below, so the resume on the last line always runs.
            HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).PingTimerActivity(false);
            try
            {
                Cursor = Cursors.WaitCursor;

                if (dgvPendenze.SelectedRows.Count > 0)
                {
                    if (tipoPendenzaOnSite == "prescrizione")
                    {
                        // Prescriptions are answered as one batch with patient selection and
                        // prescribing. The other kinds are answered row by row through
                        // InviaRisposta.
                        InviaRispostaPrescrizioni(accetta: true, statusModificationIsValid: true, txtRisposta.Text);
                    }
                    else
                    {
                        bool forceChangeToPatient = true;
                        bool sendToMail = false;

                        if (tipoPendenzaOnSite == "misura")
                        {
                            // The email question is asked once for all selected measures, not once
                            // for each row.
                            sendToMail = MessageBox.Show("Inviare i dati al medico ospedaliero via email?", "MyHealthBook", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes;
                        }

                        foreach (DataGridViewRow item in dgvPendenze.SelectedRows)
                        {
                            if (!InviaRisposta(accetta: true, statusModificationIsValid: true, txtRisposta.Text, item, sendToMail))
                            {
                                forceChangeToPatient = false;
                            }
                        }
                        // The notice appears only when every selected measure was accepted without
                        // a false result.
                        if (tipoPendenzaOnSite == "misura" & forceChangeToPatient)
                            MessageBox.Show("Nota in invio, attendi che cambi lo stato in COMPLETATA per vedere aggiornata la pendenza.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                else
                {
                    MessageBox.Show("Seleziona la pendenza sulla quale eseguire questa operazione.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (IOException ioexc)
            {
                // An IOException, such as a file in use while an email is being sent, gets its own
                // message; other errors show their text.
                System.Windows.Forms.MessageBox.Show("Non puoi eseguire questa azione durante l'invio della mail. Riprova.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                log.Error(ioexc);
            }
            catch (Exception exc)
            {
                log.Error(exc + " Button_Ok_Click_Respond_To_Mmg_Request");
                System.Windows.Forms.MessageBox.Show("Errore: " + exc.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).PingTimerActivity(true);
        }
        #endregion
        private void confermaTooltip(object sender, EventArgs e)
        {
            toolTip.SetToolTip(btnOK, "Conferma messaggio");
        }
        private void annullaTooltip(object sender, EventArgs e)
        {
            toolTip.SetToolTip(btnAnnulla, "Forza azione");
        }
        #region Bottone rifiuto
        /// <summary>
        /// Invia il rifiuto delle richieste selezionate
        /// </summary>
        private void OnClick_Rifiuta(object sender, EventArgs e)
        {
            // Refuses every selected row the same way Conferma accepts them, but without email and
            // without checking each row's result. Nothing happens when no row is selected.
            HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).PingTimerActivity(false);
            try
            {
                Cursor = Cursors.WaitCursor;

                if (dgvPendenze.SelectedRows.Count > 0)
                {
                    if (tipoPendenzaOnSite == "prescrizione")
                    {
                        InviaRispostaPrescrizioni(accetta: false, statusModificationIsValid: true, txtRisposta.Text);
                    }
                    else
                    {
                        foreach (DataGridViewRow item in dgvPendenze.SelectedRows)
                        {
                            InviaRisposta(accetta: false, statusModificationIsValid: true, txtRisposta.Text, item);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                log.Error(exc + " Button_Cancel_Click_Respond_To_Mmg_Request");
                System.Windows.Forms.MessageBox.Show("Errore: " + exc.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).PingTimerActivity(true);
        }

        #endregion

        private void OnCheckedChanged_Filtro(object sender, EventArgs e)
        {
            // A radio switch raises CheckedChanged for the button turning off and for the one
            // turning on. The work is therefore done twice, and the last run sees the final state.
            impostaControlliDati();
            applicaFiltriEGestisciCaricamento();
        }

        private void OnCellFormatting_ColoraRighe(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridViewCell cellaStato = null;
            try
            {
                // Kinds whose rows have no "Stato" column make this lookup throw. The exception is
                // swallowed, cellaStato stays null, and the kind-specific rules below decide the
                // colour.
                cellaStato = dgvPendenze.Rows[e.RowIndex].Cells["Stato"];
            }
            catch
            {
            }
            try
            {
                // Any row that is not "Completata" or "Risposto" is light yellow, whatever its
                // kind.
                if (cellaStato != null && cellaStato.Value?.ToString() != "Completata" && cellaStato.Value?.ToString() != "Risposto")
                {
                    e.CellStyle.BackColor = Color.LightYellow;
                }
                else if (tipoPendenzaOnSite == "appuntamento")
                {
                    // Answered appointments are green with an "accepted" tooltip when Accettata is
                    // true, and coral with a "refused" tooltip otherwise, including when it is
                    // null.
                    if (dgvPendenze.Rows[e.RowIndex].Cells["Accettata"].Value != null && dgvPendenze.Rows[e.RowIndex].Cells["Accettata"].Value.ToString().ToLower() == "true")
                    {
                        e.CellStyle.BackColor = Color.LightGreen;
                        dgvPendenze.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = "Appuntamento accettato";
                    }
                    else
                    {
                        e.CellStyle.BackColor = Color.LightCoral;
                        dgvPendenze.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = "Appuntamento rifiutato";
                    }
                }
                else if (tipoPendenzaOnSite == "prescrizione")
                {
                    // Answered prescriptions turn coral only when Accettata has a value other than
                    // true; a null leaves the default colour.
                    if (dgvPendenze.Rows[e.RowIndex].Cells["Accettata"].Value != null && dgvPendenze.Rows[e.RowIndex].Cells["Accettata"].Value.ToString().ToLower() != "true")
                    {
                        e.CellStyle.BackColor = Color.LightCoral;
                        dgvPendenze.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = "Richiesta rifiutata";
                    }
                }
                else if (tipoPendenzaOnSite == "misura")
                {
                    // Measures stay light yellow until Accettata is true.
                    if (dgvPendenze.Rows[e.RowIndex].Cells["Accettata"].Value == null || dgvPendenze.Rows[e.RowIndex].Cells["Accettata"].Value.ToString().ToLower() != "true")
                    {
                        e.CellStyle.BackColor = Color.LightYellow;
                    }
                }
                else
                {
                    e.CellStyle.BackColor = Color.White;
                }

                // For notes-only prescriptions, with an empty MINSAN, the pack count is shown
                // blank. A null MINSAN does not equal "", so its count is kept.
                if (tipoPendenzaOnSite == "prescrizione" && e.ColumnIndex == dgvPendenze.Columns["Confezioni"].Index)
                {
                    if (dgvPendenze.Rows[e.RowIndex].Cells["MINSAN"].Value?.ToString() == "")
                    {
                        e.Value = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(this, ex);
                MessageBox.Show("Errore: " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private string DownloadDocumentFromUrl(Document documento)
        {
            // Url is resolved against siteURI; an absolute Url replaces the base.
            Uri indirizzo = new Uri(new Uri(siteURI), documento.Url);
            string cartellaTemp = Path.GetFullPath(Path.GetTempPath());
            // Slashes become underscores and GetFileName then drops any directory part that
            // remains. For example, "referti/2/esito.pdf" becomes "referti_2_esito.pdf".
            string nomeFile = Path.GetFileName(documento.Filename.Replace("/", "_"));
            if (string.IsNullOrEmpty(nomeFile))
            {
                throw new InvalidOperationException("Nome del file non valido.");
            }
            string percorsoFile = Path.GetFullPath(Path.Combine(cartellaTemp, nomeFile));
            // The full path must stay directly in the temp folder. For example, a name of ".."
            // resolves to the parent folder and is rejected.
            if (!string.Equals(Path.GetDirectoryName(percorsoFile)?.TrimEnd(Path.DirectorySeparatorChar),
                    cartellaTemp.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Nome del file non valido.");
            }
            if (File.Exists(percorsoFile))
            {
                // An existing file with the same name is deleted first. The download goes through
                // the proxy of mmgAuthentication and is held in memory before being written.
                File.Delete(percorsoFile);
            }
            using (WebClient client = new WebClient())
            {
                client.Proxy = (IWebProxy)mmgAuthentication.Proxy;
                byte[] contenuto = client.DownloadData(indirizzo);
                File.WriteAllBytes(percorsoFile, contenuto);
            }
            return percorsoFile;
        }

        private void OnCellPainting_IconaAllegato(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Applies only to the message button column and to data rows, not to the header.
            if (tipoPendenzaOnSite == "messaggio" && ((DataGridView)sender).Columns[e.ColumnIndex] is DataGridViewButtonColumn && e.RowIndex >= 0)
            {
                if (dgvPendenze.Rows[e.RowIndex].Cells["Document"].Value != null && !string.IsNullOrEmpty(dgvPendenze.Rows[e.RowIndex].Cells["Document"].Value.ToString()))
                {
                    e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    // The cell background is painted first, then the attachment icon loaded from
                    // the assembly resources is drawn at 18×18 with a 1-pixel offset. Handled
                    // stops the grid from drawing the button over it.
                    e.Paint(e.CellBounds, DataGridViewPaintParts.All);
                    using (Stream icona = Assembly.GetExecutingAssembly().GetManifestResourceStream("HealthBook.Resources.allegato.png"))
                    using (Image allegato = Image.FromStream(icona))
                    {
                        e.Graphics.DrawImage(allegato, e.CellBounds.Left + 1, e.CellBounds.Top + 1, 18, 18);
                    }
                    e.Handled = true;
                    return;
                }
                // Rows without a Document get a left padding wider than the 20-pixel column, so
                // the button has no visible area.
                dgvPendenze.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = new DataGridViewCellStyle { Padding = new Padding(100, 0, 0, 0) };
            }
        }

        #region Selezione evasione richieste con solo note
        //Selezione / deselezione
        private void OnCLick_SelectAll(object sender, EventArgs e)
        {
            // Applies the same selection to every row and refreshes the panel after each one.
            // After the loop the panel reflects the whole selection.
            foreach (DataGridViewRow item in dgvPendenze.Rows)
            {
                item.Selected = selezionaTutto;
                dataGridVisibleControl();
            }
            selezionaTutto = !selezionaTutto;
            // After the first click all rows are selected and the button reads "Deseleziona
            // tutto".
            btnSelezionaTutto.Text = selezionaTutto ? "Seleziona tutto" : "Deseleziona tutto";
        }
        #endregion


        #region Invia messaggio al paziente
        private void OnClick_InviaMessaggio(object sender, EventArgs e)
        {
            try
            {
                // The managed patient gives only the name shown in the form. The patient record
                // found by fiscal code under the user's IdMw is required, and without it the form
                // does not open.
                PazienteGestito pazienteGestito = HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner).GetPazienteGestito(idPazienteOnSite, idMedicoOnSite);
                Beans.PazienteMW currentPatient = new PazienteService(HealthBook.Utility.GenericUtility.DirectCast<HealthBook.Forms.frmMonitorSalutePersonale>(owner)._connectionParams).GetPazienteByCodiceFiscale(dataManager_.User.IdMw, idPazienteOnSite);
                if (currentPatient == null)
                {
                    System.Windows.Forms.MessageBox.Show("Paziente non trovato!", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                frmInviaMessaggio frmMessaggio = new frmInviaMessaggio(mmgAuthentication, idPazienteOnSite, currentPatient.IdMw, pazienteGestito != null ? pazienteGestito.Nominativo : string.Empty, this, dataManager_);

                if (frmMessaggio.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // A sent message makes the history cache stale, so it is dropped. It is
                    // reloaded now only if a view that uses it is showing.
                    newPendingRequestsDto = null;
                    if (rbStorico.Checked || rbAssegnazioni.Checked)
                        applicaFiltriEGestisciCaricamento();
                }
            }
            catch (Exception ex)
            {
                // An error whose text contains "error_request_public_key" gets its own
                // explanation; any other error shows its message.
                if (ex.Message.ToLower().Contains("error_request_public_key"))
                {
                    System.Windows.Forms.MessageBox.Show("Errore nella procedura di invio!"
                        + Environment.NewLine
                        + "Se stai utilizzando il \"flusso SSO\", esci da \"Salutepersonale\"" + Environment.NewLine + " rieseguendo il Login non utilizzare l'esecuzione in automatico, " + Environment.NewLine + "è necessario " +
                        "inserire i dati nel programma.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Errore: " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                log.Error(ex);
            }
        }

        #endregion

        #region Filtro misure e ordinamento
        private void OnSelectedIndexChanged_FiltraMisure(object sender, EventArgs e)
        {
            // Ignored during construction, when impostaComboBox changes the selection.
            if (loading)
                return;
            try
            {
                // With "TUTTE", history keeps only self-measurements and the pending view keeps
                // those not yet accepted. Both lists are sorted newest first.
                if (cmbTipoMisura.SelectedValue.ToString() == "TUTTE")
                {
                    if (rbStorico.Checked)
                        bsPendenze.DataSource = newPendingRequestsDto.Misure.FindAll(item => item.Automisurazione).OrderByDescending(m => m.DataRilevazione).ToList();
                    else
                        bsPendenze.DataSource = pendingRequestsDto.Misure.FindAll(m => m.Accettata != true).OrderByDescending(m => m.DataRilevazione).ToList();
                }
                else
                {
                    // A specific type keeps measures whose Nota, up to its first ':', equals one
                    // of the key's '|'-separated tags. For example, key "A|B" keeps Nota "B: 72".
                    // These filters do not check Accettata or Automisurazione. A Nota with no ':'
                    // makes Substring throw, and the error is shown.
                    string[] tipiMisura = cmbTipoMisura.SelectedValue.ToString().Split('|');
                    if (rbStorico.Checked)
                        bsPendenze.DataSource = newPendingRequestsDto.Misure.Where(m => tipiMisura.Contains(m.Nota.Substring(0, m.Nota.IndexOf(":")))).ToList().OrderByDescending(m => m.DataRilevazione).ToList();
                    else
                        bsPendenze.DataSource = pendingRequestsDto.Misure.Where(m => tipiMisura.Contains(m.Nota.Substring(0, m.Nota.IndexOf(":")))).ToList().OrderByDescending(m => m.DataRilevazione).ToList();
                }
                dgvPendenze.Refresh();
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore: " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                log.Error(ex);
            }
        }

        private void OnColumnHeaderMouseClick_Ordina(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The unbound button column has no DataPropertyName, so clicks on its header are
            // ignored.
            if (string.IsNullOrEmpty(dgvPendenze.Columns[e.ColumnIndex].DataPropertyName))
                return;
            if (e.ColumnIndex == ultimaColonnaOrdinata)
                ordinamentoCrescente = !ordinamentoCrescente;
            // The column name is used as a property name through reflection, so it relies on the
            // generated columns being named after the item's properties.
            string nomeColonna = dgvPendenze.Columns[e.ColumnIndex].Name;
            switch (tipoPendenzaOnSite)
            {
                case "messaggio":
                    // Sorts the bound list by the chosen property into a new list and rebinds it.
                    // Rebinding moves the current row to the first row, which refreshes the panel.
                    // The cast holds because every filter binds a List of the kind's type.
                    bsPendenze.DataSource = ordinamentoCrescente
                        ? ((List<DtoMessage>)bsPendenze.DataSource).OrderBy(m => m.GetType().GetProperty(nomeColonna).GetValue(m)).ToList()
                        : ((List<DtoMessage>)bsPendenze.DataSource).OrderByDescending(m => m.GetType().GetProperty(nomeColonna).GetValue(m)).ToList();
                    break;

                case "prescrizione":
                    bsPendenze.DataSource = ordinamentoCrescente
                        ? ((List<PrescriptionRequest>)bsPendenze.DataSource).OrderBy(m => m.GetType().GetProperty(nomeColonna).GetValue(m)).ToList()
                        : ((List<PrescriptionRequest>)bsPendenze.DataSource).OrderByDescending(m => m.GetType().GetProperty(nomeColonna).GetValue(m)).ToList();
                    break;

                case "appuntamento":
                    bsPendenze.DataSource = ordinamentoCrescente
                        ? ((List<AppointmentRequest>)bsPendenze.DataSource).OrderBy(m => m.GetType().GetProperty(nomeColonna).GetValue(m)).ToList()
                        : ((List<AppointmentRequest>)bsPendenze.DataSource).OrderByDescending(m => m.GetType().GetProperty(nomeColonna).GetValue(m)).ToList();
                    break;

                case "misura":
                    bsPendenze.DataSource = ordinamentoCrescente
                        ? ((List<Measure>)bsPendenze.DataSource).OrderBy(m => m.GetType().GetProperty(nomeColonna).GetValue(m)).ToList()
                        : ((List<Measure>)bsPendenze.DataSource).OrderByDescending(m => m.GetType().GetProperty(nomeColonna).GetValue(m)).ToList();
                    break;
            }
            ultimaColonnaOrdinata = e.ColumnIndex;
            dgvPendenze.Refresh();
            Application.DoEvents();
        }

        private void txtRisposta_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The warning appears once the text has reached the 200-character MaxLength, on every
            // later key press, Backspace included.
            if (txtRisposta.Text.Length == txtRisposta.MaxLength)
            {
                MessageBox.Show("Hai raggiunto il numero massimo di caratteri consentiti: " + txtRisposta.MaxLength.ToString());
            }
        }
        #endregion
        #endregion

        private void apriAllegato(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // aprire solo documento
            if (sender is DataGridView d)
                if (d.Columns[e.ColumnIndex] is DataGridViewButtonColumn && e.RowIndex >= 0)
                {
                    // The message comes from bsPendenze.Current, the row the grid has made
                    // current. A message with no Document fails inside the download and shows the
                    // generic error.
                    var message = (DtoMessage)bsPendenze.Current;
                    try
                    {
                        percorsoAllegatoAperto = DownloadDocumentFromUrl(message.Document);

                        // The downloaded file is opened with the program associated with its type.
                        var procc = new Process { StartInfo = { FileName = percorsoAllegatoAperto } };
                        procc.Start();

                        // Blocks the UI thread for five seconds before subscribing to Exited. When
                        // the viewer closes, the file is deleted.
                        System.Threading.Thread.Sleep(5000);
                        procc.EnableRaisingEvents = true;
                        procc.Exited += DeleteDownFilesOnWorking;
                    }
                    catch (IOException ioexc)
                    {
                        System.Windows.Forms.MessageBox.Show("Invio mail in corso attendere il termine dell'invio"
                                        + Environment.NewLine
                                        + "e riprovare a scaricare l'allegato."
                                        , SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        log.Error(ioexc);
                    }
                    catch (Exception exc)
                    {
                        System.Windows.Forms.MessageBox.Show("Errore durante il download dell'allegato: " + exc.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        log.Error(exc);
                    }
                }
        }
        private void DeleteDownFilesOnWorking(object sender, EventArgs e)
        {
            try
            {
                // Deletes whatever path percorsoAllegatoAperto holds when the viewer exits; any
                // failure, such as a file still in use, is ignored.
                File.Delete(percorsoAllegatoAperto);
            }
            catch (Exception)
            {
            }

        }

        #endregion

        #region Event Arg
        /// <summary>
        /// Carries the patient, doctor, kind and id to the handlers of AggiornaPendenzePaziente.
        /// </summary>
        public class AggiornaPendenzePazienteEventArgs : EventArgs
        {
            public string idPaziente { get; set; }
            public string idMedico { get; set; }
            public string tipoPendenza { get; set; }
            public int id { get; set; }
        }
        #endregion
    }
}
