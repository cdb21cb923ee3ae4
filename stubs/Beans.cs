// Stand-in for the host program's bean library (namespaces Beans, Eu.Teltaza.MilleCommons.Beans,
// Eu.Dedalus.MilleCommons.Beans): plain data classes holding the host's users and patients as the
// host stand-in loads them from its JSON data file. Only the members HealthBook uses.
using System;
using System.Collections.Generic;

namespace Eu.Dedalus.MilleCommons.Beans
{
    public enum TipoUtente
    {
        MEDICO,
        Medico = MEDICO,
        MEDICO_MMG_PLS,
        MEDICO_AMB,
        MEDICO_SPEC_PS,
        MEDICO_SOST,
        SECRETARIO,
        INFERMIERE,
        ASSISTENTE,
        TEST,
        SEGRETARIA = SECRETARIO
    }
}

namespace Eu.Teltaza.MilleCommons.Beans
{
    /// <summary>The user types under the library's older namespace: the same values.</summary>
    public static class TipoUtente
    {
        public const Eu.Dedalus.MilleCommons.Beans.TipoUtente MEDICO = Eu.Dedalus.MilleCommons.Beans.TipoUtente.MEDICO;
        public const Eu.Dedalus.MilleCommons.Beans.TipoUtente Medico = Eu.Dedalus.MilleCommons.Beans.TipoUtente.MEDICO;
        public const Eu.Dedalus.MilleCommons.Beans.TipoUtente MEDICO_MMG_PLS = Eu.Dedalus.MilleCommons.Beans.TipoUtente.MEDICO_MMG_PLS;
        public const Eu.Dedalus.MilleCommons.Beans.TipoUtente MEDICO_SOST = Eu.Dedalus.MilleCommons.Beans.TipoUtente.MEDICO_SOST;
        public const Eu.Dedalus.MilleCommons.Beans.TipoUtente SECRETARIO = Eu.Dedalus.MilleCommons.Beans.TipoUtente.SECRETARIO;
        public const Eu.Dedalus.MilleCommons.Beans.TipoUtente MMG = Eu.Dedalus.MilleCommons.Beans.TipoUtente.MEDICO;
        public const Eu.Dedalus.MilleCommons.Beans.TipoUtente CAREGIVER = Eu.Dedalus.MilleCommons.Beans.TipoUtente.SECRETARIO;
        /// <summary>The doctor who holds the patients, whom his collaborators work for.</summary>
        public const Eu.Dedalus.MilleCommons.Beans.TipoUtente Delegato = Eu.Dedalus.MilleCommons.Beans.TipoUtente.MEDICO;
        public const Eu.Dedalus.MilleCommons.Beans.TipoUtente Collaboratore = Eu.Dedalus.MilleCommons.Beans.TipoUtente.ASSISTENTE;
        public const Eu.Dedalus.MilleCommons.Beans.TipoUtente Collaudo = Eu.Dedalus.MilleCommons.Beans.TipoUtente.TEST;
    }

    public enum Sesso
    {
        Maschile = 0,
        Femminile = 1
    }
}

namespace Beans
{
    /// <summary>An id of the host's database; the stand-in keeps one form of it, so the
    /// hexadecimal form IdEsa is the id itself.</summary>
    public class IdMwGeneric
    {
        public string IdStr { get; set; }

        public string IdEsa
        {
            get { return IdStr; }
        }

        public IdMwGeneric() { }

        public IdMwGeneric(string id)
        {
            IdStr = id;
        }
    }

    public class IdMwUser : IdMwGeneric
    {
        public IdMwUser() { }

        public IdMwUser(string id) : base(id) { }
    }

    public class IdMwPatient : IdMwGeneric
    {
        public IdMwPatient() { }

        public IdMwPatient(string id) : base(id) { }
    }

    public class Indirizzo
    {
        public string Via { get; set; }
        public string Numero { get; set; }
        public string Cap { get; set; }
        public string Provincia { get; set; }
        public Comune Comune { get; set; }
    }

    public class Comune
    {
        public string Nome { get; set; }
        public string CodiceIstat { get; set; }
        public string Cap { get; set; }
        public string Provincia { get; set; }
    }

