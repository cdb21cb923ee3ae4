// Stand-in for the host program (Millewin): the short example that does the host's part. It loads
// the host's data from its JSON file, signs its user in (the host's own single sign-on session),
// creates the plug-in through its IMillewin constructor as the host does, then either opens the
// monitor window and polls the pending-requests indicator, or calls the ISalutePersonale method
// named on the command line with its string arguments and prints what it returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using HealthBook;
using HealthBook.Forms;
using HostStandIn;
using Millennium.Millewin.Contract;
using Newtonsoft.Json.Linq;

namespace Host
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string dataPath = Environment.GetEnvironmentVariable("HEALTHBOOK_HOSTDATA") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hostdata.json");
            string cloudUrl = Environment.GetEnvironmentVariable("HEALTHBOOK_CLOUD") ?? "http://127.0.0.1:8765";
            string signIn = Environment.GetEnvironmentVariable("HEALTHBOOK_SIGNIN") ?? "localhost:8766";
            SalutePersonale salutePersonale = Start(dataPath, cloudUrl, signIn);
            if (args.Length == 0)
            {
                Application.Run(OpenMonitor(salutePersonale, 60000));
                return 0;
            }
            Console.WriteLine(Call(salutePersonale, args[0], args.Skip(1).ToArray()));
            return 0;
        }

        /// <summary>Loads the host's data, signs its user in and creates the plug-in.</summary>
        public static SalutePersonale Start(string dataPath, string cloudUrl, string signIn)
        {
            HostData data = HostData.Load(dataPath, cloudUrl, signIn);
            data.SSOToken = SignIn(cloudUrl, data.SSOUsername, data.SSOPassword);
            return new SalutePersonale(Utility.GenericUtils.GetParamsFromMillePs_dsn(Utility.GenericUtils.MilleDbCnnString()), new Millewin());
        }

        /// <summary>The host's single sign-on: a token for its user from the sign-in service.</summary>
        public static string SignIn(string cloudUrl, string username, string password)
        {
            if (string.IsNullOrEmpty(username))
            {
                return null;
            }
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                string form = "grant_type=password&username=" + Uri.EscapeDataString(username) + "&password=" + Uri.EscapeDataString(password);
                return (string)JObject.Parse(client.UploadString(cloudUrl + "/token", form))["access_token"];
            }
        }

        /// <summary>The monitor window, with the host's poll of the pending-requests indicator.</summary>
        public static frmMonitorSalutePersonale OpenMonitor(SalutePersonale salutePersonale, int pollInterval)
        {
            Beans.User user = new Millewin().User;
            frmMonitorSalutePersonale monitor = new frmMonitorSalutePersonale(new Millewin(), Utility.GenericUtils.GetParamsFromMillePs_dsn(Utility.GenericUtils.MilleDbCnnString()), salutePersonale);
            Timer poll = new Timer { Interval = pollInterval };
            poll.Tick += (sender, e) => Console.WriteLine("SegnalaPendenzeEX: " + salutePersonale.SegnalaPendenzeEX(user.CodiceFiscale, string.Empty, user.CodiceFiscale, monitor));
            monitor.Shown += (sender, e) => poll.Start();
            monitor.FormClosed += (sender, e) => poll.Dispose();
            return monitor;
        }

        /// <summary>Calls the ISalutePersonale method of that name taking that many arguments.</summary>
        public static string Call(ISalutePersonale salutePersonale, string method, string[] args)
        {
            MethodInfo info = typeof(ISalutePersonale).GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length && m.GetParameters().All(p => p.ParameterType == typeof(string)));
            if (info == null)
            {
                info = typeof(ISalutePersonale).GetProperty(method)?.GetGetMethod();
            }
            if (info == null)
            {
                return "Metodo sconosciuto: " + method;
            }
            object result = info.Invoke(salutePersonale, args);
            return result == null || result is string || result.GetType().IsPrimitive ? Convert.ToString(result) : Newtonsoft.Json.JsonConvert.SerializeObject(result);
        }
    }
}
