// Stand-in for the host's constants, SSO engine, message dialog and window helper (namespaces
// Utility, Eu.Teltaza.MilleCommons.Utility, Beans.Constants, Beans.Utility, MilleSSO,
// MilleMessage): the names and values the host defines, read from its settings where the host
// reads them. The single sign-on engine is the host's sign-in service, not rebuilt: it hands
// the host's own session.
using System;
using System.Windows.Forms;
using HostStandIn;

namespace Utility
{
    public static class UTConstants
    {
        /// <summary>Code of the regions where HealthBook is integrated into the host.</summary>
        public const string MMG1 = "MMG1";
        public const string MEDMOBILE_SSO = "MEDMOBILE_SSO";
        public const string MEDMOBILE_AZURE_PROFILO = "MEDMOBILE_AZURE_PROFILO";
        public const string MEDMOBILE_CONF_CONSENSO = "MEDMOBILE_CONF_CONSENSO";
        public const string ATTIVO = "S";
        public const string COUNTRY_CODE = "COUNTRY_CODE";
        public const string TYPE_USER = "TYPE_USER";
        public const string False = "false";
    }

    public static class SenderInfo
    {
        public const string RegionCode = "RegionCode";
    }

    public static class ResourceHubBeans
    {
        public class ResourceHubTag
        {
            public static readonly ResourceHubTag CODEREGION = new ResourceHubTag("CODEREGION");
            private readonly string _tag;

            private ResourceHubTag(string tag)
            {
                _tag = tag;
            }

            public string getTag()
            {
                return _tag;
            }
        }
    }
}

namespace Eu.Teltaza.MilleCommons.Utility
{
    public static class Constants
    {
        public const string OPZIONE_REGISTRAZ = "OPZIONE_REGISTRAZ";
    }

    /// <summary>The web sites the host links to, from its settings.</summary>
    public static class ApplicationParams
    {
        public static string SITO_INTERNET { get { return Sito("SITO_INTERNET"); } }
        public static string SITO_INTERNET_MHB_PAZIENTE { get { return Sito("SITO_INTERNET_MHB_PAZIENTE"); } }
        public static string SITO_INTERNET_MHB_MEDICO { get { return Sito("SITO_INTERNET_MHB_MEDICO"); } }
        public static string SITO_INTERNET_MHB_PDS { get { return Sito("SITO_INTERNET_MHB_PDS"); } }
        public static string SITO_INTERNET_MHB_RECUPERA { get { return Sito("SITO_INTERNET_MHB_RECUPERA"); } }
        public static string SITO_INTERNET_CYVILIN { get { return Sito("SITO_INTERNET_CYVILIN"); } }
        public static string SITO_INTERNET_MHB_VIDEO { get { return Sito("SITO_INTERNET_MHB_VIDEO"); } }

        private static string Sito(string key)
        {
            return HostData.Current.Setting(HostData.Current.Nation, "ApplicationParams", key);
        }
    }
}

namespace Beans.Constants
{
    /// <summary>Names of the doctor's functions on the cloud.</summary>
    public static class Constants
    {
        public const string READ_CLINICAL_NOTE = "READ_CLINICAL_NOTE";
        public const string READ_DOCUMENTS = "READ_DOCUMENTS";
        public const string NEW_DOCUMENTS = "NEW_DOCUMENTS";
        public const string UPDATE_DOCUMENTS = "UPDATE_DOCUMENTS";
        public const string CHAT_ALL = "CHAT_ALL";
        public const string CAN_SEND_EMERGENCY_ALERT = "CAN_SEND_EMERGENCY_ALERT";
    }
}

namespace Beans.Utility
{
    /// <summary>The host's window helper. Flashing a taskbar button is the desktop's; here it
    /// does nothing.</summary>
    public static class WindowsHelper
    {
        public enum FlashWindowFlags
        {
            FLASHW_TRAY = 2
        }

        public static void FlashWindow(IntPtr handle, FlashWindowFlags flags, int count, int timeout)
        {
        }
    }
}

namespace MilleSSO
{
    /// <summary>The host's single sign-on engine (a sign-in service, not rebuilt): it answers
    /// with the host's own session.</summary>
    public class MilleSSO
    {
        /// <summary>The e-mail the user signs in with, as the host keeps it.</summary>
        public static string GetSsoEmailFromLocal(Beans.User user)
        {
            return HostData.Current.Setting(HostData.Current.Options, user.IdMw.IdStr, "azure-username") ?? user.Email;
        }

        /// <summary>The token of the session; empty, with the reason, when the host has none.</summary>
        public string Signup(Beans.User user, ref string message)
        {
            if (string.IsNullOrEmpty(HostData.Current.SSOToken))
            {
                message = "Accesso unico non disponibile";
            }
            return HostData.Current.SSOToken;
        }
    }
}

namespace MilleMessage
{
    public enum MilleMessageType
    {
        DOCUMENTS,
        ITA
    }

    /// <summary>The host's information dialog: the text of the kind asked, from its settings.</summary>
    public class MilleMessage : Form
    {
        public MilleMessage(MilleMessageType type, Millennium.Millewin.Contract.IMillewin millewin)
        {
            Text = "Millewin";
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = HostData.Current.Setting(HostData.Current.Nation, "MilleMessage", type.ToString()) });
        }
    }
}
