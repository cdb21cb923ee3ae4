using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using HostStandIn;
using Xunit;

namespace HealthBook.Tests
{
    /// <summary>The calendar jobs the host calls on ISalutePersonale, against the cloud stand-in.</summary>
    public class CalendarTests
    {
        /// <summary>
        /// The host user id and cloud schedule id of the seeded data; the tests below expect
        /// schedule 21 to be "Agenda mattina", at surgery 11, with pract-rossi taking part.
        /// </summary>
        private const string Doctor = "1";
        private const string Schedule = "21";
        private readonly SalutePersonale plugin = Cloud.Start();

        /// <summary>
        /// Lists the schedule's slots one day at a time, from tomorrow onward, and returns the
        /// first slot whose stato is "proposed"; day comes back as yyyy-MM-dd for the calls that
        /// follow. The loop has no upper bound and returns only once such a slot is found.
        /// </summary>
        private XElement FreeSlot(out string day)
        {
            for (DateTime date = DateTime.Today.AddDays(1); ; date = date.AddDays(1))
            {
                day = date.ToString("yyyy-MM-dd");
                XElement slot = Cloud.Xml(plugin.ListaSlotAgendaPerGiorno(Doctor, Schedule, day)).Elements("SLOT").FirstOrDefault(s => (string)s.Attribute("stato") == "proposed");
                if (slot != null)
                {
                    return slot;
                }
            }
        }

        /// <summary>
        /// Builds the FHIRBookingBean text that the booking calls take: the slot's inizio, fine and
        /// id become TimeStart, TimeEnd and BookingID, with a fixed patient whose Code the tests
        /// look up later, and "code#description" pairs for categories, services, practitioner and
        /// location. Passing the same slot and day with a different note lets one test book, change
        /// and cancel the same appointment.
        /// </summary>
        private static string Booking(XElement slot, string day, string note)
        {
            return new XElement("FHIRBookingBean",
                new XElement("CalendarID", Schedule), new XElement("Date", day),
                new XElement("TimeStart", (string)slot.Attribute("inizio")), new XElement("TimeEnd", (string)slot.Attribute("fine")),
                new XElement("BookingID", (string)slot.Attribute("id")), new XElement("FirstName", "Giuseppe"), new XElement("LastName", "Verdi"),
                new XElement("Code", "VRDGPP50A01H501A"), new XElement("EMail", "giuseppe.verdi@example.it"), new XElement("Note", note),
                new XElement("Phone", "3471122334"), new XElement("Categories", "AMB#Visita ambulatoriale"), new XElement("Services", "CTRL#Controllo"),
                new XElement("Practitioner", "pract-rossi#Rossi Mario"), new XElement("Location", "11#Studio Via Roma")).ToString();
        }

        /// <summary>
        /// Lists the day again and reads the stato of the slot with the same id; Single throws if
        /// that id is missing or appears twice.
        /// </summary>
        private string SlotState(string day, XElement slot)
        {
            return (string)Cloud.Xml(plugin.ListaSlotAgendaPerGiorno(Doctor, Schedule, day)).Elements("SLOT").Single(s => (string)s.Attribute("id") == (string)slot.Attribute("id")).Attribute("stato");
        }

        [Fact]
        public void SurgeriesOfTheDoctor()
        {
            // Goes through Host.Program.Call with the method name and an argument array, not a
            // direct call on the plug-in.
            XElement surgeries = Cloud.Xml(Host.Program.Call(plugin, "ListaAmbulatori", new[] { Doctor }));
            // Assert.Equal on two sequences compares them item by item, so the order of the
            // surgeries is checked too.
            Assert.Equal(new[] { "Studio Via Roma", "Studio Piazza Verdi" }, surgeries.Elements("AMBULATORIO").Select(a => (string)a.Attribute("descrizione")));
        }

        [Fact]
        public void SchedulesTheirDetailsAndParticipants()
        {
            Assert.Contains(Cloud.Xml(plugin.ListaAgendePerAmbulatorio(Doctor, "11")).Elements("AGENDA"), a => (string)a.Attribute("id") == Schedule && (string)a.Attribute("id_ambulatorio") == "11");
            Assert.Equal(new[] { "Agenda mattina", "Agenda pomeriggio" }, Cloud.Xml(plugin.ListaAgendePerMedico(Doctor)).Elements("AGENDA").Select(a => (string)a.Attribute("descrizione")));
            Assert.Equal("Agenda mattina", (string)Cloud.Xml(plugin.DettagliAgenda(Doctor, Schedule)).Element("AGENDA").Attribute("descrizione"));
            Assert.Equal("pract-rossi", (string)Cloud.Xml(plugin.PartecipantiAgenda(Doctor, Schedule)).Element("PARTECIPANTE").Attribute("id_medico"));

            // A schedule of the doctor with no surgery is found through the doctor.
            Cloud.Server.State.Schedules.Add(new CloudServer.ScheduleRecord { Id = "23", Name = "Visite domiciliari", PractitionerId = "pract-rossi" });
            // The added record has no surgery. Reading a missing attribute with (string) gives
            // null, not "", so this assertion needs id_ambulatorio present and empty.
            Assert.Contains(Cloud.Xml(plugin.ListaAgendePerAmbulatorio(Doctor, "11")).Elements("AGENDA"), a => (string)a.Attribute("id") == "23" && (string)a.Attribute("id_ambulatorio") == "");
        }

