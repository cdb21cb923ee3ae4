// Stand-in for the host's database bridge (namespaces MilleBridge, MilleBridge.Adapter,
// MilleBridge.Adapter.Interface, MilleBridge.DBModel): users, patients with their measures and
// attachments, per-user options, the organization and the MyHealthBook tables, read from and
// written to the host stand-in's data.
using System;
using System.Collections.Generic;
using HostStandIn;

namespace MilleBridge
{
    /// <summary>One row of a user's generic options.</summary>
    public class UserOpzione
    {
        public string chiave;
        public string valore;
    }

    public static class MilleBridgeUtility
    {
        private static readonly Random random = new Random();

        /// <summary>A new six-character id for a row.</summary>
        public static string getUid6()
        {
            const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            char[] id = new char[6];
            lock (random)
            {
                for (int i = 0; i < id.Length; i++)
                {
                    id[i] = chars[random.Next(chars.Length)];
                }
            }
            return new string(id);
        }
    }

    public class MilleDbStorage : IDisposable
    {
        public MilleDbStorage(Utility.DBConnectionParams connectionParams)
        {
        }

        public List<UserOpzione> GetGenericUserOpzioni(string userId, string key)
        {
            List<UserOpzione> result = new List<UserOpzione>();
            string value = HostData.Current.Setting(HostData.Current.Options, userId, key);
            if (value != null)
            {
                result.Add(new UserOpzione { chiave = key, valore = value });
            }
            return result;
        }

        public void SetUserOpzioni_WithRes(string userId, string value, string key)
        {
            HostData.Current.Options[HostData.Key(userId, key)] = value;
        }

        public void DeleteUserOpzioni(string userId, string key)
        {
            HostData.Current.Options.Remove(HostData.Key(userId, key));
        }

        /// <summary>Codici fiscali of the patients of those doctors (by host user id).</summary>
        public List<string> LoadPatientsFromPaMedi(List<string> idMedici)
        {
            List<string> result = new List<string>();
            foreach (Beans.PazienteMW paziente in HostData.Current.Patients)
            {
                Beans.User medico = HostData.Current.UserByCf(paziente.CfTitolare);
                if (medico != null && idMedici.Contains(medico.IdMw.IdStr))
                {
                    result.Add(paziente.CodiceFiscale);
                }
            }
            return result;
        }

        public string getOrganization()
        {
            return HostData.Current.OrganizationId;
        }

        public string getOrganizationAlias()
        {
            return HostData.Current.OrganizationAlias;
        }

        public void setOrganization(string id, string alias)
        {
            HostData.Current.OrganizationId = id;
            HostData.Current.OrganizationAlias = alias;
        }

        public void updateOrganization(string id, string alias)
        {
            setOrganization(id, alias);
        }

        public void Dispose()
        {
        }
    }
}

namespace MilleBridge.Adapter
{
    public class UserAdapter : IDisposable
    {
        public UserAdapter(Utility.DBConnectionParams connectionParams)
        {
        }

        public Beans.User GetUserFromId(string id)
        {
            return HostData.Current.UserById(id);
        }

        public Beans.User GetUserFromCF(string codiceFiscale)
        {
            return HostData.Current.UserByCf(codiceFiscale);
        }

        /// <summary>The user's row as the database keeps it.</summary>
        public Beans.User ConvertToUsers(Beans.IUser user, bool completo)
        {
            return (Beans.User)user;
        }

        public void UpdateUserByUserid(Beans.User user, bool aggiornaOpzioni, string modo)
        {
            int index = HostData.Current.Users.FindIndex(u => u.IdMw.IdStr == user.IdMw.IdStr);
            HostData.Current.Users[index] = user;
        }

        public void Dispose()
        {
        }
    }
}

namespace MilleBridge.Adapter.Interface
{
    public interface IAllegatiAdapter<T>
    {
        /// <summary>The rows of the patient's attachments with that id.</summary>
        List<T> CheckRowid(string idPaziente, string id);
        bool Store(List<T> allegati, bool nuovi);
    }
}

namespace MilleBridge.Adapter
{
    /// <summary>The attachments of the patients' records.</summary>
    public class AllegatiAdapter : Interface.IAllegatiAdapter<Beans.Allegato>
    {
        public AllegatiAdapter(Utility.DBConnectionParams connectionParams)
        {
        }

        public List<Beans.Allegato> CheckRowid(string idPaziente, string id)
        {
            Beans.PazienteMW paziente = HostData.Current.PatientById(idPaziente);
            return paziente == null ? new List<Beans.Allegato>() : paziente.Allegati.FindAll(a => a.Id == id);
        }

