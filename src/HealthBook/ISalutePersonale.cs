/*
 * COM-visible contract through which the host drives the plug-in: start and stop, pending-request
 * checks, token and identity lookups, calendar and appointment operations, cloud messages, logging
 * and mail. Most calendar members take the user's ID and return the result as a string. Bookings
 * are passed as XML text.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MyHealthBook.Web.Api.Dto;

namespace HealthBook
{
    /// <summary>
    /// The COM interface through which the host program calls the plug-in.
    /// </summary>
    [ComVisible(true)]
    public interface ISalutePersonale
    {
        string Url { get; }
        string SiteUrl { get; }
        int Timeout { get; }
        string VersioneCalendar();
        string GetLastError();
        string GetAmbient();
        /// <summary>
        /// Starts the plug-in for a user, given the credentials, a role and a patient ID.
        /// </summary>
        void Start(string Username, string Password, string Ruolo, string idPaziente);
        bool Stop();
        bool SegnalaPendenze(string Username, string Password, string CodiceFiscale, string Cognome, string Nome, string CAP, string Provincia, string Asl, string CodiceRegione);
        bool SegnalaPendenzeEX(string Username, string Password, string CodiceFiscale, HealthBook.Forms.frmMonitorSalutePersonale monitorSalutePersonale);
        bool Thread_CheckPendingRequest_Function();
        string GetUrlForContestSwap(string sUserID, string sNoteBookID);
        string GetJWTFromUserID(string sUserID);
        string GetFHIRIDFromUserID(string sLoggedUserID, string sUserID);
        string ListaAmbulatori(string sUserID);
        string ListaAgendePerAmbulatorio(string sUserID, string sSurgeryID);
        string ListaAgendePerMedico(string sUserID);
        /// <summary>
        /// The ApiFhirUtility method with this name takes a JWT token where this one takes a user
        /// ID; GetJWTFromUserID maps a user ID to a token.
        /// </summary>
        string DettagliAgenda(string sUserID, string sNoteBookID);
        string PartecipantiAgenda(string sUserID, string sNoteBookID);
        string DistribuzioneAppuntamentiPerAgenda(string sUserID, string sNoteBookID, string sDate);
        string DistribuzioneNotePerAgenda(string sUserID, string sNoteBookID, string sDate);
        string DistribuzioneSlotPerAgenda(string sUserID, string sNoteBookID, string sDate);
        string ListaSlotAgendaPerGiorno(string sUserID, string sNoteBookID, string sDate);
        string AggiungiAppuntamento(string sUserID, string sNoteBookID, string sBookingXML);
        string EliminaAppuntamento(string sUserID, string sNoteBookID, string sBookingID);
        string ModificaAppuntamento(string sUserID, string sNoteBookID, string sBookingXML);
        /// <summary>
        /// The ApiFhirUtility counterpart also needs a practitioner reference and a user codice
        /// fiscale, which this signature does not carry.
        /// </summary>
        string AggiungiAppuntamentoFuoriOrario(string sUserID, string sNoteBookID, string sBookingXML);
        string URLTelevisita(string sUserID, string sNoteBookID, string sAppointmentID);
        string LeggiNotaDelGiorno(string sUserID, string sNoteBookID, string sDate);
        string AggiungiNotaDelGiorno(string sUserID, string sNoteBookID, string sDate, string sAnnotation);
        string EliminaNotaDelGiorno(string sUserID, string sNoteBookID, string sAnnotationID);
        string ModificaNotaDelGiorno(string sUserID, string sNoteBookID, string sAnnotationID, string sAnnotation);
        string ElencoMessaggiCloud(string sUserID, string sUserIDEmbodied, string sOperation);
        /// <summary>
        /// The level uses the DebugLevel type nested in SalutePersonale.
        /// </summary>
        void LogLine(string sLine, SalutePersonale.DebugLevel oLevel);
        string GetJwtTokenByUserid(string userid);
        License GetCalendarUserInfo(string userid);
        List<string> GetCalendarMessages(string userid);
        DoctorDto2 GetDoctor(string userid, MMGAuthentication mmgAuth);
        string GetDoctorId(string userid);
        string GetLocalOrganization(string userid);
        void SetAgenda(string userid);
        void SetCalendarLoggedUserId(string userid);
        MMGAuthentication GetMMGAuthenticationByAzureAccount(string userid);
        string GetMilleBookTokenByAzureAccount(string userid_utente_collegato, string cf_titolare_paziente);
        string GetMilleBookToken_ByMWAzureAccount_ForMBUser(string mwUserid, string mbUserid);
        /// <summary>
        /// COM exports overloaded methods under decorated names, so a COM client sees the second
        /// SendMail under a different name.
        /// </summary>
        int SendMail(string strFrom, string strTo, string strSubject, string strBody);
        /// <summary>
        /// Same as the first overload, plus the doctor's codice fiscale and a mail type.
        /// </summary>
        int SendMail(string strFrom, string strTo, string strSubject, string strBody, string cfMedico, string mail_type);
    }
}
