// Stand-in for the host program's contract (Millennium.Millewin.Contract.IMillewin) and logging
// library (Millennium.Log): the host object hands HealthBook its logged user, options, registries
// and patients from the host stand-in's data, and records what HealthBook asks of it there.
using System;
using System.Collections.Generic;
using System.IO;
using HostStandIn;

namespace Millennium.Millewin.Contract
{
    public interface IMillewin
    {
        Beans.User User { get; }
        string GetOpzione(Beans.TipoOpzione tipo, string nome);
        void SetOpzione(Beans.TipoOpzione tipo, string nome, string valore);
        string GetOpzionePerAssociante(string codiceFiscale, string nome);
        void AggiuntiUtenteinUt_Story(string idUtente, string nomeUtente);
        Beans.User GetProfessionista(Beans.IdMwUser idUtente);
        List<Beans.User> GetListaAssocianti(Beans.IdMwUser idUtente);
        Beans.IdMwUser GetIdMwProfessionistaByCodiceFiscale(string codiceFiscale);
        string GetIdPazienteByCodiceFiscaleAndTitolare(string codiceFiscale, Beans.IdMwUser titolare);
        Beans.Paziente GetUltimoPazienteSelezionatoLight();
        Beans.Paziente GetPazientePerFlussi(string idPaziente);
        void SetCurrentPatient(string idPaziente);
        List<Beans.Paziente> GetPazientiPerRegistro(Beans.IdMwUser idUtente, string registro);
        void InserisciInRegistro(bool conferma, Beans.IdMwPatient idPaziente, string registro);
        void RimuoviDaRegistro(bool conferma, Beans.IdMwPatient idPaziente, string registro);
        string GetIdPazienteByCodiceFiscale(string codiceFiscale);
        void RiprescriviTerapia(string farmaco, string codiceMinsan, string posologia, string idPaziente, int confezioni, string idTerapia);
        void ForzaControlloMessaggi();
    }

    /// <summary>The host object as the host creates it for its plug-ins.</summary>
    public class Millewin : IMillewin
    {
        private static HostData Data
        {
            get { return HostData.Current; }
        }

        public Beans.User User
        {
            get { return Data.UserById(Data.LoggedUserId); }
        }

        /// <summary>Workstation options are kept apart from the logged user's.</summary>
        private static string Proprietario(Beans.TipoOpzione tipo)
        {
            return tipo == Beans.TipoOpzione.BASSO ? string.Empty : Data.LoggedUserId;
        }

        public string GetOpzione(Beans.TipoOpzione tipo, string nome)
        {
            return Data.Setting(Data.Options, Proprietario(tipo), nome);
        }

        public void SetOpzione(Beans.TipoOpzione tipo, string nome, string valore)
        {
            Data.Options[HostData.Key(Proprietario(tipo), nome)] = valore;
        }

        public string GetOpzionePerAssociante(string codiceFiscale, string nome)
        {
            Beans.User associante = Data.UserByCf(codiceFiscale);
            return associante == null ? null : Data.Setting(Data.Options, associante.IdMw.IdStr, nome);
        }

        public void AggiuntiUtenteinUt_Story(string idUtente, string nomeUtente)
        {
            if (!Data.UtStory.Exists(u => u[0] == idUtente))
            {
                Data.UtStory.Add(new string[] { idUtente, nomeUtente });
            }
        }

        public Beans.User GetProfessionista(Beans.IdMwUser idUtente)
        {
            return Data.UserById(idUtente.IdStr);
        }

        /// <summary>The doctors the user works for.</summary>
        public List<Beans.User> GetListaAssocianti(Beans.IdMwUser idUtente)
        {
            Beans.User utente = GetProfessionista(idUtente);
            return Data.Users.FindAll(u => utente != null && utente.TitolariAssociati.Contains(u.CodiceFiscale));
        }

        public Beans.IdMwUser GetIdMwProfessionistaByCodiceFiscale(string codiceFiscale)
        {
            return Data.UserByCf(codiceFiscale)?.IdMw;
        }

        public string GetIdPazienteByCodiceFiscaleAndTitolare(string codiceFiscale, Beans.IdMwUser titolare)
        {
            Beans.User medico = GetProfessionista(titolare);
            return Data.Patients.Find(p => p.CodiceFiscale == codiceFiscale && medico != null && p.CfTitolare == medico.CodiceFiscale)?.IdMw.IdStr;
        }

        public Beans.Paziente GetUltimoPazienteSelezionatoLight()
        {
            return GetPazientePerFlussi(Data.CurrentPatientId);
        }

        public Beans.Paziente GetPazientePerFlussi(string idPaziente)
        {
            return Data.PatientById(idPaziente);
        }

        /// <summary>Opens the patient's record in the host.</summary>
        public void SetCurrentPatient(string idPaziente)
        {
            Data.CurrentPatientId = idPaziente;
        }

        public List<Beans.Paziente> GetPazientiPerRegistro(Beans.IdMwUser idUtente, string registro)
        {
            List<string> ids;
            Data.Registries.TryGetValue(registro, out ids);
            return Data.Patients.FindAll(p => ids != null && ids.Contains(p.IdMw.IdStr)).ConvertAll(p => (Beans.Paziente)p);
        }

        public void InserisciInRegistro(bool conferma, Beans.IdMwPatient idPaziente, string registro)
        {
            if (!Data.Registries.ContainsKey(registro))
            {
                Data.Registries[registro] = new List<string>();
            }
            if (!Data.Registries[registro].Contains(idPaziente.IdStr))
            {
                Data.Registries[registro].Add(idPaziente.IdStr);
            }
        }

        public void RimuoviDaRegistro(bool conferma, Beans.IdMwPatient idPaziente, string registro)
        {
            if (Data.Registries.ContainsKey(registro))
            {
                Data.Registries[registro].Remove(idPaziente.IdStr);
            }
        }

        public string GetIdPazienteByCodiceFiscale(string codiceFiscale)
        {
            return HostData.Current.Patients.Find(p => p.CodiceFiscale == codiceFiscale)?.IdMw.IdStr;
        }

        /// <summary>Prescribes the therapy again to the patient: it goes in his record's prescriptions.</summary>
        public void RiprescriviTerapia(string farmaco, string codiceMinsan, string posologia, string idPaziente, int confezioni, string idTerapia)
        {
            HostData.Current.Patients.Find(p => p.IdMw.IdEsa == idPaziente).Prescrizioni.Add(new Beans.Terapia { Id = idTerapia, Nome = farmaco, CodiceMinsan = codiceMinsan, Posologia = posologia, Quantita = confezioni.ToString() });
        }

        /// <summary>Asks the host to check its messages now; the stand-in has none to check.</summary>
        public void ForzaControlloMessaggi()
        {
        }
    }
}

namespace Millennium.Log
{
    public static class LoggerManager
    {
        /// <summary>Sends the repository's logger of that name to the file.</summary>
        public static void AddToLogger(string name, FileInfo file)
        {
            Logging.AddFile(name, file.FullName);
        }
    }
}
