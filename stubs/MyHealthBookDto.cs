// Stand-in for the maker's DTO library (MyHealthBook.Web.Api.Dto): plain classes with the members
// HealthBook reads and writes, exchanged as JSON with the cloud.
using System;
using System.Collections.Generic;
using MyHealthBook.Web.Api.Dto.Enum;

namespace MyHealthBook.Web.Api.Dto
{
    public class Permesso
    {
        public string Nome { get; set; }
        public string Ambulatorio { get; set; }
        public string Funzione { get; set; }

        public Permesso() { }

        public Permesso(string nome)
        {
            Nome = nome;
        }
    }

    public class Studio
    {
        public string Nome { get; set; }
    }

    public class DoctorDto
    {
        public string CodiceFiscale { get; set; }
        public string Nome { get; set; }
        public string Cognome { get; set; }
        public string Cap { get; set; }
        public string Provincia { get; set; }
        public string Asl { get; set; }
        public string Specializzazione { get; set; }
        public string Cellulare { get; set; }
        public string EMAIL { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public List<Studio> studio { get; set; }
        public List<Permesso> Permessi { get; set; }
    }

    public class DoctorDto2 : DoctorDto
    {
        public List<string> OrganizationId { get; set; }
        public string TipoUtente { get; set; }
    }

    public class OrganizationDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class PatientDto
    {
        public string CodiceFiscale { get; set; }
        public string Cognome { get; set; }
        public string Nome { get; set; }
        public DateTime? Datanascita { get; set; }
        public string Sesso { get; set; }
        public string EMail { get; set; }
        public List<Permesso> Permessi { get; set; }
    }

    public class PatientDto3
    {
        public string CodiceFiscale { get; set; }
        public string Cognome { get; set; }
        public string Nome { get; set; }
        public List<Permesso> Permessi { get; set; }
        public List<Problema> Problemi { get; set; }
    }

    public class PatientDto4 : PatientDto3
    {
        public DateTime? Datanascita { get; set; }
        public string Sesso { get; set; }
        public string AslAssistenza { get; set; }
        public string AslResidenza { get; set; }
        public List<Indirizzo> Indirizzi { get; set; }
        public string Telefono { get; set; }
        public string Cellulare { get; set; }
        public string EMail { get; set; }
        public string GruppoSanguigno { get; set; }
        public string Urgenze { get; set; }
        public List<Allergia> Allergie { get; set; }
        public List<TipoEsenzione> Esenzioni { get; set; }
        public List<Vaccinazione> Vaccinazioni { get; set; }
        public List<TerapiaCronica> TerapieCroniche { get; set; }
        public MisuraDto Misure { get; set; }
        /// <summary>The patient has created his account on the app.</summary>
        public bool UtenteCreato { get; set; }
        public bool Disabilitato { get; set; }
        public bool? ArruolatoMMG { get; set; }
        public bool? ArruolatoPDS { get; set; }
    }

    public class Indirizzo
    {
        public string Via { get; set; }
        public string Civico { get; set; }
        public string Comune { get; set; }
        public string Cap { get; set; }
        public string Provincia { get; set; }
        public TipoIndirizzoDto Tipo { get; set; }
        public string CodiceIstat { get; set; }

        public Indirizzo() { }

        public Indirizzo(string via, string civico, string comune, string cap, string provincia, TipoIndirizzoDto tipo, string codiceIstat)
        {
            Via = via;
            Civico = civico;
            Comune = comune;
            Cap = cap;
            Provincia = provincia;
            Tipo = tipo;
            CodiceIstat = codiceIstat;
        }
    }

    public class Allergia
    {
        public string Id { get; set; }
        public DateTime Data { get; set; }
        public int Tipo { get; set; }
        public string Nome { get; set; }
        public string Reazione { get; set; }

        public Allergia() { }

        public Allergia(string id, DateTime data, int tipo, string nome, string reazione)
        {
            Id = id;
            Data = data;
            Tipo = tipo;
            Nome = nome;
            Reazione = reazione;
        }
    }

    public class Problema
    {
        public string CodiceInterno { get; set; }
        public DateTime DataInizio { get; set; }
        public string Icd9 { get; set; }
        public string Descrizione { get; set; }
        public int Stato { get; set; }
        public int Certezza { get; set; }

        public Problema() { }

