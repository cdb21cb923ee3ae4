using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CloudServer;
using HealthBook.Forms;
using HostStandIn;
using MyHealthBook.Web.Api.Dto;
using Xunit;
using TipoUtente = Eu.Dedalus.MilleCommons.Beans.TipoUtente;

namespace HealthBook.Tests
{
    /// <summary>The rules the monitor's jobs rest on: what a pending count counts, what an
    /// accepted measure writes, when a consent stops the sign-in, which permissions a doctor's
    /// choices make.</summary>
    public class RulesTests : Window
    {
        [Fact]
        public void ASecretaryCountsRequestsAndAppointmentsAndMessagesOnlyWhenShared()
        {
            Cloud.SignIn("2", TipoUtente.SECRETARIO);
            Open();

            Assert.Equal("Verdi Giuseppe (2)", Node("P|" + Verdi).Text);
            // Child nodes are told apart by the part of their tag before the bar. Without the
            // sharing notice, only requests and appointments appear.
            Assert.Equal(new[] { "prescrizione", "appuntamento" }, Node("P|" + Verdi).Nodes.Cast<TreeNode>().Select(n => n.Tag.ToString().Split('|')[0]));
            Assert.Equal(1 + 1, monitor.PendenzeTotaliPerMedico(Rossi));
            // Open replaces the monitor field, and the base class disposes only the last window,
            // so the first window is disposed here before reopening.
            monitor.Dispose();

            // A notice with no start date is the doctor sharing his patients' messages.
            Cloud.Server.State.Notifications.Add(new NotificationRecord { DoctorCf = Rossi, Dto = new NotificationDto2 { Id = 2, Message = SalutePersonale.MSG_TO_ENABLE_COLLABS_TO_SEE_PATIENTS_MSG } });
            Open();

            // Once the notice is stored, the count rises from 2 to 6 and the patient gains two
            // more child nodes.
            Assert.Equal("Verdi Giuseppe (6)", Node("P|" + Verdi).Text);
            Assert.Equal(4, Node("P|" + Verdi).Nodes.Count);
        }

        [Fact]
        public void AnAcceptedWeightWritesWeightHeightAndBmi()
        {
            Open();
            panelPendenze panel = (panelPendenze)Select("misura|BNCLRA65B42H501B");
            Ui.Row<Measure>(Ui.Find<DataGridView>(panel, "dgvPendenze"), m => m.GUID == "9a7c2f10-5d1e-4a8b-9c3e-000000000003");

            new Script().Run(() => Ui.Find<Button>(panel, "btnOK").PerformClick());

            Beans.PazienteMW bianchi = HostData.Current.Patients.Find(p => p.CodiceFiscale == "BNCLRA65B42H501B");
            // Each list holds exactly one reading. The 25.2 matches weight over height squared:
            // 68.5 / (1.65 × 1.65) = 68.5 / 2.7225 ≈ 25.16, rounded to 25.2.
            Assert.Equal(new[] { "68.5", "1.65", "25.2" }, new[] { bianchi.RilevazioniPeso, bianchi.RilevazioniAltezza, bianchi.RilevazioniBMI }.Select(r => Assert.Single(r).Valore));
            Assert.Equal(0, Cloud.Server.State.Patients.Find(p => p.Dto.CodiceFiscale == "BNCLRA65B42H501B").Pending().Misure.Count);
            Assert.Equal("Misure: 0 nuove", Node("misura|BNCLRA65B42H501B").Text);
        }

        [Fact]
        public void AMandatoryConsentDueAndNotGivenStopsTheCloudSignIn()
        {
            ConsensoDetailDto detail = new ConsensoDetailDto { Id = 31, Obbligatorio = true, MandatoryDate = DateTime.Today.AddDays(7) };
            Cloud.Server.State.Consents.Add(new ConsentRecord { TipiUtente = { "medico_mmg_pls" }, Consent = new ConsensoDto { Id = 3, Url = "http://127.0.0.1:9", Detail = new List<ConsensoDetailDto> { detail } } });
            Assert.NotNull(plugin.GetMMGAuthenticationByAzureAccount("1"));

            SalutePersonale._mmgAuthList.Clear();
            // detail is the same object held in the stored consent's list, so this moves the
            // stored due date from a week ahead to today, which makes the sign-in return null.
            detail.MandatoryDate = DateTime.Today;
            Assert.Null(plugin.GetMMGAuthenticationByAzureAccount("1"));
        }

        [Fact]
        public void TheDoctorsPermissionsDecideHowOftenTheMonitorPolls()
        {
            // Each call stores the permissions on the doctor, opens a fresh window, and reads its
            // timer interval in milliseconds, disposing the window afterwards.
            Func<string[], double?> interval = permissions =>
            {
                Cloud.Server.State.FindDoctor(Rossi).Dto.Permessi = permissions.Select(p => new Permesso(p)).ToList();
                using (Open())
                {
                    return PollingTimer()?.Interval;
                }
            };

            // 600000 ms is ten minutes, 900000 is fifteen and 1200000 is twenty. With only Agenda,
            // the window has no timer, so the interval comes back null.
            Assert.Equal(600000, interval(new[] { "CHAT_ALL", "READ_DOCUMENTS" }));
            Assert.Equal(900000, interval(new[] { "CAN_SEND_EMERGENCY_ALERT", "CHAT_ALL" }));
            Assert.Equal(1200000, interval(new[] { "CAN_SEND_EMERGENCY_ALERT" }));
            Assert.Null(interval(new[] { "Agenda" }));
        }
    }
}
