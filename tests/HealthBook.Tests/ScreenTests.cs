using System;
using System.Collections.Generic;
using System.Windows.Forms;
using HealthBook.Forms;
using HostStandIn;
using MyHealthBook.Web.Api.Dto;
using Xunit;

namespace HealthBook.Tests
{
    public class ScreenTests
    {
        /// <summary>Every dialog and panel opens with its resources and shows no error.</summary>
        [Fact]
        public void EveryScreenOpens()
        {
            const string Rossi = "RSSMRA70A01H501S";
            SalutePersonale plugin = Cloud.Start();
            // A revoked patient, for the deactivation dialog to list.
            HostData.Current.Patients.Find(p => p.CodiceFiscale == "NREPLA72C03H501C").MmgDataRevoca = new DateTime(2026, 11, 30);
            MMGAuthentication auth = plugin.GetMMGAuthenticationByAzureAccount("1");
            Millennium.Millewin.Contract.Millewin millewin = new Millennium.Millewin.Contract.Millewin();
            global::Utility.DBConnectionParams db = new global::Utility.DBConnectionParams();
            DoctorDto2 medico = new DoctorDto2 { CodiceFiscale = Rossi, Permessi = new List<Permesso>() };
            List<string> told = new Script(DialogResult.OK).Run(() =>
            {
                List<Control> screens = new List<Control>
                {
                    new frmAggiungiAmbulatorio(),
                    new frmCambiaPassword(new Beans.IdMwUser("1"), db, null),
                    new frmConsensoPaziente("http://127.0.0.1:9"),
                    new frmCredenzialiMedicoOnAzure(auth, new Beans.IdMwUser("1"), db, null),
                    new frmDisattivaPazienti(auth, db, millewin),
                    new frmPermessiUtente(millewin, true, false) { NuovoUtente = true },
                    new frmInviaMessaggio(auth, null, millewin),
                    new grbPermessi(),
                    new panelMedico(millewin.User, auth, medico, new List<MilleLocation> { new MilleLocation { id = "L1", name = "Studio", address = "Via Roma 1" } }, millewin, db,
                        new Dictionary<string, List<NotificationDto2>> { { Rossi, new List<NotificationDto2> { new NotificationDto2 { Id = 1, Message = "Studio chiuso" } } } })
                };
                // Adds one pending-items panel for each of the four kinds, each given an empty set
                // of requests.
                foreach (string tipo in new[] { "messaggio", "prescrizione", "appuntamento", "misura" })
                {
                    screens.Add(new panelPendenze("VRDGPP50A01H501A", Rossi, tipo, new PendingRequestsDto(), auth, plugin.SiteUrl, millewin, millewin.User));
                }
                foreach (Control screen in screens)
                {
                    // A form is shown as it is. A panel or group box is first put in a new form,
                    // since only a form can be shown.
                    Form form = screen as Form ?? new Form { Controls = { screen } };
                    form.Show();
                    // Pumping lets the screen handle its load and paint messages before it is
                    // disposed.
                    Ui.Pump();
                    form.Dispose();
                }
            });

            // Any text here is a message box that some screen opened.
            Assert.Empty(told);
        }
    }
}
