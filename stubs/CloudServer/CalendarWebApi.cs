// Stand-in for the calendar's web API (the plug-in's MilleCalendar_Service BaseURL, here
// /calendar-api/), used when the host setting abilita_agende_cloud_fhir is "no": the same
// surgeries (locations), calendars (schedules), slots and day notes as the FHIR calendar, as plain
// JSON with numeric calendar and booking ids. A booking is locked (medical/lock), then finalized
// with the patient's data (medical/finalize), and deleted to free the slot again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public class CalendarWebApi
    {
        private readonly Server _server;

        private State State => _server.State;

        public CalendarWebApi(Server server)
        {
            _server = server;
        }

        public Response Handle(Request r)
        {
            if (r.Segments.Length == 0 || r.Segments[0] != "medical")
            {
                return null;
            }
            DoctorRecord doctor = _server.CallerDoctor(r);
            string[] s = r.Segments;
            if (r.Is("GET", "medical", "surgeries")) return Response.Json(State.Locations.Where(l => State.FindDoctor(l.practitionerId) == doctor).Select(l => new { l.id, l.name, l.description, l.address }));
            if (r.Is("GET", "medical", "calendars", "surgery")) return Response.Json(State.Schedules.Where(x => x.LocationId == r.Q("surgeryId")).Select(Calendar));
            if (r.Is("GET", "medical", "summary")) return Response.Json(Summary(FindCalendar(r.Q("calendarId")), Month(r.Q("date"))));
            if (r.Is("GET", "medical", "slots", "agenda")) return Response.Json(Agenda(FindCalendar(r.Q("calendarId")), r.Q("typeView"), ParseDate(r.Q("date"))));
            if (r.Is("POST", "medical", "lock")) return Response.Json(new { bookingDTO = Booking(Lock(r.BodyAs<JObject>())) });
            if (r.Is("PUT", "medical", "finalize")) return Response.Json(Booking(Finalize(r.BodyAs<JObject>())));
            if (r.Is("DELETE", "medical", "bookings", "*")) return Response.Json(Booking(Delete(s[2])));
            if (r.Is("GET", "medical", "calendar-notes")) return Response.Json(Notes(r));
            if (r.Is("POST", "medical", "calendar-notes")) return Response.Json(AddNote(r.BodyAs<JObject>()));
            if (r.Is("PUT", "medical", "calendar-notes")) return Response.Json(UpdateNote(r.BodyAs<JObject>()));
            if (r.Is("DELETE", "medical", "calendar-notes", "*")) return Response.Json(Note(DeleteNote(s[2])));
            return null;
        }

        private static DateTime ParseDate(string date)
        {
            DateTime day;
            if (!DateTime.TryParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
            {
                throw new HttpError(400, "date must be yyyy-MM-dd: " + date);
            }
            return day;
        }

        private static DateTime Month(string date)
        {
            DateTime day = ParseDate(date);
            return new DateTime(day.Year, day.Month, 1);
        }

        private ScheduleRecord FindCalendar(string id) => HttpError.Found(State.FindSchedule(id), "calendar", id);

        private AppointmentRecord FindBooking(string id) => HttpError.Found(State.FindAppointment(id), "booking", id);

        private object Calendar(ScheduleRecord schedule)
        {
            return new { id = int.Parse(schedule.Id), title = schedule.Name, surgeryId = schedule.LocationId };
        }

        private IEnumerable<AppointmentRecord> InMonth(ScheduleRecord schedule, DateTime month)
        {
            return State.SlotsOf(schedule.Id).Where(a => a.Start >= month && a.Start < month.AddMonths(1));
        }

        /// <summary>Booked appointments per day of the month: bookings = [{name: day, value: count}].</summary>
        private object Summary(ScheduleRecord schedule, DateTime month)
        {
            var bookings = InMonth(schedule, month).Where(a => a.Status == "booked").GroupBy(a => a.Start.Date).OrderBy(g => g.Key)
                .Select(g => new { name = g.Key.ToString("yyyy-MM-dd"), value = g.Count() });
            return new[] { new { calendarId = int.Parse(schedule.Id), bookings } };
        }

        /// <summary>typeView month: counts per day; day: the day's slots and bookings.</summary>
        private object Agenda(ScheduleRecord schedule, string typeView, DateTime date)
        {
            if (typeView == "month")
            {
                return InMonth(schedule, new DateTime(date.Year, date.Month, 1)).GroupBy(a => a.Start.Date).OrderBy(g => g.Key)
                    .Select(g => new { date = g.Key.ToString("yyyy-MM-dd"), total = g.Count(), booked = g.Count(a => a.Status == "booked"), free = g.Count(a => a.Status == "free") });
            }
            return State.SlotsOf(schedule.Id).Where(a => a.Start.Date == date).OrderBy(a => a.Start).Select(Booking);
        }

        private static object Booking(AppointmentRecord a)
        {
            return new
            {
                id = int.Parse(a.Id),
                calendarId = int.Parse(a.ScheduleId),
                date = a.Start.ToString("yyyy-MM-dd"),
                hour = a.Start.Hour,
                minute = a.Start.Minute,
                start = a.Start.ToString("HH:mm"),
                end = a.End.ToString("HH:mm"),
                status = a.Status == "held" ? "locked" : a.Status,
                firstName = a.FirstName,
                lastName = a.LastName,
                code = a.PatientCf,
                email = a.Email,
                phone = a.Phone,
                note = a.Comment
            };
        }

        /// <summary>Locks the free slot of the calendar at date, hour and minute.</summary>
        private AppointmentRecord Lock(JObject body)
        {
            ScheduleRecord schedule = FindCalendar((string)body["calendarId"]);
            DateTime start = ParseDate((string)body["date"]).AddHours((int)body["hour"]).AddMinutes((int)body["minute"]);
            AppointmentRecord slot = State.Appointments.Find(a => a.ScheduleId == schedule.Id && a.Start == start && !a.OutOfSchedule);
            if (slot == null)
            {
                throw new HttpError(404, "no slot at " + start.ToString("yyyy-MM-dd HH:mm") + " in calendar " + schedule.Id);
            }
            return slot.Hold();
        }

        /// <summary>Books a locked slot with the patient's data, or changes a booked one.</summary>
        private AppointmentRecord Finalize(JObject body)
        {
            AppointmentRecord slot = FindBooking((string)body["id"]);
            if (slot.Status != "held" && slot.Status != "booked")
            {
                throw new HttpError(409, "booking " + slot.Id + " is not locked");
            }
            slot.Book((string)body["code"], (string)body["firstName"], (string)body["lastName"], (string)body["email"], (string)body["phone"], (string)body["note"]);
            return slot;
        }

        private AppointmentRecord Delete(string id)
        {
            AppointmentRecord slot = FindBooking(id);
            slot.Cancel();
            return slot;
        }

        private static object Note(NoteRecord n)
        {
            return new { id = int.Parse(n.id), calendarId = int.Parse(n.calendarId), n.date, n.note };
        }

        /// <summary>Notes of the calendars in calendarId.in (comma separated) between the two dates.</summary>
        private IEnumerable<object> Notes(Request r)
        {
            string[] calendars = (r.Q("calendarId.in") ?? "").Split(',');
            string from = r.Q("date.greaterThanOrEqual") ?? "";
            string to = r.Q("date.lessThanOrEqual") ?? "9999";
            return State.Notes.Where(n => calendars.Contains(n.calendarId) && string.CompareOrdinal(n.date, from) >= 0 && string.CompareOrdinal(n.date, to) <= 0)
                .OrderBy(n => n.date).Select(Note);
        }

        private object AddNote(JObject body)
        {
            ScheduleRecord schedule = FindCalendar((string)body["calendarId"]);
            NoteRecord note = new NoteRecord { id = State.NewId(), calendarId = schedule.Id, date = ParseDate((string)body["date"]).ToString("yyyy-MM-dd"), note = (string)body["note"] };
            State.Notes.Add(note);
            return Note(note);
        }

        private object UpdateNote(JObject body)
        {
            string id = (string)body["id"];
            NoteRecord note = HttpError.Found(State.FindNote(id), "note", id);
            note.note = (string)body["note"];
            return Note(note);
        }

        private NoteRecord DeleteNote(string id)
        {
            NoteRecord note = HttpError.Found(State.FindNote(id), "note", id);
            State.Notes.Remove(note);
            return note;
        }
    }
}
