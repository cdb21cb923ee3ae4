// Stand-in for the maker's client library (MyHealthBook.Client): its real work is HTTP to the
// MilleBook cloud, so each call goes to the cloud service at the client's URL (here the local
// CloudServer) as JSON, and returns what the server computed. A refusal of the server becomes an
// exception carrying the server's message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using MyHealthBook.Web.Api.Dto;
using Newtonsoft.Json;

namespace MyHealthBook.Client
{
    /// <summary>An error answer of the cloud service.</summary>
    public class ServerErrorException : Exception
    {
        public ServerErrorException(string message) : base(message) { }
    }

    public interface IHealthBookClient
    {
        string Authorize(string azureToken, string cfMedico);
        string JwtLogin(string userName, string password, string tipoUtente);
        DoctorDto GetDoctorByCf(string codiceFiscale, string ruolo, string origine);
        DoctorDto2 GetDoctor(string jwt);
        PendingRequestsDto GetPendingRequests(string jwt, string codiceFiscale);
        PendingRequestsDto GetRequests(string jwt, string codiceFiscale, int tipoPendenza, int? giorni);
        List<PendingRequestSummaryDto> CheckPendingRequests(string jwt);
        List<PatientDto4> GetPatientList(string jwt);
        PatientDto4 GetPatient(string jwt, string codiceFiscale);
        void SetPerson(string jwt, PatientDto patient);
        void SetPersonLight(string jwt, PatientDto patient);
        void SetPatient(string jwt, PatientDto4 patient, bool aggiornaValori = true);
        void DeactivatePatient(string jwt, string codiceFiscale);
        void ActivatePatient(string jwt, string codiceFiscale);
        void SetNotification(string jwt, NotificationDto2 notification);
        void DeleteNotification(string jwt, int id);
        List<NotificationDto2> GetNotifications(string jwt, bool tutti);
        MisuraDto GetMeasures(string jwt, string codiceFiscale, bool sincronizzazione, bool nonAccettate);
        void SetPatientResponse(string jwt, ResponseDto risposta);
        void SetMeasureAcceptance(string jwt, MeasureAcceptanceDto risposta);
    }

    public class HealthBookClient : IHealthBookClient
    {
        private readonly string _url;
        private readonly int _timeout;
        private readonly WebProxy _proxy;

        public HealthBookClient(string url, int timeout, WebProxy proxy) : this(url, string.Empty, string.Empty, timeout, proxy)
        {
        }

        /// <summary>The user name and password are the real library's; the cloud stand-in reads
        /// only the Bearer token of each call.</summary>
        public HealthBookClient(string url, string userName, string password, int timeout, WebProxy proxy)
        {
            _url = url.TrimEnd('/');
            _timeout = timeout;
            _proxy = proxy;
        }

