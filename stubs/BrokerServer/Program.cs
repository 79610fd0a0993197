// A stand-in for the broker's server that the TALRANIA client dials, used for development and
// tests; it is not the real server. Run it with the port as the only argument (default 7788).
using System.Globalization;

namespace BrokerServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 7788;
            if (args.Length > 0 && !int.TryParse(args[0], NumberStyles.None, CultureInfo.InvariantCulture, out port))
            {
                Console.Error.WriteLine("usage: BrokerServer [port]");
                return 2;
            }

            var server = new StandInServer();
            int bound = server.Start(port);
            Console.WriteLine("BrokerServer stand-in listening on 127.0.0.1:" + bound);

            // Runs until the process is stopped; a closed stdin does not end it.
            new ManualResetEvent(false).WaitOne();
            server.Dispose();
            return 0;
        }
    }
}
