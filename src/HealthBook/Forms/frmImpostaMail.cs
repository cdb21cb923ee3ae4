/*
 * Modal dialog that shows an e-mail address and lets the user change it. On OK the trimmed text is
 * stored in email_address and the dialog closes with OK; cancelling leaves email_address
 * untouched.
 */
using System;
using System.Windows.Forms;

namespace HealthBook.Forms
{
    /// <summary>
    /// Asks the e-mail address where the temporary password is sent; the address shown first is
    /// the one on record. With obbligatoria the dialog confirms only a well-formed address.
    /// </summary>
    public class frmImpostaMail : System.Windows.Forms.Form
    {
        public string email_address;
        private readonly bool obbligatoria;
        private TextBox txtEmail;
        private Button btnOk;
        private Button btnAnnulla;

        public frmImpostaMail(string email, bool obbligatoria)
        {
            this.obbligatoria = obbligatoria;
            InitializeComponent();
            txtEmail.Text = email;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Without obbligatoria no check is made, so an empty or malformed address is accepted.
            // With it, the untrimmed text is what gets parsed.
            if (obbligatoria && !new global::Utility.SMTPEmail.EmailAddress().Parse(txtEmail.Text))
            {
                MessageBox.Show("Indirizzo e-mail non valido", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            email_address = txtEmail.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            Label lblEmail = new Label();
            txtEmail = new TextBox();
            btnOk = new Button();
            btnAnnulla = new Button();
            this.SuspendLayout();
            lblEmail.AutoSize = true;
            lblEmail.Location = new System.Drawing.Point(12, 15);
            lblEmail.Text = "E-mail";
            txtEmail.Location = new System.Drawing.Point(60, 12);
            txtEmail.Name = "txtEmail";
            txtEmail.Size = new System.Drawing.Size(300, 20);
            btnOk.Location = new System.Drawing.Point(204, 44);
            btnOk.Name = "btnOk";
            btnOk.Text = "OK";
            btnOk.Click += new EventHandler(btnOk_Click);
            btnAnnulla.DialogResult = DialogResult.Cancel;
            btnAnnulla.Location = new System.Drawing.Point(285, 44);
            btnAnnulla.Name = "btnAnnulla";
            btnAnnulla.Text = "Annulla";
            this.AcceptButton = btnOk;
            this.CancelButton = btnAnnulla;
            this.ClientSize = new System.Drawing.Size(372, 79);
            this.Controls.AddRange(new Control[] { lblEmail, txtEmail, btnOk, btnAnnulla });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmImpostaMail";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Imposta e-mail";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
