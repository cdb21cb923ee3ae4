// Stand-in for the calendar's "gp-api" services that the plug-in's MMGCalendarInfo calls
// (paths from Miele.CoreManager, relative to the GoogleWebClientCalendarUrl setting, here /fhir/):
// the doctor's calendar licence with its messages (always expired: the licence service refuses),
// the organization's alias, and the doctor's locations (the same Locations the FHIR calendar lists).
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public class CalendarInfo
    {
        private readonly Server _server;

        private State State => _server.State;

        public CalendarInfo(Server server)
        {
            _server = server;
        }

        public Response Handle(Request r)
        {
            string[] s = r.Segments;
            if (r.Is("GET", "gp-api", "calendar-user", "*", "region", "*")) return License(s[2], s[4]);
            if (r.Is("POST", "gp-api", "organization-alias", "*", "get")) return Response.Json(FindOrganization(r, s[2]));
            if (r.Is("POST", "gp-api", "organization-alias", "*", "set")) return SetOrganization(FindOrganization(r, s[2]), r.BodyAs<Organization>());
            if (r.Is("POST", "gp-api", "locations", "create")) return CreateLocation(r, r.BodyAs<LocationRecord>());
            if (r.Is("POST", "gp-api", "locations", "practitioner", "*", "list")) return ListLocations(r, s[3]);
            if (r.Is("POST", "gp-api", "locations", "*", "delete")) return DeleteLocation(r, s[2]);
            return null;
        }

        /// <summary>The licence of the doctor in that region; what it says comes from the data,
        /// whether the practitioner and his schedules exist from the calendar. As a stand-in for
        /// the licence service it always refuses: the expiry it sends lies days before today
        /// whatever the data holds.</summary>
        private Response License(string cf, string region)
        {
            DoctorRecord doctor = State.FindDoctor(cf);
            if (doctor == null || doctor.License == null || doctor.Dto.CodiceFiscale != cf || doctor.Region != region)
            {
                throw new HttpError(404, "no calendar licence found for " + cf + " in region " + region);
            }
            LicenseRecord license = doctor.License;
            DateTime expired = DateTime.Today.AddDays(-2);
            return Response.Json(new JObject
            {
                ["Code"] = license.Code,
                ["MessageKey"] = license.MessageKey,
                ["Free"] = license.Free,
                ["PractitionerExists"] = !string.IsNullOrEmpty(doctor.PractitionerId),
                ["ScheduleActivated"] = State.Schedules.Any(x => State.FindDoctor(x.PractitionerId) == doctor),
                ["ReleasePlanActive"] = license.ReleasePlanActive,
                ["ExpireDate"] = license.ExpireDate < expired ? license.ExpireDate : expired,
                ["Messages"] = new JArray(license.Messages.Select(m => new JObject { ["Id"] = m.id, ["Value"] = MessageXml(m) }))
            });
        }

        /// <summary>The message in the XML the plug-in's MessageBean reads (root "message").</summary>
        private static string MessageXml(LicenseMessage m)
        {
            JObject fields = JObject.FromObject(m);
            return new XElement("message", fields.Properties().Select(p => new XElement(p.Name, (string)p.Value ?? ""))).ToString(SaveOptions.DisableFormatting);
        }

        private Organization FindOrganization(Request r, string id)
        {
            _server.Claims(r);
            return HttpError.Found(State.Organizations.Find(o => o.id == id), "organization", id);
        }

        private Response SetOrganization(Organization organization, Organization body)
        {
            organization.display = body.display;
            organization.alias = body.alias;
            return Response.Json(organization);
        }

        private Response CreateLocation(Request r, LocationRecord location)
        {
            _server.Claims(r);
            if (State.FindDoctor(location.practitionerId) == null)
            {
                throw new HttpError(404, "practitioner not found: " + location.practitionerId);
            }
            location.id = State.NewId();
            State.Locations.Add(location);
            return Response.Json(location);
        }

        /// <summary>The locations of the doctor named by any of his ids.</summary>
        private Response ListLocations(Request r, string practitionerId)
        {
            _server.Claims(r);
            DoctorRecord doctor = HttpError.Found(State.FindDoctor(practitionerId), "practitioner", practitionerId);
            return Response.Json(State.Locations.Where(l => State.FindDoctor(l.practitionerId) == doctor));
        }

        private Response DeleteLocation(Request r, string id)
        {
            _server.Claims(r);
            if (State.Locations.RemoveAll(l => l.id == id) == 0)
            {
                throw new HttpError(404, "location not found: " + id);
            }
            return Response.Json(true);
        }
    }
}
