/*
 * Tests what happens when the host opens the monitor window. Open(), Node, Item, Select,
 * RightPanel and monitor come from the Window base class. A Script queues handlers for the dialogs
 * the window shows, in the order they must appear, and collects the texts the user is told. The
 * tests cover asking for consent before the tree loads, the sign-up of a doctor with no cloud
 * account, polling of pending items, a password change, search, opening a patient in the host, and
 * sending a consent again. Each test adds to the cloud state or removes from it before opening,
 * and then checks the state and the tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using CloudServer;
using HealthBook.Forms;
using HostStandIn;
using MyHealthBook.Web.Api.Dto;
using Xunit;

namespace HealthBook.Tests
{
    /// <summary>Opening the monitor: consents, sign-up, the tree and its polling.</summary>
    public class MonitorJobsTests : Window
    {
        /// <summary>
        /// Answers a consent dialog. OK must be disabled until the acceptance box is checked, and
        /// then OK is clicked.
        /// </summary>
        private static void Accept(frmConsensoPaziente form)
        {
            Assert.False(Ui.Find<Button>(form, "pictureBoxOk").Enabled);
            Ui.Find<CheckBox>(form, "checkBoxAccetto").Checked = true;
            Ui.Find<Button>(form, "pictureBoxOk").PerformClick();
        }

        [Fact]
        public void OpeningAsksTheUnregisteredConsentAndRegistersIt()
        {
            // A consent for the medico_mmg_pls user type whose detail 21 is mandatory and has a
            // mandatory date of yesterday, which makes it one to ask.
            Cloud.Server.State.Consents.Add(new ConsentRecord
            {
                TipiUtente = { "medico_mmg_pls" },
                Consent = new ConsensoDto { Id = 2, Ordine = 2, Url = "http://127.0.0.1:9", Descrizione = "Fascicolo", Detail = new List<ConsensoDetailDto> { new ConsensoDetailDto { Id = 21, Obbligatorio = true, IsAdult = true, MandatoryDate = DateTime.Today.AddDays(-1) } } }
            });

            // Open() returns only after the consent dialog has been answered by Accept.
            Open(new Script().Then<frmConsensoPaziente>(Accept));

            Assert.Contains(Cloud.Server.State.ConsentRegistrations[Rossi], d => d.Id == 21 && d.Valore == true);
            // The tree still loads after the consent, with Verdi's six pending items.
            Assert.Equal("Verdi Giuseppe (6)", Node("P|" + Verdi).Text);
        }

        [Fact]
        public void WithoutAccountTheDoctorSignsUp()
        {
            // With Rossi's account and consent registrations gone, opening must walk through
            // consent and then sign-up, in that order in the Script.
            Cloud.Server.State.Accounts.RemoveAll(a => a.CodiceFiscale == Rossi);
            Cloud.Server.State.ConsentRegistrations.Remove(Rossi);

            Script script = new Script()
                .Then<frmConsensoPaziente>(Accept)
                .Then<frmCredenzialiMedicoOnAzure>(form =>
                {
                    Ui.Find<Button>(form, "btnRichiediCodice").PerformClick();
                    Ui.Find<TextBox>(form, "txtCodice").Text = Cloud.Server.State.ControlCodes["mario.rossi@example.it"];
                    Ui.Find<Button>(form, "btnVerificaCodice").PerformClick();
                    // The doctor corrects his name and mobile in step two.
                    Ui.Find<TextBox>(form, "txtNome").Text = "Mario Luigi";
                    // The new mobile number is expected in the host user with id 1 afterwards, and
                    // the new first name on the cloud account.
                    Ui.Find<TextBox>(form, "txtCell").Text = "3331234567";
                    Ui.Find<Button>(form, "btnAvanti").PerformClick();
                    Ui.Find<TextBox>(form, "txtPwd1").Text = "Nuova1234";
                    Ui.Find<TextBox>(form, "txtPwd2").Text = "Nuova1234";
                    Ui.Find<Button>(form, "btnAttivaCredenziali").PerformClick();
                });
            Open(script);

            Assert.Equal(new[] { "Nuova1234", "Mario Luigi" }, new[] { Cloud.Server.State.AccountByCf(Rossi).Password, Cloud.Server.State.AccountByCf(Rossi).FirstName });
            Assert.Equal("3331234567", HostData.Current.UserById("1").Cellulare);
            Assert.Equal("Verdi Giuseppe (6)", Node("P|" + Verdi).Text);
            // Consent detail 11 is registered as accepted again, since its registrations were
            // removed above.
            Assert.Contains(Cloud.Server.State.ConsentRegistrations[Rossi], d => d.Id == 11 && d.Valore == true);
            // The second message the user is told confirms the new credentials.
            Assert.StartsWith("Le nuove credenziali sono state attivate!", script.Told[1]);
        }
    
        [Fact]
        public void PollingFollowsTheCloudsPendingItems()
        {
            Open();
            // A new waiting message for a patient who had no pending items.
            Cloud.Server.State.Patients.Find(p => p.Dto.CodiceFiscale == "NREPLA72C03H501C").Messaggi.Add(new MyHealthBook.Web.Api.Dto.Message { MessaggioID = "msg-105", Stato = "In attesa", Messaggio = "Ho la febbre", DataInserimento = DateTime.Now });

            // Tick is given a condition to meet: that patient's node showing a count of one.
            Tick(() => Node("P|NREPLA72C03H501C").Text == "Neri Paolo (1)");

            // Worked count: the doctor's eight seeded pending items plus the new message gives
            // nine.
            Assert.Equal(8 + 1, monitor.PendenzeTotaliPerMedico(Rossi));
        }

        [Fact]
        public void ThePasswordIsChangedWithACodeByEmail()
        {
            Open();

            List<string> told = new Script().Then<frmCambiaPassword>(form =>
            {
                Ui.Find<Button>(form, "btnSendEmail").PerformClick();
                Ui.Find<TextBox>(form, "txtControlCode").Text = Cloud.Server.State.ControlCodes["mario.rossi@example.it"];
                Ui.Find<Button>(form, "btnVerifyCode").PerformClick();
                Ui.Find<TextBox>(form, "txtNewPassword").Text = "Nuova!2345";
                Ui.Find<TextBox>(form, "txtRepeatPassword").Text = "Nuova!2345";
                Ui.Find<Button>(form, "btnSave").PerformClick();
            }).Run(() => Item("toolStripButton_cambiaPasswordSospettoRelogin").PerformClick());

            Assert.Equal("Nuova!2345", Cloud.Server.State.AccountByCf(Rossi).Password);
            Assert.Contains("mario.rossi@example.it", Cloud.Server.State.RefreshTokens.Values);
            // Two messages are told during the change.
            Assert.Equal(2, told.Count);
        }

        [Fact]
        public void SearchingSelectsThePatient()
        {
            Open();

            Item("toolStripMenuItem_cerca").PerformClick();
            Assert.True(Item("toolStripTextBox_cerca").Visible);
            ((ToolStripTextBox)Item("toolStripTextBox_cerca")).Text = "bian";
            Ui.Pump();

            // Typing bian selects Bianchi's node. Its tag is P|, the patient's fiscal code, |, and
            // the doctor's fiscal code.
            Assert.Equal("P|BNCLRA65B42H501B|" + Rossi, Ui.Find<TreeView>(monitor, "treeView").SelectedNode.Tag);
            // The right side shows a patient panel whose details start with the selected patient's
            // name.
            Assert.StartsWith("Bianchi Laura", Ui.Find<TextBox>(Assert.IsType<panelPaziente>(RightPanel()), "txtDettagli").Text);
        }

        [Fact]
        public void TheSelectedPatientOpensInTheHost()
        {
            Open();
            Select("P|" + Verdi);

            // A host process runs while the button is clicked, and the using block disposes of it
            // after the kill.
            using (Process host = Cloud.RunHost())
            {
                Item("toolStripButton_cartella").PerformClick();
                host.Kill();
            }

            // 101 is Verdi's id in the host data, as the other tests use it.
            Assert.Equal("101", HostData.Current.CurrentPatientId);
        }

        [Fact]
        public void TheConsentIsSentAgain()
        {
            Open();

            new Script().Then<frmConsensoPaziente>(Accept).Run(() => Item("toolStripMenuItem_reinviaConsenso").PerformClick());

            // The registration date of consent detail 11 is set to today by sending the consent
            // again.
            Assert.Equal(DateTime.Today, Cloud.Server.State.ConsentRegistrations[Rossi].Single(d => d.Id == 11).DataRegistrazione.Value.Date);
        }
    }
}
