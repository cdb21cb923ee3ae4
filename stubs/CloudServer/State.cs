// Stand-in for what the maker's cloud services keep in their databases: accounts, MilleBook
// doctors and patients with their requests and measures, consents, notifications, organizations,
// the calendar's locations, schedules, appointments and day notes. Held in memory, seeded from one
// JSON file; the calendar's slots are generated from the schedules' rules around today's date.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MyHealthBook.Web.Api.Dto;
using Newtonsoft.Json;

namespace CloudServer
{
    public class State
    {
        /// <summary>Key that signs the tokens this server issues.</summary>
        public string TokenSecret;
        /// <summary>Next number handed out as a new id.</summary>
        public int NextId = 1000;
        public List<Organization> Organizations = new List<Organization>();
        public List<Account> Accounts = new List<Account>();
        public List<DoctorRecord> Doctors = new List<DoctorRecord>();
        public List<PatientRecord> Patients = new List<PatientRecord>();
        public List<ConsentRecord> Consents = new List<ConsentRecord>();
        /// <summary>Consent details each user has registered, keyed by codice fiscale.</summary>
        public Dictionary<string, List<ConsensoRegistratoDetailDto>> ConsentRegistrations = new Dictionary<string, List<ConsensoRegistratoDetailDto>>();
        public List<NotificationRecord> Notifications = new List<NotificationRecord>();
        public List<LocationRecord> Locations = new List<LocationRecord>();
        public List<ScheduleRecord> Schedules = new List<ScheduleRecord>();
        public List<AppointmentRecord> Appointments = new List<AppointmentRecord>();
        public List<NoteRecord> Notes = new List<NoteRecord>();
        /// <summary>Appointments booked at start-up, placed relative to today.</summary>
        public List<SeedBooking> SeedBookings = new List<SeedBooking>();
        /// <summary>Control codes sent by e-mail, keyed by lower-case address.</summary>
        public Dictionary<string, string> ControlCodes = new Dictionary<string, string>();
        /// <summary>Refresh tokens handed to MSAL, with the login they renew.</summary>
        public Dictionary<string, string> RefreshTokens = new Dictionary<string, string>();
        /// <summary>Files the patients attached to their messages: text, keyed by the path of
        /// the site where the message's Document.Url puts them.</summary>
        public Dictionary<string, string> Documents = new Dictionary<string, string>();
        /// <summary>Parameters of each RECALL_CALLONSINGLE_FUNC the redirect service received.</summary>
        public List<List<string>> RecallCalls = new List<List<string>>();

        public static State Load(string path)
        {
            State state = JsonConvert.DeserializeObject<State>(File.ReadAllText(path));
            state.GenerateSlots(DateTime.Today);
            state.NameSenders();
            return state;
        }

        /// <summary>Each request the patients sent names them and their doctor, and is received
        /// when it was sent.</summary>
        private void NameSenders()
        {
            foreach (PatientRecord patient in Patients)
            {
                string name = patient.Dto.Cognome + " " + patient.Dto.Nome;
                DoctorDto2 doctor = FindDoctor(patient.DoctorCf)?.Dto;
                string doctorName = doctor == null ? null : doctor.Cognome + " " + doctor.Nome;
                patient.Messaggi.ForEach(m => { m.Mittente = name; m.NomeMedico = doctorName; m.DataRichiesta = m.DataInserimento; });
                patient.Prescrizioni.ForEach(m => { m.NomePaziente = name; m.NomeMedico = doctorName; m.DataRichiesta = m.DataInserimento; });
                patient.Appuntamenti.ForEach(m => { m.Nominativo = name; m.NomeMedico = doctorName; m.DataRichiesta = m.DataInserimento; });
            }
        }

        public string NewId()
        {
            return (NextId++).ToString();
        }

