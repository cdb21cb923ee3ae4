// The host stand-in's data: what the host program (Millewin) keeps in its database and settings
// (users, patients with their clinical data, options, registries, settings), held in memory and
// loaded from one JSON file. The stand-ins of the host's libraries read and write it, so a later
// read sees an earlier write.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace HostStandIn
{
    public class HostData
    {
        /// <summary>The data every host stand-in works on.</summary>
        public static HostData Current = new HostData();

        /// <summary>Id of the user logged into the host.</summary>
        public string LoggedUserId;
        public List<Beans.User> Users = new List<Beans.User>();
        public List<Beans.PazienteMW> Patients = new List<Beans.PazienteMW>();
        /// <summary>National settings, keyed "section|key".</summary>
        public Dictionary<string, string> Nation = new Dictionary<string, string>();
        /// <summary>Regional settings, keyed "section|key".</summary>
        public Dictionary<string, string> Region = new Dictionary<string, string>();
        /// <summary>Host options, keyed "user id|option" (user id empty for the workstation's).</summary>
        public Dictionary<string, string> Options = new Dictionary<string, string>();
        /// <summary>Registries: registry code to the patient ids inside it.</summary>
        public Dictionary<string, List<string>> Registries = new Dictionary<string, List<string>>();
        public string OrganizationId;
        public string OrganizationAlias;
        public string CurrentPatientId;
        /// <summary>Messages the host shows about MyHealthBook: type, region, text.</summary>
        public List<string[]> MwMessages = new List<string[]>();
        /// <summary>Patient data last sent to the cloud, keyed "user|patient|kind".</summary>
        public Dictionary<string, string> SentPatientData = new Dictionary<string, string>();
        /// <summary>Folder where the host's mail client drops the mails it sends.</summary>
        public string MailPickupFolder;
        /// <summary>Token of the host's single sign-on session.</summary>
        public string SSOToken;
        /// <summary>Values kept for the host's session.</summary>
        public Dictionary<string, string> Session = new Dictionary<string, string>();
        /// <summary>The host's history of the users that used the cloud: user id and name.</summary>
        public List<string[]> UtStory = new List<string[]>();

        /// <summary>The user the host's single sign-on session signs in.</summary>
        public string SSOUsername;
        public string SSOPassword;

        /// <summary>Loads the data; "{CLOUD}" in it stands for the cloud services' address and
        /// "{SIGNIN}" for the sign-in service's host and port.</summary>
        public static HostData Load(string path, string cloudUrl, string signIn)
        {
            Current = JsonConvert.DeserializeObject<HostData>(File.ReadAllText(path).Replace("{CLOUD}", cloudUrl).Replace("{SIGNIN}", signIn));
            Logging.Setup();
            return Current;
        }

        /// <summary>The key of a setting or option: "section|key", "user id|option".</summary>
        public static string Key(string section, string key)
        {
            return section + "|" + key;
        }

        public string Setting(Dictionary<string, string> settings, string section, string key)
        {
            string value;
            return settings.TryGetValue(Key(section, key), out value) ? value : null;
        }

        public Beans.User UserById(string id)
        {
            return Users.Find(u => u.IdMw.IdStr == id);
        }

        public Beans.User UserByCf(string cf)
        {
            return Users.Find(u => u.CodiceFiscale == cf);
        }

        public Beans.PazienteMW PatientById(string id)
        {
            return Patients.Find(p => p.IdMw.IdStr == id);
        }
    }
}
