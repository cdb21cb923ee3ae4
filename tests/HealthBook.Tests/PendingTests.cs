/*
 * Tests the panel of pending items that opens when a patient's node for one kind is selected in
 * the monitor tree. The kinds are message, prescription, appointment and measure. Each test
 * reaches Verdi's items through VerdiOnCloud, Pending and Grid, picks a row and acts on it with
 * the panel's buttons. A Script answers the questions asked and collects what the user is told.
 * Assertions check the cloud's answers, the host patient's record and the doctor's pending totals.
 * The tests also cover failures: a folder that cannot be made and an answer the cloud refuses,
 * where the item stays to be answered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CloudServer;
using HealthBook.Forms;
using HostStandIn;
using MyHealthBook.Web.Api.Dto;
using Xunit;
using DtoMessage = MyHealthBook.Web.Api.Dto.Message;

namespace HealthBook.Tests
{
    /// <summary>A patient's pending items in panelPendenze, as the tree opens it.</summary>
    public class PendingTests : Window
    {
        /// <summary>
        /// Looked up on each access, so it reflects the cloud state at that time.
        /// </summary>
        private PatientRecord VerdiOnCloud
        {
            get { return Cloud.Server.State.Patients.Find(p => p.Dto.CodiceFiscale == Verdi); }
        }

        /// <summary>
        /// Selects the node tagged with the kind, |, and Verdi's fiscal code. It fails unless the
        /// right panel is a panelPendenze.
        /// </summary>
        private panelPendenze Pending(string kind)
        {
            return Assert.IsType<panelPendenze>(Select(kind + "|" + Verdi));
        }

        private static DataGridView Grid(panelPendenze panel)
        {
            return Ui.Find<DataGridView>(panel, "dgvPendenze");
        }

        [Fact]
        public void EachKindListsTheItemsToAnswer()
        {
            Open();

            // Worked count: 2 + 1 + 1 + 2 makes the six pending items shown on Verdi's node.
            Assert.Equal(new[] { 2, 1, 1, 2 }, new[] { "messaggio", "prescrizione", "appuntamento", "misura" }.Select(kind => Grid(Pending(kind)).Rows.Count));
        }

        [Fact]
        public void FiltersShowTheHistoryTheAssignmentsAndOneKindOfMeasure()
        {
            // Two answered messages, from two days ago and ninety days ago, added for the filters
            // below.
            VerdiOnCloud.Messaggi.Add(new DtoMessage { MessaggioID = "msg-110", Stato = "Risposto", Messaggio = "Assegnazione appuntamento", DataInserimento = DateTime.Today.AddDays(-2) });
            VerdiOnCloud.Messaggi.Add(new DtoMessage { MessaggioID = "msg-111", Stato = "Risposto", Messaggio = "Grazie", DataInserimento = DateTime.Today.AddDays(-90) });
            Open();

            panelPendenze messages = Pending("messaggio");
            Ui.Find<RadioButton>(messages, "rbStorico").Checked = true;
            Ui.Pump();
            Assert.Equal(3, Grid(messages).Rows.Count);
            Ui.Find<RadioButton>(messages, "rbAssegnazioni").Checked = true;
            Ui.Pump();
            // Of the added messages, only msg-110 is expected under the assignments filter.
            Assert.Equal("msg-110", ((DtoMessage)Assert.Single(Grid(messages).Rows.Cast<DataGridViewRow>()).DataBoundItem).MessaggioID);

            panelPendenze measures = Pending("misura");
            // Choosing the measure type by value leaves a single glucose row.
            Ui.Find<ComboBox>(measures, "cmbTipoMisura").SelectedValue = "GLICEMIA";
            Ui.Pump();
            Assert.StartsWith("GLICEMIA: 126", ((Measure)Assert.Single(Grid(measures).Rows.Cast<DataGridViewRow>()).DataBoundItem).Nota);
        }

        /// <summary>A message of Verdi's with a file attached on the site.</summary>
        private void MessageWithAttachment()
        {
            VerdiOnCloud.Messaggi.Add(new DtoMessage { MessaggioID = "msg-120", Stato = "In attesa", Messaggio = "Le mando il referto", DataInserimento = DateTime.Now, Document = new Document { Filename = "referto.txt", Url = "/site/documenti/msg-120/referto.txt" } });
            Cloud.Server.State.Documents["/site/documenti/msg-120/referto.txt"] = "Emocromo nella norma";
        }

        [Fact]
        public void AnAnswerReachesThePatientAndTheAttachmentTheRecord()
        {
            MessageWithAttachment();
            Open();
            panelPendenze panel = Pending("messaggio");
            // Row picks the message msg-120 in the grid before the answer is written.
            Ui.Row<DtoMessage>(Grid(panel), m => m.MessaggioID == "msg-120");
            Ui.Find<TextBox>(panel, "txtRisposta").Text = "Ricevuto, grazie.";

            // The host's images folder cannot be made (a file stands in its way): the attachment
            // is not filed, the user is told, and the message stays to answer.
            string file = Path.GetTempFileName();
            // Points the host's images folder at a path inside a temporary file.
            HostData.Current.Nation[HostData.Key("", "DirImmagini")] = Path.Combine(file, "immagini");
            List<string> told = new Script().Run(() => Ui.Find<Button>(panel, "btnOK").PerformClick());
            Assert.Equal(new[] { "Vuoi scaricare l'allegato ?", "Impossibile salvare l'allegato in cartella." + Environment.NewLine + "La richiesta resta da evadere." }, told);
            Assert.Equal("In attesa", VerdiOnCloud.Messaggi.Find(m => m.MessaggioID == "msg-120").Stato);
            Assert.Empty(HostData.Current.Patients.Find(p => p.CodiceFiscale == Verdi).Allegati);
            // Removes the bad setting and deletes the file, so the second attempt can file the
            // attachment.
            HostData.Current.Nation.Remove(HostData.Key("", "DirImmagini"));
            File.Delete(file);

            told = new Script().Run(() => Ui.Find<Button>(panel, "btnOK").PerformClick());

            DtoMessage answered = VerdiOnCloud.Messaggi.Find(m => m.MessaggioID == "msg-120");
            Assert.Equal(new[] { "Risposto", "Ricevuto, grazie." }, new[] { answered.Stato, answered.Risposta });
            // Verdi had two messages plus msg-120. Answering msg-120 leaves two new ones.
            Assert.Equal("Messaggi: 2 nuovi", Node("messaggio|" + Verdi).Text);
            // The eight seeded pending items plus msg-120 were nine. The answer leaves eight.
            Assert.Equal(9 - 1, monitor.PendenzeTotaliPerMedico(Rossi));
            Assert.Equal("Vuoi scaricare l'allegato ?", told[0]);
            Beans.Allegato filed = Assert.Single(HostData.Current.Patients.Find(p => p.CodiceFiscale == Verdi).Allegati);
            // The attachment is filed with its file name followed by _allegato.
            Assert.Equal("referto.txt_allegato", filed.Annotazione);
            // EndsWith, so the check holds whatever the filed file has before the downloaded text.
            Assert.EndsWith("Emocromo nella norma", File.ReadAllText(filed.FullPathName));
        }

        [Fact]
        public void TheAttachmentsIconDownloadsItToOpen()
        {
            MessageWithAttachment();
            Open();
            panelPendenze panel = Pending("messaggio");
            DataGridViewRow row = Ui.Row<DtoMessage>(Grid(panel), m => m.MessaggioID == "msg-120");
            string downloaded = Path.Combine(Path.GetTempPath(), "referto.txt");
            // Deletes any earlier copy, so the read below proves this click wrote it.
            File.Delete(downloaded);

            new Script().Run(() => Ui.Click(row.Cells["btnVediNote"]));

            // Then it goes to the desktop's application for the file (none here).
            Assert.Equal("Emocromo nella norma", File.ReadAllText(downloaded));
        }

        [Fact]
        public void ARefusalReachesThePatient()
        {
            Open();
            panelPendenze panel = Pending("appuntamento");
            DataGridViewRow row = Ui.Row<AppointmentRequest>(Grid(panel), a => a.RichiestaID == "ap-301");
            Ui.Find<TextBox>(panel, "txtRisposta").Text = "Agenda piena, richiami lunedi'.";
            // The doctor's total before the refused attempt, to compare with after it.
            int pending = monitor.PendenzeTotaliPerMedico(Rossi);

            // The cloud refuses the answer once: nothing is sent, so the request stays to answer.
            AppointmentRequest request = VerdiOnCloud.Appuntamenti.Single();
            VerdiOnCloud.Appuntamenti.Clear();
            Assert.StartsWith("Proposta non inviata.", Assert.Single(new Script().Run(() => Ui.Find<Button>(panel, "btnAnnulla").PerformClick())));
            // After the refusal, the row is still waiting and the doctor's total is unchanged.
            Assert.Equal(new object[] { "In attesa", pending }, new object[] { ((AppointmentRequest)row.DataBoundItem).Stato, monitor.PendenzeTotaliPerMedico(Rossi) });
            // Puts the request back so the second click reaches the cloud.
            VerdiOnCloud.Appuntamenti.Add(request);

            new Script().Run(() => Ui.Find<Button>(panel, "btnAnnulla").PerformClick());

            AppointmentRequest refused = VerdiOnCloud.Appuntamenti.Single();
            // Refusing is a false Accettata with the doctor's text as the answer.
            Assert.False(refused.Accettata);
            Assert.Equal("Agenda piena, richiami lunedi'.", refused.Risposta);
        }

        [Fact]
        public void AnAcceptedPrescriptionIsPrescribedInTheHost()
        {
            // The host already has Verdi open, so accepting does not wait for the patient to be
            // selected.
            HostData.Current.CurrentPatientId = "101";
            Open();
            panelPendenze panel = Pending("prescrizione");
            Ui.Row<PrescriptionRequest>(Grid(panel), p => p.RichiestaID == "pr-201");

            new Script().Run(() => Ui.Find<Button>(panel, "btnOK").PerformClick());

            Assert.True(VerdiOnCloud.Prescrizioni.Single().Accettata);
            Beans.Terapia prescribed = Assert.Single(HostData.Current.Patients.Find(p => p.CodiceFiscale == Verdi).Prescrizioni);
            // The host prescription takes its product code and quantity from request pr-201.
            Assert.Equal("033475016", prescribed.CodiceMinsan);
            Assert.Equal("2", prescribed.Quantita);
        }

        [Fact]
        public void APrescriptionWaitsOnlyUntilTheHostHasOpenedThePatient()
        {
            Open();
            panelPendenze panel = Pending("prescrizione");
            Ui.Row<PrescriptionRequest>(Grid(panel), p => p.RichiestaID == "pr-201");
            // Once the host has opened Verdi's record it tells the window, which stops the panel's wait.
            System.Threading.Tasks.Task host = System.Threading.Tasks.Task.Run(() =>
            {
                // Polls every 50 ms until the host's current patient is 101, which happens when
                // the click opens Verdi's record.
                while (HostData.Current.CurrentPatientId != "101")
                {
                    System.Threading.Thread.Sleep(50);
                }
                panel.StoptWaitForSelectPatient();
            });
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

            new Script().Run(() => Ui.Find<Button>(panel, "btnOK").PerformClick());

            // A Wait of zero succeeds only if the task had already finished when the click
            // returned.
            Assert.True(host.Wait(0));
            // The click must return within eight seconds.
            Assert.InRange(clock.Elapsed.TotalSeconds, 0, 8);
            Assert.True(VerdiOnCloud.Prescrizioni.Single().Accettata);
        }

        [Fact]
        public void AnAcceptedMeasureIsWrittenInTheHostsRecord()
        {
            Open();
            panelPendenze panel = Pending("misura");
            // The blood pressure measure, whose note starts with PA:.
            Ui.Row<Measure>(Grid(panel), m => m.Nota.StartsWith("PA:"));
            Ui.Find<TextBox>(panel, "txtRisposta").Text = "Valori da ricontrollare";

            List<string> told = new Script().Run(() => Ui.Find<Button>(panel, "btnOK").PerformClick());

            // Accepting a measure first asks whether to send the data to the hospital doctor by
            // mail.
            Assert.Equal("Inviare i dati al medico ospedaliero via email?", told[0]);
            Assert.True(VerdiOnCloud.MeasureAnswers["9a7c2f10-5d1e-4a8b-9c3e-000000000001"].Accettata);
            Beans.Pressione written = HostData.Current.Patients.Find(p => p.CodiceFiscale == Verdi).Pressioni.Last();
            // The host's record gets the last pressure, with its maximum, minimum and time taken
            // from the measure.
            Assert.Equal(new[] { "148", "92" }, new[] { written.Massima, written.Minima });
            Assert.Equal(new DateTime(2026, 12, 11, 7, 45, 0), written.DataEsecuzione);
        }

        [Fact]
        public void TheDoctorWritesToThePatient()
        {
            Open();
            panelPendenze panel = Pending("messaggio");

            new Script().Then<frmInviaMessaggio>(form =>
            {
                Ui.Find<TextBox>(form, "txtMessaggio").Text = "Gli esami sono pronti.";
                Ui.Find<Button>(form, "btnInvia").PerformClick();
            }).Run(() => Ui.Find<Button>(panel, "btnInviaMessaggio").PerformClick());

            // The doctor's message reaches the cloud as the newest notification, with Verdi's
            // fiscal code and the typed text.
            NotificationDto2 sent = Cloud.Server.State.Notifications.Last().Dto;
            Assert.Equal(new[] { Verdi, "Gli esami sono pronti." }, new[] { sent.CodiceFiscale, sent.Message });
        }
    }
}