        /// <summary>Fills the schedules' slots for the current and the next month, then books the
        /// seed bookings and dates the seed notes.</summary>
        public void GenerateSlots(DateTime today)
        {
            DateTime first = new DateTime(today.Year, today.Month, 1);
            DateTime last = first.AddMonths(2).AddDays(-1);
            foreach (ScheduleRecord schedule in Schedules)
            {
                for (DateTime day = first; day <= last; day = day.AddDays(1))
                {
                    foreach (SlotRule rule in schedule.Rules.Where(r => r.Days.Contains((int)day.DayOfWeek)))
                    {
                        DateTime end = day + TimeSpan.Parse(rule.To);
                        for (DateTime start = day + TimeSpan.Parse(rule.From); start.AddMinutes(schedule.SlotMinutes) <= end; start = start.AddMinutes(schedule.SlotMinutes))
                        {
                            Appointments.Add(new AppointmentRecord { Id = NewId(), ScheduleId = schedule.Id, Start = start, End = start.AddMinutes(schedule.SlotMinutes), Status = "free" });
                        }
                    }
                }
            }

            foreach (SeedBooking seed in SeedBookings)
            {
                DateTime day = Appointments.Where(a => a.ScheduleId == seed.ScheduleId && a.Start.Date >= today)
                    .Select(a => a.Start.Date).Distinct().OrderBy(d => d).ElementAt(seed.SlotDay);
                AppointmentRecord slot = Appointments.First(a => a.ScheduleId == seed.ScheduleId && a.Start == day + TimeSpan.Parse(seed.Time));
                PatientRecord patient = Patients.First(p => p.Dto.CodiceFiscale == seed.PatientCf);
                slot.Book(seed.PatientCf, patient.Dto.Nome, patient.Dto.Cognome, patient.Dto.EMail, patient.Dto.Cellulare, seed.Comment);
                slot.ServiceCategory = seed.ServiceCategory;
                slot.ServiceTypes = seed.ServiceTypes;
            }

            foreach (NoteRecord note in Notes.Where(n => n.date == null))
            {
                note.date = today.AddDays(note.DayOffset).ToString("yyyy-MM-dd");
            }
        }

        public Account AccountByLogin(string login)
        {
            return Accounts.Find(a => string.Equals(a.Email, login, StringComparison.OrdinalIgnoreCase) || a.CodiceFiscale == login || (a.Username != null && a.Username == login));
        }

        public Account AccountByCf(string cf)
        {
            return Accounts.Find(a => a.CodiceFiscale == cf);
        }

        /// <summary>The account of the login, or null when there is none or the password is wrong.</summary>
        public Account CheckLogin(string login, string password)
        {
            Account account = AccountByLogin(login);
            return account != null && account.Password == password ? account : null;
        }

        /// <summary>The doctor the account is, or else the one it works for; null when neither.</summary>
        public DoctorRecord DoctorOf(Account account)
        {
            return FindDoctor(account.CodiceFiscale) ?? FindDoctor(account.WorksFor);
        }

        /// <summary>A doctor by codice fiscale, MilleBook user id or FHIR Practitioner id.</summary>
        public DoctorRecord FindDoctor(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            return Doctors.Find(d => d.Dto.CodiceFiscale == id || d.MilleBookId == id || d.PractitionerId == id);
        }

        public List<PatientRecord> PatientsOf(DoctorRecord doctor)
        {
            return Patients.FindAll(p => p.DoctorCf == doctor.Dto.CodiceFiscale);
        }

        public PatientRecord FindPatient(DoctorRecord doctor, string cf)
        {
            return Patients.Find(p => p.DoctorCf == doctor.Dto.CodiceFiscale && p.Dto.CodiceFiscale == cf);
        }

        public bool HasPendingItems()
        {
            return Patients.Any(p => p.PendingCount() > 0);
        }

        public LocationRecord FindLocation(string id)
        {
            return Locations.Find(l => l.id == id);
        }

        public ScheduleRecord FindSchedule(string id)
        {
            return Schedules.Find(s => s.Id == id);
        }

        /// <summary>The schedule's slots and appointments, except the cancelled ones.</summary>
        public IEnumerable<AppointmentRecord> SlotsOf(string scheduleId)
        {
            return Appointments.Where(a => a.ScheduleId == scheduleId && a.Status != "cancelled");
        }

        /// <summary>A slot or appointment, unless it is cancelled.</summary>
        public AppointmentRecord FindAppointment(string id)
        {
            return Appointments.Find(a => a.Id == id && a.Status != "cancelled");
        }

        public NoteRecord FindNote(string id)
        {
            return Notes.Find(n => n.id == id);
        }
    }

    public class Organization
    {
        public string id;
        public string display;
        public string alias;
    }

    /// <summary>A sign-in account (the Azure B2C user).</summary>
    public class Account
    {
        public string CodiceFiscale;
        public string Email;
        /// <summary>MilleBook user name, when it is not the e-mail.</summary>
        public string Username;
        public string Password;
        public string FirstName;
        public string LastName;
        /// <summary>User type as the consents name it: medico_mmg_pls, segretaria, ...</summary>
        public string Role;
        /// <summary>Codice fiscale of the doctor a secretary or substitute works for.</summary>
        public string WorksFor;
    }

