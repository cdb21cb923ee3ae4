// Stand-in for the maker's MilleBook API (the cloud the client library MyHealthBook.Client talks
// to): doctors, organizations, consents, patients with the requests and measures they send from
// the app, the doctor's answers and notifications. Routes are relative to the SalutePersonaleURL
// setting (here /apiportal/v2/milleBook/); bodies are the JSON of the MyHealthBook.Web.Api.Dto
// classes. Errors carry {"message": ...}, with "not found" in it for unknown items.
using System;
using System.Collections.Generic;
using System.Linq;
using MyHealthBook.Web.Api.Dto;

namespace CloudServer
{
    public class MilleBookApi
    {
        private readonly Server _server;

        private State State => _server.State;

        public MilleBookApi(Server server)
        {
            _server = server;
        }

        public Response Handle(Request r)
        {
            string[] s = r.Segments;
            if (r.Is("POST", "authorize")) return Authorize(r);
            if (r.Is("POST", "login")) return Login(r);
            if (r.Is("GET", "doctors", "*")) return Response.Json(Doctor(s[1]).Dto);
            if (r.Is("GET", "doctor")) return Response.Json(_server.CallerDoctor(r).Dto);
            if (r.Is("POST", "doctors")) return SetDoctor(r.BodyAs<DoctorDto2>());
            if (r.Is("POST", "organizations")) return SetOrganization(r.BodyAs<OrganizationDto>());
            if (r.Is("POST", "password")) return SetPassword(r.BodyAs<UsernamePasswordDto>());
            if (r.Is("POST", "password", "forgot")) return PasswordForgot(r.BodyAs<UserPwdForgotDto>());
            if (r.Is("GET", "consents")) return Response.Json(ActiveConsents(r.Q("tipoUtente")).Select(c => c.Consent));
            if (r.Is("GET", "consents", "*")) return Response.Json(RegisteredConsents(s[1]));
            if (r.Is("POST", "consents", "*")) return SetConsents(s[1], r.BodyAs<List<ConsensoRegistratoDetailDto>>());
            if (r.Is("GET", "pending")) return Response.Json(PendingSummaries(_server.CallerDoctor(r)));
            if (r.Is("GET", "patients")) return Response.Json(State.PatientsOf(_server.CallerDoctor(r)).Select(p => p.Dto));
            if (r.Is("GET", "patients", "*")) return Response.Json(Patient(r, s[1]).Dto);
            if (r.Is("GET", "patients", "*", "pending")) return Response.Json(Patient(r, s[1]).Pending());
            if (r.Is("GET", "patients", "*", "requests")) return Response.Json(Requests(Patient(r, s[1]), int.Parse(r.Q("tipo") ?? "0"), r.Q("giorni")));
            if (r.Is("GET", "patients", "*", "measures")) return Response.Json(Measures(Patient(r, s[1]), r.QBool("sincronizzazione"), r.QBool("nonAccettate")));
            if (r.Is("POST", "persons")) return SetPerson(_server.CallerDoctor(r), r.BodyAs<PatientDto>(), r.QBool("light"));
            if (r.Is("POST", "patients")) return SetPatient(_server.CallerDoctor(r), r.BodyAs<PatientDto4>(), r.QBool("aggiorna"));
            if (r.Is("POST", "patients", "*", "deactivate")) return SetDisabled(Patient(r, s[1]), true);
            if (r.Is("POST", "patients", "*", "activate")) return SetDisabled(Patient(r, s[1]), false);
            if (r.Is("POST", "notifications")) return AddNotification(_server.CallerDoctor(r), r.BodyAs<NotificationDto2>());
            if (r.Is("DELETE", "notifications", "*")) return DeleteNotification(_server.CallerDoctor(r), int.Parse(s[1]));
            if (r.Is("GET", "notifications")) return Response.Json(Notifications(_server.CallerDoctor(r), r.QBool("tutti")));
            if (r.Is("POST", "responses")) return Answer(_server.CallerDoctor(r), r.BodyAs<ResponseDto>());
            if (r.Is("POST", "measures", "acceptance")) return AcceptMeasure(_server.CallerDoctor(r), r.BodyAs<MeasureAcceptanceDto>());
            return null;
        }

        /// <summary>Trades a sign-in token for a MilleBook token: of the signed-in doctor, or of
        /// the doctor cf when the signed-in user is that doctor or works for him.</summary>
        private Response Authorize(Request r)
        {
            Account caller = _server.CallerAccount(r);
            string cf = r.Q("cf");
            if (string.IsNullOrEmpty(cf))
            {
                cf = string.IsNullOrEmpty(caller.WorksFor) ? caller.CodiceFiscale : caller.WorksFor;
            }
            if (cf != caller.CodiceFiscale && cf != caller.WorksFor)
            {
                throw new HttpError(403, caller.CodiceFiscale + " is not authorized to act for " + cf);
            }
            return Response.Json(_server.Tokens.MilleBook(Doctor(cf)));
        }

