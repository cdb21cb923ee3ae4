/*
 * Wraps the application's calls to a remote HealthBook service through HealthBookClient, covering
 * patients, doctors, organizations, notifications, measures and account credentials. Most methods
 * get a client from mmgAuth.SetHealthBookClient and pass mmgAuth.JwtToken with each request. The
 * doctor, organization and credential calls instead build a HealthBookClient directly from
 * mmgAuth's Url, Proxy and Timeout. Patient registration runs setPatient, then
 * setPatientWithCheckLastSend, then setPatientAndStoreData: the patient becomes a PatientDto4, is
 * sent only when GenericUtility reports it as to be sent, and the sent data is then stored through
 * the given database connection. The class keeps no instance state; only the static logger is
 * shared.
 */
using System;
using System.Collections.Generic;
using Beans;
using Eu.Teltaza.MilleCommons.Beans;
using MyHealthBook.Client;
using MyHealthBook.Web.Api.Dto;

namespace HealthBook
{
    public class MMGCrud
    {
        /// <summary>
        /// Resolved from the declaring type by reflection, so log entries are named after MMGCrud;
        /// one logger is shared by all instances.
        /// </summary>
        static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        public enum PermessiCustom
        {
            AllowCollabsToInvitePatients = 1,
        }

        /// <summary>
        /// Builds the code string from the enum's integer value, e.g. AllowCollabsToInvitePatients
        /// (1) gives "codice_1".
        /// </summary>
        public static string PermessoCustomCode(PermessiCustom permesso)
        {
            return String.Format("codice_{0}", (int)permesso);
        }

        /// <summary>
        /// Tutte is the first member, so it is value 0 and therefore the default of an
        /// uninitialized field of this type; the same holds for the two enums below.
        /// </summary>
        public enum StatoAutoRilevazioni { Tutte, EffettuateDalPziente, EffettuateDalMedico };

        public enum StatoSincronizzazione { Tutte, GiaImportate, DaImportare };

        public enum StatoNotifica { Tutte, GiaLette, DaLeggere };
        public MMGCrud()
        {
        }

        /// <summary>
        /// Sends only the personal data (names, tax code, birth date, sex), with no e-mail or
        /// permissions; setPersonAndSendMail is the variant that adds those.
        /// </summary>
        public void setPerson(MMGAuthentication mmgAuth, PazientePerRegistrazione paziente)
        {
            var patientDto = new PatientDto();
            var p = paziente.Paziente;
            patientDto.Cognome = p.Cognome;
            patientDto.Nome = p.Nome;
            patientDto.CodiceFiscale = p.CodiceFiscale;
            // Convert.ToDateTime runs only when a birth date is present; otherwise Datanascita
            // keeps whatever PatientDto gives it by default.
            if (p.DataNascita != null)
            {
                patientDto.Datanascita = Convert.ToDateTime(p.DataNascita);
            }
            // Any value other than 0 maps to "F", so Sesso 1 and Sesso 2 both become "F".
            patientDto.Sesso = p.Sesso == 0 ? "M" : "F";
            var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
            healthBookClient.SetPerson(mmgAuth.JwtToken, patientDto);
        }

        public void setPersonAndSendMail(MMGAuthentication mmgAuth, PazientePerRegistrazione paziente, List<Permesso> permessi)
        {
            var patientDto = new PatientDto();
            var p = paziente.Paziente;
            patientDto.Cognome = p.Cognome;
            patientDto.Nome = p.Nome;
            patientDto.CodiceFiscale = p.CodiceFiscale;
            if (p.DataNascita != null)
            {
                patientDto.Datanascita = Convert.ToDateTime(p.DataNascita);
            }
            patientDto.Sesso = p.Sesso == 0 ? "M" : "F";
            // These two assignments are the only difference from setPerson: the e-mail and the
            // caller's permission list travel with the person data.
            patientDto.EMail = p.Email;
            patientDto.Permessi = permessi;
            var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
            healthBookClient.SetPerson(mmgAuth.JwtToken, patientDto);
        }

        /// <summary>
        /// The doctor's IdMw.IdStr becomes userId and the patient's IdMw.IdStr becomes patientId
        /// for the change check. The converted DTO is returned whether or not it was actually sent.
        /// </summary>
        public PatientDto4 setPatient(MMGAuthentication mmgAuth, PazientePerRegistrazione paziente, global::Utility.DBConnectionParams connectionParams, bool aggiornaValori = true)
        {
            PatientDto4 pazienteDto = HealthBook.Utility.GenericUtility.convertPatientToMilleBook(paziente);

            setPatientWithCheckLastSend(mmgAuth, pazienteDto, connectionParams, mmgAuth.MMGUser.IdMw.IdStr, paziente.Paziente.IdMw.IdStr, aggiornaValori);

            return pazienteDto;
        }

        public void SetPersonLight(MMGAuthentication mmgAuth, PatientDto paziente)
        {
            var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
            healthBookClient.SetPersonLight(mmgAuth.JwtToken, paziente);
        }

