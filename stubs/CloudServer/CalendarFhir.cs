// Stand-in for the cloud FHIR calendar (setting GoogleWebClientCalendarUrl, here /fhir/) as the
// plug-in's MilleCalendar_Service calls it: Locations, Schedules, their slots as Appointments
// (free = proposed, held = pending, booked), the GP operations on them, the day notes
// (gp-api/DailyNotes) and the Practitioner search. Answers are FHIR R4B JSON built with Hl7.Fhir,
// except the day notes (plain JSON) and the meeting URL (text).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Hl7.Fhir.Model;
using Hl7.Fhir.Serialization;

namespace CloudServer
{
    public class CalendarFhir
    {
        public const string CfSystem = "http://hl7.it/sid/codiceFiscale";
        public const string CategorySystem = "http://apiframework.teltaza.eu/fhir/CodeSystem/SCT-DefaultDomain-ServiceCategories";
        public const string ServiceSystem = "http://apiframework.teltaza.eu/fhir/CodeSystem/SCT-DefaultDomain-Services";

        private readonly Server _server;

        private State State => _server.State;

        public CalendarFhir(Server server)
        {
            _server = server;
        }

        public Response Handle(Request r)
        {
            string[] s = r.Segments;
            if (r.Is("POST", "Location", "$find")) return Searchset(FindLocations(ReadParameters(r)).Select(ToFhir));
            if (r.Is("GET", "Schedule")) { _server.Claims(r); return Searchset(SchedulesByActor(r.Q("actor")).Select(ToFhir)); }
            if (r.Is("POST", "Schedule", "$find")) return Searchset(SchedulesOf(Id(ReadParameters(r), "practitioner-reference")).Select(ToFhir));
            if (r.Is("GET", "Schedule", "*")) { _server.Claims(r); return Response.Fhir(ToFhir(FindSchedule(s[1]))); }
            if (r.Is("POST", "Schedule", "$findPractitionerRole")) return Searchset(new[] { PractitionerRole(FindSchedule(Id(ReadParameters(r), "schedule-reference"))) });
            if (r.Is("POST", "Appointment", "$slotSummary")) return Response.Fhir(SlotSummary(ReadParameters(r)));
            if (r.Is("POST", "Appointment", "$findByGp")) return Searchset(Day(ReadParameters(r)).Select(ToFhir));
            if (r.Is("POST", "Appointment", "$bookOutScheduleByGp")) return Searchset(new[] { ToFhir(BookOutOfSchedule(ReadParameters(r))) });
            if (r.Is("POST", "Appointment", "*", "$holdByGp")) { _server.Claims(r); return Searchset(new[] { ToFhir(FindAppointment(s[1]).Hold()) }); }
            if (r.Is("POST", "Appointment", "*", "$bookByGp")) return Searchset(new[] { ToFhir(Book(FindAppointment(s[1]), ReadParameters(r))) });
            if (r.Is("POST", "Appointment", "*", "$cancelByGp")) { _server.Claims(r); return Searchset(new[] { ToFhir(Cancel(FindAppointment(s[1]))) }); }
            if (r.Is("POST", "Appointment", "*", "$updateByGp")) return Searchset(new[] { ToFhir(Update(FindAppointment(s[1]), ReadParameters(r))) });
            if (r.Is("POST", "Appointment", "*", "$getAppointmentMeetingUrl")) { _server.Claims(r); return Response.Text(MeetingUrl(FindAppointment(s[1]))); }
            if (r.Is("GET", "Practitioner")) { _server.Claims(r); return Searchset(FindPractitioners(r.Q("identifier")).Select(ToFhir)); }
            if (r.Is("GET", "gp-api", "DailyNotes")) { _server.Claims(r); return Response.Json(Notes(r.Q("calendarId"), r.Q("start"), r.Q("end")).Select(n => n.ToJson())); }
            if (r.Is("POST", "gp-api", "DailyNotes")) { _server.Claims(r); return Response.Json(AddNote(r.BodyAs<NoteRecord>()).ToJson()); }
            if (r.Is("PUT", "gp-api", "DailyNotes", "*")) { _server.Claims(r); return Response.Json(UpdateNote(s[2], r.BodyAs<NoteRecord>().note).ToJson()); }
            if (r.Is("DELETE", "gp-api", "DailyNotes", "*")) { _server.Claims(r); return Response.Json(DeleteNote(s[2]).ToJson()); }
            return null;
        }