        private Response Login(Request r)
        {
            UsernamePasswordDto credentials = r.BodyAs<UsernamePasswordDto>();
            Account account = State.CheckLogin(credentials.Username, credentials.Password);
            if (account == null)
            {
                throw new HttpError(401, "invalid username or password");
            }
            DoctorRecord doctor = State.DoctorOf(account);
            if (doctor == null)
            {
                throw new HttpError(404, "doctor not found for " + credentials.Username);
            }
            return Response.Json(_server.Tokens.MilleBook(doctor));
        }

        private DoctorRecord Doctor(string cf) => HttpError.Found(State.FindDoctor(cf), "Doctor", cf);

        /// <summary>Registers a doctor or updates his data; with a user name and password, also
        /// creates his account when he has none.</summary>
        private Response SetDoctor(DoctorDto2 dto)
        {
            DoctorRecord doctor = State.FindDoctor(dto.CodiceFiscale);
            if (doctor == null)
            {
                doctor = new DoctorRecord { MilleBookId = "mb-" + State.NewId(), PractitionerId = "pract-" + State.NewId() };
                State.Doctors.Add(doctor);
            }
            else
            {
                dto.Permessi = dto.Permessi ?? doctor.Dto.Permessi;
                dto.OrganizationId = dto.OrganizationId ?? doctor.Dto.OrganizationId;
            }
            if (!string.IsNullOrEmpty(dto.Username) && !string.IsNullOrEmpty(dto.Password) && State.AccountByCf(dto.CodiceFiscale) == null)
            {
                State.Accounts.Add(new Account
                {
                    CodiceFiscale = dto.CodiceFiscale,
                    Email = string.IsNullOrEmpty(dto.EMAIL) ? dto.Username : dto.EMAIL,
                    Username = dto.Username,
                    Password = dto.Password,
                    FirstName = dto.Nome,
                    LastName = dto.Cognome,
                    Role = dto.TipoUtente
                });
            }
            dto.Password = null;
            doctor.Dto = dto;
            return Response.Json(dto);
        }

        private Response SetOrganization(OrganizationDto dto)
        {
            Organization organization = new Organization { id = "org-" + State.NewId(), display = dto.Name, alias = dto.Name };
            State.Organizations.Add(organization);
            return Response.Json(new OrganizationDto { Id = organization.id, Name = organization.display });
        }

        private Response SetPassword(UsernamePasswordDto dto)
        {
            Account account = HttpError.Found(State.AccountByLogin(dto.Username), "account", dto.Username);
            account.Password = dto.Password;
            return Response.Json(true);
        }

        /// <summary>Sends a control code to the account's e-mail, as the account service does.</summary>
        private Response PasswordForgot(UserPwdForgotDto dto)
        {
            Account account = State.AccountByCf(dto.Codicefiscale);
            if (account == null || !string.Equals(account.Email, dto.Email, StringComparison.OrdinalIgnoreCase))
            {
                throw new HttpError(404, "account not found for " + dto.Codicefiscale + " and " + dto.Email);
            }
            AccountService.SendControlCode(State, account.Email);
            return Response.Json(true);
        }

        private List<ConsentRecord> ActiveConsents(string tipoUtente)
        {
            return State.Consents.FindAll(c => string.IsNullOrEmpty(tipoUtente) || c.TipiUtente.Contains(tipoUtente));
        }

        /// <summary>The consents asked of the user's type, each detail with what the user registered.</summary>
        private List<ConsensoRegistratoDto> RegisteredConsents(string cf)
        {
            string role = HttpError.Found(State.AccountByCf(cf)?.Role ?? State.FindDoctor(cf)?.Dto.TipoUtente, "user", cf);
            List<ConsensoRegistratoDetailDto> registered;
            State.ConsentRegistrations.TryGetValue(cf, out registered);
            registered = registered ?? new List<ConsensoRegistratoDetailDto>();

            return ActiveConsents(role).Select(c =>
            {
                List<ConsensoRegistratoDetailDto> details = c.Consent.Detail.Select(d =>
                {
                    ConsensoRegistratoDetailDto done = registered.Find(x => x.Id == d.Id);
                    return new ConsensoRegistratoDetailDto
                    {
                        Id = d.Id, Ordine = d.Ordine, Label = d.Label, Obbligatorio = d.Obbligatorio, DefaultValue = d.DefaultValue, MandatoryDate = d.MandatoryDate,
                        Valore = done?.Valore, DataRegistrazione = done?.DataRegistrazione
                    };
                }).ToList();
                DateTime? date = details.All(d => d.DataRegistrazione.HasValue) ? details.Max(d => d.DataRegistrazione) : null;
                return new ConsensoRegistratoDto
                {
                    Id = c.Consent.Id, Descrizione = c.Consent.Descrizione, Url = c.Consent.Url, Ordine = c.Consent.Ordine,
                    DataRegistrazione = date, RegDataSet = date, ConsensoDetail = c.Consent.Detail.FirstOrDefault(), Detail = details
                };
            }).ToList();
        }