        public void setPatientToChangePermessi(MMGAuthentication mmgAuth, PatientDto4 pazienteDto)
        {
            var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
            healthBookClient.SetPatient(mmgAuth.JwtToken, pazienteDto);
        }

        /// <summary>
        /// Acts as a gate: when GenericUtility finds nothing to send, only a debug line is written
        /// and the service is not called. aggiornaValori picks the wording of the log message and
        /// is also passed on to the check and the send.
        /// </summary>
        public void setPatientWithCheckLastSend(MMGAuthentication mmgAuth, PatientDto4 pazienteDto, global::Utility.DBConnectionParams connectionParams, string userId, string patientId, bool aggiornaValori = true)
        {
            if (HealthBook.Utility.GenericUtility.isThisPatientDataToBeSend(pazienteDto, connectionParams, userId, patientId, aggiornaValori, logger))
            {
                logger.Debug("Dati del paziente " + (aggiornaValori ? "aggiornati" : "appena creati") + " inviati, cf: " + pazienteDto.CodiceFiscale);
                setPatientAndStoreData(mmgAuth, pazienteDto, connectionParams, userId, patientId, aggiornaValori);
            }
            else
            {
                logger.Debug("Dati del paziente " + (aggiornaValori ? "aggiornati" : "appena creati") + " non inviati - nessuna variazione, cf: " + pazienteDto.CodiceFiscale);
            }
        }

