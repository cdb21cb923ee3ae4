// Stand-in for the host program's contract (Millennium.Millewin.Contract.IMillewin) and logging
// library (Millennium.Log): the host object hands HealthBook its logged user, options, registries
// and patients from the host stand-in's data.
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
