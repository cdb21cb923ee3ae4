// Stand-in for the maker's cloud services, run as a program: CloudServer.exe <data.json> <port>
// serves them on http://127.0.0.1:<port>/ until killed.
using System;
using System.Threading;

namespace CloudServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: CloudServer.exe <data.json> <port>");
                return 2;
            }
            Server server = new Server(args[0]);
            server.Start(int.Parse(args[1]));
            Console.WriteLine("CloudServer listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
