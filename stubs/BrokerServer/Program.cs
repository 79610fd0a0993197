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
            try
            {
                WebServer.Start(server);
                Console.WriteLine("Web stand-in on https://127.0.0.1:443 (trading, reports, portal .example) and http://127.0.0.1:80 (vendor-ip.example)");
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Web stand-in not started: " + ex.Message);
            }

            // Runs until the process is stopped; a closed stdin does not end it.
            new ManualResetEvent(false).WaitOne();
            server.Dispose();
            return 0;
        }
    }
}
