/*
 * Dialog for a doctor's message, built in one of two modes by its constructors. The general
 * constructor sets the all-patients label and keeps the date pickers. The per-patient constructor
 * chains to it, then stores the codice fiscale and hides the pickers. On send, the text is
 * checked, the MMGCrud call is chosen by whether cfPaziente is set, and the dialog closes with OK
 * only after that call returns. A failure is logged and shown, and the dialog stays open for
 * another try.
 */
using System;
using System.Windows.Forms;
using log4net;
using Millennium.Millewin.Contract;

namespace HealthBook.Forms
{
    /// <summary>
    /// The doctor writes a message: to all his patients, shown between two dates, or to one
    /// patient. The dialog closes with OK once the message is sent. The host and the patient's
    /// host id are taken as the callers pass them; the message needs neither.
    /// </summary>
    public class frmInviaMessaggio : System.Windows.Forms.Form
    {
        private static readonly ILog log = LogManager.GetLogger("HealthBook", "frmInviaMessaggio");

        private readonly MMGAuthentication mmgAuth;
        /// <summary>Null for a message to all patients.</summary>
        private readonly string cfPaziente;
        private Label lblDestinatario;
        private TextBox txtMessaggio;
        private DateTimePicker dtpDal;
        private DateTimePicker dtpAl;
        private Button btnInvia;
        private Button btnAnnulla;

        /// <summary>
        /// A message to all the doctor's patients.
        /// </summary>
        public frmInviaMessaggio(MMGAuthentication mmgAuth, Control owner, IMillewin millewin)
        {
            // This must run first, because the label set below is created inside
            // InitializeComponent.
            InitializeComponent();
            this.mmgAuth = mmgAuth;
            // Owner becomes the form that contains the given control, or null when no control is
            // passed.
            Owner = owner?.FindForm();
            lblDestinatario.Text = "A tutti i pazienti, dal - al:";
        }

        /// <summary>
        /// A message to one patient, sent to his codice fiscale.
        /// </summary>
        public frmInviaMessaggio(MMGAuthentication mmgAuth, string cfPaziente, Beans.IdMwPatient idPaziente, string nominativo, Control owner, IMillewin millewin)
            : this(mmgAuth, owner, millewin)
        {
            this.cfPaziente = cfPaziente;
            // Falls back to the codice fiscale when no name is given. A null nominativo counts as
            // empty.
            lblDestinatario.Text = "A " + (string.IsNullOrEmpty(nominativo) ? cfPaziente : nominativo);
            dtpDal.Visible = false;
            dtpAl.Visible = false;
        }

        private void btnInvia_Click(object sender, EventArgs e)
        {
            // Whitespace-only text counts as empty. The check runs before anything is sent or the
            // cursor changes.
            if (string.IsNullOrWhiteSpace(txtMessaggio.Text))
            {
                MessageBox.Show("Scrivere il messaggio.", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                MMGCrud mmgCrud = new MMGCrud();
                // The mode is decided by cfPaziente alone, which is set only by the per-patient
                // constructor.
                if (cfPaziente == null)
                {
                    // Only the date part of each picker is sent. By default the range runs from
                    // the day the dialog opens to seven days later, for example from day D to D+7.
                    mmgCrud.InsertMessaggioATutti(mmgAuth, txtMessaggio.Text, dtpDal.Value.Date, dtpAl.Value.Date);
                }
                else
                {
                    mmgCrud.InsertMessaggioAPaziente(mmgAuth, txtMessaggio.Text, cfPaziente);
                }
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // The exception is logged before the message box, so it is recorded even if the
                // user dismisses the box at once.
                log.Error(ex);
                MessageBox.Show("Messaggio non inviato." + Environment.NewLine + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void InitializeComponent()
        {
            lblDestinatario = new Label();
            txtMessaggio = new TextBox();
            dtpDal = new DateTimePicker();
            dtpAl = new DateTimePicker();
            btnInvia = new Button();
            btnAnnulla = new Button();
            this.SuspendLayout();
            lblDestinatario.AutoSize = true;
            lblDestinatario.Location = new System.Drawing.Point(12, 15);
            lblDestinatario.Name = "lblDestinatario";
            dtpDal.Format = DateTimePickerFormat.Short;
            dtpDal.Location = new System.Drawing.Point(170, 12);
            dtpDal.Name = "dtpDal";
            dtpDal.Size = new System.Drawing.Size(100, 20);
            dtpAl.Format = DateTimePickerFormat.Short;
            dtpAl.Location = new System.Drawing.Point(280, 12);
            dtpAl.Name = "dtpAl";
            dtpAl.Size = new System.Drawing.Size(100, 20);
            dtpAl.Value = DateTime.Today.AddDays(7);
            txtMessaggio.Location = new System.Drawing.Point(12, 40);
            txtMessaggio.MaxLength = 500;
            txtMessaggio.Multiline = true;
            txtMessaggio.Name = "txtMessaggio";
            txtMessaggio.ScrollBars = ScrollBars.Vertical;
            txtMessaggio.Size = new System.Drawing.Size(368, 120);
            btnInvia.Image = global::HealthBook.Properties.Resources.ok;
            btnInvia.Location = new System.Drawing.Point(228, 168);
            btnInvia.Name = "btnInvia";
            btnInvia.Size = new System.Drawing.Size(73, 42);
            btnInvia.Text = "Invia";
            btnInvia.Click += new EventHandler(btnInvia_Click);
            btnAnnulla.DialogResult = DialogResult.Cancel;
            btnAnnulla.Image = global::HealthBook.Properties.Resources.annulla;
            btnAnnulla.Location = new System.Drawing.Point(307, 168);
            btnAnnulla.Name = "btnAnnulla";
            btnAnnulla.Size = new System.Drawing.Size(73, 42);
            btnAnnulla.Text = "Annulla";
            this.CancelButton = btnAnnulla;
            this.ClientSize = new System.Drawing.Size(392, 222);
            this.Controls.AddRange(new Control[] { lblDestinatario, dtpDal, dtpAl, txtMessaggio, btnInvia, btnAnnulla });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInviaMessaggio";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Invia messaggio";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
