using System.Collections.Generic;
using System.Windows.Forms;
using HealthBook.Forms;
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
            Ui.Host();
            using (FakeCloud cloud = new FakeCloud())
            {
                cloud.Answers["GET /patients"] = "[{\"CodiceFiscale\":\"RSSMRA50A01H501U\"}]";
                MMGAuthentication auth = Ui.Auth(cloud.Url);
                Millennium.Millewin.Contract.Millewin millewin = new Millennium.Millewin.Contract.Millewin();
                global::Utility.DBConnectionParams db = new global::Utility.DBConnectionParams();
                DoctorDto2 medico = new DoctorDto2 { CodiceFiscale = Ui.CfMedico, Permessi = new List<Permesso>() };
                List<string> told = new Script(DialogResult.OK).Run(() =>
                {
                    List<Control> screens = new List<Control>
                    {
                        new frmAggiungiAmbulatorio(),
                        new frmCambiaPassword(new Beans.IdMwUser("U1"), db, null),
                        new frmConsensoPaziente("http://127.0.0.1:9"),
                        new frmCredenzialiMedicoOnAzure(auth, new Beans.IdMwUser("U1"), db, null),
                        new frmDisattivaPazienti(auth, db, millewin),
                        new frmPermessiUtente(millewin, true, false) { NuovoUtente = true },
                        new frmInviaMessaggio(auth, null, millewin),
                        new grbPermessi(),
                        new panelMedico(millewin.User, auth, medico, new List<MilleLocation> { new MilleLocation { id = "L1", name = "Studio", address = "Via Roma 1" } }, millewin, db,
                            new Dictionary<string, List<NotificationDto2>> { { Ui.CfMedico, new List<NotificationDto2> { new NotificationDto2 { Id = 1, Message = "Studio chiuso" } } } })
                    };
                    foreach (string tipo in new[] { "messaggio", "prescrizione", "appuntamento", "misura" })
                    {
                        screens.Add(new panelPendenze("RSSMRA50A01H501U", Ui.CfMedico, tipo, new PendingRequestsDto(), auth, cloud.Url, millewin, millewin.User));
                    }
                    foreach (Control screen in screens)
                    {
                        Form form = screen as Form ?? new Form { Controls = { screen } };
                        form.Show();
                        Ui.Pump();
                        form.Dispose();
                    }
                });

                Assert.Empty(told);
            }
        }
    }
}