        public void setPatientAndStoreData(MMGAuthentication mmgAuth, PatientDto4 pazienteDto, global::Utility.DBConnectionParams connectionParams, string userId, string patientId, bool aggiornaValori = true)
        {
            // The SetPatient call is outside the try, so a failed send propagates to the caller
            // and no data is stored for it.
            var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
            healthBookClient.SetPatient(mmgAuth.JwtToken, pazienteDto, aggiornaValori);
            // A failure while storing the sent data is only logged, so the caller cannot tell
            // whether the send was recorded for the next change check.
            try
            {
                logger.Debug("Dati del paziente " + (aggiornaValori ? "aggiornati" : "appena creati") + " inviati, cf: " + pazienteDto.CodiceFiscale);
                HealthBook.Utility.GenericUtility.StoreSendedPatientData(pazienteDto, connectionParams, userId, patientId, aggiornaValori);
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }

        /// <summary>
        /// Returns null in two cases, when the service returns no patient and when its tax code is
        /// null or empty. Otherwise the tax code is trimmed in place, e.g. " ABC " becomes "ABC".
        /// </summary>
        public PatientDto4 getPaziente(MMGAuthentication mmgAuth, string codiceFiscale)
        {
            var paziente = mmgAuth.SetHealthBookClient(mmgAuth, 15000).GetPatient(mmgAuth.JwtToken, codiceFiscale);
            if (paziente == null)
            {
                return paziente;
            }
            if (String.IsNullOrEmpty(paziente.CodiceFiscale))
            {
                return null;
            }
            paziente.CodiceFiscale = paziente.CodiceFiscale.Trim();
            return paziente;
        }

        /// <summary>
        /// Converts the DoctorDto with DocToDto2 and sends it; this uses the account's username and
        /// password instead of the JWT token.
        /// </summary>
        public void setDatiMedico(MMGAuthentication mmgAuth, DoctorDto doctorDto)
        {
            // Sets a lower bound on the timeout: a Timeout of 30000 becomes 60000, while 90000 is
            // kept.
            int timeout = mmgAuth.Timeout < 60000 ? 60000 : mmgAuth.Timeout;
            var healthBookClient = new HealthBookClient(mmgAuth.Url, mmgAuth.UserAccount.UserName, mmgAuth.UserAccount.Password, timeout, mmgAuth.Proxy);
            healthBookClient.SetDoctor(HealthBook.Utility.GenericUtility.DocToDto2(doctorDto), null, null);
        }

        public void setDatiMedico(MMGAuthentication mmgAuth, DoctorDto2 doctorDto)
        {
            int timeout = mmgAuth.Timeout < 60000 ? 60000 : mmgAuth.Timeout;
            var healthBookClient = new HealthBookClient(mmgAuth.Url, mmgAuth.UserAccount.UserName, mmgAuth.UserAccount.Password, timeout, mmgAuth.Proxy);
            // A missing user type defaults to "basic"; this changes the caller's DoctorDto2 object
            // as well.
            if (doctorDto.TipoUtente == null)
            {
                doctorDto.TipoUtente = "basic";
            }
            healthBookClient.SetDoctor(doctorDto, null, null);
        }

        public void DeactivatePatient(MMGAuthentication mmgAuth, string cfPaziente)
        {
            var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
            healthBookClient.DeactivatePatient(mmgAuth.JwtToken, cfPaziente);
        }

        public void ActivatePatient(MMGAuthentication mmgAuth, string cfPaziente)
        {
            var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
            healthBookClient.ActivatePatient(mmgAuth.JwtToken, cfPaziente);
        }

        public void UpdatePassword(MMGAuthentication mmgAuth, MyHealthBook.Web.Api.Dto.UsernamePasswordDto credenzialiDto, string password)
        {
            try
            {
                // Unlike setDatiMedico, mmgAuth.Timeout is passed here as it is, without the 60000
                // lower bound.
                MyHealthBook.Client.HealthBookClient crud = new MyHealthBook.Client.HealthBookClient(mmgAuth.Url, mmgAuth.UserAccount.UserName, mmgAuth.UserAccount.Password, mmgAuth.Timeout, mmgAuth.Proxy);

                crud.UpdatePassword(credenzialiDto, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void UsernamePasswordForgot(MMGAuthentication mmgAuth, MyHealthBook.Web.Api.Dto.UserPwdForgotDto credenzialiDto)
        {
            try
            {
                MyHealthBook.Client.HealthBookClient crud = new MyHealthBook.Client.HealthBookClient(mmgAuth.Url, mmgAuth.UserAccount.UserName, mmgAuth.UserAccount.Password, mmgAuth.Timeout, mmgAuth.Proxy);

                crud.UsernamePasswordForgot(credenzialiDto, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills in only the message and its validity window; the tax code is left unset.
        /// </summary>
        private NotificationDto2 getNotificationDto(string messaggio, DateTime data_inizio, DateTime data_fine)
        {
            NotificationDto2 not = new NotificationDto2();
            not.Message = messaggio;
            not.StartDate = data_inizio;
            not.EndDate = data_fine;
            return not;
        }

        /// <summary>
        /// No tax code is set on the notification, unlike InsertMessaggioAPaziente.
        /// </summary>
        public void InsertMessaggioATutti(MMGAuthentication mmgAuth, String messaggio, DateTime data_inizio, DateTime data_fine)
        {
            var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
            healthBookClient.SetNotification(mmgAuth.JwtToken, getNotificationDto(messaggio, data_inizio, data_fine));
        }

        /// <summary>
        /// The patient is targeted through the notification's CodiceFiscale field, and the
        /// notification starts at the current local time with no end date set.
        /// </summary>
        public void InsertMessaggioAPaziente(MMGAuthentication mmgAuth, string messaggio, string idPaziente)
        {
            var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
            NotificationDto2 not = new NotificationDto2();
            not.Message = messaggio;
            not.StartDate = DateTime.Now;
            not.CodiceFiscale = idPaziente;
            healthBookClient.SetNotification(mmgAuth.JwtToken, not);
        }

        public void DeleteMessaggioATutti(MMGAuthentication mmgAuth, int idMessaggio)
        {
            var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
            healthBookClient.DeleteNotification(mmgAuth.JwtToken, idMessaggio);
        }

        /// <summary>
        /// getDoctor and getDoctorDto2 make the same GetDoctor call and differ only in their
        /// declared return type.
        /// </summary>
        public DoctorDto getDoctor(MMGAuthentication mmgAuth)
        {
            try
            {
                return mmgAuth.SetHealthBookClient(mmgAuth, 15000).GetDoctor(mmgAuth.JwtToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DoctorDto2 getDoctorDto2(MMGAuthentication mmgAuth)
        {
            try
            {
                return mmgAuth.SetHealthBookClient(mmgAuth, 15000).GetDoctor(mmgAuth.JwtToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The client is built without mmgAuth.UserAccount's credentials, unlike setDatiMedico, and
        /// the method returns the OrganizationDto that the service sends back.
        /// </summary>
        public OrganizationDto setOrganization(MMGAuthentication mmgAuth, string name)
        {
            try
            {
                OrganizationDto org = new OrganizationDto();
                org.Name = name;
                var healthBookClient = new MyHealthBook.Client.HealthBookClient(mmgAuth.Url, "", "", mmgAuth.Timeout,mmgAuth.Proxy);
                return healthBookClient.SetOrganization(org, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Both flags are passed to the service unchanged; how they filter the measures is decided
        /// remotely.
        /// </summary>
        public MisuraDto GetMeasures(MMGAuthentication mmgAuth, string cfPaziente, bool sincronizzazione, bool nonAccettate)
        {
            try
            {
                var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
                return healthBookClient.GetMeasures(mmgAuth.JwtToken, cfPaziente, sincronizzazione, nonAccettate);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// tutti is passed unchanged to the service, which decides which notifications are
        /// returned.
        /// </summary>
        public List<NotificationDto2> GetNotifications(MMGAuthentication mmgAuth, bool tutti)
        {
            try
            {
                var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
                return healthBookClient.GetNotifications(mmgAuth.JwtToken, tutti);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Forwards the response DTO unchanged under the doctor's JWT token.
        /// </summary>
        public void SetPatientResponse(MMGAuthentication mmgAuth, ResponseDto risposta)
        {
            var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
            healthBookClient.SetPatientResponse(mmgAuth.JwtToken,risposta);

        }
        /// <summary>
        /// Forwards the measure-acceptance DTO unchanged under the doctor's JWT token.
        /// </summary>
        public void SetMeasureAcceptance(MMGAuthentication mmgAuth, MeasureAcceptanceDto risposta)
        {
            var healthBookClient = mmgAuth.SetHealthBookClient(mmgAuth, 15000);
            healthBookClient.SetMeasureAcceptance(mmgAuth.JwtToken,risposta);

        }
    }
}