    public interface IPdsUser
    {
        string CodiceFiscale { get; }
    }

    public interface IUser
    {
        IdMwUser IdMw { get; }
        Eu.Dedalus.MilleCommons.Beans.TipoUtente Tipo { get; }
        string CodiceFiscale { get; }
        string Cognome { get; }
        string Nome { get; }
        string CodiceRegione { get; }
        string Cellulare { get; }
        string Email { get; set; }
    }

    public class User : IUser, IPdsUser
    {
        public IdMwUser IdMw { get; set; } = new IdMwUser();
        public Eu.Dedalus.MilleCommons.Beans.TipoUtente Tipo { get; set; }
        public string CodiceFiscale { get; set; }
        public string Matricola { get; set; }
        public string Cognome { get; set; }
        public string Nome { get; set; }
        public string CodiceAsl { get; set; }
        public string CodiceRegione { get; set; }
        public string Cellulare { get; set; }
        public string Email { get; set; }
        public string Contratto { get; set; }
        public Indirizzo Domicilio { get; set; }
        /// <summary>Codici fiscali of the doctors a secretary or substitute works for.</summary>
        public List<string> TitolariAssociati { get; set; } = new List<string>();

        public string GetDescrizioneContratto()
        {
            return Contratto ?? string.Empty;
        }
    }

    public enum TipoOpzione
    {
        BASSO,
        ALTO,
        STRING,
        UTENTE,
        Utente = UTENTE
    }

    public enum TipoAllergia
    {
        Allergia,
        Intolleranza
    }

    public class Asl
    {
        public string Codice { get; set; }
    }

    public class Allergia
    {
        public string Id { get; set; }
        public DateTime? DataRilievo { get; set; }
        public TipoAllergia Tipo { get; set; }
        public string Nome { get; set; }
        public string Reazione { get; set; }
    }

    public class Problema
    {
        public string Id { get; set; }
        /// <summary>The problem as coded in the host's dictionary.</summary>
        public ProblemaDecodificato ProblemaDecodificato { get; set; } = new ProblemaDecodificato();
        public DateTime? DataInizio { get; set; }
        public string Icd9 { get; set; }
        public string Descrizione { get; set; }
        public string Certezza { get; set; }
    }

    public class Esenzione
    {
        public string Id { get; set; }
        public string Nome { get; set; }
        public string Codice { get; set; }
        public string CodiceEsterno { get; set; }
        public DateTime? DataScadenza { get; set; }
    }

    public class Vaccino
    {
        public string Id { get; set; }
        public string Nome { get; set; }
        public DateTime? DataEsecuzione { get; set; }
        public DateTime? DataScadenza { get; set; }
        public string CodiceCatRischio { get; set; }
        public string Note { get; set; }
    }

    public class Terapia
    {
        public string Id { get; set; }
        public string Nome { get; set; }
        public string CodiceMinsan { get; set; }
        public string CodiceAtc { get; set; }
        public string Quantita { get; set; }
        public string Posologia { get; set; }
    }

    /// <summary>A measure in the patient's record: a value taken on a date.</summary>
    public class Rilevazione
    {
        public string Id { get; set; }
        public DateTime? DataEsecuzione { get; set; }
        public string Valore { get; set; }
        public string Nota { get; set; }
        public IdMwGeneric IdMedico { get; set; }
        public IdMwGeneric IdPazienteMw { get; set; }
    }

    public class Glicemia : Rilevazione
    {
        public string Risultato { get; set; }
    }

    public class Peso : Rilevazione { }

    public class Altezza : Rilevazione { }

    public class BMI : Rilevazione { }

    public class Pressione
    {
        public string Id { get; set; }
        public DateTime? DataEsecuzione { get; set; }
        public string Massima { get; set; }
        public string Minima { get; set; }
        public string FrequenzaCardiaca { get; set; }
        public string Nota { get; set; }
        public IdMwGeneric IdMedico { get; set; }
        public IdMwGeneric IdPazienteMw { get; set; }
    }

    public class MisurePressione : Pressione { }