        [Fact]
        public void MonthOverviewsCoverTheWholeMonthOfTheDate()
        {
            string day;
            XElement slot = FreeSlot(out day);
            DateTime date = DateTime.Parse(day);
            // The first day of the month after the free slot's: for a slot on the 30th of a month
            // this is the 1st of the next one, and AddMonths carries December into January of the
            // next year.
            string firstOfNextMonth = new DateTime(date.Year, date.Month, 1).AddMonths(1).ToString("yyyy-MM-dd");
            // The note falls just outside the slot's month, so the first assertion below finds it
            // missing from that month's overview and the second finds it in the next month's.
            plugin.AggiungiNotaDelGiorno(Doctor, Schedule, firstOfNextMonth, "Nota del mese dopo");
            // Gives the slot's day an appointment, so the appointments overview has a GIORNO for
            // it.
            plugin.AggiungiAppuntamento(Doctor, Schedule, Booking(slot, day, "Controllo"));

            Assert.DoesNotContain("Nota del mese dopo", plugin.DistribuzioneNotePerAgenda(Doctor, Schedule, day));
            Assert.Contains("Nota del mese dopo", plugin.DistribuzioneNotePerAgenda(Doctor, Schedule, firstOfNextMonth));
            // day.Substring(0, 7) is the yyyy-MM part, so every GIORNO of the slots overview must
            // be in the same month as day.
            Assert.All(Cloud.Xml(plugin.DistribuzioneSlotPerAgenda(Doctor, Schedule, day)).Elements("GIORNO"), g => Assert.StartsWith(day.Substring(0, 7), (string)g.Attribute("data")));
            Assert.Contains(Cloud.Xml(plugin.DistribuzioneAppuntamentiPerAgenda(Doctor, Schedule, day)).Elements("GIORNO"), g => (string)g.Attribute("data") == day);
        }

        [Fact]
        public void BookChangeAndCancelAnAppointment()
        {
            string day;
            XElement slot = FreeSlot(out day);

            XElement booked = Cloud.Xml(plugin.AggiungiAppuntamento(Doctor, Schedule, Booking(slot, day, "Controllo pressione"))).Element("APPUNTAMENTO");
            // The slot's id was sent as BookingID, and the reply's appointment carries the same
            // id.
            Assert.Equal((string)slot.Attribute("id"), (string)booked.Attribute("id"));
            Assert.Equal("booked", SlotState(day, slot));
            Assert.Contains((string)slot.Attribute("id"), plugin.URLTelevisita(Doctor, Schedule, (string)slot.Attribute("id")));

            // The same slot and day with a new note goes through the change call; the next line
            // checks that the slot listing shows that note too.
            Assert.Equal("Portare gli esami", (string)Cloud.Xml(plugin.ModificaAppuntamento(Doctor, Schedule, Booking(slot, day, "Portare gli esami"))).Element("APPUNTAMENTO").Attribute("nota"));
            Assert.Equal("Portare gli esami", (string)Cloud.Xml(plugin.ListaSlotAgendaPerGiorno(Doctor, Schedule, day)).Elements("SLOT").Single(s => (string)s.Attribute("id") == (string)slot.Attribute("id")).Attribute("nota"));

            // After the cancel call the slot is expected to be back in the "proposed" state, free
            // again.
            plugin.EliminaAppuntamento(Doctor, Schedule, Booking(slot, day, ""));
            Assert.Equal("proposed", SlotState(day, slot));
        }

        [Fact]
        public void AnAlreadyBookedSlotIsRefused()
        {
            string day;
            XElement slot = FreeSlot(out day);
            plugin.AggiungiAppuntamento(Doctor, Schedule, Booking(slot, day, "Primo"));

            // A plain substring check on the reply: the second booking of the same slot must
            // return no APPUNTAMENTO element at all.
            Assert.DoesNotContain("APPUNTAMENTO", plugin.AggiungiAppuntamento(Doctor, Schedule, Booking(slot, day, "Secondo")));
        }

        [Fact]
        public void AppointmentOutOfSchedule()
        {
            string day;
            XElement slot = FreeSlot(out day);
            // The XElement copy constructor copies the slot, so the attributes changed next leave
            // the original slot as it was; the id and the other attributes are kept.
            XElement evening = new XElement(slot);
            evening.SetAttributeValue("inizio", "19:00");
            evening.SetAttributeValue("fine", "19:20");

            string id = (string)Cloud.Xml(plugin.AggiungiAppuntamentoFuoriOrario(Doctor, Schedule, Booking(evening, day, ""))).Element("APPUNTAMENTO").Attribute("id");
            // Checks the server's own list of appointments, matching the returned id and the
            // patient code that Booking puts in Code.
            Assert.Contains(Cloud.Server.State.Appointments, a => a.Id == id && a.PatientCf == "VRDGPP50A01H501A");
        }

