/*
 * Runs a three-step wizard that links the loaded user to an online account: first the e-mail
 * address is verified with a control code sent by mail, then the personal data are shown for
 * confirmation and saved, and last a password is chosen and the account is created. The three
 * panels share one spot on the form, and each step hides and disables the others and moves its own
 * panel to the top of the e-mail panel. The constructor must load the user before Load runs,
 * because every handler reads the user fields. The e-mail text also serves as the username of the
 * new account.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using log4net;
using Beans;
using MilleBridge;
using MilleBridge.Adapter;
using Utility;
using Utility.SMTPEmail;
using HealthBook.Utility;
using MyHealthBook.Manager;
using MyHealthBook.Web.Api.Dto;
using Eu.Dedalus.MilleCommons.Beans;
using DAO.Millewin;

namespace HealthBook.Forms
{
    public partial class frmCredenzialiMedicoOnAzure : Form
    {
        /// <summary>
        /// Service client used in the last step to look up the doctor by tax code and to create or
        /// update the doctor record.
        /// </summary>
        private MMGAuthentication _wsMMG;
        /// <summary>
        /// User record loaded once in the constructor; the wizard reads it and, when the data
        /// differ, writes the confirmed values back into it before saving.
        /// </summary>
        private Beans.IUser _user;
        /// <summary>
        /// Proxy passed to every call that sends, checks or creates account data online.
        /// </summary>
        private WebProxy _webProxy;
        /// <summary>
        /// Database connection used to load and save the user, to read the organization and to
        /// store the account username in the user config.
        /// </summary>
        private DBConnectionParams _connectionParams;

        /// <summary>
        /// One logger shared by all instances, set up in the static constructor.
        /// </summary>
        private static ILog _Logger;

        /// <summary>
        /// Caricamento
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmCredenzialiMedicoOnAzure_Load(object sender, EventArgs e)
        {
            // An account username already saved for this user takes priority over the e-mail in
            // the user record.
            string ssoEmail = GenericUtility.GetAzureUsername(_connectionParams, _user.IdMw);

            // Setting the text raises TextChanged, which copies the address into the username box
            // of the last step as well.
            txtEMail.Text = String.IsNullOrEmpty(ssoEmail) ? _user.Email : ssoEmail; ;
            txtNome.Text = _user.Nome;
            txtCognome.Text = _user.Cognome;
            txtCell.Text = _user.Cellulare;
            txtCF.Text = _user.CodiceFiscale;
            this.Text = "Dati di " + _user.Nome + " " + _user.Cognome;
            pnlInsDati.Enabled = false;
            pnlNuoveCredenziali.Enabled = false;

            // Only the e-mail panel is left visible, and the height of 450 crops the form to show
            // that first step alone.
            pnlInsDati.Visible = false;
            pnlNuoveCredenziali.Visible = false;

            Height = 450;
        }

        /// <summary>
        /// Annulla
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAnnulla_Click(object sender, EventArgs e)
        {
            // Cancel tells the caller that no credentials were activated.
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Mostra password in chiaro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkMostraPwd_CheckedChanged(object sender, EventArgs e)
        {
            // The null character turns masking off; both boxes always switch together so they can
            // be compared by eye.
            txtPwd1.PasswordChar = chkMostraPwd.Checked ? '\0' : '*';
            txtPwd2.PasswordChar = chkMostraPwd.Checked ? '\0' : '*';
        }

        /// <summary>
        /// Conferma inserimento EMail e Codice di Controllo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnVerificaCodice_Click(object sender, EventArgs e)
        {
            // The code is checked only for an address that passes the e-mail format check.
            if (!ValidateData(ValidationStep.First))
                return;
            try
            {
                using (var accountManager = new manageUserAccounts(_user.IdMw.IdStr))
                {
                    // When the check fails, the exception goes to the catch below, so the address
                    // is not stored and the wizard stays on the first step.
                    accountManager.CheckControlCode(txtEMail.Text, txtCodice.Text, _webProxy);
                }

                // Memorizza Username Azure in Config Utente
                GenericUtility.SetAzureUsername(_connectionParams, _user.IdMw, txtEMail.Text);

                // Moves to the second step: the data panel takes the place of the e-mail panel.
                pnlEMail.Visible = false;
                pnlInsDati.Visible = true;
                pnlNuoveCredenziali.Visible = false;
                pnlEMail.Enabled = false;
                pnlInsDati.Enabled = true;
                pnlNuoveCredenziali.Enabled = false;
                pnlInsDati.Top = pnlEMail.Top;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _Logger.Error(ex);
            }
        }

        /// <summary>
        /// Aggiorna l'EMail e i dati dell'utenza
        /// </summary>
        /// <returns>esito</returns>
        private bool UpdateUtenza()
        {
            try
            {
                // The cast assumes the loaded user is a Beans.User; if it is not, the exception is
                // caught, reported and false is returned.
                Beans.User user = (Beans.User)_user;
                // Checking for null first avoids calling Equals on a missing e-mail. The user
                // record is written only when the address or the data of step two changed.
                if (_user.Email == null || !_user.Email.Equals(txtEMail.Text) || user.Nome != txtNome.Text || user.Cognome != txtCognome.Text
                    || user.CodiceFiscale != txtCF.Text || (user.Cellulare ?? string.Empty) != txtCell.Text)
                {
                    // The verified address becomes the user's e-mail, together with the confirmed
                    // data.
                    _user.Email = txtEMail.Text;
                    user.Nome = txtNome.Text;
                    user.Cognome = txtCognome.Text;
                    user.CodiceFiscale = txtCF.Text;
                    user.Cellulare = txtCell.Text;
                    // The adapter is disposed as soon as the single update is done.
                    using (UserAdapter uA = new UserAdapter(_connectionParams))
                    {
                        uA.UpdateUserByUserid(uA.ConvertToUsers(_user, false), true, "W");
                    }
                }

                // True also when nothing changed, so the wizard can go on without a database
                // write.
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Si è verificato il seguente errore:\n\n" + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _Logger.Error(ex);
                // False keeps the wizard on the data step.
                return false;
            }
        }

        /// <summary>
        /// Step 2
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAvanti_Click(object sender, EventArgs e)
        {
            // Short-circuit order matters: the user is saved only after the required fields pass,
            // and a failed save stops the step change.
            if (!ValidateData(ValidationStep.Second) || !UpdateUtenza())
                return;

            pnlEMail.Visible = false;
            pnlInsDati.Visible = false;
            pnlNuoveCredenziali.Visible = true;

            pnlEMail.Enabled = false;
            pnlInsDati.Enabled = false;
            pnlNuoveCredenziali.Enabled = true;

            // The credentials panel takes the place of the first panel, so the form does not need
            // to grow.
            pnlNuoveCredenziali.Top = pnlEMail.Top;

            // Focus goes to the first password box because the username is read-only.
            txtPwd1.Focus();
        }

        /// <summary>
        /// Riporta l'EMail come username
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtEMail_TextChanged(object sender, EventArgs e)
        {
            // Keeps the username equal to the e-mail at every edit, including the value set in
            // Load.
            txtUsername.Text = txtEMail.Text;
        }

        /// <summary>
        /// Richiede un nuovo codice di controllo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRichiediCodice_Click(object sender, EventArgs e)
        {
            try
            {
                // No mail is sent to an empty or malformed address; the validation shows its own
                // message in that case.
                if (ValidateData(ValidationStep.First))
                {
                    using (var accountManager = new manageUserAccounts(_user.IdMw.IdStr))
                    {
                        accountManager.SendVerifyMail(txtEMail.Text, _webProxy);
                    }
                    // Shown only when sending raised no exception.
                    MessageBox.Show("Il codice di controllo è stato inviato, verificare la propria mail!", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _Logger.Error(ex);
            }
        }

        /// <summary>
        /// Esegue la validazione dei dati
        /// </summary>
        /// <param name="step">passo</param>
        /// <returns>esito</returns>
        private bool ValidateData(ValidationStep step)
        {
            // Each step checks only its own fields; the email step is also used before asking for
            // a new code.
            if (step == ValidationStep.First)
            {
                if (String.IsNullOrEmpty(txtEMail.Text))
                {
                    MessageBox.Show("E' obbligatorio indicare una EMail valida!", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                bool invalidData = false;
                string sInvalidData = "";

                // Always true after the empty check above; the message text is built in any case
                // but shown only when the address is invalid.
                if (!String.IsNullOrEmpty(txtEMail.Text))
                {
                    EmailAddress objEMailAddress =
                      new EmailAddress(txtEMail.Text);
                    invalidData = (!objEMailAddress.IsValid);
                    sInvalidData += "\nE-Mail non valida";
                }

                if (invalidData)
                    MessageBox.Show(sInvalidData, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                // The result is the negation of the flag, so a valid address returns true without
                // any message.
                return !invalidData;
            }
            else if (step == ValidationStep.Second)
            {
                // Mobile number is optional; name, surname and tax code are required.
                if (String.IsNullOrEmpty(txtNome.Text) || String.IsNullOrEmpty(txtCognome.Text)
                    || String.IsNullOrEmpty(txtCF.Text))
                {
                    MessageBox.Show("E' obbligatorio completare i dati!", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            else if (step == ValidationStep.Third)
            {
                if (String.IsNullOrEmpty(txtPwd1.Text) || String.IsNullOrEmpty(txtPwd2.Text))
                {
                    MessageBox.Show("E' obbligatorio compilare la password su entrambi i campi", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                if (txtPwd1.Text != txtPwd2.Text)
                {
                    MessageBox.Show("La password inserita nei due campi non coincide!", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                // At least one digit, one lowercase and one uppercase letter, only letters, digits
                // and the five symbols listed, at least 8 characters: "Abcdef12" passes,
                // "abcdef12" fails for no uppercase, and "Abcdef1&" fails because the ampersand is
                // not allowed.
                Regex regex = new Regex(@"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z])[0-9a-zA-Z!@#$%]{8,}$");

                // Checking the confirmation box is enough because the two boxes are already known
                // to be equal.
                if (regex.IsMatch(txtPwd2.Text) == false)
                {
                    MessageBox.Show("La password non rispetta i criteri di sicurezza (lunghezza minima 8 caratteri, almeno una lettera maiuscola, una minuscola e un numero)!", SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Attiva credenziali
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAttivaCredenziali_Click(object sender, EventArgs e)
        {
            // Both passwords must match and meet the rules before anything is written online.
            if (!ValidateData(ValidationStep.Third))
                return;

            try
            {
                Cursor = Cursors.WaitCursor;
                using (var accountManager = new manageUserAccounts(_user.IdMw.IdStr))
                {
                    using (MilleDbStorage mDb = new MilleDbStorage(_connectionParams))
                    {
                        // The organization id stored in the local database is reused; a new one is
                        // created only when none is stored.
                        string strOrg = mDb.getOrganization();  // recupero organizzazione

                        if (string.IsNullOrEmpty(strOrg))
                        {
                            // se non esiste, va creata
                            strOrg = GenericUtility.ManageOrganization((Beans.User)_user, _connectionParams, _wsMMG);
                        }
                        DoctorDto doc = null;

                        // Only users of doctor type are looked up by tax code; for other types the
                        // lookup is skipped and the create branch below runs.
                        if (_user.Tipo == TipoUtente.Medico) doc = _wsMMG.GetDoctorByCf(((Beans.User)_user).CodiceFiscale);

                        if (doc != null)
                        {
                            // update
                            MMGCrud manageMMG = new MMGCrud();
                            // The existing doctor is converted and given a list holding just this
                            // organization before the update.
                            DoctorDto2 newDoc = GenericUtility.DocToDto2(doc);
                            newDoc.OrganizationId = new List<string>();
                            newDoc.OrganizationId.Add(strOrg);
                            manageMMG.setDatiMedico(_wsMMG, newDoc);
                        }
                        else
                        {
                            // created
                            _wsMMG.SetDoctor2(strOrg, txtUsername.Text);
                        }
                    }

                    // The account is created with the confirmed name and tax code and the username
                    // copied from the e-mail.
                    accountManager.CreateUser(_user.Nome, _user.CodiceFiscale, _user.Cognome, txtPwd1.Text, txtUsername.Text, _webProxy);

                    // Cursor is reset before the message box so it does not show a wait cursor
                    // while waiting for the user.
                    Cursor = Cursors.Default;

                    string str = string.Empty;

                    // The region resource picks the message wording; for both wordings the doctor
                    // line is added only for doctor-type users.
                    if ((string)ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("", "RESOURCE_KEY", _user.CodiceRegione) == "001")
                        str = "Le nuove credenziali sono state attivate!" + Environment.NewLine + "Sono stati inviati la nuova mail di verifica e la password temporanea."
                            + (_user.Tipo == TipoUtente.Medico ? Environment.NewLine + "E' stata creata anche la scheda Medico sul portale di downloading dei risultati." : string.Empty);
                    else
                        str = "Le nuove credenziali sono state attivate!" + Environment.NewLine + "Sono stati inviati la nuova mail di verifica e la password temporanea."
                            + (_user.Tipo == TipoUtente.Medico ? Environment.NewLine + "E' stata creata anche la scheda Medico sul portale FSE." : string.Empty);

                    MessageBox.Show(str, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // Requests a token for the new credentials with an online check; the returned
                    // value is discarded.
                    accountManager.GetAccessTokenByUserAndPwd(txtUsername.Text, txtPwd1.Text, manageUserAccounts.CachingMode.ChechOnline, out _);

                    // OK tells the caller that the credentials were activated.
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            catch (Exception ex)
            {
                // On failure the form stays open on the credentials step so the user can retry.
                Cursor = Cursors.Default;
                MessageBox.Show("Si è verificato il seguente errore:\n\n" + ex.Message, SalutePersonale.programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _Logger.Error(ex);
            }
            finally
            {
                // Restores the cursor on every path, also when the OK path has already closed the
                // form.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Stampa remind credenziali
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStampa_Click(object sender, EventArgs e)
        {
            // Prints only passwords that pass the same rules as activation, so the sheet matches
            // what will be activated.
            if (!ValidateData(ValidationStep.Third))
                return;

            // A new document with default settings sends the page to the default printer without a
            // dialog.
            PrintDocument doc = new PrintDocument();
            doc.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
            doc.Print();
        }

        /// <summary>
        /// Draws only username and password in the font of their boxes, at fixed positions: the
        /// username at 15,95 and the password 30 units lower at 15,125.
        /// </summary>
        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            float left = 15;
            float top = 25;

            // allineato verso il basso, per riempire il modulo prestampato
            top += 70f;
            e.Graphics.DrawString(txtUsername.Text, txtUsername.Font, Brushes.Black,
                left, top);
            top += 30f;
            e.Graphics.DrawString(txtPwd1.Text, txtPwd1.Font, Brushes.Black,
                left, top);
        }

        static frmCredenzialiMedicoOnAzure()
        {
            // The logger is named after this form type.
            _Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }

        /// <summary>
        /// Init
        /// </summary>
        /// <param name="mmgAuth"></param>
        /// <param name="userId"></param>
        /// <param name="connectionParams"></param>
        /// <param name="proxy"></param>
        public frmCredenzialiMedicoOnAzure(MMGAuthentication mmgAuth, IdMwUser userId, DBConnectionParams connectionParams, WebProxy proxy)
        {
            // Controls must exist before the handlers and Load can use them.
            InitializeComponent();
            _wsMMG = mmgAuth;

            // user loading
            _connectionParams = connectionParams;
            using (UserAdapter uA = new UserAdapter(_connectionParams))
            {
                // The user is loaded here, so Load and every step can rely on the field being set.
                _user = uA.GetUserFromId(userId.IdStr);
            }

            // The proxy is stored for the online calls made at each step.
            _webProxy = proxy;
        }

        /// <summary>
        /// Selects which group of fields ValidateData checks; each value matches one panel of the
        /// wizard.
        /// </summary>
        private enum ValidationStep
        {
            /// <summary>
            /// E-mail panel: address required and well formed.
            /// </summary>
            First,
            /// <summary>
            /// Data panel: name, surname and tax code required.
            /// </summary>
            Second,
            /// <summary>
            /// Credentials panel: passwords filled, equal and meeting the pattern.
            /// </summary>
            Third
        }
    }
}
