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
        Beans.Paziente GetUltimoPazienteSelezionatoLight();
        void SetCurrentPatient(string idPaziente);
        string GetIdPazienteByCodiceFiscale(string codiceFiscale);
        string GetIdPazienteByCodiceFiscaleAndTitolare(string codiceFiscale, string idTitolare);
        string GetIdMwProfessionistaByCodiceFiscale(string codiceFiscale);
        void RiprescriviTerapia(string farmaco, string codiceMinsan, string posologia, string idPaziente, int confezioni, string idTerapia);
        void RimuoviDaRegistro(bool salva, Beans.IdMwPatient idPaziente, string codiceRegistro);
        void AggiuntiUtenteinUt_Story(string idUtente, string nomeUtente);
        void ForzaControlloMessaggi();
    }

    /// <summary>The host object as the host creates it for its plug-ins.</summary>
    public class Millewin : IMillewin
    {
        public Beans.User User
        {
            get { return HostData.Current.FindUser(u => u.IdMw.IdStr == HostData.Current.LoggedUserId); }
        }

        public string GetOpzione(Beans.TipoOpzione tipo, string nome)
        {
            return HostData.Current.Setting(HostData.Current.Options, "", nome);
        }

        /// <summary>The patient open in the host's record, or none.</summary>
        public Beans.Paziente GetUltimoPazienteSelezionatoLight()
        {
            return HostData.Current.Patients.Find(p => p.IdMw.IdStr == HostData.Current.CurrentPatientId);
        }

        public void SetCurrentPatient(string idPaziente)
        {
            HostData.Current.CurrentPatientId = idPaziente;
        }

        public string GetIdPazienteByCodiceFiscale(string codiceFiscale)
        {
            return HostData.Current.Patients.Find(p => p.CodiceFiscale == codiceFiscale)?.IdMw.IdStr;
        }

        public string GetIdPazienteByCodiceFiscaleAndTitolare(string codiceFiscale, string idTitolare)
        {
            Beans.User titolare = HostData.Current.FindUser(u => u.IdMw.IdStr == idTitolare);
            return HostData.Current.Patients.Find(p => p.CodiceFiscale == codiceFiscale && p.CfTitolare == titolare?.CodiceFiscale)?.IdMw.IdStr;
        }

        public string GetIdMwProfessionistaByCodiceFiscale(string codiceFiscale)
        {
            return HostData.Current.FindUser(u => u.CodiceFiscale == codiceFiscale)?.IdMw.IdStr;
        }

        /// <summary>Prescribes the therapy again to the patient: it goes in his record's prescriptions.</summary>
        public void RiprescriviTerapia(string farmaco, string codiceMinsan, string posologia, string idPaziente, int confezioni, string idTerapia)
        {
            HostData.Current.Patients.Find(p => p.IdMw.IdEsa == idPaziente).Prescrizioni.Add(new Beans.Terapia { Id = idTerapia, Nome = farmaco, CodiceMinsan = codiceMinsan, Posologia = posologia, Quantita = confezioni.ToString() });
        }

        public void RimuoviDaRegistro(bool salva, Beans.IdMwPatient idPaziente, string codiceRegistro)
        {
            List<string> registro;
            if (HostData.Current.Registries.TryGetValue(codiceRegistro, out registro))
            {
                registro.Remove(idPaziente.IdStr);
            }
        }

        /// <summary>The host's history of the users who logged in; the stand-in keeps none.</summary>
        public void AggiuntiUtenteinUt_Story(string idUtente, string nomeUtente)
        {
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
