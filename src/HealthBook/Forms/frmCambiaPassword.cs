/*
 * Runs a two-step password change dialog. First, the username (looked up from the database when
 * possible) and an emailed control code are checked, and only then is the password panel enabled.
 * Saving validates the two password boxes, calls manageUserAccounts to change the password,
 * requests an access token with the new credentials, exposes it through AzureToken and closes with
 * OK. Each remote step creates and disposes its own manageUserAccounts for the current user's id
 * string. Failures are shown in a message box and written to the shared static logger.
 */
using DAO_BASE;
using HealthBook.Properties;
using HealthBook.Utility;
using log4net;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Utility;
using Beans;

namespace HealthBook.Forms
{
    public partial class frmCambiaPassword : Form
    {
        /// <summary>
        /// The user this form was constructed for.
        /// </summary>
        private IdMwUser currentUser;
        /// <summary>
        /// Proxy handed to SendVerifyMail, CheckControlCode and ChangePwd; the token request after
        /// saving does not receive it.
        /// </summary>
        private WebProxy webProxy;

        /// <summary>
        /// Used only at load time to look up the username for the current user.
        /// </summary>
        private DBConnectionParams dbConnectionParams;

        public frmCambiaPassword(IdMwUser userId, DBConnectionParams connectionParams, WebProxy proxy)
        {
            InitializeComponent();

            dbConnectionParams = connectionParams;
            currentUser = userId;
            webProxy = proxy;
        }

        /// <summary>
        /// Shared by all instances; assigned once in the static constructor, so it is set before
        /// any handler can log.
        /// </summary>
        private static ILog log;
        private string azureToken;

        /// <summary>
        /// Set only by a successful save, after the password change; callers should read it when
        /// the dialog returns OK.
        /// </summary>
        public string AzureToken { set => azureToken = value; get => azureToken; }

