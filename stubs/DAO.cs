// Stand-in for the host's data-access library (namespaces DAO, DAO.Millewin, DAO_BASE): the
// settings manager, the proxy settings and the mail sender, over the host stand-in's data.
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Xml;
using HostStandIn;

namespace DAO.Millewin
{
    public class ManagerProxy
    {
        private static readonly ManagerProxy _instance = new ManagerProxy();

        static ManagerProxy()
        {
            Logging.Setup();
        }

        public static ManagerProxy getInstance()
        {
            return _instance;
        }

        /// <summary>Prepares the host's managers for a plug-in: the static constructor, which runs
        /// before this, has set up the logging, and nothing else is left to do.</summary>
        public static void InitMW()
        {
        }

        public PropertiesManager PropertiesManager { get; } = new PropertiesManager();

        /// <summary>Resolves what a stylesheet includes, from the files of this machine.</summary>
        public XmlResolver XmlResolver { get; } = new XmlUrlResolver();
    }

    /// <summary>The host's settings: national ones and regional ones, each "section|key".</summary>
    public class PropertiesManager
    {
        /// <summary>The nation of this installation.</summary>
        public string getResourceForNation()
        {
            return HostData.Current.Setting(HostData.Current.Nation, "", "Nazione") ?? "IT";
        }

        public string getResourceForNation(string section, string key)
        {
            return HostData.Current.Setting(HostData.Current.Nation, section, key);
        }

        public void setResourceForNation(string section, string key, string value)
        {
            HostData.Current.Nation[HostData.Key(section, key)] = value;
        }

        public string getResourceForRegion(string section, string key, object defaultValue)
        {
            return HostData.Current.Setting(HostData.Current.Region, section, key) ?? (string)defaultValue;
        }
    }
}

namespace DAO
{
    public static class MillepatPorting
    {
        /// <summary>The proxy of the host's options, or none.</summary>
        public static WebProxy GetProxy(Utility.DBConnectionParams connectionParams)
        {
            string proxy = HostData.Current.Setting(HostData.Current.Options, "", "NOME_PROXY");
            return "S".Equals(HostData.Current.Setting(HostData.Current.Options, "", "USA_PROXY")) && !string.IsNullOrEmpty(proxy) ? new WebProxy(proxy, true) : null;
        }
    }
}

namespace DAO_BASE
{
    public static class MailManager
    {
        /// <summary>Sends a mail through SMTP; the host stand-in delivers it to its pickup folder.</summary>
        public static void SendEmailSSL(string from, string to, string subject, string cc, string body, string attachment, Utility.SMTPEmail.MailProperties properties, WebProxy proxy)
        {
            string folder = HostData.Current.MailPickupFolder ?? Path.Combine(Path.GetTempPath(), "healthbook-mail");
            Directory.CreateDirectory(folder);
            using (MailMessage message = new MailMessage(from, to, subject, body))
            using (SmtpClient client = new SmtpClient("localhost"))
            {
                if (properties?.KeyValues != null)
                {
                    foreach (var pair in properties.KeyValues)
                    {
                        message.Headers.Add("X-" + pair.Key.Replace("_", "-"), pair.Value);
                    }
                }
                client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                client.PickupDirectoryLocation = folder;
                client.Send(message);
            }
        }
    }
}
