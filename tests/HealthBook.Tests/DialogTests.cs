/*
 * Opens WinForms dialogs on a shown form and drives them by setting and clicking their named
 * controls, which Ui.Find looks up by name. Actions that make a dialog tell the user something run
 * inside Script.Run, whose returned list of texts the tests check together with the control
 * values. The password test first resets the cloud with Cloud.Start and then checks in the
 * server's state that nothing was changed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using HealthBook.Forms;
using HostStandIn;
using Xunit;

namespace HealthBook.Tests
{
    /// <summary>The dialogs' own work, driven through their controls as the user does.</summary>
    public class DialogTests
    {
        [Fact]
        public void PermessiDescribeTheBoxEntered()
        {
            using (Form form = new Form())
            {
                // The group box is put on a form and shown, so that its check boxes can take
                // focus.
                grbPermessi permessi = new grbPermessi();
                form.Controls.Add(permessi);
                form.Show();
                Label descrizione = Ui.Find<Label>(permessi, "lblDescrizione");

                // Ui.Pump is called after each Focus and before the label is read, so the
                // description checked is the one set for the box just entered.
                Ui.Find<CheckBox>(permessi, "chkTutti").Focus();
                Ui.Pump();
                Assert.StartsWith("- Puoi richiedere la ricetta elettronica", descrizione.Text);
                Ui.Find<CheckBox>(permessi, "chkVaccinazioni").Focus();
                Ui.Pump();
                Assert.Equal("- Puoi modificare le vaccinazioni del paziente.", descrizione.Text);
            }
        }

        [Fact]
        public void CambiaPasswordRefusesAWeakPassword()
        {
            // Only the reset of the server and host data is wanted here; the plug-in it returns is
            // not used.
            Cloud.Start();
            string code = CloudServer.AccountService.SendControlCode(Cloud.Server.State, "mario.rossi@example.it");
            using (frmCambiaPassword form = new frmCambiaPassword(new Beans.IdMwUser("1"), new global::Utility.DBConnectionParams(), null))
            {
                form.Show();
                List<string> told = new Script(DialogResult.OK).Run(() =>
                {
                    // The account service checks the code: a wrong one is refused, its own is not.
                    Ui.Find<TextBox>(form, "txtControlCode").Text = "000000";
                    Ui.Find<Button>(form, "btnVerifyCode").PerformClick();
                    Ui.Find<TextBox>(form, "txtControlCode").Text = code;
                    Ui.Find<Button>(form, "btnVerifyCode").PerformClick();
                    // Both boxes hold the same text, so the refusal concerns the password itself
                    // and not a mismatch.
                    Ui.Find<TextBox>(form, "txtNewPassword").Text = "password1";
                    Ui.Find<TextBox>(form, "txtRepeatPassword").Text = "password1";
                    Ui.Find<Button>(form, "btnSave").PerformClick();
                });

                Assert.Equal("mario.rossi@example.it", Ui.Find<TextBox>(form, "txtUsername").Text);
                // Exactly two texts: one for the wrong code and one for the password; the right
                // code adds none.
                Assert.Equal(2, told.Count);
                Assert.Contains("wrong control code", told[0]);
                Assert.Contains("almeno 8 caratteri", told[1]);
                // DialogResult stays None, so the dialog was not closed by the save.
                Assert.Equal(DialogResult.None, form.DialogResult);
                // Nothing was changed: the code is still unused and the password the seeded one.
                Assert.Equal(code, Cloud.Server.State.ControlCodes["mario.rossi@example.it"]);
                Assert.Equal("Password1!", Cloud.Server.State.AccountByCf("RSWGHZ06Y29J294M").Password);
            }
        }

        [Fact]
        public void CredenzialiMedicoStartFromTheSavedUsername()
        {
            MMGAuthentication auth = Cloud.Start().GetMMGAuthenticationByAzureAccount("1");
            // The username is saved in the host options after the plug-in is started and before
            // the dialog is made, so the dialog must read it from the options.
            HostData.Current.Options["1|azure-username"] = "sso.rossi@example.it";
            using (frmCredenzialiMedicoOnAzure form = new frmCredenzialiMedicoOnAzure(auth, new Beans.IdMwUser("1"), new global::Utility.DBConnectionParams(), null))
            {
                form.Show();

                Assert.Equal("sso.rossi@example.it", Ui.Find<TextBox>(form, "txtEMail").Text);
                Assert.Equal("sso.rossi@example.it", Ui.Find<TextBox>(form, "txtUsername").Text);
                // The fiscal code comes from the seeded doctor, not from the saved option.
                Assert.Equal("RSWGHZ06Y29J294M", Ui.Find<TextBox>(form, "txtCF").Text);
            }
        }
    }
}