        private Response SetConsents(string cf, List<ConsensoRegistratoDetailDto> details)
        {
            List<ConsensoRegistratoDetailDto> registered;
            if (!State.ConsentRegistrations.TryGetValue(cf, out registered))
            {
                registered = new List<ConsensoRegistratoDetailDto>();
                State.ConsentRegistrations[cf] = registered;
            }
            foreach (ConsensoRegistratoDetailDto detail in details)
            {
                detail.DataRegistrazione = detail.DataRegistrazione ?? DateTime.Now;
                registered.RemoveAll(x => x.Id == detail.Id);
                registered.Add(detail);
            }
            return Response.Json(true);
        }

        private PatientRecord Patient(Request r, string cf) => HttpError.Found(State.FindPatient(_server.CallerDoctor(r), cf), "Patient", cf);

        private List<PendingRequestSummaryDto> PendingSummaries(DoctorRecord doctor)
        {
            return State.PatientsOf(doctor).Select(p =>
            {
                PendingRequestsDto pending = p.Pending();
                return new PendingRequestSummaryDto
                {
                    CodiceFiscale = p.Dto.CodiceFiscale,
                    Paziente = p.Dto.Cognome + " " + p.Dto.Nome,
                    Messaggi = pending.Messaggi.Count,
                    Prescrizioni = pending.Prescrizioni.Count,
                    Appuntamenti = pending.Appuntamenti.Count,
                    Misure = pending.Misure.Count
                };
            }).Where(s => s.Messaggi + s.Prescrizioni + s.Appuntamenti + s.Misure > 0).ToList();
        }

        /// <summary>Type 0: the patient's messages, prescriptions, appointments and measures, the
        /// pending ones and those of the last giorni days. The other types (invitations,
        /// enrolments, withdrawals, diary, attachments) are kinds this state does not hold.</summary>
        private PendingRequestsDto Requests(PatientRecord patient, int tipo, string giorni)
        {
            if (tipo != 0)
            {
                return new PendingRequestsDto();
            }
            return patient.Requests(string.IsNullOrEmpty(giorni) ? DateTime.MinValue : DateTime.Now.AddDays(-int.Parse(giorni)));
        }

        /// <summary>nonAccettate: only the measures the doctor has not answered yet;
        /// sincronizzazione: only those he accepted (to be copied into the host's record).</summary>
        private MisuraDto Measures(PatientRecord patient, bool sincronizzazione, bool nonAccettate)
        {
            return patient.FilterMeasures(m =>
            {
                MeasureAnswer answer;
                patient.MeasureAnswers.TryGetValue(m.GUID, out answer);
                return (!nonAccettate || answer == null) && (!sincronizzazione || (answer != null && answer.Accettata));
            });
        }

        /// <summary>Adds or updates a person; light keeps to the name and codice fiscale.</summary>
        private Response SetPerson(DoctorRecord doctor, PatientDto dto, bool light)
        {
            PatientRecord patient = State.FindPatient(doctor, dto.CodiceFiscale) ?? AddPatient(doctor, new PatientDto4 { CodiceFiscale = dto.CodiceFiscale });
            patient.Dto.Cognome = dto.Cognome;
            patient.Dto.Nome = dto.Nome;
            if (!light)
            {
                patient.Dto.Datanascita = dto.Datanascita;
                patient.Dto.Sesso = dto.Sesso;
                patient.Dto.EMail = dto.EMail ?? patient.Dto.EMail;
                patient.Dto.Permessi = dto.Permessi ?? patient.Dto.Permessi;
            }
            return Response.Json(patient.Dto);
        }