        public Problema(string codiceInterno, DateTime dataInizio, string icd9, string descrizione, int stato, int certezza)
        {
            CodiceInterno = codiceInterno;
            DataInizio = dataInizio;
            Icd9 = icd9;
            Descrizione = descrizione;
            Stato = stato;
            Certezza = certezza;
        }
    }

    public class TipoEsenzione
    {
        public string Nome { get; set; }
        public string Codice { get; set; }
        public string CodiceInterno { get; set; }
        public DateTime? DataScadenza { get; set; }

        public TipoEsenzione() { }

        public TipoEsenzione(string nome, string codice, string codiceInterno, DateTime? dataScadenza)
        {
            Nome = nome;
            Codice = codice;
            CodiceInterno = codiceInterno;
            DataScadenza = dataScadenza;
        }
    }

    public class Vaccinazione
    {
        public string CodiceInterno { get; set; }
        public DateTime Data { get; set; }
        public string Nome { get; set; }
        public string CategoriaRischio { get; set; }
        public string Note { get; set; }
        public DateTime? DataScadenza { get; set; }

        public Vaccinazione() { }

        public Vaccinazione(string codiceInterno, DateTime data, string nome, string categoriaRischio, string note, DateTime? dataScadenza)
        {
            CodiceInterno = codiceInterno;
            Data = data;
            Nome = nome;
            CategoriaRischio = categoriaRischio;
            Note = note;
            DataScadenza = dataScadenza;
        }
    }

    public class TerapiaCronica
    {
        public string CodiceAtc { get; set; }
        public string Quantita { get; set; }
        public string CodiceMinsan { get; set; }
        public string Nome { get; set; }
        public string Posologia { get; set; }
        public string CodiceInterno { get; set; }
        public string Note { get; set; }

        public TerapiaCronica() { }

        public TerapiaCronica(string codiceAtc, string quantita, string codiceMinsan, string nome, string posologia, string codiceInterno, string note)
        {
            CodiceAtc = codiceAtc;
            Quantita = quantita;
            CodiceMinsan = codiceMinsan;
            Nome = nome;
            Posologia = posologia;
            CodiceInterno = codiceInterno;
            Note = note;
        }
    }

    /// <summary>A measure taken by the patient or the doctor.</summary>
    public class Misura
    {
        public DateTime DataRilevazione { get; set; }
        public string GUID { get; set; }
        public string Nota { get; set; }
        public string NotaMedico { get; set; }

        public void InitializeMeasure(DateTime dataRilevazione, string guid, string nota, string notaMedico)
        {
            DataRilevazione = dataRilevazione;
            GUID = guid;
            Nota = nota;
            NotaMedico = notaMedico;
        }
    }

    public class BMI : Misura
    {
        public float IndiceBMI { get; set; }
        public float Altezza { get; set; }
        public float Peso { get; set; }
    }

    public class FC : Misura
    {
        public bool Aritmico { get; set; }
        public float Frequenza { get; set; }
    }

    public class PA : Misura
    {
        public float Massima { get; set; }
        public float Minima { get; set; }
    }

    public class Glicemia : Misura
    {
        public float Glucosio { get; set; }
    }

    public class INR : Misura
    {
        public float Valore { get; set; }
    }

    public class Temperatura : Misura
    {
        public float Valore { get; set; }
    }

    public class FR : Misura
    {
        public float Valore { get; set; }
    }

    public class SPO2 : Misura
    {
        public float Valore { get; set; }
    }

    public class MisuraDto
    {
        public List<BMI> BMIS { get; set; }
        public List<FC> FCS { get; set; }
        public List<PA> PAS { get; set; }
        public List<Glicemia> Glicemie { get; set; }
        public List<INR> INRS { get; set; }
        public List<Temperatura> Temperature { get; set; }
        public List<FR> FRS { get; set; }
        public List<SPO2> SPO2S { get; set; }
    }

    public class PendingRequestSummaryDto
    {
        public string CodiceFiscale { get; set; }
        public string Paziente { get; set; }
        public int Messaggi { get; set; }
        public int Prescrizioni { get; set; }
        public int Appuntamenti { get; set; }
        public int Misure { get; set; }
    }

    public class PendingRequestsDto
    {
        public List<Message> Messaggi { get; set; } = new List<Message>();
        public List<PrescriptionRequest> Prescrizioni { get; set; } = new List<PrescriptionRequest>();
        public List<AppointmentRequest> Appuntamenti { get; set; } = new List<AppointmentRequest>();
        public List<Measure> Misure { get; set; } = new List<Measure>();
    }