        public bool Store(List<Beans.Allegato> allegati, bool nuovi)
        {
            foreach (Beans.Allegato allegato in allegati)
            {
                HostData.Current.PatientById(allegato.IdPazienteMw.IdStr).Allegati.Add(allegato);
            }
            return true;
        }
    }

    /// <summary>The host's patients and the measures and test results in their record.</summary>
    public class PazienteAdapter : IDisposable
    {
        public PazienteAdapter(Utility.DBConnectionParams connectionParams)
        {
        }

        /// <summary>The patient with that codice fiscale among those the user works on: his
        /// own, or those of the doctors he works for. Read as from the database: a copy, which
        /// the caller may change without changing the record.</summary>
        public Beans.PazienteMW GetPazienteByCodiceFiscale(string idUtente, string codiceFiscale)
        {
            Beans.User utente = HostData.Current.UserById(idUtente);
            Beans.PazienteMW paziente = HostData.Current.Patients.Find(p => p.CodiceFiscale == codiceFiscale
                && utente != null && (p.CfTitolare == utente.CodiceFiscale || utente.TitolariAssociati.Contains(p.CfTitolare)));
            return paziente == null ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<Beans.PazienteMW>(Newtonsoft.Json.JsonConvert.SerializeObject(paziente));
        }

        public void Store(Beans.Rilevazione rilevazione)
        {
            Beans.PazienteMW paziente = HostData.Current.PatientById(rilevazione.IdPazienteMw.IdStr);
            List<Beans.Rilevazione> elenco = rilevazione is Beans.Glicemia ? paziente.RilevazioniGlicemia
                : rilevazione is Beans.Peso ? paziente.RilevazioniPeso
                : rilevazione is Beans.Altezza ? paziente.RilevazioniAltezza
                : paziente.RilevazioniBMI;
            rilevazione.Id = rilevazione.Id ?? MilleBridgeUtility.getUid6();
            elenco.Add(rilevazione);
        }

        public void Store(Beans.Pressione pressione)
        {
            pressione.Id = pressione.Id ?? MilleBridgeUtility.getUid6();
            HostData.Current.PatientById(pressione.IdPazienteMw.IdStr).Pressioni.Add(pressione);
        }

        public void Store(Beans.Accertamento accertamento)
        {
            accertamento.Id = accertamento.Id ?? MilleBridgeUtility.getUid6();
            accertamento.DataRegistrazione = accertamento.DataRegistrazione ?? DateTime.Now;
            HostData.Current.PatientById(accertamento.IdPazienteMw.IdStr).Accertamenti.Add(accertamento);
        }

        public void Dispose()
        {
        }
    }
}

namespace MilleBridge.DBModel
{
    /// <summary>The MyHealthBook tables of the host: what patient data was last sent.</summary>
    public class MilleBookDao : IDisposable
    {
        public MilleBookDao(Utility.DBConnectionParams connectionParams)
        {
        }

        /// <summary>Hash of the patient data last stored under that kind, or "".</summary>
        public string GetPatientMD5Data(string userId, string patientId, string kind)
        {
            string json;
            return HostData.Current.SentPatientData.TryGetValue(userId + "|" + patientId + "|" + kind, out json) ? Utility.GenericUtils.GetMD5HashFromString(json) : string.Empty;
        }

        public void StoreData(string userId, string patientId, string json, string kind)
        {
            HostData.Current.SentPatientData[userId + "|" + patientId + "|" + kind] = json;
        }

        public void Dispose()
        {
        }
    }
}

namespace MyHealthBook.Manager
{
    using HostStandIn;

    /// <summary>The host's table of MyHealthBook messages shown to its users.</summary>
    public class MwMessagesManager : IDisposable
    {
        public enum MsgType
        {
            MilleBook,
            NotificaMBLogged,
            Message
        }

        public MwMessagesManager(Utility.DBConnectionParams connectionParams)
        {
        }

        public void CreateIfNotExists()
        {
        }

        /// <summary>The texts of that type for the region (or for every region).</summary>
        public List<string> GetActiveMessage(MsgType type, string region)
        {
            List<string> result = new List<string>();
            foreach (string[] message in HostData.Current.MwMessages)
            {
                if (message[0] == type.ToString() && (string.IsNullOrEmpty(message[1]) || message[1] == region))
                {
                    result.Add(message[2]);
                }
            }
            return result;
        }

        public void Dispose()
        {
        }
    }
}