        /// <summary>Adds a patient with his record; an existing patient's record is replaced only
        /// when aggiorna is true. Whether he is disabled or has created his app account stays the
        /// cloud's.</summary>
        private Response SetPatient(DoctorRecord doctor, PatientDto4 dto, bool aggiorna)
        {
            PatientRecord patient = State.FindPatient(doctor, dto.CodiceFiscale);
            if (patient == null)
            {
                dto.Disabilitato = false;
                dto.UtenteCreato = false;
                patient = AddPatient(doctor, dto);
            }
            else if (aggiorna)
            {
                dto.Disabilitato = patient.Dto.Disabilitato;
                dto.UtenteCreato = patient.Dto.UtenteCreato;
                patient.Dto = dto;
            }
            return Response.Json(patient.Dto);
        }

        private PatientRecord AddPatient(DoctorRecord doctor, PatientDto4 dto)
        {
            PatientRecord patient = new PatientRecord { DoctorCf = doctor.Dto.CodiceFiscale, Dto = dto };
            State.Patients.Add(patient);
            return patient;
        }

        private Response SetDisabled(PatientRecord patient, bool disabled)
        {
            patient.Dto.Disabilitato = disabled;
            return Response.Json(patient.Dto);
        }

        /// <summary>A message of the doctor to all his patients, or to one when CodiceFiscale is set.</summary>
        private Response AddNotification(DoctorRecord doctor, NotificationDto2 dto)
        {
            if (!string.IsNullOrEmpty(dto.CodiceFiscale) && State.FindPatient(doctor, dto.CodiceFiscale) == null)
            {
                throw new HttpError(404, "Patient not found: " + dto.CodiceFiscale);
            }
            dto.Id = State.Notifications.Select(n => n.Dto.Id).DefaultIfEmpty(0).Max() + 1;
            dto.DateInserted = DateTime.Now;
            State.Notifications.Add(new NotificationRecord { DoctorCf = doctor.Dto.CodiceFiscale, Dto = dto });
            return Response.Json(dto);
        }

        private Response DeleteNotification(DoctorRecord doctor, int id)
        {
            if (State.Notifications.RemoveAll(n => n.DoctorCf == doctor.Dto.CodiceFiscale && n.Dto.Id == id) == 0)
            {
                throw new HttpError(404, "Notification not found: " + id);
            }
            return Response.Json(true);
        }

        /// <summary>All the doctor's notifications, or (tutti false) those in force now.</summary>
        private List<NotificationDto2> Notifications(DoctorRecord doctor, bool tutti)
        {
            DateTime now = DateTime.Now;
            return State.Notifications.Where(n => n.DoctorCf == doctor.Dto.CodiceFiscale)
                .Select(n => n.Dto)
                .Where(n => tutti || ((n.StartDate == null || n.StartDate <= now) && (n.EndDate == null || n.EndDate >= now)))
                .ToList();
        }

        /// <summary>The doctor's answer to a message, prescription or appointment request.</summary>
        private Response Answer(DoctorRecord doctor, ResponseDto dto)
        {
            foreach (PatientRecord patient in State.PatientsOf(doctor))
            {
                Message message = patient.Messaggi.Find(m => m.MessaggioID == dto.MessaggioID);
                if (message != null)
                {
                    Close(message, "Risposto", dto);
                    return Response.Json(message);
                }
                PrescriptionRequest prescription = patient.Prescrizioni.Find(m => m.RichiestaID == dto.MessaggioID);
                if (prescription != null)
                {
                    Close(prescription, "Completata", dto);
                    prescription.Accettata = dto.Accettato;
                    return Response.Json(prescription);
                }
                AppointmentRequest appointment = patient.Appuntamenti.Find(m => m.RichiestaID == dto.MessaggioID);
                if (appointment != null)
                {
                    Close(appointment, "Completata", dto);
                    appointment.Accettata = dto.Accettato;
                    return Response.Json(appointment);
                }
            }
            throw new HttpError(404, "Request not found: " + dto.MessaggioID);
        }

        private static void Close(BaseMessage item, string stato, ResponseDto dto)
        {
            item.Stato = stato;
            item.Risposta = dto.Risposta;
            item.DataRisposta = DateTime.Now;
        }

        private Response AcceptMeasure(DoctorRecord doctor, MeasureAcceptanceDto dto)
        {
            foreach (PatientRecord patient in State.PatientsOf(doctor))
            {
                Misura measure = patient.AllMeasures().FirstOrDefault(m => m.GUID == dto.MisuraId);
                if (measure != null)
                {
                    measure.NotaMedico = dto.NotaMedico;
                    patient.MeasureAnswers[dto.MisuraId] = new MeasureAnswer { Accettata = dto.Accettata, DataRisposta = DateTime.Now };
                    return Response.Json(true);
                }
            }
            throw new HttpError(404, "Measure not found: " + dto.MisuraId);
        }
    }
}
