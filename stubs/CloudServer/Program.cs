// Stand-in for the maker's cloud services, run as a program:
// CloudServer.exe <data.json> <port> [<certificate.pfx> <sign-in port>] serves them on
// http://127.0.0.1:<port>/, and MSAL's sign-in on https://localhost:<sign-in port>/, until killed.
using System;
using System.Threading;

namespace CloudServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 && args.Length != 4)
            {
                Console.Error.WriteLine("usage: CloudServer.exe <data.json> <port> [<certificate.pfx> <sign-in port>]");
                return 2;
            }
            Server server = new Server(args[0]);
            server.Start(int.Parse(args[1]), args.Length == 4 ? args[2] : null, args.Length == 4 ? int.Parse(args[3]) : 0);
            Console.WriteLine("CloudServer listening on " + server.Url + (server.SignIn == null ? "" : ", sign-in on https://" + server.SignIn.Authority));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
