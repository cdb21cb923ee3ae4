using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using Xunit;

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
            return Host.Program.Start(Path.Combine(Dir, "hostdata.json"), Server.Url.TrimEnd('/'), Server.SignIn.Authority);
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