    public class NotificationDto2
    {
        public int Id { get; set; }
        public string CodiceFiscale { get; set; }
        public string Message { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? Date { get; set; }
        public bool Enabled { get; set; }
        public DateTime? DateInserted { get; set; }
        public DateTime? DateRead { get; set; }
    }

    public class ConsensoDetailDto
    {
        public int Id { get; set; }
        public int Ordine { get; set; }
        public string Label { get; set; }
        public bool Obbligatorio { get; set; }
        public bool DefaultValue { get; set; }
        public DateTime? MandatoryDate { get; set; }
        /// <summary>The consent is the one an adult gives for himself.</summary>
        public bool IsAdult { get; set; }
    }

    public class ConsensoDto
    {
        public int Id { get; set; }
        public string Descrizione { get; set; }
        public string Url { get; set; }
        public int Ordine { get; set; }
        public List<ConsensoDetailDto> Detail { get; set; }
    }

    public class ConsensoRegistratoDetailDto : ConsensoDetailDto
    {
        public bool? Valore { get; set; }
        public DateTime? DataRegistrazione { get; set; }
    }

    public class ConsensoRegistratoDto
    {
        public int Id { get; set; }
        public string Descrizione { get; set; }
        public string Url { get; set; }
        public int Ordine { get; set; }
        public DateTime? DataRegistrazione { get; set; }
        public DateTime? RegDataSet { get; set; }
        public ConsensoDetailDto ConsensoDetail { get; set; }
        public List<ConsensoRegistratoDetailDto> Detail { get; set; }
    }

    public class UserPwdForgotDto
    {
        public string Codicefiscale { get; set; }
        public string Email { get; set; }
    }

    public class UsernamePasswordDto
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    /// <summary>The doctor's answer to a pending message, prescription or appointment.</summary>
    public class ResponseDto
    {
        public string MessaggioID { get; set; }
        public string TipoRisposta { get; set; }
        public string Risposta { get; set; }
        public bool Accettato { get; set; }
    }

    public class MeasureAcceptanceDto
    {
        public string MisuraId { get; set; }
        public bool Accettata { get; set; }
        public string NotaMedico { get; set; }
    }

    public class Document
    {
        public string Filename { get; set; }
        public string Url { get; set; }
    }

    /// <summary>What every pending item of a patient has.</summary>
    public class BaseMessage
    {
        public string TipoRisposta { get; set; }
        public string Stato { get; set; }
        public string Risposta { get; set; }
        public DateTime DataInserimento { get; set; }
        public DateTime? DataRisposta { get; set; }
    }

    public class Message : BaseMessage
    {
        public string MessaggioID { get; set; }
        public string Messaggio { get; set; }
        public Document Document { get; set; }
        public string Mittente { get; set; }
        public string NomeMedico { get; set; }
        public DateTime? DataRichiesta { get; set; }
    }

    public class PrescriptionRequest : BaseMessage
    {
        public string RichiestaID { get; set; }
        public bool? Accettata { get; set; }
        public string Id { get; set; }
        public string TerapiaId { get; set; }
        public string FARMACO { get; set; }
        public string MINSAN { get; set; }
        public int Confezioni { get; set; }
        public string Testo { get; set; }
        public string Nota { get; set; }
        public string NomePaziente { get; set; }
        public string NomeMedico { get; set; }
        public DateTime? DataRichiesta { get; set; }
    }

    public class AppointmentRequest : BaseMessage
    {
        public string RichiestaID { get; set; }
        public bool? Accettata { get; set; }
        public string Id { get; set; }
        public string Testo { get; set; }
        public string Nota { get; set; }
        public string Nominativo { get; set; }
        public string NomeMedico { get; set; }
        public DateTime? DataRichiesta { get; set; }
    }

    public class Measure
    {
        public string GUID { get; set; }
        public bool Automisurazione { get; set; }
        public DateTime? DataRichiesta { get; set; }
        public DateTime DataRilevazione { get; set; }
        public string Nota { get; set; }
        public string NotaMedico { get; set; }
        public bool? Accettata { get; set; }
        public DateTime? DataRisposta { get; set; }
    }
}

namespace MyHealthBook.Web.Api.Dto.Enum
{
    public enum TipoIndirizzoDto { Residenza, Domicilo }
    public enum TipoAllergiaDto { Allergia, Intolleranza }
    public enum StatoProblemaDto { Attivo, Risolto }
    public enum CertezzaProblemaDto { Certo, Sospetto }
}