        /// <summary>Sends one call and returns the answer's body.</summary>
        private string Send(string method, string route, string jwt, object body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "/" + route);
            request.Method = method;
            request.Timeout = _timeout;
            request.Proxy = _proxy;
            if (!string.IsNullOrEmpty(jwt))
            {
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + jwt;
            }
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
                request.ContentType = "application/json";
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            else if (method == "POST" || method == "PUT")
            {
                request.ContentLength = 0;
            }
            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    throw new ServerErrorException(reader.ReadToEnd());
                }
            }
        }

        private T Send<T>(string method, string route, string jwt, object body)
        {
            return JsonConvert.DeserializeObject<T>(Send(method, route, jwt, body));
        }

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }

        public string Authorize(string azureToken, string cfMedico)
        {
            return Send<string>("POST", "authorize?cf=" + Q(cfMedico), azureToken, null);
        }

        public string JwtLogin(string userName, string password, string tipoUtente)
        {
            return Send<string>("POST", "login", null, new UsernamePasswordDto { Username = userName, Password = password });
        }

        public DoctorDto GetDoctorByCf(string codiceFiscale, string ruolo, string origine)
        {
            return Send<DoctorDto2>("GET", "doctors/" + Q(codiceFiscale), null, null);
        }

        public DoctorDto2 GetDoctor(string jwt)
        {
            return Send<DoctorDto2>("GET", "doctor", jwt, null);
        }

        public void SetDoctor(DoctorDto2 doctor, string ruolo, string origine)
        {
            Send("POST", "doctors", null, doctor);
        }

        public OrganizationDto SetOrganization(OrganizationDto organization, string ruolo, string origine)
        {
            return Send<OrganizationDto>("POST", "organizations", null, organization);
        }

        public void UpdatePassword(UsernamePasswordDto credentials, string ruolo, string origine)
        {
            Send("POST", "password", null, credentials);
        }

        public void UsernamePasswordForgot(UserPwdForgotDto credentials, string ruolo, string origine)
        {
            Send("POST", "password/forgot", null, credentials);
        }

        public List<ConsensoDto> GetConsensiAttivi(string tipoUtente)
        {
            return Send<List<ConsensoDto>>("GET", "consents?tipoUtente=" + Q(tipoUtente), null, null);
        }

        public List<ConsensoRegistratoDto> GetConsent(string codiceFiscale, string ruolo, string origine)
        {
            return Send<List<ConsensoRegistratoDto>>("GET", "consents/" + Q(codiceFiscale), null, null);
        }

        public void SetConsent(string codiceFiscale, List<ConsensoRegistratoDetailDto> consensi, string ruolo, string origine)
        {
            Send("POST", "consents/" + Q(codiceFiscale), null, consensi);
        }

        public PendingRequestsDto GetPendingRequests(string jwt, string codiceFiscale)
        {
            return Send<PendingRequestsDto>("GET", "patients/" + Q(codiceFiscale) + "/pending", jwt, null);
        }

        public PendingRequestsDto GetRequests(string jwt, string codiceFiscale, int tipoPendenza, int? giorni)
        {
            return Send<PendingRequestsDto>("GET", "patients/" + Q(codiceFiscale) + "/requests?tipo=" + tipoPendenza + "&giorni=" + giorni, jwt, null);
        }

        public List<PendingRequestSummaryDto> CheckPendingRequests(string jwt)
        {
            return Send<List<PendingRequestSummaryDto>>("GET", "pending", jwt, null);
        }

        public List<PatientDto4> GetPatientList(string jwt)
        {
            return Send<List<PatientDto4>>("GET", "patients", jwt, null);
        }

        public PatientDto4 GetPatient(string jwt, string codiceFiscale)
        {
            return Send<PatientDto4>("GET", "patients/" + Q(codiceFiscale), jwt, null);
        }

        public void SetPerson(string jwt, PatientDto patient)
        {
            Send("POST", "persons", jwt, patient);
        }

        public void SetPersonLight(string jwt, PatientDto patient)
        {
            Send("POST", "persons?light=true", jwt, patient);
        }

        public void SetPatient(string jwt, PatientDto4 patient, bool aggiornaValori = true)
        {
            Send("POST", "patients?aggiorna=" + aggiornaValori, jwt, patient);
        }

        public void DeactivatePatient(string jwt, string codiceFiscale)
        {
            Send("POST", "patients/" + Q(codiceFiscale) + "/deactivate", jwt, null);
        }

        public void ActivatePatient(string jwt, string codiceFiscale)
        {
            Send("POST", "patients/" + Q(codiceFiscale) + "/activate", jwt, null);
        }

        public void SetNotification(string jwt, NotificationDto2 notification)
        {
            Send("POST", "notifications", jwt, notification);
        }

        public void DeleteNotification(string jwt, int id)
        {
            Send("DELETE", "notifications/" + id, jwt, null);
        }

        public List<NotificationDto2> GetNotifications(string jwt, bool tutti)
        {
            return Send<List<NotificationDto2>>("GET", "notifications?tutti=" + tutti, jwt, null);
        }

        public MisuraDto GetMeasures(string jwt, string codiceFiscale, bool sincronizzazione, bool nonAccettate)
        {
            return Send<MisuraDto>("GET", "patients/" + Q(codiceFiscale) + "/measures?sincronizzazione=" + sincronizzazione + "&nonAccettate=" + nonAccettate, jwt, null);
        }

        public void SetPatientResponse(string jwt, ResponseDto risposta)
        {
            Send("POST", "responses", jwt, risposta);
        }

        public void SetMeasureAcceptance(string jwt, MeasureAcceptanceDto risposta)
        {
            Send("POST", "measures/acceptance", jwt, risposta);
        }
    }
}