    public class DoctorRecord
    {
        public string MilleBookId;
        public string PractitionerId;
        public string Region;
        public DoctorDto2 Dto;
        /// <summary>Calendar licence; null when the doctor has none.</summary>
        public LicenseRecord License;
    }

    public class LicenseRecord
    {
        public string Code;
        public string MessageKey;
        public bool Free;
        public bool ReleasePlanActive;
        public DateTime ExpireDate;
        public List<LicenseMessage> Messages = new List<LicenseMessage>();
    }

    /// <summary>A licence message; its fields are the elements of the message XML.</summary>
    public class LicenseMessage
    {
        public string id;
        public string recipient;
        public string show_on;
        public string type;
        public string on_yes_operation;
        public string can_be_disabled;
        public string allow_continue;
        public string title;
        public string internal_link;
    }

    /// <summary>A patient of one doctor, with what the patient sent from the app.</summary>
    public class PatientRecord
    {
        public string DoctorCf;
        public PatientDto4 Dto;
        public List<Message> Messaggi = new List<Message>();
        public List<PrescriptionRequest> Prescrizioni = new List<PrescriptionRequest>();
        public List<AppointmentRequest> Appuntamenti = new List<AppointmentRequest>();
        /// <summary>Measures the patient took on the app.</summary>
        public MisuraDto AppMeasures = new MisuraDto();
        /// <summary>The doctor's answer to each measure, keyed by GUID.</summary>
        public Dictionary<string, MeasureAnswer> MeasureAnswers = new Dictionary<string, MeasureAnswer>();

        public static bool IsPending(BaseMessage item)
        {
            return item.Stato != "Completata" && item.Stato != "Risposto";
        }

        public IEnumerable<Misura> AllMeasures()
        {
            MisuraDto m = AppMeasures;
            return new IEnumerable<Misura>[] { m.BMIS, m.FCS, m.PAS, m.Glicemie, m.INRS, m.Temperature, m.FRS, m.SPO2S }
                .Where(list => list != null).SelectMany(list => list);
        }

        public List<Measure> Measures()
        {
            return AllMeasures().Select(m =>
            {
                MeasureAnswer answer;
                MeasureAnswers.TryGetValue(m.GUID, out answer);
                return new Measure { GUID = m.GUID, Automisurazione = true, DataRichiesta = m.DataRilevazione, DataRilevazione = m.DataRilevazione, Nota = Describe(m), NotaMedico = m.NotaMedico, Accettata = answer?.Accettata, DataRisposta = answer?.DataRisposta };
            }).ToList();
        }

        /// <summary>A measure as the pending list describes it: its kind, its values and the
        /// patient's note ("PA: 148/92 - A riposo").</summary>
        public static string Describe(Misura m)
        {
            string values = m is PA pa ? "PA: " + pa.Massima + "/" + pa.Minima
                : m is BMI bmi ? "BMI: " + bmi.Peso + " kg, " + bmi.Altezza + " m, " + bmi.IndiceBMI
                : m is Glicemia g ? "GLICEMIA: " + g.Glucosio
                : m is FC fc ? "FC: " + fc.Frequenza
                : m is INR inr ? "INR: " + inr.Valore
                : m is Temperatura t ? "TEMPERATURA: " + t.Valore
                : m is FR fr ? "FR: " + fr.Valore
                : "SPO2: " + ((SPO2)m).Valore;
            return string.IsNullOrEmpty(m.Nota) ? values : values + " - " + m.Nota;
        }

        /// <summary>The app measures that pass the filter, in the lists they came in; a kind the
        /// patient never measured comes as an empty list.</summary>
        public MisuraDto FilterMeasures(Func<Misura, bool> keep)
        {
            MisuraDto m = AppMeasures;
            return new MisuraDto
            {
                BMIS = (m.BMIS ?? new List<BMI>()).Where(x => keep(x)).ToList(),
                FCS = (m.FCS ?? new List<FC>()).Where(x => keep(x)).ToList(),
                PAS = (m.PAS ?? new List<PA>()).Where(x => keep(x)).ToList(),
                Glicemie = (m.Glicemie ?? new List<Glicemia>()).Where(x => keep(x)).ToList(),
                INRS = (m.INRS ?? new List<INR>()).Where(x => keep(x)).ToList(),
                Temperature = (m.Temperature ?? new List<Temperatura>()).Where(x => keep(x)).ToList(),
                FRS = (m.FRS ?? new List<FR>()).Where(x => keep(x)).ToList(),
                SPO2S = (m.SPO2S ?? new List<SPO2>()).Where(x => keep(x)).ToList()
            };
        }

