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
                grbPermessi permessi = new grbPermessi();
                form.Controls.Add(permessi);
                form.Show();
                Label descrizione = Ui.Find<Label>(permessi, "lblDescrizione");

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
            using (FakeCloud cloud = new FakeCloud())
            using (frmCambiaPassword form = new frmCambiaPassword(new Beans.IdMwUser("U1"), new global::Utility.DBConnectionParams(), null))
            {
                Ui.Host().Nation["M2HEmailSvcUrlBase|EN"] = cloud.Url;
                HostData.Current.Options["U1|azure-username"] = "g.rossi@example.it";
                form.Show();
                Ui.Find<TextBox>(form, "txtControlCode").Text = "123456";
                Ui.Find<Button>(form, "btnVerifyCode").PerformClick();
                Ui.Find<TextBox>(form, "txtNewPassword").Text = "password1";
                Ui.Find<TextBox>(form, "txtRepeatPassword").Text = "password1";
                List<string> told = new Script(DialogResult.OK).Run(() => Ui.Find<Button>(form, "btnSave").PerformClick());

                Assert.Equal("g.rossi@example.it", Ui.Find<TextBox>(form, "txtUsername").Text);
                Assert.StartsWith("GET /controlcode", Assert.Single(cloud.Calls));
                Assert.Contains("almeno 8 caratteri", Assert.Single(told));
                Assert.Equal(DialogResult.None, form.DialogResult);
            }
        }

        [Fact]
        public void CredenzialiMedicoStartFromTheSavedUsername()
        {
            Ui.Host().Options["U1|azure-username"] = "sso.rossi@example.it";
            using (frmCredenzialiMedicoOnAzure form = new frmCredenzialiMedicoOnAzure(Ui.Auth("http://127.0.0.1:9/"), new Beans.IdMwUser("U1"), new global::Utility.DBConnectionParams(), null))
            {
                form.Show();

                Assert.Equal("sso.rossi@example.it", Ui.Find<TextBox>(form, "txtEMail").Text);
                Assert.Equal("sso.rossi@example.it", Ui.Find<TextBox>(form, "txtUsername").Text);
                Assert.Equal(Ui.CfMedico, Ui.Find<TextBox>(form, "txtCF").Text);
            }
        }
    }
}