        /// <summary>The call's Parameters body (none is an empty one), after checking its token.</summary>
        private Parameters ReadParameters(Request r)
        {
            _server.Claims(r);
            if (string.IsNullOrEmpty(r.Body))
            {
                return new Parameters();
            }
            try
            {
                return new FhirJsonParser().Parse<Parameters>(r.Body);
            }
            catch (Exception ex)
            {
                throw new HttpError(400, "the body is not a FHIR Parameters resource: " + ex.Message);
            }
        }

        /// <summary>The id in a parameter's reference "Type/id", or null.</summary>
        private static string Id(Parameters parameters, string name)
        {
            string reference = (parameters.GetSingleValue<ResourceReference>(name))?.Reference;
            string id = reference?.Substring(reference.IndexOf('/') + 1);
            return string.IsNullOrEmpty(id) ? null : id;
        }

        private static string Text(Parameters parameters, string name)
        {
            return parameters.GetSingleValue<FhirString>(name)?.Value;
        }

        private static DateTime Date(Parameters parameters, string name)
        {
            string value = parameters.GetSingleValue<FhirDateTime>(name)?.Value;
            if (value == null)
            {
                throw new HttpError(400, "parameter " + name + " is missing");
            }
            return DateTime.ParseExact(value.Substring(0, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private bool SameDoctor(string id1, string id2)
        {
            DoctorRecord doctor = State.FindDoctor(id1);
            return doctor != null && doctor == State.FindDoctor(id2);
        }

        private ScheduleRecord FindSchedule(string id) => HttpError.Found(State.FindSchedule(id), "Schedule", id);

        private AppointmentRecord FindAppointment(string id) => HttpError.Found(State.FindAppointment(id), "Appointment", id);

        /// <summary>The locations of the organization and the practitioner; an empty reference
        /// does not filter.</summary>
        private IEnumerable<LocationRecord> FindLocations(Parameters parameters)
        {
            string organization = Id(parameters, "organization-reference");
            string practitioner = Id(parameters, "practitioner-reference");
            return State.Locations.Where(l => (organization == null || l.organizationId == organization) && (practitioner == null || SameDoctor(l.practitionerId, practitioner)));
        }

        private IEnumerable<ScheduleRecord> SchedulesOf(string practitioner)
        {
            return State.Schedules.Where(x => SameDoctor(x.PractitionerId, practitioner));
        }

        /// <summary>actor=A,B: the schedules with actor A or actor B (FHIR search "or").</summary>
        private IEnumerable<ScheduleRecord> SchedulesByActor(string actor)
        {
            string[] references = (actor ?? "").Split(',');
            return State.Schedules.Where(x => references.Contains("Location/" + x.LocationId) || references.Any(a => a.StartsWith("Practitioner/") && SameDoctor(x.PractitionerId, a.Substring(13))));
        }

        private IEnumerable<DoctorRecord> FindPractitioners(string identifier)
        {
            // Only the value after the last '|' is compared, so the system half of a FHIR token
            // search "system|value" is ignored. FHIR matches both halves, but here an identifier
            // with any system, or with none, finds the same doctors.
            string cf = (identifier ?? "").Split('|').Last();
            return State.Doctors.Where(d => d.Dto.CodiceFiscale == cf && !string.IsNullOrEmpty(d.PractitionerId));
        }

        /// <summary>Per day of the period with slots or appointments: the count of all, booked and free ones.</summary>
        private Parameters SlotSummary(Parameters parameters)
        {
            Parameters summary = new Parameters();
            foreach (IGrouping<DateTime, AppointmentRecord> day in Day(parameters).GroupBy(a => a.Start.Date).OrderBy(g => g.Key))
            {
                Parameters.ParameterComponent component = new Parameters.ParameterComponent { Name = "day" };
                component.Part.Add(new Parameters.ParameterComponent { Name = "date", Value = new Date(day.Key.ToString("yyyy-MM-dd")) });
                component.Part.Add(new Parameters.ParameterComponent { Name = "total", Value = new Integer(day.Count()) });
                component.Part.Add(new Parameters.ParameterComponent { Name = "booked", Value = new Integer(day.Count(a => a.Status == "booked")) });
                component.Part.Add(new Parameters.ParameterComponent { Name = "free", Value = new Integer(day.Count(a => a.Status == "free")) });
                summary.Parameter.Add(component);
            }
            return summary;
        }

        /// <summary>The schedule's slots and appointments from start to end, by time.</summary>
        private IEnumerable<AppointmentRecord> Day(Parameters parameters)
        {
            ScheduleRecord schedule = FindSchedule(Id(parameters, "schedule-reference"));
            DateTime start = Date(parameters, "start");
            DateTime end = Date(parameters, "end");
            return State.SlotsOf(schedule.Id).Where(a => a.Start.Date >= start && a.Start.Date <= end).OrderBy(a => a.Start);
        }

        private AppointmentRecord Book(AppointmentRecord slot, Parameters parameters)
        {
            if (slot.Status != "free" && slot.Status != "held")
            {
                throw new HttpError(409, "Appointment " + slot.Id + " is not free: " + slot.Status);
            }
            FillBooking(slot, parameters);
            return slot;
        }

        /// <summary>Books the patient named by patient-identifier, with the contact, comment and
        /// services of the parameters; his name comes from the doctor's patients.</summary>
        private void FillBooking(AppointmentRecord appointment, Parameters parameters)
        {
            string cf = parameters.GetSingleValue<Identifier>("patient-identifier")?.Value;
            DoctorRecord doctor = State.FindDoctor(State.FindSchedule(appointment.ScheduleId).PractitionerId);
            PatientRecord patient = string.IsNullOrEmpty(cf) ? null : State.FindPatient(doctor, cf);
            appointment.Book(cf, patient?.Dto.Nome, patient?.Dto.Cognome, Text(parameters, "email"), Text(parameters, "sms"), Text(parameters, "comment"));
            appointment.ServiceCategory = Coded(parameters.GetSingleValue<CodeableConcept>("service-category"));
            appointment.ServiceTypes = Coded(parameters.GetSingleValue<CodeableConcept>("service-Type"));
        }

        private static AppointmentRecord Cancel(AppointmentRecord appointment)
        {
            appointment.Cancel();
            return appointment;
        }

        private static AppointmentRecord Update(AppointmentRecord appointment, Parameters parameters)
        {
            if (appointment.Status != "booked")
            {
                throw new HttpError(409, "Appointment " + appointment.Id + " is not booked");
            }
            appointment.Comment = Text(parameters, "comment");
            return appointment;
        }

        private AppointmentRecord BookOutOfSchedule(Parameters parameters)
        {
            ScheduleRecord schedule = FindSchedule(Id(parameters, "schedule-reference"));
            AppointmentRecord appointment = new AppointmentRecord
            {
                Id = State.NewId(),
                ScheduleId = schedule.Id,
                OutOfSchedule = true,
                Start = DateTimeOffset.Parse(parameters.GetSingleValue<FhirDateTime>("start").Value, CultureInfo.InvariantCulture).LocalDateTime,
                End = DateTimeOffset.Parse(parameters.GetSingleValue<FhirDateTime>("end").Value, CultureInfo.InvariantCulture).LocalDateTime
            };
            FillBooking(appointment, parameters);
            State.Appointments.Add(appointment);
            return appointment;
        }

        /// <summary>The televisit room of a booked appointment, named after the appointment.</summary>
        private string MeetingUrl(AppointmentRecord appointment)
        {
            if (appointment.Status != "booked")
            {
                throw new HttpError(409, "Appointment " + appointment.Id + " is not booked");
            }
            return _server.Url + "televisita/" + appointment.ScheduleId + "-" + appointment.Id + "?paziente=" + appointment.PatientCf + "&inizio=" + appointment.Start.ToString("yyyyMMddHHmm");
        }

        private IEnumerable<NoteRecord> Notes(string calendarId, string start, string end)
        {
            return State.Notes.Where(n => n.calendarId == calendarId && string.CompareOrdinal(n.date, start ?? "") >= 0 && string.CompareOrdinal(n.date, end ?? "9999") <= 0)
                .OrderBy(n => n.date);
        }

        private NoteRecord AddNote(NoteRecord note)
        {
            FindSchedule(note.calendarId);
            note.id = State.NewId();
            State.Notes.Add(note);
            return note;
        }

        private NoteRecord UpdateNote(string id, string text)
        {
            NoteRecord note = HttpError.Found(State.FindNote(id), "Note", id);
            note.note = text;
            return note;
        }

        private NoteRecord DeleteNote(string id)
        {
            NoteRecord note = HttpError.Found(State.FindNote(id), "Note", id);
            State.Notes.Remove(note);
            return note;
        }

        /// <summary>"code#display" items separated by '|', as the plug-in's booking bean writes them.</summary>
        private static string Coded(CodeableConcept concept)
        {
            return concept == null ? null : string.Join("|", concept.Coding.Select(c => c.Code + (c.Display == null ? "" : "#" + c.Display)));
        }

        private static CodeableConcept Concept(string system, string coded)
        {
            CodeableConcept concept = new CodeableConcept();
            foreach (string item in coded.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = item.Split('#');
                concept.Coding.Add(new Coding(system, parts[0], parts.Length > 1 ? parts[1] : null));
            }
            return concept;
        }

        private Response Searchset(IEnumerable<Resource> resources)
        {
            Bundle bundle = new Bundle { Type = Bundle.BundleType.Searchset };
            foreach (Resource resource in resources)
            {
                bundle.Entry.Add(new Bundle.EntryComponent { FullUrl = _server.Url + "fhir/" + resource.TypeName + "/" + resource.Id, Resource = resource });
            }
            bundle.Total = bundle.Entry.Count;
            return Response.Fhir(bundle);
        }

        private string DoctorName(DoctorRecord doctor)
        {
            return doctor == null ? null : doctor.Dto.Cognome + " " + doctor.Dto.Nome;
        }

        private Resource ToFhir(LocationRecord location)
        {
            Location resource = new Location { Id = location.id, Name = location.name, Description = location.description, Status = Location.LocationStatus.Active };
            if (!string.IsNullOrEmpty(location.address))
            {
                resource.Address = new Address { Text = location.address };
            }
            if (!string.IsNullOrEmpty(location.telephone))
            {
                resource.Telecom.Add(new ContactPoint(ContactPoint.ContactPointSystem.Phone, null, location.telephone));
            }
            if (!string.IsNullOrEmpty(location.organizationId))
            {
                resource.ManagingOrganization = new ResourceReference("Organization/" + location.organizationId, location.organizationName);
            }
            return resource;
        }

        private Resource ToFhir(ScheduleRecord schedule)
        {
            Schedule resource = new Schedule { Id = schedule.Id, Active = true, Comment = schedule.Name };
            resource.Actor.Add(new ResourceReference("Practitioner/" + schedule.PractitionerId, DoctorName(State.FindDoctor(schedule.PractitionerId))));
            if (schedule.LocationId != null)
            {
                resource.Actor.Add(new ResourceReference("Location/" + schedule.LocationId, State.FindLocation(schedule.LocationId)?.name));
            }
            List<AppointmentRecord> slots = State.SlotsOf(schedule.Id).ToList();
            if (slots.Count > 0)
            {
                resource.PlanningHorizon = new Period(new FhirDateTime(new DateTimeOffset(slots.Min(a => a.Start))), new FhirDateTime(new DateTimeOffset(slots.Max(a => a.End))));
            }
            return resource;
        }

        private Resource PractitionerRole(ScheduleRecord schedule)
        {
            DoctorRecord doctor = State.FindDoctor(schedule.PractitionerId);
            LocationRecord location = State.FindLocation(schedule.LocationId);
            PractitionerRole role = new PractitionerRole
            {
                Id = "role-" + schedule.Id + "-" + schedule.PractitionerId,
                Active = true,
                Practitioner = new ResourceReference("Practitioner/" + schedule.PractitionerId, DoctorName(doctor))
            };
            if (location != null)
            {
                role.Location.Add(new ResourceReference("Location/" + location.id, location.name));
                role.Organization = new ResourceReference("Organization/" + location.organizationId, location.organizationName);
            }
            role.Code.Add(new CodeableConcept("http://terminology.hl7.org/CodeSystem/practitioner-role", "doctor", "Doctor"));
            return role;
        }

        private Resource ToFhir(DoctorRecord doctor)
        {
            Practitioner resource = new Practitioner { Id = doctor.PractitionerId, Active = true };
            resource.Identifier.Add(new Identifier(CfSystem, doctor.Dto.CodiceFiscale));
            resource.Name.Add(new HumanName { Family = doctor.Dto.Cognome, Given = new[] { doctor.Dto.Nome } });
            if (!string.IsNullOrEmpty(doctor.Dto.EMAIL))
            {
                resource.Telecom.Add(new ContactPoint(ContactPoint.ContactPointSystem.Email, null, doctor.Dto.EMAIL));
            }
            return resource;
        }

        private Resource ToFhir(AppointmentRecord appointment)
        {
            ScheduleRecord schedule = State.FindSchedule(appointment.ScheduleId);
            Appointment resource = new Appointment
            {
                Id = appointment.Id,
                Status = appointment.Status == "free" ? Appointment.AppointmentStatus.Proposed
                    : appointment.Status == "held" ? Appointment.AppointmentStatus.Pending
                    : appointment.Status == "booked" ? Appointment.AppointmentStatus.Booked
                    : Appointment.AppointmentStatus.Cancelled,
                Start = new DateTimeOffset(appointment.Start),
                End = new DateTimeOffset(appointment.End),
                MinutesDuration = (int)(appointment.End - appointment.Start).TotalMinutes,
                Comment = appointment.Comment
            };
            if (!string.IsNullOrEmpty(appointment.PatientCf))
            {
                ResourceReference patient = new ResourceReference { Identifier = new Identifier(CfSystem, appointment.PatientCf) };
                if (appointment.LastName != null)
                {
                    patient.Display = appointment.LastName + " " + appointment.FirstName;
                }
                resource.Participant.Add(new Appointment.ParticipantComponent { Actor = patient, Status = ParticipationStatus.Accepted });
            }
            resource.Participant.Add(new Appointment.ParticipantComponent { Actor = new ResourceReference("Practitioner/" + schedule.PractitionerId, DoctorName(State.FindDoctor(schedule.PractitionerId))), Status = ParticipationStatus.Accepted });
            resource.Participant.Add(new Appointment.ParticipantComponent { Actor = new ResourceReference("Location/" + schedule.LocationId, State.FindLocation(schedule.LocationId)?.name), Status = ParticipationStatus.Accepted });
            if (!string.IsNullOrEmpty(appointment.ServiceCategory))
            {
                resource.ServiceCategory.Add(Concept(CategorySystem, appointment.ServiceCategory));
            }
            if (!string.IsNullOrEmpty(appointment.ServiceTypes))
            {
                resource.ServiceType.Add(Concept(ServiceSystem, appointment.ServiceTypes));
            }
            return resource;
        }
    }
}