        public PendingRequestsDto Pending() => Requests(null);

        /// <summary>The pending messages, prescriptions, appointments and measures, and the
        /// answered ones dated since or later; since null (no date compares to it) keeps only
        /// the pending ones.</summary>
        public PendingRequestsDto Requests(DateTime? since)
        {
            Func<BaseMessage, bool> keep = m => IsPending(m) || m.DataInserimento >= since;
            return new PendingRequestsDto
            {
                Messaggi = Messaggi.Where(x => keep(x)).ToList(),
                Prescrizioni = Prescrizioni.Where(x => keep(x)).ToList(),
                Appuntamenti = Appuntamenti.Where(x => keep(x)).ToList(),
                Misure = Measures().Where(m => m.Accettata == null || m.DataRilevazione >= since).ToList()
            };
        }

        public int PendingCount()
        {
            PendingRequestsDto p = Pending();
            return p.Messaggi.Count + p.Prescrizioni.Count + p.Appuntamenti.Count + p.Misure.Count;
        }
    }

    public class MeasureAnswer
    {
        public bool Accettata;
        public DateTime DataRisposta;
    }

    public class ConsentRecord
    {
        /// <summary>User types the consent is asked of.</summary>
        public List<string> TipiUtente = new List<string>();
        public ConsensoDto Consent;
    }

    public class NotificationRecord
    {
        public string DoctorCf;
        public NotificationDto2 Dto;
    }

    /// <summary>A surgery (FHIR Location); fields as the calendar's location calls name them.</summary>
    public class LocationRecord
    {
        public string id;
        public string practitionerId;
        public string organizationId;
        public string organizationName;
        public string name;
        public string description;
        public string address;
        public string telephone;
        public string fax;
    }

    /// <summary>A doctor's agenda (FHIR Schedule) at one location, with the rules of its slots.</summary>
    public class ScheduleRecord
    {
        public string Id;
        public string Name;
        public string LocationId;
        public string PractitionerId;
        public int SlotMinutes;
        public List<SlotRule> Rules = new List<SlotRule>();
    }

    /// <summary>Slots from From to To (HH:mm) on the given days of the week (0 = Sunday).</summary>
    public class SlotRule
    {
        public List<int> Days = new List<int>();
        public string From;
        public string To;
    }

    /// <summary>A slot of a schedule, or an appointment booked out of schedule.</summary>
    public class AppointmentRecord
    {
        public string Id;
        public string ScheduleId;
        public DateTime Start;
        public DateTime End;
        /// <summary>free, held, booked or cancelled.</summary>
        public string Status;
        public bool OutOfSchedule;
        public string PatientCf;
        public string FirstName;
        public string LastName;
        public string Email;
        public string Phone;
        public string Comment;
        /// <summary>"code#display".</summary>
        public string ServiceCategory;
        /// <summary>"code#display" items separated by '|'.</summary>
        public string ServiceTypes;

        /// <summary>Holds a free slot for a booking; any other is a 409.</summary>
        public AppointmentRecord Hold()
        {
            if (Status != "free")
            {
                throw new HttpError(409, "Appointment " + Id + " is not free: " + Status);
            }
            Status = "held";
            return this;
        }

        public void Book(string cf, string firstName, string lastName, string email, string phone, string comment)
        {
            Status = "booked";
            PatientCf = cf;
            FirstName = firstName;
            LastName = lastName;
            Email = email;
            Phone = phone;
            Comment = comment;
        }

        /// <summary>A slot becomes free again; an out-of-schedule appointment is cancelled.</summary>
        public void Cancel()
        {
            Book(null, null, null, null, null, null);
            ServiceCategory = null;
            ServiceTypes = null;
            Status = OutOfSchedule ? "cancelled" : "free";
        }
    }

    public class SeedBooking
    {
        public string ScheduleId;
        /// <summary>0 = the schedule's first day with slots from today on, 1 = the next, ...</summary>
        public int SlotDay;
        public string Time;
        public string PatientCf;
        public string Comment;
        public string ServiceCategory;
        public string ServiceTypes;
    }

    /// <summary>A day note of a schedule.</summary>
    public class NoteRecord
    {
        public string id;
        public string calendarId;
        /// <summary>yyyy-MM-dd.</summary>
        public string date;
        public string note;
        /// <summary>In the seed data: days from today, when date is not given.</summary>
        public int DayOffset;

        /// <summary>The note as the calendar calls answer it.</summary>
        public object ToJson()
        {
            return new { id, calendarId, date, note };
        }
    }
}
