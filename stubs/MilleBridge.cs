// Stand-in for the host's database bridge (namespaces MilleBridge, MilleBridge.Adapter,
// MilleBridge.DBModel): users, per-user options, the organization and the MyHealthBook tables,
// read from and written to the host stand-in's data.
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
            HostData.Current.Options[userId + "|" + key] = value;
        }

        public void DeleteUserOpzioni(string userId, string key)
        {
            HostData.Current.Options.Remove(userId + "|" + key);
        }

        /// <summary>Codici fiscali of the patients of those doctors (by host user id).</summary>
        public List<string> LoadPatientsFromPaMedi(List<string> idMedici)
        {
            List<string> result = new List<string>();
            foreach (Beans.PazienteMW paziente in HostData.Current.Patients)
            {
                Beans.User medico = HostData.Current.FindUser(u => u.CodiceFiscale == paziente.CfTitolare);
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
            return HostData.Current.FindUser(u => u.IdMw.IdStr == id);
        }

        public Beans.User GetUserFromCF(string codiceFiscale)
        {
            return HostData.Current.FindUser(u => u.CodiceFiscale == codiceFiscale);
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
