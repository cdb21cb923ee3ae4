/*
 * Enrols one host patient on the cloud. The typed codice fiscale is looked up in the logged-in
 * user's local archive. The found patient goes to MMGCrud together with the permissions picked in
 * the grbPermessi group, and the enrolled record is then read back into PazientiDto.
 * PermessiMedico should be set before the form loads, because Load uses it to fill and lock the
 * permission choices.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Beans;
using HealthBook.Manager.Services;
using Millennium.Millewin.Contract;
using MyHealthBook.Web.Api.Dto;

namespace HealthBook.Forms
{
    /// <summary>
    /// Enrols a patient of the host on the cloud by his codice fiscale, with the permissions
    /// chosen within the doctor's: the cloud creates his account and mails him the invitation.
    /// PazientiDto holds the enrolled patients, or stays null.
    /// </summary>
    public class frmArruolaPaziente : Form
    {
        public List<Permesso> PermessiMedico { get; set; }
        public List<PatientDto4> PazientiDto { get; private set; }
        private readonly MMGAuthentication mmgAuth;
        private readonly global::Utility.DBConnectionParams connectionParams;
        private readonly IMillewin dataManager;
        private TextBox txtCodiceFiscale;
        private grbPermessi grbPermessiPaziente;
        private Button btnOk;
        private Button btnAnnulla;

        /// <summary>
        /// mmgAuth is the account the enrolment runs under. connectionParams reach the local
        /// archive, and dataManager supplies the user whose archive is searched.
        /// </summary>
        public frmArruolaPaziente(MMGAuthentication mmgAuth, global::Utility.DBConnectionParams connectionParams, IMillewin dataManager, string lang, List<User> medici, Dictionary<string, DoctorDto2> datiMedici, Dictionary<string, MMGAuthentication> autenticazioni)
        {
            this.mmgAuth = mmgAuth;
            this.connectionParams = connectionParams;
            this.dataManager = dataManager;
            InitializeComponent();
        }

        private void frmArruolaPaziente_Load(object sender, EventArgs e)
        {
            // A null PermessiMedico is treated as an empty list, so the group starts from no
            // doctor permissions instead of throwing.
            grbPermessiPaziente.SetDefaultSettings(PermessiMedico ?? new List<Permesso>(), string.Empty);
            grbPermessiPaziente.LockDisabledAppSettings(PermessiMedico ?? new List<Permesso>());
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // The input is trimmed and upper-cased before the search, so " abc" typed in
                // lowercase is looked up as "ABC".
                PazienteMW paziente = new PazienteService(connectionParams).GetPazienteByCodiceFiscale(dataManager.User.IdMw, txtCodiceFiscale.Text.Trim().ToUpper());
                if (paziente == null)
                {
                    MessageBox.Show("Paziente non trovato in archivio.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Returning here keeps the dialog open with PazientiDto unchanged, so the code
                    // can be corrected and retried. The finally block still restores the cursor.
                    return;
                }
                PazientePerRegistrazione pazienteDaArruolare = new PazientePerRegistrazione();
                pazienteDaArruolare.Paziente = paziente;
                pazienteDaArruolare.Permessi = grbPermessiPaziente.GetSettings();
                MMGCrud mmgCrud = new MMGCrud();
                mmgCrud.setPersonAndSendMail(mmgAuth, pazienteDaArruolare, pazienteDaArruolare.Permessi);
                // The read-back uses the archive's codice fiscale, not the typed text. The record
                // is wrapped in a one-element list, the shape the caller iterates.
                PazientiDto = new List<PatientDto4>() { mmgCrud.getPaziente(mmgAuth, paziente.CodiceFiscale) };
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // A failure in the lookup, the registration or the read-back lands here and leaves
                // the dialog open. If the read-back fails after setPersonAndSendMail has returned,
                // PazientiDto stays unset.
                MessageBox.Show("Arruolamento non riuscito." + Environment.NewLine + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void InitializeComponent()
        {
            Label lblCodiceFiscale = new Label();
            txtCodiceFiscale = new TextBox();
            grbPermessiPaziente = new grbPermessi();
            btnOk = new Button();
            btnAnnulla = new Button();
            this.SuspendLayout();
            lblCodiceFiscale.AutoSize = true;
            lblCodiceFiscale.Location = new System.Drawing.Point(12, 15);
            lblCodiceFiscale.Text = "Codice fiscale";
            txtCodiceFiscale.Location = new System.Drawing.Point(100, 12);
            txtCodiceFiscale.MaxLength = 16;
            txtCodiceFiscale.Name = "txtCodiceFiscale";
            txtCodiceFiscale.Size = new System.Drawing.Size(160, 20);
            grbPermessiPaziente.Location = new System.Drawing.Point(12, 40);
            grbPermessiPaziente.Name = "grbPermessiPaziente";
            btnOk.Location = new System.Drawing.Point(grbPermessiPaziente.Right - 162, grbPermessiPaziente.Bottom + 8);
            btnOk.Name = "btnOk";
            btnOk.Text = "Arruola";
            btnOk.Click += new EventHandler(btnOk_Click);
            btnAnnulla.DialogResult = DialogResult.Cancel;
            btnAnnulla.Location = new System.Drawing.Point(grbPermessiPaziente.Right - 81, grbPermessiPaziente.Bottom + 8);
            btnAnnulla.Name = "btnAnnulla";
            btnAnnulla.Text = "Annulla";
            this.AcceptButton = btnOk;
            this.CancelButton = btnAnnulla;
            this.ClientSize = new System.Drawing.Size(grbPermessiPaziente.Right + 12, btnOk.Bottom + 12);
            this.Controls.AddRange(new Control[] { lblCodiceFiscale, txtCodiceFiscale, grbPermessiPaziente, btnOk, btnAnnulla });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmArruolaPaziente";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Arruola paziente";
            this.Load += new EventHandler(frmArruolaPaziente_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