    /// <summary>A test result in the patient's record (INR, temperature, saturation, ...).</summary>
    public class Accertamento
    {
        public string Id { get; set; }
        public string Nome { get; set; }
        public DateTime? DataRegistrazione { get; set; }
        public DateTime? DataEsecuzione { get; set; }
        public string ValoreBreve { get; set; }
        public string Risultato { get; set; }
        public IdMwGeneric IdMedico { get; set; }
        public IdMwGeneric IdPazienteMw { get; set; }
    }

    public enum TipoAllegato
    {
        Documento,
        Immagine
    }

    /// <summary>A file attached to the patient's record.</summary>
    public class Allegato
    {
        public string Id { get; set; }
        public IdMwPatient IdPazienteMw { get; set; }
        public IdMwUser IdMedico { get; set; }
        public DateTime DataInserimento { get; set; }
        public DateTime DataAggiornamento { get; set; }
        public string NomeFile { get; set; }
        public string FullPathName { get; set; }
        public string NomeDirectory { get; set; }
        public TipoAllegato Tipo { get; set; }
        public string Riferimento { get; set; }
        public string Annotazione { get; set; }
        public int Pagina { get; set; }
        public string Titolo { get; set; }
        public string Testo { get; set; }
    }

    /// <summary>The patient's death, when the host records one.</summary>
    public class Morte
    {
        public DateTime Data { get; set; }
    }

    public class ProblemaDecodificato
    {
        public int CodiceInterno { get; set; }
    }

    public interface IPaziente
    {
        IdMwPatient IdMw { get; }
        string Cognome { get; }
        string Nome { get; }
        string CodiceFiscale { get; }
        DateTime? DataNascita { get; }
        Morte Decesso { get; }
        DateTime? MmgDataRevoca { get; }
    }

    /// <summary>A patient of the host: who he is.</summary>
    public class Paziente : IPaziente
    {
        public IdMwPatient IdMw { get; set; } = new IdMwPatient();
        public string Cognome { get; set; }
        public string Nome { get; set; }
        public string CodiceFiscale { get; set; }
        public DateTime? DataNascita { get; set; }
        public Morte Decesso { get; set; }
        public DateTime? MmgDataRevoca { get; set; }
    }

    /// <summary>A patient of the host with his record.</summary>
    public class PazienteMW : Paziente
    {
        /// <summary>Codice fiscale of the doctor the patient is registered with.</summary>
        public string CfTitolare { get; set; }
        public Eu.Teltaza.MilleCommons.Beans.Sesso Sesso { get; set; }
        public Asl Assistenza { get; set; } = new Asl();
        public Asl Appartenenza { get; set; } = new Asl();
        public Indirizzo Residenza { get; set; } = new Indirizzo();
        public Indirizzo Domicilio { get; set; } = new Indirizzo();
        public string Telefono { get; set; }
        public string Cellulare { get; set; }
        public string Email { get; set; }
        public string GruppoSanguigno { get; set; }
        public List<Allergia> Allergie { get; set; } = new List<Allergia>();
        public List<Problema> Problemi { get; set; } = new List<Problema>();
        public List<Esenzione> Esenzioni { get; set; } = new List<Esenzione>();
        public List<Vaccino> Vaccini { get; set; } = new List<Vaccino>();
        public List<Terapia> Terapie { get; set; } = new List<Terapia>();
        public List<Rilevazione> RilevazioniBMI { get; set; } = new List<Rilevazione>();
        public List<Rilevazione> RilevazioniAltezza { get; set; } = new List<Rilevazione>();
        public List<Rilevazione> RilevazioniPeso { get; set; } = new List<Rilevazione>();
        public List<Rilevazione> RilevazioniGlicemia { get; set; } = new List<Rilevazione>();
        public List<Pressione> Pressioni { get; set; } = new List<Pressione>();
        public List<Accertamento> Accertamenti { get; set; } = new List<Accertamento>();
        public List<Allegato> Allegati { get; set; } = new List<Allegato>();
        /// <summary>The therapies prescribed again from the plug-in.</summary>
        public List<Terapia> Prescrizioni { get; set; } = new List<Terapia>();
    }

    public static class Beans
    {
    }
}
