/*
 * Dialog that sets the name an organization shows on the calendar. OK sends the trimmed text to
 * the calendar service with the given JWT token and proxy, then updates the organization in the
 * local database and closes with DialogResult.OK. Annulla closes with Cancel and makes no call.
 * Any exception is shown in a message box and leaves the dialog open so the user can retry.
 */
using System;
using System.Net;
using System.Windows.Forms;
using MilleBridge;

namespace HealthBook.Forms
{
    /// <summary>
    /// Asks the name the organization shows on the calendar at its first activation, sends it
    /// to the calendar service and marks the organization as named.
    /// </summary>
    public class frmSetOrganizationName : System.Windows.Forms.Form
    {
        private readonly Organization organization;
        private readonly string jwtToken;
        private readonly global::Utility.DBConnectionParams connectionParams;
        private readonly WebProxy proxy;
        private TextBox txtNome;
        private Button btnOk;
        private Button btnAnnulla;

        public frmSetOrganizationName(Organization organization, string jwtToken, global::Utility.DBConnectionParams connectionParams, WebProxy proxy)
        {
            // A null organization becomes a new empty one, so btnOk_Click can always assign its id
            // and display.
            this.organization = organization ?? new Organization();
            this.jwtToken = jwtToken;
            this.connectionParams = connectionParams;
            this.proxy = proxy;
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Empty or whitespace-only input returns silently and keeps the dialog open.
            if (string.IsNullOrEmpty(txtNome.Text.Trim()))
            {
                return;
            }
            try
            {
                using (MilleDbStorage storage = new MilleDbStorage(connectionParams))
                {
                    // An id that is already set is kept; the database is read only when it is
                    // missing.
                    organization.id = organization.id ?? storage.getOrganization();
                    organization.display = txtNome.Text.Trim();
                    // The remote change runs before the local update, so if it throws,
                    // updateOrganization is skipped and the organization is not marked in the
                    // database.
                    new MMGCalendarInfo(HealthBook.Utility.GenericUtility.GetCalendarUrl(), HealthBook.Utility.GenericUtility.GetTimeout(), proxy).ChangeOrganizationAlias(jwtToken, organization);
                    storage.updateOrganization(organization.id, string.Empty);
                }
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void InitializeComponent()
        {
            Label lblNome = new Label();
            txtNome = new TextBox();
            btnOk = new Button();
            btnAnnulla = new Button();
            this.SuspendLayout();
            lblNome.AutoSize = true;
            lblNome.Location = new System.Drawing.Point(12, 15);
            lblNome.Text = "Nome dell'organizzazione";
            txtNome.Location = new System.Drawing.Point(150, 12);
            txtNome.Name = "txtNome";
            txtNome.Size = new System.Drawing.Size(250, 20);
            btnOk.Location = new System.Drawing.Point(244, 44);
            btnOk.Name = "btnOk";
            btnOk.Text = "OK";
            btnOk.Click += new EventHandler(btnOk_Click);
            btnAnnulla.DialogResult = DialogResult.Cancel;
            btnAnnulla.Location = new System.Drawing.Point(325, 44);
            btnAnnulla.Name = "btnAnnulla";
            btnAnnulla.Text = "Annulla";
            this.AcceptButton = btnOk;
            this.CancelButton = btnAnnulla;
            this.ClientSize = new System.Drawing.Size(412, 79);
            this.Controls.AddRange(new Control[] { lblNome, txtNome, btnOk, btnAnnulla });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetOrganizationName";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Organizzazione";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
