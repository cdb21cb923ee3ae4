// The host's logging set-up: the host program creates the log4net repositories its plug-ins log
// into (HealthBook asks for them by name) before it loads them.
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace HostStandIn
{
    public static class Logging
    {
        /// <summary>The repository LoggerManager.AddToLogger writes to.</summary>
        public const string HostRepository = "HealthBookRepository";

        private static readonly string[] Repositories = { "HealthBook", HostRepository, "frmCambiaPassword", "MMG PC - I.D.N. Esenzioni" };

        public static void Setup()
        {
            lock (Repositories)
            {
                foreach (string name in Repositories)
                {
                    if (System.Array.Find(LogManager.GetAllRepositories(), r => r.Name == name) == null)
                    {
                        Hierarchy hierarchy = (Hierarchy)LogManager.CreateRepository(name);
                        hierarchy.Root.Level = log4net.Core.Level.All;
                        hierarchy.Configured = true;
                    }
                }
            }
        }

        /// <summary>Appends what the named logger of the host repository writes to a file.</summary>
        public static void AddFile(string loggerName, string path)
        {
            Setup();
            PatternLayout layout = new PatternLayout("%date %-5level %logger - %message%newline");
            layout.ActivateOptions();
            FileAppender appender = new FileAppender { File = path, AppendToFile = true, Layout = layout, LockingModel = new FileAppender.MinimalLock() };
            appender.ActivateOptions();
            Logger logger = (Logger)LogManager.GetLogger(HostRepository, loggerName).Logger;
            logger.AddAppender(appender);
        }
    }
}
