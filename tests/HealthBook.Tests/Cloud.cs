using System;
using System.IO;
using System.Xml.Linq;
using Xunit;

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
                Server.Start(0);
            }
            else
            {
                Server.State = CloudServer.State.Load(Path.Combine(Dir, "data.json"));
            }
            return Host.Program.Start(Path.Combine(Dir, "hostdata.json"), Server.Url.TrimEnd('/'));
        }

        public static XElement Xml(string text)
        {
            return XElement.Parse(text);
        }
    }
}
