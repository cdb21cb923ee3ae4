using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using Xunit;

// The tests share one cloud server and the host's data, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HealthBook.Tests
{
    /// <summary>
    /// The cloud stand-in and the host stand-in. The server starts once for the run (the
    /// plug-in reads some addresses once per process); each test starts from the seeded data.
    /// </summary>
    internal static class Cloud
    {
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        public static CloudServer.Server Server;

        /// <summary>Fresh cloud and host data, and the plug-in created as the host creates it.</summary>
        public static SalutePersonale Start()
        {
            if (Server == null)
            {
                Server = new CloudServer.Server(Path.Combine(Dir, "data.json"));
                Server.Start(0, Certificate(), 0);
            }
            else
            {
                Server.State = CloudServer.State.Load(Path.Combine(Dir, "data.json"));
            }
            // What the plug-in keeps for its host process: whether each user has an account, and
            // the users' cloud sign-ins.
            SalutePersonale._userExistence.Clear();
            SalutePersonale._mmgAuthList.Clear();
            return Host.Program.Start(Path.Combine(Dir, "hostdata.json"), Server.Url.TrimEnd('/'), Server.SignIn.Authority);
        }

        /// <summary>Another host user signs in to the host, as that type of user; the host's
        /// single sign-on session is then his.</summary>
        public static void SignIn(string userId, Eu.Dedalus.MilleCommons.Beans.TipoUtente tipo)
        {
            HostStandIn.HostData host = HostStandIn.HostData.Current;
            Beans.User user = host.UserById(userId);
            user.Tipo = tipo;
            host.LoggedUserId = userId;
            host.SSOToken = Host.Program.SignIn(Server.Url.TrimEnd('/'), user.Email, Server.State.AccountByCf(user.CodiceFiscale).Password);
        }

        /// <summary>
        /// A process under the host program's name. The plug-in looks for it among the running
        /// processes before it opens a patient in the host; with the host stand-in it runs inside
        /// that process (Millennium.Millegpi.exe), but the tests run it inside the test host's.
        /// </summary>
        public static Process RunHost()
        {
            string folder = Path.Combine(Path.GetTempPath(), "healthbook-tests-host");
            Directory.CreateDirectory(folder);
            string program = Path.Combine(folder, "Millennium.Millegpi");
            File.Copy("/bin/sleep", program, true);
            return Process.Start(new ProcessStartInfo(program, "60") { UseShellExecute = false });
        }

        /// <summary>The sign-in certificate, made (and trusted by Mono) when missing.</summary>
        private static string Certificate()
        {
            ProcessStartInfo certs = new ProcessStartInfo("bash", "\"" + Path.Combine(Dir, "certs.sh") + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(certs))
            {
                string path = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return path;
            }
        }

        public static XElement Xml(string text)
        {
            return XElement.Parse(text);
        }
    }
}
