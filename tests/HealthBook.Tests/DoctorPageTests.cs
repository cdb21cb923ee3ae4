/*
 * Checks the doctor's page of the plug-in's window by working its controls and dialogs as the user
 * does. Each test inherits Window's Open, Select, Rossi, monitor and NoBrowser: it opens the
 * window, selects the doctor's node to get its panelMedico, clicks buttons, and checks both
 * Cloud.Server.State and the page's grids. Script.Then<T> fills in a dialog of type T opened
 * during Run, and the texts collected by Run are compared with the expected confirmations.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HealthBook.Forms;
using HostStandIn;
using MyHealthBook.Web.Api.Dto;
using Xunit;

namespace HealthBook.Tests
{
    /// <summary>The doctor's page (panelMedico), as the doctor's node shows it.</summary>
    public class DoctorPageTests : Window
    {
        private panelMedico Page()
        {
            // The node key is "M|" plus the doctor's id; the cast throws if that node shows any
            // other kind of control.
            return (panelMedico)Select("M|" + Rossi);
        }

        /// <summary>Clicks the delete button of the grid's row whose item matches.</summary>
        private static List<string> Delete<T>(DataGridView grid, System.Func<T, bool> match)
        {
            // Ui.Row picks the row whose bound item matches; the click on its "delete" cell runs
            // inside a Script, so the texts shown while it runs are returned.
            DataGridViewRow row = Ui.Row(grid, match);
            return new Script().Run(() => Ui.Click(row.Cells["delete"]));
        }

        [Fact]
        public void MobileAndEmailAreSaved()
        {
            Open();
            panelMedico page = Page();
            Ui.Find<TextBox>(page, "textBoxCellulare").Text = "3479876543";
            Ui.Find<TextBox>(page, "textBoxDoctorMail").Text = "studio.rossi@example.it";

            List<string> told = new Script().Run(() => Ui.Find<Button>(page, "buttonRefreshDoctor").PerformClick());

            // Reads the server's copy of the doctor, so the check is on what was saved and not on
            // the text boxes.
            DoctorDto2 saved = Cloud.Server.State.FindDoctor(Rossi).Dto;
            Assert.Equal(new[] { "3479876543", "studio.rossi@example.it" }, new[] { saved.Cellulare, saved.EMAIL });
            Assert.Equal(new[] { "Dati salvati" }, told);
        }

        [Fact]
        public void ALocationIsAddedAndDeleted()
        {
            Open();
            panelMedico page = Page();
            // The dialog filled in and closed by the button named.
            System.Action<string> add = button => new Script().Then<frmAggiungiAmbulatorio>(form =>
            {
                Ui.Find<TextBox>(form, "txtNome").Text = "Studio Centro";
                Ui.Find<TextBox>(form, "txtIndirizzo").Text = "Via Nazionale 3";
                Ui.Find<Button>(form, button).PerformClick();
            }).Run(() => Ui.Find<Button>(page, "buttonAddAmbulatorio").PerformClick());

            // The dialog is cancelled first and must add nothing; the same values are then
            // confirmed.
            add("btnAnnulla");
            Assert.DoesNotContain(Cloud.Server.State.Locations, l => l.name == "Studio Centro");
            add("btnConferma");

            CloudServer.LocationRecord added = Cloud.Server.State.Locations.Single(l => l.name == "Studio Centro");
            Assert.Equal(new[] { "Via Nazionale 3", "org-1" }, new[] { added.address, added.organizationId });
            DataGridView grid = Ui.Find<DataGridView>(page, "dataGridViewAmbulatorio");
            // Each row shows "name - address", the new location coming after the two seeded ones,
            // with only the street that was typed in.
            Assert.Equal(new[] { "Studio Via Roma - Via Roma 12, 00184 Roma", "Studio Piazza Verdi - Piazza Giuseppe Verdi 5, 00198 Roma", "Studio Centro - Via Nazionale 3" },
                grid.Rows.Cast<DataGridViewRow>().Select(r => ((MilleLocation)r.DataBoundItem).name));

            Delete<MilleLocation>(grid, l => l.id == added.id);

            Assert.DoesNotContain(Cloud.Server.State.Locations, l => l.name == "Studio Centro");
            // Both the server and the grid are back to the two seeded locations.
            Assert.Equal(2, grid.Rows.Count);
        }

        [Fact]
        public void MessagesToAllPatientsAreSentListedAndDeleted()
        {
            Open();
            panelMedico page = Page();

            new Script().Then<frmInviaMessaggio>(form =>
            {
                Ui.Find<TextBox>(form, "txtMessaggio").Text = "Lo studio resta chiuso venerdi'.";
                Ui.Find<Button>(form, "btnInvia").PerformClick();
            }).Run(() => Ui.Find<Button>(page, "buttonInviaNotifica").PerformClick());

            NotificationDto2 sent = Cloud.Server.State.Notifications.Last().Dto;
            // A null fiscal code means a message to all patients, not to one of them.
            Assert.Equal(new[] { null, "Lo studio resta chiuso venerdi'." }, new[] { sent.CodiceFiscale, sent.Message });
            // The message runs until a week from today.
            Assert.Equal(System.DateTime.Today.AddDays(7), sent.EndDate);
            DataGridView grid = Ui.Find<DataGridView>(page, "dataGridViewMessaggiPaziente");
            // The grid lists the seeded notification, id 1, and then the one just sent.
            Assert.Equal(new[] { 1, sent.Id }, grid.Rows.Cast<DataGridViewRow>().Select(r => ((NotificationDto2)r.DataBoundItem).Id));

            List<string> told = Delete<NotificationDto2>(grid, n => n.Id == 1);

            Assert.Equal(new[] { sent.Id }, Cloud.Server.State.Notifications.Select(n => n.Dto.Id));
            Assert.Equal(new[] { sent.Id }, grid.Rows.Cast<DataGridViewRow>().Select(r => ((NotificationDto2)r.DataBoundItem).Id));
            Assert.Equal(new[] { "Messaggio eliminato" }, told);
        }

        [Fact]
        public void TheDoctorSavesHisPermissions()
        {
            // The permissions are seeded on the server before Open, so the page loads them.
            Cloud.Server.State.FindDoctor(Rossi).Dto.Permessi = new List<Permesso> { new Permesso("PERMISSION_READ"), new Permesso(PermessiCustom.ShareIncreaseOption5) };
            Open();
            panelMedico page = Page();
            // A save with no permission ticked stops; cancelling then keeps the ones he had.
            new Script().Then<frmPermessiUtente>(form =>
            {
                Ui.Find<CheckBox>(form, "chkLettura").Checked = false;
                Ui.Find<Button>(form, "btnSave").PerformClick();
                Ui.Find<Button>(form, "btnOk").PerformClick();
            }).Run(() => Ui.Find<Button>(page, "buttonGravatar").PerformClick());
            // The monitor still holds the two permissions the doctor had before the stopped save.
            Assert.Equal(new[] { "PERMISSION_READ", PermessiCustom.ShareIncreaseOption5 }, monitor._datiMedicoList[Rossi].Permessi.Select(p => p.Nome));

            List<string> told = new Script().Then<frmPermessiUtente>(form =>
            {
                Ui.Find<CheckBox>(form, "chkVaccinazioni").Checked = true;
                Ui.Find<Button>(form, "btnSave").PerformClick();
            }).Run(() => Ui.Find<Button>(page, "buttonGravatar").PerformClick());

            // After the save the server holds three permissions, the vaccination one between the
            // two he had.
            Assert.Equal(new[] { "PERMISSION_READ", "PERMISSION_MANAGE_VACCINATION", PermessiCustom.ShareIncreaseOption5 }, Cloud.Server.State.FindDoctor(Rossi).Dto.Permessi.Select(p => p.Nome));
            string question = string.Join(System.Environment.NewLine, "Sono stati modificati i permessi dei pazienti.", "Le nuove impostazioni verranno salvate.", "Confermi?");
            // The confirmation question is one text with its lines joined by the newline; texts
            // equal to NoBrowser are left out before comparing.
            Assert.Equal(new[] { question, "Modifica dei permessi eseguita correttamente" }, told.Where(t => t != NoBrowser));
        }
    }
}