        [Fact]
        public void DayNotes()
        {
            // No free slot is needed for a note, so a fixed day two days ahead is used.
            string day = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd");
            // The id of the returned NOTA is what the change and delete calls below take.
            string id = (string)Cloud.Xml(plugin.AggiungiNotaDelGiorno(Doctor, Schedule, day, "Studio chiuso alle 11")).Element("NOTA").Attribute("id");
            Assert.Contains("Studio chiuso alle 11", plugin.LeggiNotaDelGiorno(Doctor, Schedule, day));

            plugin.ModificaNotaDelGiorno(Doctor, Schedule, id, "Studio chiuso alle 12");
            Assert.Contains("Studio chiuso alle 12", plugin.LeggiNotaDelGiorno(Doctor, Schedule, day));

            plugin.EliminaNotaDelGiorno(Doctor, Schedule, id);
            Assert.DoesNotContain(id, plugin.LeggiNotaDelGiorno(Doctor, Schedule, day));
        }

        [Fact]
        public void CalendarWebPage()
        {
            plugin.GetCalendarMessages(Doctor);
            // The expected ending holds the doctor's fiscal code, the organization and schedule 21
            // as query parameters.
            Assert.EndsWith("?cf=RSSMRA70A01H501S&organizationId=org-1&scheduleId=21", plugin.GetUrlForContestSwap(Doctor, Schedule));
        }

        [Fact]
        public async Task LicenceAndItsMessages()
        {
            License licence = plugin.GetCalendarUserInfo(Doctor);
            // The seeded licence is expired and carries a single message, 00001.
            Assert.Equal(LicenseStatus.Expired, licence.GetStatus());
            Assert.Equal("00001", Assert.Single(licence.Messages).Id);
            Assert.Contains("<show_on>Start;Operation</show_on>", plugin.ElencoMessaggiCloud(Doctor, Doctor, "Start"));
            // No message is shown for the AgendaCloudSelected event, and the reply is then an
            // empty string.
            Assert.Equal("", plugin.ElencoMessaggiCloud(Doctor, Doctor, "AgendaCloudSelected"));

            // A host message whose comment is left open is passed over; the cloud's still shows.
            HostData.Current.Nation["|UseSSO"] = "true";
            HostData.Current.SSOToken = "";
            // The host message's text opens a comment that is never closed, and message 00002 sits
            // inside it.
            HostData.Current.MwMessages.Add(new[] { "Message", "", "\r\n<!-- bozza\r\n<message><id>00002</id><show_on>Start</show_on></message>" });
            plugin.Start("mario.rossi", "", "MEDICO", "");
            Task<string> shown = Task.Run(() => plugin.ElencoMessaggiCloud(Doctor, Doctor, "Start"));
            // Task.WhenAny returns whichever task ends first, so if the 30-second delay wins,
            // Assert.Same fails instead of the test waiting for as long as the call takes.
            Assert.Same(shown, await Task.WhenAny(shown, Task.Delay(TimeSpan.FromSeconds(30))));
            Assert.Contains("<id>00001</id>", await shown);
        }

        [Fact]
        public void LicenceStateFromItsExpiry()
        {
            // Points on each side of expiry: 30 days ahead is Valid, 3 days ahead is Expiring, 12
            // hours past is still Expiring, and 2 days past is Expired.
            Assert.Equal(LicenseStatus.Valid, new License { ExpireDate = DateTime.Now.AddDays(30) }.GetStatus());
            Assert.Equal(LicenseStatus.Expiring, new License { ExpireDate = DateTime.Now.AddDays(3) }.GetStatus());
            Assert.Equal(LicenseStatus.Expiring, new CalendarContract { ExpireDate = DateTime.Now.AddHours(-12) }.GetStatus());
            Assert.Equal(LicenseStatus.Expired, new License { ExpireDate = DateTime.Now.AddDays(-2) }.GetStatus());
        }

        [Fact]
        public void WithoutFhirTheWebApiServesTheCalendar()
        {
            // Turns the host's abilita_agende_cloud_fhir setting off; the surgeries are still
            // listed, but the doctor's schedule list is then an empty string.
            HostData.Current.Nation["|abilita_agende_cloud_fhir"] = "no";

            Assert.Equal(new[] { "Studio Via Roma", "Studio Piazza Verdi" }, Cloud.Xml(plugin.ListaAmbulatori(Doctor)).Elements("AMBULATORIO").Select(a => (string)a.Attribute("descrizione")));
            Assert.Equal("", plugin.ListaAgendePerMedico(Doctor));
        }
    }
}
