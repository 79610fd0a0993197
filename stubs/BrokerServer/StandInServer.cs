// A stand-in for the broker's server that the TALRANIA client dials, used for development and
// tests; it is not the real server. This file listens for connections and shares the one market
// among them.
using System.Net;
using System.Net.Sockets;

namespace BrokerServer
{
    /// <summary>
    /// Listens on 127.0.0.1 and serves the RT, MI, IQP and ARM channels of every connection (one
    /// reading thread each) from one market, kept behind one lock.
    /// </summary>
    public class StandInServer : IDisposable
    {
        private readonly List<Session> _sessions = new List<Session>();
        private TcpListener _listener;
        private Timer _sessionTimer;
        private int _nextSessionId;
        private bool _disposed;

        /// <summary>Reads the seed; null means seed.json beside the program.</summary>
        public StandInServer(string seedPath = null)
        {
            string path = seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
            Market = new Market(SeedData.Load(path));
        }

        /// <summary>Guards the market and every connection's subscriptions.</summary>
        internal object Sync { get; } = new object();

        internal Market Market { get; }

        /// <summary>The PIN of each user's PIN session; a log on of the same user keeps it.</summary>
        internal Dictionary<string, string> Pins { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Starts listening on IPAddress.Loopback (port 0: any free port); returns the bound port.</summary>
        public int Start(int port)
        {
            lock (Sync)
            {
                if (_disposed)
                    throw new ObjectDisposedException(nameof(StandInServer));
                if (_listener != null)
                    throw new InvalidOperationException("The server is already started.");
                _listener = new TcpListener(IPAddress.Loopback, port);
                _listener.Start();
                _sessionTimer = new Timer(CheckTradingSession, null, 1000, 1000);
            }
            var accept = new Thread(() => AcceptLoop(_listener)) { IsBackground = true, Name = "BrokerServer accept" };
            accept.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        /// <summary>Stops listening and closes every connection.</summary>
        public void Dispose()
        {
            List<Session> sessions;
            lock (Sync)
            {
                if (_disposed)
                    return;
                _disposed = true;
                _sessionTimer?.Dispose();
                _listener?.Stop();
                sessions = _sessions.ToList();
                _sessions.Clear();
            }
            foreach (Session session in sessions)
                session.Close();
        }

        private void AcceptLoop(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }

                Session session;
                lock (Sync)
                {
                    if (_disposed)
                    {
                        client.Close();
                        return;
                    }
                    session = new Session(this, client, ++_nextSessionId);
                    _sessions.Add(session);
                }
                Log(session.Id, "connected from " + client.Client.RemoteEndPoint);
                var reader = new Thread(session.Run) { IsBackground = true, Name = "BrokerServer #" + session.Id };
                reader.Start();
            }
        }

        internal void Remove(Session session)
        {
            lock (Sync)
                _sessions.Remove(session);
        }

        internal void Log(int sessionId, string text)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " #" + sessionId + " " + text);
        }

        /// <summary>
        /// After a match (caller holds Sync): the stock's new quote to every connection watching
        /// it, the trade to every connection on live trade. Dead connections are dropped.
        /// </summary>
        internal void PushTrade(Trade trade)
        {
            Stock stock = Market.FindStock(trade.StockId);
            var frame = Market.TradeFrame(trade);
            foreach (Session session in _sessions.ToList())
            {
                foreach (string code in session.InterestsIn(stock))
                    session.SendQuote(Market.Quote(code));
                if (session.LiveTrade)
                    session.SendTrade(frame);
            }
            _sessions.RemoveAll(s => s.Dead);
        }

        /// <summary>
        /// After an order is saved, amended, withdrawn or matched (caller holds Sync): both sides
        /// of the stock's best-quote order book to every connection that asked for that book.
        /// </summary>
        internal void PushBook(Stock stock)
        {
            foreach (Session session in _sessions)
                session.SendBooks(stock);
            _sessions.RemoveAll(s => s.Dead);
        }

        /// <summary>After a log on (caller holds Sync): tells the user's other connections.</summary>
        internal void TellDuplicateLogOn(Session from, string userId, string terminalId)
        {
            foreach (Session session in _sessions.Where(s => s != from))
                session.TellDuplicateLogOn(userId, terminalId);
        }

        /// <summary>Once a second: tells the connections when the trading session changes.</summary>
        private void CheckTradingSession(object state)
        {
            lock (Sync)
            {
                if (_disposed)
                    return;
                string name = Market.CurrentSessionName(DateTime.Now);
                foreach (Session session in _sessions)
                    session.UpdateTradingSession(name);
                _sessions.RemoveAll(s => s.Dead);
            }
        }
    }
}
