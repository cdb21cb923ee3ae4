/*
 * Tests how the doctor's patients are managed from the monitor's tree and menus. Each test opens
 * the window, often selects Verdi's node, and clicks a menu item. A Script answers the dialog that
 * the item opens, and the test collects what the user is told. Assertions read the patient's
 * record on the cloud through OnCloud, and the host's patients, options and registries through
 * HostData.Current. The tests cover enrolment, sending the record with chosen problems, refresh,
 * the toolbar update, permissions, deactivation and reactivation, a secretary acting for her
 * doctor, and deactivating patients the host has revoked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CloudServer;
using HealthBook.Forms;
using HostStandIn;
using MyHealthBook.Web.Api.Dto;
using Xunit;

namespace HealthBook.Tests
{
    /// <summary>The doctor's patients on the cloud: enrolment, their data, permissions,
    /// deactivation, and the host's registry of them.</summary>
    public class PatientsTests : Window
    {
        /// <summary>
        /// Key of the host registry that tracks the enrolled patients' host ids. The tests add ids
        /// to it and remove them.
        /// </summary>
        private const string Registry = "USt5gQDj";

        /// <summary>
        /// Finds the cloud record by fiscal code. It returns null if there is none.
        /// </summary>
        private static PatientRecord OnCloud(string cf)
        {
            return Cloud.Server.State.Patients.Find(p => p.Dto.CodiceFiscale == cf);
        }

        [Fact]
        public void AHostPatientIsEnrolled()
        {
            Open();

            new Script().Then<frmArruolaPaziente>(form =>
            {
                // The fiscal code is typed in lower case, and the cloud record below holds it in
                // upper case.
                Ui.Find<TextBox>(form, "txtCodiceFiscale").Text = "blumrc90e05h501e";
                Ui.Find<CheckBox>(form, "chkLettura").Checked = true;
                Ui.Find<Button>(form, "btnOk").PerformClick();
            }).Run(() => Item("toolStripMenuItem_arruola").PerformClick());

            PatientDto4 enrolled = OnCloud("BLUMRC90E05H501E").Dto;
            // Surname, name and mail come from the host's data for that fiscal code, since only
            // the code was typed.
            Assert.Equal(new[] { "Blu", "Marco", "marco.blu@example.it" }, new[] { enrolled.Cognome, enrolled.Nome, enrolled.EMail });
            Assert.Equal(new[] { "PERMISSION_READ" }, enrolled.Permessi.Select(p => p.Nome));
            // The new patient is in the tree with no pending items.
            Assert.Equal("Blu Marco (0)", Node("P|BLUMRC90E05H501E").Text);
        }

        [Fact]
        public void ThePatientsRecordIsSentWithTheProblemsChosen()
        {
            Open();
            Select("P|" + Verdi);

            List<string> told = new Script().Then<frmProblemiPaziente>(form =>
            {
                CheckedListBox problems = Ui.Find<CheckedListBox>(form, "lstProblemi");
                // Checks only the problem coded 401.9 in the list of the host's problems.
                problems.SetItemChecked(problems.Items.Cast<Beans.Problema>().ToList().FindIndex(p => p.Icd9 == "401.9"), true);
                Ui.Find<Button>(form, "btnOk").PerformClick();
            }).Run(() => Item("toolStripMenuItem_sincronzza").PerformClick());

            PatientDto4 sent = OnCloud(Verdi).Dto;
            Assert.Equal(new[] { "401.9" }, sent.Problemi.Select(p => p.Icd9));
            Assert.Equal("Penicillina", sent.Allergie.Single().Nome);
            Assert.True(sent.UtenteCreato);
            // The host patient has two problems, but only the checked one is sent to the cloud.
            Assert.Equal(2, HostData.Current.Patients.Find(p => p.CodiceFiscale == Verdi).Problemi.Count);
            // Two messages in order: the patient registered, then the update completed.
            Assert.Equal(new[] { "Il paziente è stato registrato correttamente", "Aggiornamento completato." }, told);
        }

        [Fact]
        public void RefreshingAPatientShowsWhatTheCloudHolds()
        {
            Open();
            Control shown = Select("P|" + Verdi);
            // Changes the cloud permissions after the panel is shown, so only a refresh can show
            // them.
            OnCloud(Verdi).Dto.Permessi = new List<Permesso> { new Permesso("PERMISSION_SHOW") };

            Item("toolStripMenuItem_aggiorna").PerformClick();

            // The refresh disposes of the old panel and puts a new one on the right.
            Assert.True(shown.IsDisposed);
            Assert.Contains("Permessi: PERMISSION_SHOW", Ui.Find<TextBox>(RightPanel(), "txtDettagli").Text);
        }

        [Fact]
        public void TheToolbarUpdatesTheRecordWithTheProblemsThePortalKeeps()
        {
            // The portal holds a problem before the window opens.
            OnCloud(Verdi).Dto.Problemi = new List<Problema> { new Problema { CodiceInterno = "25000", Icd9 = "250.00" } };
            Open();
            Select("P|" + Verdi);

            List<string> told = new Script().Run(() => Item("toolStripButton_aggiorna").PerformClick());

            PatientDto4 sent = OnCloud(Verdi).Dto;
            // The toolbar update keeps the portal's problem 250.00 and sends the host's chronic
            // therapy.
            Assert.Equal(new[] { "250.00" }, sent.Problemi.Select(p => p.Icd9));
            Assert.Equal("Ramipril 5 mg", sent.TerapieCroniche.Single().Nome);
            Assert.Equal(new[] { "Sincronizzazione effettuata." }, told);
        }

        [Fact]
        public void ThePatientsPermissionsChangeAndTheRegistryFollowsTheCloud()
        {
            // 105 is added to the registry, and it must be gone after the change below.
            HostData.Current.Registries[Registry].Add("105");
            Open();
            Select("P|" + Verdi);

            new Script().Then<frmPermessiPaziente>(form =>
            {
                Ui.Find<CheckBox>(form, "chkLettura").Checked = true;
                Ui.Find<CheckBox>(form, "chkVaccinazioni").Checked = true;
                Ui.Find<Button>(form, "btnOk").PerformClick();
            }).Run(() => Item("toolStripMenuItem_impostazioni").PerformClick());

            Assert.Equal(new[] { "PERMISSION_READ", "PERMISSION_MANAGE_VACCINATION" }, OnCloud(Verdi).Dto.Permessi.Select(p => p.Nome));
            // The registry ends with ids 101 to 104 only, so it is rebuilt from the cloud's
            // patients rather than kept as it was.
            Assert.Equal(new[] { "101", "102", "103", "104" }, HostData.Current.Registries[Registry].OrderBy(id => id));
            Assert.Equal("no", HostData.Current.Options["1|PrimaCura"]);
        }

        [Fact]
        public void APatientIsDeactivatedAndReactivatedFromTheTree()
        {
            Open();
            Select("P|" + Verdi);

            new Script().Run(() => Item("toolStripMenuItem_disattiva").PerformClick());
            Assert.True(OnCloud(Verdi).Dto.Disabilitato);
            // Deactivation removes Verdi's id 101 from the registry, and reactivation puts it
            // back.
            Assert.DoesNotContain("101", HostData.Current.Registries[Registry]);

            new Script().Run(() => Item("toolStripMenuItem_riattiva").PerformClick());
            Assert.False(OnCloud(Verdi).Dto.Disabilitato);
            Assert.Contains("101", HostData.Current.Registries[Registry]);
        }

        [Fact]
        public void ASecretaryWorksOnHerDoctorsPatients()
        {
            // Signs in host user 2 as a secretary before the window opens.
            Cloud.SignIn("2", Eu.Dedalus.MilleCommons.Beans.TipoUtente.SECRETARIO);
            Open();
            Select("P|" + Verdi);

            // The secretary can deactivate, update and enrol as the doctor can.
            new Script().Run(() => Item("toolStripMenuItem_disattiva").PerformClick());
            Assert.True(OnCloud(Verdi).Dto.Disabilitato);
            Assert.Equal(new[] { "Sincronizzazione effettuata." }, new Script().Run(() => Item("toolStripButton_aggiorna").PerformClick()));
            new Script().Then<frmArruolaPaziente>(form =>
            {
                Ui.Find<TextBox>(form, "txtCodiceFiscale").Text = "blumrc90e05h501e";
                Ui.Find<CheckBox>(form, "chkLettura").Checked = true;
                Ui.Find<Button>(form, "btnOk").PerformClick();
            }).Run(() => Item("toolStripMenuItem_arruola").PerformClick());

            // The enrolled patient's tag ends in Rossi's fiscal code, which puts the patient under
            // the secretary's doctor.
            Assert.Equal("Blu Marco (0)", Node("P|BLUMRC90E05H501E|" + Rossi).Text);
        }

        [Fact]
        public void PatientsRevokedInTheHostAreDeactivated()
        {
            // Gialli (104) is revoked too, but already disabled on the cloud: she is not listed.
            foreach (string cf in new[] { "NREPLA72C03H501C", "GLLFNC80D44H501D" })
            {
                // Sets a revocation date on both host patients, which makes them candidates for
                // deactivation.
                HostData.Current.Patients.Find(p => p.CodiceFiscale == cf).MmgDataRevoca = new DateTime(2026, 11, 30);
            }
            // A second registry holding 103 and 101. Only the id of the patient deactivated here
            // must leave it.
            HostData.Current.Registries["Radio lock"] = new List<string> { "103", "101" };
            Open();

            List<string> told = new Script().Then<frmDisattivaPazienti>(form =>
            {
                DataGridView grid = Ui.Find<DataGridView>(form, "dataGridViewPazienti");
                // Only the one patient still active on the cloud is listed.
                Assert.Equal(new object[] { "NREPLA72C03H501C" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["txtFiscalCode"].Value));
                Ui.Find<Button>(form, "btnSelect").PerformClick();
                Ui.Find<Button>(form, "BtnDisattiva").PerformClick();
                Ui.Find<Button>(form, "BtnChiudi").PerformClick();
            }).Run(() => Item("toolStripMenuItem_disattivaPazienti").PerformClick());

            Assert.True(OnCloud("NREPLA72C03H501C").Dto.Disabilitato);
            // Verdi was not revoked and stays active.
            Assert.False(OnCloud(Verdi).Dto.Disabilitato);
            Assert.Equal(new[] { "101" }, HostData.Current.Registries["Radio lock"]);
            // Leaves out the NoBrowser texts, keeping the confirmation and the result.
            List<string> boxes = told.Where(t => t != NoBrowser).ToList();
            Assert.Equal(2, boxes.Count);
            Assert.StartsWith("Vuoi disattivare i pazienti selezionati?", boxes[0]);
            Assert.StartsWith("Paziente disattivato.", boxes[1]);
        }
    }
}