        private void frmCambiaPassword_Load(object sender, EventArgs e)
        {
            // A non-empty lookup result is locked and recoloured to blend with the panel; an empty
            // result leaves the box editable so the user must type the name.
            string azureUsername = GenericUtility.GetAzureUsername(dbConnectionParams, currentUser);
            txtUsername.Text = azureUsername;
            if (!String.IsNullOrEmpty(azureUsername))
            {
                txtUsername.ReadOnly = true;
                txtUsername.BackColor = pnlPassword.BackColor;
            }
            // Kept disabled until btnVerifyCode_Click succeeds, which forces the verify step
            // before any save or print.
            pnlPassword.Enabled = false;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void chkShowPassword_CheckedChanged(object sender, EventArgs e)
        {
            // '\0' shows the text as typed, '*' masks it; both boxes always switch together.
            txtNewPassword.PasswordChar = (chkShowPassword.Checked ? '\0' : '*');
            txtRepeatPassword.PasswordChar = (chkShowPassword.Checked ? '\0' : '*');
        }

        #region HEADER_FUNCTIONS
        #region MAIL

        private void btnVerifyCode_Click(object sender, EventArgs e)
        {
            // Only the username is required here; an empty control code is passed through as is.
            if (!ValidateFields(ValidationType.AZURE_USERNAME))
            {
                return;
            }
            try
            {
                using(manageUserAccounts sam = new manageUserAccounts(currentUser.IdStr))
                {
                    sam.CheckControlCode(txtUsername.Text, txtControlCode.Text, webProxy);
                }
                // The panel switch runs only if CheckControlCode returns without throwing.
                // Freezing the verify panel keeps the username and code that btnSave_Click later
                // reuses unchanged.
                pnlVerify.Enabled = false;
                pnlPassword.Enabled = true;
                txtNewPassword.Focus();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                log.Error(exc);
            }
        }

        private void btnSendEmail_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation sits inside the try, so a send failure and a validation failure never
                // both show a message.
                if (ValidateFields(ValidationType.AZURE_USERNAME))
                {
                    using (manageUserAccounts sam = new manageUserAccounts(currentUser.IdStr))
                    {
                        sam.SendVerifyMail(txtUsername.Text, webProxy);
                    }
                    MessageBox.Show(Resources.frmCambioPassword_msgEmailInviata, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                log.Error(exc);
            }
        }

        #endregion

        /// <summary>
        /// Returns false after showing a message for the first failed check, and true otherwise.
        /// For CHANGE_PASSWORD the checks run in order: both boxes filled, boxes equal, pattern
        /// match.
        /// </summary>
        private bool ValidateFields(ValidationType type)
        {
            if (type == ValidationType.AZURE_USERNAME)
            {
                if (String.IsNullOrEmpty(txtUsername.Text))
                {
                    MessageBox.Show($"{Resources.frmCambioPassword_campoObbligatorio}\n{Resources.frmCambioPassword_campoAzure}", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            else if (type == ValidationType.CHANGE_PASSWORD)
            {
                if (String.IsNullOrEmpty(txtNewPassword.Text) || String.IsNullOrEmpty(txtRepeatPassword.Text))
                {
                    MessageBox.Show($"{Resources.frmCambioPassword_campoObbligatorio}\n{Resources.frmCambioPassword_campoPassword}", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                else if (txtNewPassword.Text != txtRepeatPassword.Text)
                {
                    MessageBox.Show($"{Resources.frmCambioPassword_campoPasswordUguali}", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                else
                {
                    // Lookaheads require at least one lowercase letter, one uppercase letter, one
                    // digit and one of @$!%*#?&. The character class allows only those characters,
                    // at least 8 in total. "Abcdef1!" passes, "abcdef1!" fails (no uppercase) and
                    // "Abc def1!" fails (space not allowed). Only the repeat box is tested, which
                    // is enough because it already equals the new password.
                    Regex expressionAzure= new Regex(@"^(^(?=.*[a-z])(?=.*[A-Z])(?=.*\d)(?=.*[@$!%*#?&])[A-Za-z\d@$!%*#?&]{8,}$)$");
                    //Deve avere minimo 8 caratteri, deve contenere una maiuscola, una minuscola, un numero e un carattere speciale
                    if (!expressionAzure.IsMatch(txtRepeatPassword.Text))
                    {
                        MessageBox.Show($"La password dovrà contenere almeno 8 caratteri e \n possedere almeno un carattere minuscolo, uno maiuscolo, un numero e un carattere speciale", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the username and control code frozen by the verify step together with the validated
        /// new password.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!ValidateFields(ValidationType.CHANGE_PASSWORD))
            {
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                using (manageUserAccounts sam = new manageUserAccounts(currentUser.IdStr))
                {
                    sam.ChangePwd(txtUsername.Text, txtNewPassword.Text, txtControlCode.Text, webProxy);
                    MessageBox.Show(Resources.frmCambioPassword_msgOK, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Must follow ChangePwd because it signs in with the new password;
                    // Force_cleaning is passed as the caching mode and the out value is discarded.
                    AzureToken = sam.GetAccessTokenByUserAndPwd(txtUsername.Text, txtNewPassword.Text, manageUserAccounts.CachingMode.Force_cleaning, out _);

                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            catch (Exception exc)
            {
                Cursor = Cursors.Default;
                MessageBox.Show(Resources.errChangePwd + "\n" + exc.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                log.Error(exc);
            }
            finally
            {
                // Also restores the cursor on the success path; the reset in catch runs before the
                // error box appears.
                Cursor = Cursors.Default;
            }
        } //close function CLICK


        /// <summary>
        /// Permette di far stampare le info dell'utente (visualizzazione username di AZURE)
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Printing needs the same valid, matching password as saving, so nothing prints while
            // the boxes are empty or differ.
            if (!ValidateFields(ValidationType.CHANGE_PASSWORD))
            {
                return;
            }
            PrintDocument pd = new PrintDocument();
            pd.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
            pd.Print();
        }

        /// <summary>
        /// Draws the username at (15, 95) and the new password 30 units lower at (15, 125), each in
        /// its own text box font.
        /// </summary>
        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            float x = 15;
            float y = 25;
            y += 70;
            e.Graphics.DrawString(txtUsername.Text, txtUsername.Font, Brushes.Black, x, y);
            y += 30;
            e.Graphics.DrawString(txtNewPassword.Text, txtNewPassword.Font, Brushes.Black, x, y);
        }
        #endregion
        /// <summary>
        /// Releases the designer components container, if any, before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region REGION
        #region ELEMENTS
        private global::System.ComponentModel.IContainer components;
        private global::System.Windows.Forms.Button btnExit;
        private global::System.Windows.Forms.TextBox txtUsername;
        private global::System.Windows.Forms.Label lblUsername;
        private global::System.Windows.Forms.Button btnSendEmail;
        private global::System.Windows.Forms.TextBox txtControlCode;
        private global::System.Windows.Forms.Panel pnlVerify;
        private global::System.Windows.Forms.Label lblVerifyInfo;
        private global::System.Windows.Forms.Label lblControlCode;
        private global::System.Windows.Forms.Label lblEmailInfo;
        private Panel pnlPassword;
        private Button btnSave;
        private Label lblPrintInfo;
        private Button btnPrint;
        private CheckBox chkShowPassword;
        private TextBox txtRepeatPassword;
        private Label lblRepeatPassword;
        private TextBox txtNewPassword;
        private Label lblNewPassword;
        private Label lblPasswordInfo;
        private Button btnVerifyCode;
        #endregion
        /// <summary>
        /// Places the verify panel at the top and the password panel below it. btnExit is added
        /// directly to the form, so disabling either panel never disables Exit.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmCambiaPassword));
            txtUsername = new TextBox();
            lblUsername = new Label();
            btnSendEmail = new Button();
            txtControlCode = new TextBox();
            pnlVerify = new Panel();
            btnVerifyCode = new Button();
            lblControlCode = new Label();
            lblEmailInfo = new Label();
            lblVerifyInfo = new Label();
            btnExit = new Button();
            pnlPassword = new Panel();
            btnSave = new Button();
            lblPrintInfo = new Label();
            btnPrint = new Button();
            chkShowPassword = new CheckBox();
            txtRepeatPassword = new TextBox();
            lblRepeatPassword = new Label();
            txtNewPassword = new TextBox();
            lblNewPassword = new Label();
            lblPasswordInfo = new Label();
            pnlVerify.SuspendLayout();
            pnlPassword.SuspendLayout();
            SuspendLayout();
            // 
            // txtUsername
            // 
            txtUsername.BackColor = Color.White;
            txtUsername.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            txtUsername.Location = new Point(95, 101);
            txtUsername.MaxLength = 50;
            txtUsername.Name = "txtUsername";
            txtUsername.Size = new Size(305, 21);
            txtUsername.TabIndex = 38;
            // 
            // lblUsername
            // 
            lblUsername.AutoSize = true;
            lblUsername.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblUsername.Location = new Point(15, 104);
            lblUsername.Name = "lblUsername";
            lblUsername.Size = new Size(74, 16);
            lblUsername.TabIndex = 37;
            lblUsername.Text = "UTENTE :";
            // 
            // btnSendEmail
            // 
            btnSendEmail.Anchor = AnchorStyles.Left;
            btnSendEmail.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnSendEmail.Location = new Point(3, 227);
            btnSendEmail.Name = "btnSendEmail";
            btnSendEmail.Size = new Size(154, 27);
            btnSendEmail.TabIndex = 39;
            btnSendEmail.Text = "INVIA EMAIL";
            btnSendEmail.UseVisualStyleBackColor = true;
            btnSendEmail.Click += btnSendEmail_Click;
            // 
            // txtControlCode
            // 
            txtControlCode.BackColor = Color.White;
            txtControlCode.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            txtControlCode.Location = new Point(227, 230);
            txtControlCode.MaxLength = 20;
            txtControlCode.Name = "txtControlCode";
            txtControlCode.Size = new Size(97, 21);
            txtControlCode.TabIndex = 40;
            // 
            // pnlVerify
            // 
            pnlVerify.BorderStyle = BorderStyle.Fixed3D;
            pnlVerify.Controls.Add(btnVerifyCode);
            pnlVerify.Controls.Add(lblControlCode);
            pnlVerify.Controls.Add(lblEmailInfo);
            pnlVerify.Controls.Add(lblVerifyInfo);
            pnlVerify.Controls.Add(txtUsername);
            pnlVerify.Controls.Add(lblUsername);
            pnlVerify.Controls.Add(txtControlCode);
            pnlVerify.Controls.Add(btnSendEmail);
            pnlVerify.Location = new Point(12, 12);
            pnlVerify.Name = "pnlVerify";
            pnlVerify.Size = new Size(500, 323);
            pnlVerify.TabIndex = 43;
            // 
            // btnVerifyCode
            // 
            btnVerifyCode.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnVerifyCode.Image = Resources.ok;
            btnVerifyCode.Location = new Point(418, 274);
            btnVerifyCode.Name = "btnVerifyCode";
            btnVerifyCode.Size = new Size(73, 42);
            btnVerifyCode.TabIndex = 55;
            btnVerifyCode.UseVisualStyleBackColor = true;
            btnVerifyCode.Click += btnVerifyCode_Click;
            // 
            // lblControlCode
            // 
            lblControlCode.AutoSize = true;
            lblControlCode.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblControlCode.Location = new Point(167, 232);
            lblControlCode.Name = "lblControlCode";
            lblControlCode.Size = new Size(54, 16);
            lblControlCode.TabIndex = 54;
            lblControlCode.Text = "CODICE :";
            // 
            // lblEmailInfo
            // 
            lblEmailInfo.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblEmailInfo.Location = new Point(8, 156);
            lblEmailInfo.Name = "lblEmailInfo";
            lblEmailInfo.Size = new Size(481, 49);
            lblEmailInfo.TabIndex = 53;
            lblEmailInfo.Text = "Se non hai ancora provveduto ad inserire codice di controllo di password recupero, inviare una email con il tasto a fianco. Nella mail verrà allegato il codice di contollo.";
            // 
            // lblVerifyInfo
            // 
            lblVerifyInfo.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblVerifyInfo.Location = new Point(8, 14);
            lblVerifyInfo.Name = "lblVerifyInfo";
            lblVerifyInfo.Size = new Size(481, 84);
            lblVerifyInfo.TabIndex = 52;
            lblVerifyInfo.Text = resources.GetString("lblVerifyInfo.Text");
            // 
            // btnExit
            // 
            btnExit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnExit.Image = (Image)resources.GetObject("im_exit");
            btnExit.Location = new Point(439, 571);
            btnExit.MaximumSize = new Size(73, 42);
            btnExit.MinimumSize = new Size(73, 42);
            btnExit.Name = "btnExit";
            btnExit.Size = new Size(73, 42);
            btnExit.TabIndex = 31;
            btnExit.UseVisualStyleBackColor = true;
            btnExit.Click += btnExit_Click;
            // 
            // pnlPassword
            // 
            pnlPassword.BorderStyle = BorderStyle.Fixed3D;
            pnlPassword.Controls.Add(btnSave);
            pnlPassword.Controls.Add(lblPrintInfo);
            pnlPassword.Controls.Add(btnPrint);
            pnlPassword.Controls.Add(chkShowPassword);
            pnlPassword.Controls.Add(txtRepeatPassword);
            pnlPassword.Controls.Add(lblRepeatPassword);
            pnlPassword.Controls.Add(txtNewPassword);
            pnlPassword.Controls.Add(lblNewPassword);
            pnlPassword.Controls.Add(lblPasswordInfo);
            pnlPassword.Location = new Point(12, 341);
            pnlPassword.Name = "pnlPassword";
            pnlPassword.Size = new Size(500, 218);
            pnlPassword.TabIndex = 44;
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSave.Image = (Image)resources.GetObject("im_save");
            btnSave.Location = new Point(420, 169);
            btnSave.MaximumSize = new Size(73, 42);
            btnSave.MinimumSize = new Size(73, 42);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(73, 42);
            btnSave.TabIndex = 69;
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // lblPrintInfo
            // 
            lblPrintInfo.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblPrintInfo.Location = new Point(6, 144);
            lblPrintInfo.Name = "lblPrintInfo";
            lblPrintInfo.Size = new Size(445, 24);
            lblPrintInfo.TabIndex = 73;
            lblPrintInfo.Text = "Vuoi salvare a desktop il seguente testo ? \r\nFaresti cosa giusta sotto la guida dell'informatico.";
            // 
            // btnPrint
            // 
            btnPrint.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnPrint.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnPrint.Location = new Point(7, 169);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new Size(140, 27);
            btnPrint.TabIndex = 72;
            btnPrint.Text = "SALVA SU DESKTOP";
            btnPrint.UseVisualStyleBackColor = true;
            btnPrint.Click += btnPrint_Click;
            // 
            // chkShowPassword
            // 
            chkShowPassword.AutoSize = true;
            chkShowPassword.CheckAlign = ContentAlignment.MiddleRight;
            chkShowPassword.Location = new Point(147, 113);
            chkShowPassword.Name = "chkShowPassword";
            chkShowPassword.Size = new Size(99, 17);
            chkShowPassword.TabIndex = 71;
            chkShowPassword.Text = "Mostra password";
            chkShowPassword.UseVisualStyleBackColor = true;
            chkShowPassword.CheckedChanged += chkShowPassword_CheckedChanged;
            // 
            // txtRepeatPassword
            // 
            txtRepeatPassword.BackColor = Color.White;
            txtRepeatPassword.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            txtRepeatPassword.ForeColor = SystemColors.WindowText;
            txtRepeatPassword.Location = new Point(147, 89);
            txtRepeatPassword.Name = "txtRepeatPassword";
            txtRepeatPassword.PasswordChar = '*';
            txtRepeatPassword.Size = new Size(305, 21);
            txtRepeatPassword.TabIndex = 68;
            // 
            // lblRepeatPassword
            // 
            lblRepeatPassword.AutoSize = true;
            lblRepeatPassword.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblRepeatPassword.Location = new Point(15, 91);
            lblRepeatPassword.Name = "lblRepeatPassword";
            lblRepeatPassword.Size = new Size(132, 16);
            lblRepeatPassword.TabIndex = 67;
            lblRepeatPassword.Text = "RIPETI NUOVA PASSWORD :";
            // 
            // txtNewPassword
            // 
            txtNewPassword.BackColor = Color.White;
            txtNewPassword.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            txtNewPassword.ForeColor = SystemColors.WindowText;
            txtNewPassword.Location = new Point(147, 65);
            txtNewPassword.Name = "txtNewPassword";
            txtNewPassword.PasswordChar = '*';
            txtNewPassword.Size = new Size(305, 21);
            txtNewPassword.TabIndex = 66;
            // 
            // lblNewPassword
            // 
            lblNewPassword.AutoSize = true;
            lblNewPassword.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblNewPassword.Location = new Point(76, 67);
            lblNewPassword.Name = "lblNewPassword";
            lblNewPassword.Size = new Size(71, 16);
            lblNewPassword.TabIndex = 65;
            lblNewPassword.Text = "PASSWORD :";
            // 
            // lblPasswordInfo
            // 
            lblPasswordInfo.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblPasswordInfo.Location = new Point(6, 27);
            lblPasswordInfo.Name = "lblPasswordInfo";
            lblPasswordInfo.Size = new Size(443, 40);
            lblPasswordInfo.TabIndex = 70;
            lblPasswordInfo.Text = "Per poter impostare la nuova password è indispensabile inserire il vecchio indirizzo email e codice di controllo. Nel caso avessi eliminato il nome utente di AZURE imposta nuovamente la password e fai comparire il messaggio.";
            // 
            // frmCambiaPassword
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(524, 625);
            Controls.Add(pnlPassword);
            Controls.Add(pnlVerify);
            Controls.Add(btnExit);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Margin = new Padding(2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmCambiaPassword";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Cambia password Health Book";
            Load += frmCambiaPassword_Load;
            pnlVerify.ResumeLayout(false);
            pnlVerify.PerformLayout();
            pnlPassword.ResumeLayout(false);
            pnlPassword.PerformLayout();
            ResumeLayout(false);
        }
        #endregion

        #region STRUCTURE
        /// <summary>
        /// Runs once before the first instance, so every handler that logs finds log already set.
        /// </summary>
        static frmCambiaPassword()
        {
            log = LogManager.GetLogger("frmCambiaPassword", "error_management");
        }

        /// <summary>
        /// Which fields ValidateFields checks: the username, or the new password.
        /// </summary>
        private enum ValidationType
        {
            AZURE_USERNAME,
            CHANGE_PASSWORD
        }
        #endregion
    }
}
