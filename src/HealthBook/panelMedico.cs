/*
 * A WinForms user control that shows one doctor's profile in three areas: the username and contact
 * fields, a grid of surgeries (locations) and a grid of messages sent to patients. The constructor
 * stores the objects the caller passes in and sets which controls are enabled from the user type,
 * then inizializza binds both grids and styles their columns. Surgery add and delete go through
 * MMGCalendarInfo with the JWT token, and message and profile calls go through MMGCrud. Both lists
 * are shared with the caller: the surgery list and the notification cache dictionary are changed
 * in place. Owner must point to a frmMonitorSalutePersonale before the save or settings buttons
 * are used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using Beans;
using MyHealthBook.Client;
using log4net;
using HealthBook.Forms;
using HealthBook.Utility;
using HealthBook.Properties;
using Millennium.Millewin.Contract;
using MyHealthBook.Web.Api.Dto;
using MilleBridge;
using TipoUtente = Eu.Dedalus.MilleCommons.Beans.TipoUtente;
using DBConnectionParams = Utility.DBConnectionParams;

namespace HealthBook
{
    public class panelMedico : UserControl
    {
        /// <summary>
        /// Logger used by the grid setup methods, the delete handlers and the add handler. These
        /// log the exception and then show a message box.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("HealthBook", "panelMedico");

        /// <summary>
        /// Profile data for the doctor. salvaDati overwrites its fiscal code, mobile, email and
        /// organization in place before the remote save, so a failed save still leaves the new
        /// values in this object.
        /// </summary>
        private DoctorDto2 _medico;
        /// <summary>
        /// The caller's own list, not a copy. refreshAmbulatori rewrites each item's name and
        /// address, and the add and delete handlers add or remove items, so the caller sees every
        /// change.
        /// </summary>
        public List<MilleLocation> _ambulatori;
        /// <summary>
        /// Supplies the JwtToken, Timeout, Proxy and MMGUser that every service call in this
        /// control uses.
        /// </summary>
        private MMGAuthentication mmgAuth;
        private User utente;
        private DBConnectionParams connectionParams;
        /// <summary>
        /// Written only through the Owner setter. salvaDati and link_Click cast it to
        /// frmMonitorSalutePersonale, so it has to be that form before either one runs.
        /// </summary>
        private Object _Owner;
        private IMillewin dataManager;
        /// <summary>
        /// Notification cache shared with the caller and keyed by fiscal code. inizializza reads it
        /// with _medico.CodiceFiscale, while RefreshMessaggi and the delete handler replace entries
        /// under mmgAuth.MMGUser.CodiceFiscale.
        /// </summary>
        private Dictionary<string, List<NotificationDto2>> _userMsgForPatientsList;

        private IContainer components = null;
        private TextBox textBoxUser;
        private GroupBox groupBoxAmbulatori;
        private GroupBox groupBoxContatti;
        private TextBox textBoxCellulare;
        private TextBox textBoxDoctorMail;
        private PictureBox pictureBoxMail;
        private PictureBox pictureBoxCellulare;
        private Label labelUser;
        private Label labelTitle;
        private PictureBox pictureBoxTitle;
        private Button buttonGravatar;
        private DataGridView dataGridViewAmbulatorio;
        private Button buttonAddAmbulatorio;
        private PictureBox pictureBoxAmbulatori;
        private GroupBox groupBoxMessaggi;
        private Button buttonInviaNotifica;
        private DataGridView dataGridViewMessaggiPaziente;
        private PictureBox pictureBoxMessaggi;
        private Button buttonRefreshDoctor;
        private Label labelAmbulatorioNonSelezionato;
        private ToolTip toolTip1;

        /// <summary>
        /// Write-only property. It exists only so the host form can give this panel a way to reach
        /// it.
        /// </summary>
        public Object Owner
        {
            set
            {
                this._Owner = value;
            }
        }

        /// <summary>
        /// Costruttore del Form
        /// </summary>
        /// <param name="utente"></param>
        public panelMedico(User utente, MMGAuthentication mmgAuth, DoctorDto2 utenteHealthBook, List<MilleLocation> ambulatori, IMillewin dataManager, DBConnectionParams connectionParams, Dictionary<string, List<NotificationDto2>> usrMsgForPatientsList)
        {
            // Has to run first, because every line below reads or changes controls that it
            // creates.
            InitializeComponent();
            this._medico = utenteHealthBook;
            this.mmgAuth = mmgAuth;
            this.utente = utente;
            this.dataManager = dataManager;
            this._ambulatori = ambulatori;
            // Starts disabled and is enabled by the TextChanged handlers. inizializza fills the
            // contact boxes after this line, so for a MEDICO with a stored mobile or email the
            // button is already enabled when the panel appears.
            buttonRefreshDoctor.Enabled = false;
            // Only MEDICO users can add surgeries, send messages or edit contacts. Every other user type
            // sees these controls read-only.
            buttonAddAmbulatorio.Enabled = dataManager.User.Tipo == TipoUtente.MEDICO;
            buttonInviaNotifica.Enabled = dataManager.User.Tipo == TipoUtente.MEDICO;
            textBoxCellulare.ReadOnly = !(dataManager.User.Tipo == TipoUtente.MEDICO);
            textBoxDoctorMail.ReadOnly = !(dataManager.User.Tipo == TipoUtente.MEDICO);
            this.connectionParams = connectionParams;
            this._userMsgForPatientsList = usrMsgForPatientsList;
            // Runs last, because it reads _medico, connectionParams and the notification cache,
            // which are assigned above.
            inizializza();
        }



        /// <summary>
        /// Inizializza il pannello con i dati della posizione e dell'utente
        /// </summary>
        private void inizializza()
        {
            // Adds to the designer text "Medico", so the title becomes "Medico - " followed by the
            // surname, a space and the first name. The constructor calls this only once, so the
            // suffix is added once.
            labelTitle.Text = labelTitle.Text + " - " + utente.Cognome + " " + utente.Nome;
            // The read-only username comes from the database connection and the user's IdMw. It is
            // not taken from the profile DTO.
            textBoxUser.Text = HealthBook.Utility.GenericUtility.GetAzureUsername(connectionParams, utente.IdMw);

            // Empty or null values are skipped, so the box stays blank and does not raise
            // TextChanged.
            if (!string.IsNullOrEmpty(_medico.Cellulare))
            {
                textBoxCellulare.Text = _medico.Cellulare;
            }

          
            if (!string.IsNullOrEmpty(_medico.EMAIL))
            {
                textBoxDoctorMail.Text = _medico.EMAIL;
            }

            // The warning shows only when the list is empty and the profile's permissions grant
            // "AMB". With one or more surgeries, or without the permission, it stays hidden. The
            // add and delete handlers repeat this same test.
            labelAmbulatorioNonSelezionato.Visible = _ambulatori.Count == 0 && HealthBook.Utility.GenericUtility.PermessoConcesso(_medico.Permessi, "AMB");

            // Binds the list before caricaDatiUtenteAmbulatorio runs, because that method finds
            // columns by property name and they must already exist.
            refreshAmbulatori();

            dataGridViewAmbulatorio.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            dataGridViewAmbulatorio.RowPrePaint += dataGridViewAmbulatorio_RowPrePaint;
            dataGridViewAmbulatorio.RowHeadersVisible = false;
            // Under Mono a grid makes its columns from the data when its window is made, and
            // makes none once AutoGenerateColumns is off: the windows are made first.
            IntPtr handle = dataGridViewAmbulatorio.Handle;

            // Column styling comes after binding and after the handle is created, so the lookups
            // by name find the generated columns.
            caricaDatiUtenteAmbulatorio();
            dataGridViewAmbulatorio.Refresh();

            List<NotificationDto2> notifiche;
            // se è già presente nel dizionario lo prendo dalla cache
            if (_userMsgForPatientsList.ContainsKey(_medico.CodiceFiscale))
            {
                notifiche = _userMsgForPatientsList[_medico.CodiceFiscale];
            }
            else // altrimeti va a cercarlo
            {
                // On a cache miss the notifications are fetched once and stored. Any later panel
                // built with the same dictionary for the same fiscal code reuses them without
                // calling the service.
                MMGCrud mmgCrud = new MMGCrud();
                notifiche = mmgCrud.GetNotifications(mmgAuth, true);
                _userMsgForPatientsList.Add(_medico.CodiceFiscale, notifiche);
            }

            // Bound before caricaDatiMessaggi for the same reason as the surgery grid: the columns
            // to style must already exist.
            dataGridViewMessaggiPaziente.DataSource = notifiche;
            dataGridViewMessaggiPaziente.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            dataGridViewMessaggiPaziente.RowPrePaint += dataGridViewMessaggiPaziente_RowPrePaint;
            dataGridViewMessaggiPaziente.RowHeadersVisible = false;
            // Creates the messages grid's handle for the same reason as the surgery grid's handle
            // above.
            handle = dataGridViewMessaggiPaziente.Handle;

            caricaDatiMessaggi();
            dataGridViewMessaggiPaziente.Refresh();

            // Processes pending window messages before control returns to the constructor and then
            // to the caller.
            System.Windows.Forms.Application.DoEvents();
        }

        private void refreshAmbulatori()
        {
            // Appends " - " plus the address to the name and then clears the address, so each item
            // is merged once: name "Studio" with address "Via Roma 1" becomes "Studio - Via Roma 1",
            // and a later call (after an add or remove, or on a new panel on the same list) leaves it.
            _ambulatori.FindAll(a => !string.IsNullOrEmpty(a.address)).ForEach(a => a.name = (a.name + " - " + a.address).TrimStart());
            // Clears the address on every item, including ones that had none. This keeps the merge
            // above from running again and also leaves the hidden address column empty.
            _ambulatori.ForEach(a => a.address = string.Empty);
            // A List<T> raises no change events. The add and delete handlers therefore set
            // DataSource to null first, so assigning the same list here rebinds it and shows the
            // changed rows.
            dataGridViewAmbulatorio.DataSource = _ambulatori;
        }

        void dataGridViewMessaggiPaziente_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Fits each row's height to its content just before the row paints.
            dataGridViewMessaggiPaziente.AutoResizeRow(e.RowIndex);
        }


        void dataGridViewAmbulatorio_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            try
            {
                // Failures while resizing are shown in a message box and not thrown, so one bad
                // row does not stop painting.
                dataGridViewAmbulatorio.AutoResizeRow(e.RowIndex);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore : " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }


        /// <summary>
        /// Inizializza l'elenco dei messaggi
        /// </summary>
        private void caricaDatiMessaggi()
        {
            #region "Notifiche"
            try
            {
                // Removes any context menu from the messages grid.
                dataGridViewMessaggiPaziente.ContextMenuStrip = null;
                // Turned off only after the columns were generated from NotificationDto2's
                // properties, so those columns stay and are styled below. Any failed lookup or
                // index lands in the catch, and the columns after it are left unstyled.
                this.dataGridViewMessaggiPaziente.AutoGenerateColumns = false;

                int num = -1;
                // date
                num = GenericUtility.GetColIndex("Date", this.dataGridViewMessaggiPaziente.Columns);
                // Date and Enabled are hidden. The visible order is Message at 0, DateInserted at
                // 1, DateRead at 2 and the delete button at 3.
                dataGridViewMessaggiPaziente.Columns[num].Visible = false;

                // enabled
                num = GenericUtility.GetColIndex("Enabled", this.dataGridViewMessaggiPaziente.Columns);
                dataGridViewMessaggiPaziente.Columns[num].Visible = false;

                // message
                num = GenericUtility.GetColIndex("Message", this.dataGridViewMessaggiPaziente.Columns);
                dataGridViewMessaggiPaziente.Columns[num].Visible = true;
                // The visible widths are 290 + 80 + 80 + 20 = 470 pixels, which fits inside the
                // grid's 485-pixel width set in InitializeComponent.
                dataGridViewMessaggiPaziente.Columns[num].Width = 290;
                dataGridViewMessaggiPaziente.Columns[num].HeaderText = "Messaggio";
                dataGridViewMessaggiPaziente.Columns[num].ReadOnly = true;
                dataGridViewMessaggiPaziente.Columns[num].DisplayIndex = 0;

                // dateInserted
                num = GenericUtility.GetColIndex("DateInserted", this.dataGridViewMessaggiPaziente.Columns);
                dataGridViewMessaggiPaziente.Columns[num].Visible = true;
                // Each date column gets its own new style, so setting Format affects only that
                // column. The values show as two-digit day, two-digit month and four-digit year.
                dataGridViewMessaggiPaziente.Columns[num].DefaultCellStyle = new DataGridViewCellStyle();
                dataGridViewMessaggiPaziente.Columns[num].DefaultCellStyle.Format = "dd/MM/yyyy";
                dataGridViewMessaggiPaziente.Columns[num].Width = 80;
                dataGridViewMessaggiPaziente.Columns[num].HeaderText = "Inviato";
                dataGridViewMessaggiPaziente.Columns[num].ReadOnly = true;
                dataGridViewMessaggiPaziente.Columns[num].DisplayIndex = 1;

                // dateRead
                num = GenericUtility.GetColIndex("DateRead", this.dataGridViewMessaggiPaziente.Columns);
                dataGridViewMessaggiPaziente.Columns[num].Visible = true;
                dataGridViewMessaggiPaziente.Columns[num].DefaultCellStyle = new DataGridViewCellStyle();
                dataGridViewMessaggiPaziente.Columns[num].DefaultCellStyle.Format = "dd/MM/yyyy";
                dataGridViewMessaggiPaziente.Columns[num].Width = 80;
                dataGridViewMessaggiPaziente.Columns[num].HeaderText = "Letto";
                dataGridViewMessaggiPaziente.Columns[num].ReadOnly = true;
                dataGridViewMessaggiPaziente.Columns[num].DisplayIndex = 2;

                // cancella
                if (dataManager.User.Tipo == TipoUtente.MEDICO)
                {
                    DataGridViewButtonColumn rowCancel = new DataGridViewButtonColumn();
                    rowCancel.Name = "delete";
                    rowCancel.HeaderText = "";
                    rowCancel.Width = 20;
                    rowCancel.DisplayIndex = 3;
                    dataGridViewMessaggiPaziente.Columns.Add(rowCancel);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The full exception, stack included, goes to the log, and only the message goes
                // to the user.
                log.Error(ex.ToString() + " ... zzzz");
                MessageBox.Show("Errore : " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Hand); return;
            }

        }
        /// <summary>
        /// Inizializza la lista degli ambulatori
        /// </summary>
        private void caricaDatiUtenteAmbulatorio()
        {
            #region "Ambulatori"
            try
            {
                dataGridViewAmbulatorio.ContextMenuStrip = null;
                // Same approach as the messages grid: generated columns are kept, then hidden or
                // styled by name. A failed lookup stops the styling at that point and reports the
                // error.
                dataGridViewAmbulatorio.AutoGenerateColumns = false;

                // Hides id, Row, address, practitionerId and organizationId. The grid then shows
                // name, physicalType, mode and typeCode, in that order.
                dataGridViewAmbulatorio.Columns[GenericUtility.GetColIndex("id", this.dataGridViewAmbulatorio.Columns)].Visible = false;
                dataGridViewAmbulatorio.Columns[GenericUtility.GetColIndex("Row", this.dataGridViewAmbulatorio.Columns)].Visible = false;
                dataGridViewAmbulatorio.Columns[GenericUtility.GetColIndex("address", this.dataGridViewAmbulatorio.Columns)].Visible = false;
                dataGridViewAmbulatorio.Columns[GenericUtility.GetColIndex("practitionerId", this.dataGridViewAmbulatorio.Columns)].Visible = false;
                dataGridViewAmbulatorio.Columns[GenericUtility.GetColIndex("organizationId", this.dataGridViewAmbulatorio.Columns)].Visible = false;

                int num = -1;
                // name
                num = GenericUtility.GetColIndex("name", this.dataGridViewAmbulatorio.Columns);
                dataGridViewAmbulatorio.Columns[num].Visible = true;
                // The visible widths are 250 + 90 + 60 + 60 + 20 = 480 pixels, within the
                // 485-pixel grid.
                dataGridViewAmbulatorio.Columns[num].Width = 250;
                dataGridViewAmbulatorio.Columns[num].HeaderText = "Nome";
                dataGridViewAmbulatorio.Columns[num].ReadOnly = true;
                dataGridViewAmbulatorio.Columns[num].DisplayIndex = 0;

                // physicalType
                num = GenericUtility.GetColIndex("physicalType", this.dataGridViewAmbulatorio.Columns);
                dataGridViewAmbulatorio.Columns[num].Visible = true;
                dataGridViewAmbulatorio.Columns[num].Width = 90;
                dataGridViewAmbulatorio.Columns[num].HeaderText = "Tipo";
                dataGridViewAmbulatorio.Columns[num].ReadOnly = true;
                dataGridViewAmbulatorio.Columns[num].DisplayIndex = 1;

                // mode
                num = GenericUtility.GetColIndex("mode", this.dataGridViewAmbulatorio.Columns);
                dataGridViewAmbulatorio.Columns[num].Visible = true;
                dataGridViewAmbulatorio.Columns[num].Width = 60;
                dataGridViewAmbulatorio.Columns[num].HeaderText = "Modo";
                dataGridViewAmbulatorio.Columns[num].ReadOnly = true;
                dataGridViewAmbulatorio.Columns[num].DisplayIndex = 2;

                // typeCode
                num = GenericUtility.GetColIndex("typeCode", this.dataGridViewAmbulatorio.Columns);
                dataGridViewAmbulatorio.Columns[num].Visible = true;
                dataGridViewAmbulatorio.Columns[num].Width = 60;
                dataGridViewAmbulatorio.Columns[num].HeaderText = "Codice";
                dataGridViewAmbulatorio.Columns[num].ReadOnly = true;
                dataGridViewAmbulatorio.Columns[num].DisplayIndex = 3;

                // cancella
                if (dataManager.User.Tipo == TipoUtente.MEDICO)
                {
                    DataGridViewButtonColumn rowCancel = new DataGridViewButtonColumn();
                    rowCancel.Name = "delete";
                    rowCancel.HeaderText = "";
                    rowCancel.Width = 20;
                    rowCancel.DisplayIndex = 4;
                    dataGridViewAmbulatorio.Columns.Add(rowCancel);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.ToString() + " ... zzzz");
                MessageBox.Show("Errore : " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Hand); return;
            }

            #endregion
        }
        /// <summary>
        /// Returns true only when the remote save and the owner update both succeed. Each failure
        /// shows its own message and returns false, and buttonRefreshDoctor_Click uses the result
        /// to decide whether to confirm.
        /// </summary>
        private bool salvaDati()
        {

            try
            {
                log.Debug("Salvataggio dati medico");

                // The fiscal code is copied from the logged-in user, and the contacts are copied
                // from the text boxes as they currently read, empty strings included.
                _medico.CodiceFiscale = utente.CodiceFiscale;
                _medico.Cellulare = textBoxCellulare.Text;
                _medico.EMAIL = textBoxDoctorMail.Text;

                // This inner try covers the database lookup, the remote save and the owner update,
                // with a message specific to the doctor. The outer catch only sees failures in the
                // three assignments above.
                try
                {
                    MMGCrud mmgCrud = new MMGCrud();

                    // The storage object is disposed as soon as the organization is read. The
                    // profile then carries that one organization as a single-item list.
                    using (MilleDbStorage mill = new MilleDbStorage(this.connectionParams))
                    {                        
                        string organization = mill.getOrganization();
                        _medico.OrganizationId = new List<string> { organization };
                    }
                    mmgCrud.setDatiMedico(mmgAuth, _medico);                    
                    // Any entry for this fiscal code is removed before the add, so the owner's
                    // collection never gets the key twice after repeated saves.
                    GenericUtility.DirectCast<frmMonitorSalutePersonale>(_Owner)._datiMedicoList.Remove(this.utente.CodiceFiscale);
                    GenericUtility.DirectCast<frmMonitorSalutePersonale>(_Owner)._datiMedicoList.Add(this.utente.CodiceFiscale, _medico);

                }
                catch (Exception exMMG)
                {
                    MessageBox.Show("Errore Medico di Famiglia : " + Environment.NewLine + "Non è stato possibile aggiornare i dati del medico.\r\n" + exMMG.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore :" + Environment.NewLine + "Errore nella modifica della posizione.\r\n" + ex.Message + "\r\nContattare l'assistenza tecnica", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            return true;
        }

        private void buttonRefreshDoctor_MouseHover(object sender, EventArgs e)
        {
            // Sets the tooltip text again on each hover. The text is never changed anywhere else.
            toolTip1.SetToolTip(this.buttonRefreshDoctor, "Aggiorna profilo");
        }

        private void buttonGravatar_MouseHover(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.buttonGravatar, "Cambia Icona");
        }

        private void link_Click(object sender, EventArgs e)
        {
            // Wired to buttonGravatar's Click. The work is handed to the owner form, so Owner must
            // already be set.
            GenericUtility.DirectCast<frmMonitorSalutePersonale>(_Owner).SavePractitionerSettings();
        }

        private void dataGridViewMessaggiPaziente_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Reacts only to the button column, and only in data rows; a header row has RowIndex
            // -1.
            if ((sender as DataGridView).Columns[e.ColumnIndex] is System.Windows.Forms.DataGridViewButtonColumn && e.RowIndex >= 0)
            {



                try
                {
                    // Reads the item from CurrentRow, not from e.RowIndex, and casts it to the
                    // type bound in inizializza.
                    NotificationDto2 notifica = (NotificationDto2)dataGridViewMessaggiPaziente.CurrentRow.DataBoundItem;
                    // The dialog appears only for messages containing that newsletter text,
                    // because && short-circuits. Answering No stops here, and Yes goes on to the
                    // delete below. A null Message throws and lands in the catch.
                    if (notifica.Message.Contains("Il tuo medico ha aggiornato il campo Newsletter")
                        && System.Windows.Forms.MessageBox.Show("Attenzione!" + System.Environment.NewLine + "Il messaggio selezionato non può essere eliminato!", SalutePersonale.programName, MessageBoxButtons.YesNo, MessageBoxIcon.Information ) == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }
                    MMGCrud mmgCrud = new MMGCrud();
                    // After deleting by id, the steps match RefreshMessaggi: fetch the list again,
                    // rebind it and replace the cache entry.
                    mmgCrud.DeleteMessaggioATutti(mmgAuth, notifica.Id);
                    List<NotificationDto2> notifiche = mmgCrud.GetNotifications(this.mmgAuth, true);
                    dataGridViewMessaggiPaziente.DataSource = notifiche;
                    this._userMsgForPatientsList.Remove(this.mmgAuth.MMGUser.CodiceFiscale);
                    this._userMsgForPatientsList.Add(this.mmgAuth.MMGUser.CodiceFiscale, notifiche);
                    MessageBox.Show("Messaggio eliminato", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Attenzione!\r\n" + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    log.Error(ex);
                    return;
                }
            }
        }

        private void dataGridViewMessaggiPaziente_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // TEST and ASSISTENTE users keep default painting for every cell.
            if (this.dataManager.User.Tipo == TipoUtente.TEST || this.dataManager.User.Tipo == TipoUtente.ASSISTENTE)
            { return; }

            if ((sender as DataGridView).Columns[e.ColumnIndex] is System.Windows.Forms.DataGridViewButtonColumn && e.RowIndex >= 0)
            {
                // The column is found by the name "delete". The cell gets the trash icon only when
                // its value is non-empty. Otherwise it gets a style with 100 pixels of left
                // padding.
                if (this.dataGridViewMessaggiPaziente.Rows[e.RowIndex].Cells["delete"].Value != null && !string.IsNullOrEmpty(this.dataGridViewMessaggiPaziente.Rows[e.RowIndex].Cells["delete"].Value.ToString()))
                {
                    e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    // Paints the cell's background and borders first and then draws the 18x18 icon
                    // one pixel inside the top-left corner. Handled stops the grid from painting
                    // over it.
                    e.Paint(e.CellBounds, DataGridViewPaintParts.All);
                    // The embedded image is opened and disposed on each paint of a qualifying
                    // cell.
                    using (Stream myStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("HealthBook.Resources.trash.png"))
                    using (Image trash = Image.FromStream(myStream))
                    {
                        e.Graphics.DrawImage(trash, e.CellBounds.Left + 1, e.CellBounds.Top + 1, 18, 18);
                    }
                    e.Handled = true;
                }
                else
                {
                    this.dataGridViewMessaggiPaziente.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = new DataGridViewCellStyle { Padding = new Padding(100, 0, 0, 0) };
                }
            }
        }

        private void buttonInviaNotifica_Click(object sender, EventArgs e)
        {
            // The dialog receives this panel, and RefreshMessaggi is public. The list is reloaded
            // after the dialog closes, whatever its result.
            frmInviaMessaggio dialog = new frmInviaMessaggio(this.mmgAuth, this, this.dataManager);
            dialog.ShowDialog();
            RefreshMessaggi();
        } // buttonInviaNotifica_Click

        /// <summary>
        /// Aggiorna i messaggi
        /// </summary>
        public void RefreshMessaggi()
        {
            // Always calls the service, bypassing the cache, and then stores the new list. Remove
            // is a no-op when the key is absent, so the Add that follows cannot collide.
            MMGCrud mmgCrud = new MMGCrud();
            List<NotificationDto2> notifiche = mmgCrud.GetNotifications(this.mmgAuth, true);
            dataGridViewMessaggiPaziente.DataSource = notifiche;
            this._userMsgForPatientsList.Remove(this.mmgAuth.MMGUser.CodiceFiscale);
            this._userMsgForPatientsList.Add(this.mmgAuth.MMGUser.CodiceFiscale, notifiche); 
        }

        /// <summary>
        /// Handles the delete button in the surgery grid. The wait cursor is set before the
        /// confirmation, and the finally block resets it on every exit, including a No answer.
        /// </summary>
        private void dataGridViewAmbulatorio_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if ((sender as DataGridView).Columns[e.ColumnIndex] is System.Windows.Forms.DataGridViewButtonColumn && e.RowIndex >= 0)
            {

                try
                {
                    this.Cursor = Cursors.WaitCursor;

                    DialogResult ret = System.Windows.Forms.MessageBox.Show("Vuoi cancellare?", SalutePersonale.programName, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    if (ret == System.Windows.Forms.DialogResult.No) { return; }

                    MilleLocation loc = (MilleLocation)dataGridViewAmbulatorio.CurrentRow.DataBoundItem;

                    MMGCalendarInfo mMGCalendarInfo = new MMGCalendarInfo(GenericUtility.GetCalendarUrl(), this.mmgAuth.Timeout, this.mmgAuth.Proxy);
                    // Deletes remotely by the location's id. The local list changes only when this
                    // returns true.
                    bool success = mMGCalendarInfo.LocationDelete(loc.id, this.mmgAuth.JwtToken);

                    if(success)
                    {
                        // The binding is dropped before the list changes, so refreshAmbulatori can
                        // rebind it and show the removal.
                        dataGridViewAmbulatorio.DataSource = null;
                        // Removes the same object that was bound, taken from CurrentRow of this
                        // list.
                        this._ambulatori.Remove(loc);
                        refreshAmbulatori();

                        labelAmbulatorioNonSelezionato.Visible = _ambulatori.Count == 0 && HealthBook.Utility.GenericUtility.PermessoConcesso(_medico.Permessi, "AMB");
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Si è verificato un errore durante l'eliminazione.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    return;
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("Errore :" + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    log.Error(ex); return;
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }



        private void buttonAddAmbulatorio_Click(object sender, EventArgs e)
        {
            // The dialog is disposed after use. Nothing happens unless it returns OK.
            using (var form = new frmAggiungiAmbulatorio())
            {
                var result = form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    try
                    {
                        // The finally block restores the cursor on every path, including a failed
                        // lookup or creation.
                        this.Cursor = Cursors.WaitCursor;

                        MilleLocation _LocationResponse = form.Ambulatorio;
                        // The practitioner id is taken from the JWT token, and the organization
                        // from the local database, before the location is sent.
                        _LocationResponse.practitionerId = GenericUtility.GetDoctorIdFromToken(this.mmgAuth.JwtToken);
                        using (MilleDbStorage mill = new MilleDbStorage(this.connectionParams))
                        {                        
                            _LocationResponse.organizationId = mill.getOrganization();
                        }
                        MMGCalendarInfo mMGCalendarInfo = new MMGCalendarInfo(GenericUtility.GetCalendarUrl(), this.mmgAuth.Timeout, this.mmgAuth.Proxy);
                        // The service's returned location replaces the local one. On null the grid
                        // and list are left unchanged, with no message.
                        _LocationResponse = mMGCalendarInfo.LocationCreate(_LocationResponse, this.mmgAuth.JwtToken);

                        if (_LocationResponse != null)
                        {
                            dataGridViewAmbulatorio.DataSource = null;
                            // The new item goes through refreshAmbulatori, so a non-empty address
                            // is merged into its name like the others.
                            this._ambulatori.Add(_LocationResponse);
                            refreshAmbulatori();
                            dataGridViewAmbulatorio.Refresh();

                            labelAmbulatorioNonSelezionato.Visible = _ambulatori.Count == 0 && HealthBook.Utility.GenericUtility.PermessoConcesso(_medico.Permessi, "AMB");
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show("Errore :" + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        log.Error(ex);
                    }
                    finally
                    {
                        this.Cursor = Cursors.Default;
                    }
                }
            }
        }

        private void textBoxTelefono_TextChanged(object sender, EventArgs e)
        {
            // Any edit enables saving for a MEDICO. Nothing here disables the button again after a
            // save.
            buttonRefreshDoctor.Enabled = dataManager.User.Tipo == TipoUtente.MEDICO;
        }

        private void textBoxEmail_TextChanged(object sender, EventArgs e)
        {
            buttonRefreshDoctor.Enabled = dataManager.User.Tipo == TipoUtente.MEDICO;
        }

        /// <summary>
        /// Same painting rules as the messages grid's handler, plus a catch that reports errors in
        /// a message box rather than throwing them during paint.
        /// </summary>
        private void dataGridViewAmb_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (this.dataManager.User.Tipo == TipoUtente.TEST || this.dataManager.User.Tipo == TipoUtente.ASSISTENTE)
            { return; }

            try
            {
                if ((sender as DataGridView).Columns[e.ColumnIndex] is System.Windows.Forms.DataGridViewButtonColumn && e.RowIndex >= 0)
                {
                    if (this.dataGridViewAmbulatorio.Rows[e.RowIndex].Cells["delete"].Value != null && !string.IsNullOrEmpty(this.dataGridViewAmbulatorio.Rows[e.RowIndex].Cells["delete"].Value.ToString()))
                    {
                        e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        e.Paint(e.CellBounds, DataGridViewPaintParts.All);
                        using (Stream myStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("HealthBook.Resources.trash.png"))
                        using (Image trash = Image.FromStream(myStream))
                        {
                            e.Graphics.DrawImage(trash, e.CellBounds.Left + 1, e.CellBounds.Top + 1, 18, 18);
                        }
                        e.Handled = true;
                    }
                    else
                    {
                        this.dataGridViewAmbulatorio.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = new DataGridViewCellStyle { Padding = new Padding(100, 0, 0, 0) };
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore : " + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void buttonRefreshDoctor_Click(object sender, EventArgs e)
        {
            // A failed save has already shown its own message, so only success is confirmed here.
            if (salvaDati())
            {
                MessageBox.Show("Dati salvati", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void dataGridViewAmbulatorio_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Always shows the context first. The checks below use exact equality on a flags enum,
            // so a combined context gets no second message.
            MessageBox.Show("Errore nel DataGridView :" + e.Context.ToString());

            if (e.Context == DataGridViewDataErrorContexts.Commit)
            {
                MessageBox.Show("Commit error");
            }
            if (e.Context == DataGridViewDataErrorContexts.CurrentCellChange)
            {
                MessageBox.Show("Cell change");
            }
            if (e.Context == DataGridViewDataErrorContexts.Parsing)
            {
                MessageBox.Show("parsing error");
            }
            if (e.Context == DataGridViewDataErrorContexts.LeaveControl)
            {
                MessageBox.Show("leave control error");
            }

            // Only a ConstraintException is marked on the row and cell and stopped from being
            // thrown. Other errors keep the grid's default ThrowException value.
            if ((e.Exception) is ConstraintException)
            {
                DataGridView view = (DataGridView)sender;
                view.Rows[e.RowIndex].ErrorText = "an error";
                view.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = "an error";
                e.ThrowException = false;
            }
        }

        /// <summary>
        /// Empty handler that stays attached to the messages grid's RowPostPaint in
        /// InitializeComponent. Removing the method means removing that subscription too.
        /// </summary>
        private void dataGridView1_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
        }

        /// <summary>
        /// components owns toolTip1, so disposing it here also frees the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and attaches most handlers, with images loaded from the form's
        /// resources. The surgery grid's RowPrePaint handler is attached in inizializza instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(panelMedico));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.groupBoxAmbulatori = new System.Windows.Forms.GroupBox();
            this.labelAmbulatorioNonSelezionato = new System.Windows.Forms.Label();
            this.pictureBoxAmbulatori = new System.Windows.Forms.PictureBox();
            this.buttonAddAmbulatorio = new System.Windows.Forms.Button();
            this.dataGridViewAmbulatorio = new System.Windows.Forms.DataGridView();
            this.groupBoxContatti = new System.Windows.Forms.GroupBox();
            this.buttonRefreshDoctor = new System.Windows.Forms.Button();
            this.textBoxCellulare = new System.Windows.Forms.TextBox();
            this.textBoxDoctorMail = new System.Windows.Forms.TextBox();
            this.pictureBoxMail = new System.Windows.Forms.PictureBox();
            this.pictureBoxCellulare = new System.Windows.Forms.PictureBox();
            this.labelUser = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.buttonGravatar = new System.Windows.Forms.Button();
            this.pictureBoxTitle = new System.Windows.Forms.PictureBox();
            this.groupBoxMessaggi = new System.Windows.Forms.GroupBox();
            this.buttonInviaNotifica = new System.Windows.Forms.Button();
            this.dataGridViewMessaggiPaziente = new System.Windows.Forms.DataGridView();
            this.pictureBoxMessaggi = new System.Windows.Forms.PictureBox();
            this.groupBoxAmbulatori.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAmbulatori)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAmbulatorio)).BeginInit();
            this.groupBoxContatti.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCellulare)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTitle)).BeginInit();
            this.groupBoxMessaggi.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMessaggiPaziente)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessaggi)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxUser
            // 
            this.textBoxUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxUser.Location = new System.Drawing.Point(91, 61);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.ReadOnly = true;
            this.textBoxUser.Size = new System.Drawing.Size(313, 20);
            this.textBoxUser.TabIndex = 29;
            // 
            // groupBoxAmbulatori
            // 
            this.groupBoxAmbulatori.Controls.Add(this.labelAmbulatorioNonSelezionato);
            this.groupBoxAmbulatori.Controls.Add(this.pictureBoxAmbulatori);
            this.groupBoxAmbulatori.Controls.Add(this.buttonAddAmbulatorio);
            this.groupBoxAmbulatori.Controls.Add(this.dataGridViewAmbulatorio);
            this.groupBoxAmbulatori.Location = new System.Drawing.Point(24, 160);
            this.groupBoxAmbulatori.Name = "groupBoxAmbulatori";
            this.groupBoxAmbulatori.Size = new System.Drawing.Size(539, 150);
            this.groupBoxAmbulatori.TabIndex = 27;
            this.groupBoxAmbulatori.TabStop = false;
            this.groupBoxAmbulatori.Text = "Ambulatori";
            // 
            // labelAmbulatorioNonSelezionato
            // 
            this.labelAmbulatorioNonSelezionato.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.labelAmbulatorioNonSelezionato.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAmbulatorioNonSelezionato.ForeColor = System.Drawing.Color.DarkRed;
            this.labelAmbulatorioNonSelezionato.Location = new System.Drawing.Point(23, 59);
            this.labelAmbulatorioNonSelezionato.Name = "labelAmbulatorioNonSelezionato";
            this.labelAmbulatorioNonSelezionato.Size = new System.Drawing.Size(436, 40);
            this.labelAmbulatorioNonSelezionato.TabIndex = 49;
            this.labelAmbulatorioNonSelezionato.Text = "Nessun ambulatorio associato al medico";
            // 
            // pictureBoxAmbulatori
            // 
            this.pictureBoxAmbulatori.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxAmbulatori.Image")));
            this.pictureBoxAmbulatori.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxAmbulatori.Name = "pictureBoxAmbulatori";
            this.pictureBoxAmbulatori.Size = new System.Drawing.Size(29, 24);
            this.pictureBoxAmbulatori.TabIndex = 36;
            this.pictureBoxAmbulatori.TabStop = false;
            // 
            // buttonAddAmbulatorio
            // 
            this.buttonAddAmbulatorio.Image = ((System.Drawing.Image)(resources.GetObject("buttonAddAmbulatorio.Image")));
            this.buttonAddAmbulatorio.Location = new System.Drawing.Point(497, 25);
            this.buttonAddAmbulatorio.Name = "buttonAddAmbulatorio";
            this.buttonAddAmbulatorio.Size = new System.Drawing.Size(36, 31);
            this.buttonAddAmbulatorio.TabIndex = 41;
            this.buttonAddAmbulatorio.UseVisualStyleBackColor = true;
            this.buttonAddAmbulatorio.Click += new System.EventHandler(this.buttonAddAmbulatorio_Click);
            // 
            // dataGridViewAmbulatorio
            // 
            this.dataGridViewAmbulatorio.AllowUserToAddRows = false;
            this.dataGridViewAmbulatorio.AllowUserToDeleteRows = false;
            this.dataGridViewAmbulatorio.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAmbulatorio.Location = new System.Drawing.Point(6, 25);
            this.dataGridViewAmbulatorio.Name = "dataGridViewAmbulatorio";
            this.dataGridViewAmbulatorio.Size = new System.Drawing.Size(485, 113);
            this.dataGridViewAmbulatorio.TabIndex = 40;
            this.dataGridViewAmbulatorio.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAmbulatorio_CellContentClick);
            this.dataGridViewAmbulatorio.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridViewAmb_CellPainting);
            this.dataGridViewAmbulatorio.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewAmbulatorio_DataError);
            // 
            // groupBoxContatti
            // 
            this.groupBoxContatti.Controls.Add(this.buttonRefreshDoctor);
            this.groupBoxContatti.Controls.Add(this.textBoxCellulare);
            this.groupBoxContatti.Controls.Add(this.textBoxDoctorMail);
            this.groupBoxContatti.Controls.Add(this.pictureBoxMail);
            this.groupBoxContatti.Controls.Add(this.pictureBoxCellulare);
            this.groupBoxContatti.Location = new System.Drawing.Point(24, 90);
            this.groupBoxContatti.Name = "groupBoxContatti";
            this.groupBoxContatti.Size = new System.Drawing.Size(539, 60);
            this.groupBoxContatti.TabIndex = 26;
            this.groupBoxContatti.TabStop = false;
            this.groupBoxContatti.Text = "Contatti";
            // 
            // buttonRefreshDoctor
            // 
            this.buttonRefreshDoctor.Image = ((System.Drawing.Image)(resources.GetObject("buttonRefreshDoctor.Image")));
            this.buttonRefreshDoctor.Location = new System.Drawing.Point(497, 22);
            this.buttonRefreshDoctor.Name = "buttonRefreshDoctor";
            this.buttonRefreshDoctor.Size = new System.Drawing.Size(35, 31);
            this.buttonRefreshDoctor.TabIndex = 32;
            this.buttonRefreshDoctor.UseVisualStyleBackColor = true;
            this.buttonRefreshDoctor.Click += new System.EventHandler(this.buttonRefreshDoctor_Click);
            // 
            // textBoxCellulare
            // 
            this.textBoxCellulare.Location = new System.Drawing.Point(61, 27);
            this.textBoxCellulare.Name = "textBoxCellulare";
            this.textBoxCellulare.Size = new System.Drawing.Size(154, 20);
            this.textBoxCellulare.TabIndex = 13;
            this.textBoxCellulare.TextChanged += new System.EventHandler(this.textBoxTelefono_TextChanged);
            // 
            // textBoxDoctorMail
            // 
            this.textBoxDoctorMail.Location = new System.Drawing.Point(268, 28);
            this.textBoxDoctorMail.Name = "textBoxDoctorMail";
            this.textBoxDoctorMail.Size = new System.Drawing.Size(212, 20);
            this.textBoxDoctorMail.TabIndex = 12;
            this.textBoxDoctorMail.TextChanged += new System.EventHandler(this.textBoxEmail_TextChanged);
            // 
            // pictureBoxMail
            // 
            this.pictureBoxMail.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMail.Image")));
            this.pictureBoxMail.Location = new System.Drawing.Point(233, 19);
            this.pictureBoxMail.Name = "pictureBoxMail";
            this.pictureBoxMail.Size = new System.Drawing.Size(29, 29);
            this.pictureBoxMail.TabIndex = 11;
            this.pictureBoxMail.TabStop = false;
            // 
            // pictureBoxCellulare
            // 
            this.pictureBoxCellulare.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxCellulare.Image")));
            this.pictureBoxCellulare.Location = new System.Drawing.Point(26, 19);
            this.pictureBoxCellulare.Name = "pictureBoxCellulare";
            this.pictureBoxCellulare.Size = new System.Drawing.Size(29, 29);
            this.pictureBoxCellulare.TabIndex = 10;
            this.pictureBoxCellulare.TabStop = false;
            // 
            // labelUser
            // 
            this.labelUser.AutoSize = true;
            this.labelUser.Location = new System.Drawing.Point(27, 64);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new System.Drawing.Size(58, 13);
            this.labelUser.TabIndex = 24;
            this.labelUser.Text = "Utente:";
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.Location = new System.Drawing.Point(65, 22);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(94, 16);
            this.labelTitle.TabIndex = 23;
            this.labelTitle.Text = "Medico";
            // 
            // buttonGravatar
            // 
            this.buttonGravatar.Image = global::HealthBook.Properties.Resources.SALUTEPERSONALEConfig1;
            this.buttonGravatar.Location = new System.Drawing.Point(490, 475);
            this.buttonGravatar.Name = "buttonGravatar";
            this.buttonGravatar.Size = new System.Drawing.Size(73, 42);
            this.buttonGravatar.TabIndex = 32;
            this.buttonGravatar.UseVisualStyleBackColor = true;
            this.buttonGravatar.Click += new System.EventHandler(this.link_Click);
            this.buttonGravatar.MouseHover += new System.EventHandler(this.buttonGravatar_MouseHover);
            // 
            // pictureBoxTitle
            // 
            this.pictureBoxTitle.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxTitle.Image")));
            this.pictureBoxTitle.Location = new System.Drawing.Point(11, 12);
            this.pictureBoxTitle.Name = "pictureBoxTitle";
            this.pictureBoxTitle.Size = new System.Drawing.Size(37, 36);
            this.pictureBoxTitle.TabIndex = 22;
            this.pictureBoxTitle.TabStop = false;
            // 
            // groupBoxMessaggi
            // 
            this.groupBoxMessaggi.Controls.Add(this.buttonInviaNotifica);
            this.groupBoxMessaggi.Controls.Add(this.dataGridViewMessaggiPaziente);
            this.groupBoxMessaggi.Location = new System.Drawing.Point(24, 323);
            this.groupBoxMessaggi.Name = "groupBoxMessaggi";
            this.groupBoxMessaggi.Size = new System.Drawing.Size(539, 145);
            this.groupBoxMessaggi.TabIndex = 36;
            this.groupBoxMessaggi.TabStop = false;
            this.groupBoxMessaggi.Text = "Messaggi ai pazienti";
            // 
            // buttonInviaNotifica
            // 
            this.buttonInviaNotifica.Image = ((System.Drawing.Image)(resources.GetObject("buttonInviaNotifica.Image")));
            this.buttonInviaNotifica.Location = new System.Drawing.Point(497, 25);
            this.buttonInviaNotifica.Name = "buttonInviaNotifica";
            this.buttonInviaNotifica.Size = new System.Drawing.Size(36, 31);
            this.buttonInviaNotifica.TabIndex = 42;
            this.buttonInviaNotifica.UseVisualStyleBackColor = true;
            this.buttonInviaNotifica.Click += new System.EventHandler(this.buttonInviaNotifica_Click);
            // 
            // dataGridViewMessaggiPaziente
            // 
            this.dataGridViewMessaggiPaziente.AllowUserToAddRows = false;
            this.dataGridViewMessaggiPaziente.AllowUserToDeleteRows = false;
            this.dataGridViewMessaggiPaziente.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMessaggiPaziente.Location = new System.Drawing.Point(6, 25);
            this.dataGridViewMessaggiPaziente.Name = "dataGridViewMessaggiPaziente";
            this.dataGridViewMessaggiPaziente.Size = new System.Drawing.Size(485, 110);
            this.dataGridViewMessaggiPaziente.TabIndex = 34;
            this.dataGridViewMessaggiPaziente.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMessaggiPaziente_CellContentClick);
            this.dataGridViewMessaggiPaziente.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridViewMessaggiPaziente_CellPainting);
            this.dataGridViewMessaggiPaziente.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dataGridView1_RowPostPaint);
            this.dataGridViewMessaggiPaziente.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dataGridViewMessaggiPaziente_RowPrePaint);
            // 
            // pictureBoxMessaggi
            // 
            this.pictureBoxMessaggi.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxMessaggi.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMessaggi.Image")));
            this.pictureBoxMessaggi.Location = new System.Drawing.Point(24, 321);
            this.pictureBoxMessaggi.Name = "pictureBoxMessaggi";
            this.pictureBoxMessaggi.Size = new System.Drawing.Size(29, 24);
            this.pictureBoxMessaggi.TabIndex = 38;
            this.pictureBoxMessaggi.TabStop = false;
            // 
            // panelMedico
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBoxMessaggi);
            this.Controls.Add(this.buttonGravatar);
            this.Controls.Add(this.textBoxUser);
            this.Controls.Add(this.groupBoxContatti);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.pictureBoxTitle);
            this.Controls.Add(this.groupBoxMessaggi);
            this.Controls.Add(this.groupBoxAmbulatori);
            this.Name = "panelMedico";
            this.Size = new System.Drawing.Size(580, 520);
            this.groupBoxAmbulatori.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAmbulatori)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAmbulatorio)).EndInit();
            this.groupBoxContatti.ResumeLayout(false);
            this.groupBoxContatti.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCellulare)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTitle)).EndInit();
            this.groupBoxMessaggi.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMessaggiPaziente)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessaggi)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }


}
