/*
 * Runs the WPF trading client's start-up and its shared runtime state. It builds one secure
 * socket, binds the remote-trading, market-info and quote-feed channels to it, and makes one data
 * set the sink for all their incoming data. Application_Startup starts a 100 ms dispatcher timer
 * whose tick moves ProgramState from start through connecting and login to running, drains the
 * data set's queues on each tick, and tears everything down on stop. Static members hold what
 * windows share: connection objects, login flags, the selected stock and price, and counters such
 * as ClientOrderId. Order, amend, withdraw and subscription helpers build protocol frames and send
 * them over the shared socket. Smaller helpers split order quantities, round prices to tick bands,
 * turn smart-order rules into text, and read or write files under the executable's data folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Windows;
using TALRANIA.Net.Communication;
using TALRANIA.Net.Data;
using TALRANIA.ProtocolFraming.MIFrame;
using TALRANIA.ProtocolFraming.RemoteTrading;
using TALRANIA.SecureMultiSocket;
using System.Windows.Threading;
using TALRANIA.ProtocolFraming.IqpFraming;
using TALRANIA.ProtocolFraming;
using System.Diagnostics;
using WPF.MDI;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Windows.Controls;
using static TALRANIA.Net.Wpf.App.IdleTimeDetector;
using System.Text;
using TALRANIA.Net.Common;
using System.IO;
using System.Runtime.InteropServices;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Measures how long the user has been idle by comparing the system tick count with the
        /// tick of the last input event reported by Windows.
        /// </summary>
        public static class IdleTimeDetector
        {
            /// <summary>
            /// user32's GetLastInputInfo fills dwTime with the tick count of the last input event
            /// and returns false on failure. It requires cbSize to be set before the call.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "GetLastInputInfo")]
            private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

            /// <summary>
            /// Derives idle time from two tick counts. Example: TickCount 600000 and last input at
            /// 540000 give idleTicks 60000, so IdleTime is one minute and LastInputTime is one
            /// minute before now. If the API call fails, idleTicks stays 0, so the result reports
            /// no idle time and LastInputTime equals the current time.
            /// </summary>
            public static IdleTimeInfo GetIdleTimeInfo()
            {
                int systemUptime = Environment.TickCount;
                int lastInputTicks = 0;
                int idleTicks = 0;

                LASTINPUTINFO lastInputInfo = new LASTINPUTINFO();
                // Windows checks cbSize before filling the struct. Marshal.SizeOf gives the
                // unmanaged size, 8 bytes for the two uint fields.
                lastInputInfo.cbSize = (uint)Marshal.SizeOf(lastInputInfo);
                lastInputInfo.dwTime = 0;

                if (GetLastInputInfo(ref lastInputInfo))
                {
                    // dwTime is an unsigned tick count. The cast to int lets it be subtracted from
                    // Environment.TickCount, which is also a 32-bit millisecond counter.
                    lastInputTicks = (int)lastInputInfo.dwTime;
                    idleTicks = systemUptime - lastInputTicks;
                }

                return new IdleTimeInfo
                {
                    LastInputTime = DateTime.Now.AddMilliseconds(-1 * idleTicks),
                    IdleTime = new TimeSpan(0, 0, 0, 0, idleTicks),
                    SystemUptimeMilliseconds = systemUptime
                };
            }
        }

        /// <summary>
        /// Holds the result of GetIdleTimeInfo. The setters are internal, so only code in this
        /// assembly fills it.
        /// </summary>
        public class IdleTimeInfo
        {
            public System.DateTime LastInputTime { get; internal set; }

            public System.TimeSpan IdleTime
            {
                get;
                internal set;
            }

            /// <summary>
            /// The Environment.TickCount value read when the measurement was taken, in
            /// milliseconds.
            /// </summary>
            public int SystemUptimeMilliseconds { get; internal set; }
        }

        /// <summary>
        /// Managed mirror of the Win32 LASTINPUTINFO struct. The fields are marshalled in declared
        /// order, so cbSize must stay first and dwTime second.
        /// </summary>
        internal struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        /// <summary>
        /// Runs its Tick handler on the UI thread. Application_Startup sets its 100 ms interval and
        /// attaches TmrCoreProcess_Tick, which advances ProgramState.
        /// </summary>
        private DispatcherTimer tmrCoreProcess = new DispatcherTimer();

        /// <summary>
        /// Login progress shared across windows. ExitLoginState is the setter that also notifies
        /// OnExitLoginState listeners.
        /// </summary>
        public enum eLogonState
        {
            eStLogoff = 0,
            eStLogin,   // wait username and password
            eStPIN,     // wait PIN
        }
        public static eLogonState LogonState = eLogonState.eStLogoff;


        /**
         * PROGRAM STATE 
         */
        public enum eProgramState
        {
            eStStart = 0,
            eStConnecting,
            eStLogin,
            eStRun,
            eStStop,
        }
        /// <summary>
        /// The current step of the state machine in TmrCoreProcess_Tick. eStStart moves to
        /// eStConnecting on the first tick. eStConnecting moves to eStLogin once WaitToConnect
        /// reports a connection. eStStop shuts the application down on the next tick.
        /// </summary>
        public static eProgramState ProgramState = eProgramState.eStStart;

        /// <summary>
        /// Set together with eStStop when the server reports the same user logged in on another
        /// terminal.
        /// </summary>
        public static bool forceShutDown = false;
        public static int paramPINIdleLogout = 5; // 5 menit

        /// <summary>
        /// The one socket shared by all protocol channels. It is created in loadStaticObjects and
        /// disposed on the stop path.
        /// </summary>
        public static SecureClientSocket AllComm;
        /// <summary>
        /// Channel wrappers. Each calls Initialize with AllComm and writes received data into
        /// DSetTALRANIA through its DataQueue.
        /// </summary>
        public static RTCommunication RTradeComm;
        public static IqpCommunication IqpInfoComm;
        public static MICommunication MInfoComm;

        /// <summary>
        /// Handed out and advanced by each new order, amend, advert and negotiated order.
        /// Application_Startup reseeds it from the clock, so IDs differ between runs.
        /// </summary>
        public static int ClientOrderId = 1;
        /// <summary>
        /// Upper bound on the lots in one order piece, used by GetSplitMaxLot.
        /// </summary>
        public static int MaxLotPerOrder = 50000;

        /// <summary>
        /// Shared data set for quotes, orders, clients and incoming queues. Every channel writes
        /// into it, and most helpers here read from it.
        /// </summary>
        public static S21DSet DSetTALRANIA;

        /// <summary>
        /// isChangePass, isChangePIN and NewPass mark a pending password or PIN change. While one
        /// is pending, DSetTALRANIA_OnMessage shows the matching reply. After a successful password
        /// reply, NewPass replaces the stored password.
        /// </summary>
        public static bool isChangePass = false;
        public static bool isChangePIN = false;
        public static string NewPass = "";

        public static bool IsShowNotif = true;
        public static bool IsConfirmOrder = true;

        /// <summary>
        /// Reference count of live-trade users, kept by InterestingLivetrade and
        /// DeinterestingLivetrade.
        /// </summary>
        public static int interestLivetrade = 0;

        public static int StatusUser;

        public static int QOrder = 0;
        public static int Porto = 0;
        public static int OrderList = 0;
        public static int TradeList = 0;
        public static int FavStock = 0;
        public static int OrderTrack = 0;
        public static int QOrderMini = 0;

        /// <summary>
        /// Raised when StockID changes to a non-empty value. The sender is a fresh object and the
        /// event args are null, so handlers must read App.StockID rather than their arguments.
        /// </summary>
        public static event EventHandler StockChanged;
        public static string _StockID = "";
        public static string StockID
        {
            get
            {
                return _StockID;
            }

            set
            {
                // Assigning the current value does nothing. Assigning an empty string stores it
                // without raising StockChanged, so clearing the selection is silent.
                if(_StockID == value)
                {

                }
                else
                {
                    _StockID = value;
                    if (_StockID != "")
                        StockChanged?.Invoke(new object(), null);
                }
            }
        }

        /// <summary>
        /// Follows the same rule as StockChanged: raised only when Price changes to a non-empty
        /// value, with a fresh sender and null args.
        /// </summary>
        public static event EventHandler PriceChanged;
        public static string _Price = "";
        public static string Price
        {
            get
            {
                return _Price;
            }

            set
            {
                if(_Price == value)
                {

                }
                else
                {
                    _Price = value;
                    if (_Price != "")
                        PriceChanged?.Invoke(new object(), null);
                }
            }
        }

        /// <summary>
        /// ListRegional and ListRegionalName are parallel arrays matched by index, as are ListForex
        /// with ListForexName and ListSector with ListSectorName. Adding a code means adding its
        /// name at the same position.
        /// </summary>
        public static string[] ListRegional = { "-399106.SZ", "-AORD", "-ATX", "-B66.SI", "-BSESN", "-DJI", "-FCHI", "-FTSE", "-GDAXI", "-GSPC", "-HSI", "-IIT", "-IXIC", "-KLSE", "-KS11", "-KS200", "-N225", "-SSEC", "-STI", "-STOXXE", "-TLK", "-TWII", "-YMZ09.CBT", "COMPOSITE" };
        public static string[] ListRegionalName = { "Shenzhen Composite", "All Ordinaries Australia", "ATX Vienna/Austria", "BLTA Singapore", "BSE 30 Bombay", "Dow Jones Industrial Average", "CAC 40 Paris", "FTSE 100 London", "DAX XETRA", "S&P 500 Index", "Hang Seng Hongkong", "ISAT-NYSE", "NASDAQ Composite", "KLSE Composite Kuala Lumpur", "Seoul Composite", "Kospi200", "Nikkei225 Osaka", "Shanghai Composite", "Straits Times Singapore", "DJ EURO STOXX 600", "TLKM-NYSE", "Taiwan Weighted", "DOW-FUT", "IHSG, Indonesia" };
        public static string[] ListForex = { "AUD-IDR", "AUD-USD", "EUR-IDR", "EUR-USD", "GBP-IDR", "GBP-USD", "HKD-IDR", "JPY-IDR", "KRW-IDR", "NZD-IDR", "NZD-USD", "SGD-IDR", "THB-IDR", "USD-CAD", "USD-CNY", "USD-HKD", "USD-IDR", "USD-JPY", "USD-KRW", "USD-PHP", "USD-SGD", "USD-THB", "USD-TWD" };
        public static string[] ListForexName = { "Aus$ - Rp", "Aus - US$", "Euro - Rp", "Euro - US$", "Pound - Rp", "Pound - US$", "HK$ - Rp", "Yen - Rp", "Won - Rp", "NZ$ - Rp", "NZ$ - US$", "Sin$ - Rp", "Baht - Rp", "US$ - CAD", "US$ - Yuan", "US$ - HK$", "US$ - Rp", "US$ - Yen", "US$ - Won", "US$ - Peso", "US$ - Sin$", "US$ - Baht", "US$ - TW$" };
        /// <summary>
        /// LocalIndexsLoader reads ListSectorName with each index of ListSector, so the name array
        /// must be at least as long as the code array.
        /// </summary>
        public static string[] ListSector = { "MBX","DBX","ACX","COMPOSITE","LQ45","JII","KOMPAS100","BISNIS-27","PEFINDO25","SRI-KEHATI","ISSI","IDX30","INFOBANK15","SMinfra18","MNC36", "Investor33", "I-GRADE", "IDXSMC-COM", "IDXSMC-LIQ", "IDXHIDIV20", "IDXBUMN20", "JII70", "IDX80", "IDXV30", "IDXG30", "IDXESGL", "IDXQ30" ,"IDXENERGY", "IDXBASIC", "IDXINDUST", "IDXNONCYC", "IDXCYCLIC", "IDXHEALTH", "IDXFINANCE", "IDXPROPERT", "IDXTECHNO", "IDXINFRAS", "IDXTRANS", "IDXINVEST" };
        public static string[] ListSectorName = { "Main Board Index", "Development Board Index", "Accelerate Board Index", "Jakarta Composite Index", "LQ45 Index","Jakarta Islamic Index","KOMPAS100 Index","BISNIS-27 Index","PEFINDO25 Index","SRI-KEHATI Index","Indonesia Sharia Stock Index","IDX30 Index","INFOBANK15 Index","SMinfra18 Index","MNC36 Index", "Investor33 Index", "PEFINDO i-GRADE Index", "IDX Small-Mid Cap Composite Index", "IDX Small-Mid Cap Liquid Index", "IDX High Dividend 20 Index", "IDX BUMN20 Index", "Jakarta Islamic Index 70", "IDX80 Index", "IDX Value 30", "IDX Growth 30 Index", "IDX ESG Leaders", "IDX Quality 30", "Energy", "Basic Materials", "Industrials", "Consumer NonCyclicals", "Consumer Cyclicals", "Healthcare", "Financials", "Properties & Real Estate", "Technology", "Infrastructures", "Transportation & Logistic", "Listed Investment Product"  };

        /// <summary>
        /// Index into servers and ports for the current connection. WaitToConnect and ChangeServer
        /// move it.
        /// </summary>
        public static int idxServer = 0;
        /// <summary>
        /// Both start as loopback. InitializingConnection replaces each entry with the first
        /// address resolved for the primary and backup host names.
        /// </summary>
        private static string[] servers = { "127.0.0.1", "127.0.0.1" };
        private static int[] ports = { 7788, 7788 };
        /// <summary>
        /// Time of the last connect attempt. WaitToConnect waits RetryPeriod, five seconds, past it
        /// before trying the other server.
        /// </summary>
        private static DateTime lastConnectTime = DateTime.Now;
        private static TimeSpan RetryPeriod = new TimeSpan(0, 0, 5);
        /// <summary>
        /// Makes RequestAllBoard run only on the first connection, not on reconnects.
        /// </summary>
        private static bool hasAskForDataBefore = false;
        /// <summary>
        /// Throttle stamp for Relogin. It is written only when logon frames are actually sent.
        /// </summary>
        private static DateTime LastRelogin = System.DateTime.Now;
        /// <summary>
        /// Framing object reused by the order, amend, advert, negotiated and withdraw senders.
        /// </summary>
        private static RemoteTradingFraming _RTframing = new RemoteTradingFraming();

        /// <summary>
        /// Stores the new state before raising OnExitLoginState, so handlers already see the
        /// updated LogonState.
        /// </summary>
        public static void ExitLoginState(eLogonState newState)
        {
            LogonState = newState;
            if (OnExitLoginState != null)
                OnExitLoginState.Invoke(new object(), new EventArgs());
        }

        /// <summary>
        /// When set to a new non-empty name, raises CloseForm with null args, so the name is only
        /// available from App.FormName. Setting the same name or an empty string raises nothing.
        /// </summary>
        private static string _FormName = "";
        public static string FormName
        {
            get
            {
                return _FormName;
            }
            set
            {
                if(_FormName == value)
                {

                }
                else
                {
                    _FormName = value;

                    if (_FormName != "")
                        CloseForm?.Invoke(new object(), null);
                }
            }
        }
        public static event EventHandler CloseForm;
        public static event EventHandler<EventArgs> OnExitLoginState;

        /// <summary>
        /// Handles every connection of AllComm, including reconnects. The first connection also
        /// asks for all boards. The null check returns before any later step if the quote channel
        /// object does not exist yet. Otherwise the handler, in order, re-sends quote interests,
        /// logs in again with the stored credentials, and sends the RT and MI check-connect
        /// requests.
        /// </summary>
        private static void AllComm_OnConnected(object sender, ConnectedEventArgs e)
        {
            if (hasAskForDataBefore == false)
            {
                hasAskForDataBefore = true;
                RTradeComm.RequestAllBoard();
            }

            if (IqpInfoComm == null)
                return;
            IqpInfoComm.ResendAllInterestingInfo();
            Relogin();
            DSetTALRANIA.SendRTCheckConnectData();
            DSetTALRANIA.SendMICheckConnect();

        }

        /// <summary>
        /// Sends logon frames on the remote-trading and market-info paths from the stored
        /// credentials, so a reconnect or a not-logged-on message restores the session without
        /// asking the user. The throttle compares only hour, minute and second. Calls at 10:15:03.2
        /// and 10:15:03.9 therefore send once, while 10:15:03.9 and 10:15:04.1 send twice.
        /// </summary>
        public static void Relogin()
        {
            // avoid relogin too often
            if (LastRelogin.Hour == System.DateTime.Now.Hour && LastRelogin.Minute == System.DateTime.Now.Minute && LastRelogin.Second == System.DateTime.Now.Second)
                return;
            
            // Relogin does nothing until the data set exists and the user ID, password and
            // terminal ID are all stored.
            if (DSetTALRANIA == null)
                return;
            // not yet finish login by user
            if (String.IsNullOrEmpty(DSetTALRANIA.LoginData.UserId))
                return;
            if (String.IsNullOrEmpty(DSetTALRANIA.LoginData.Password))
                return;
            if (String.IsNullOrEmpty(DSetTALRANIA.LoginData.TerminalId))
                return;

            // The stamp is set only after every guard passes, so skipped calls do not delay a
            // later real relogin.
            LastRelogin = System.DateTime.Now;
            // The executing assembly's version is sent as the client version in the RT logon.
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            // remote trading
            RTLogOnData data = new RTLogOnData();
            data.UserId = DSetTALRANIA.LoginData.UserId;
            data.Password = DSetTALRANIA.LoginData.Password;
            data.TerminalId = DSetTALRANIA.LoginData.TerminalId;
            data.TradingChannel = "1";
            data.Version = version.ToString();

            RemoteTradingFraming fr = new RemoteTradingFraming();
            AllComm.SendDataRT(fr.CreateFrame(data));

            // The MI logon carries only the user and terminal, not the password.
            MIDataLogOn miLogin = new MIDataLogOn();
            miLogin.UserId = DSetTALRANIA.LoginData.UserId;
            miLogin.TerminalId = DSetTALRANIA.LoginData.TerminalId;

            MIFraming miFraming = new MIFraming();
            AllComm.SendDataMI(miFraming.CreateFrame(miLogin));
        }

        /// <summary>
        /// Adds a quote row only when the code is new; an existing row keeps its name and price.
        /// The close price goes through the data set's parser and is truncated by the int cast, so
        /// a parsed 1234.9 is stored as 1234. Add failures are written to the console and
        /// swallowed.
        /// </summary>
        public static void InsertQuote(string Code, string Name, string ClosePrice)
        {
            S21DSet.QuoteRow rowQuote = DSetTALRANIA.Quote.FindByCode(Code);
            if (rowQuote == null)
            {
                rowQuote = DSetTALRANIA.Quote.NewQuoteRow();
                rowQuote.Code = Code;
                rowQuote.Name = Name;
                rowQuote.ClosePrice = (int)DSetTALRANIA.doubletryparse(ClosePrice);
                rowQuote.ArrivalSequence = 0;
                try
                {
                    DSetTALRANIA.Quote.AddQuoteRow(rowQuote);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    Console.WriteLine("Error Inserting Quote " + Code);
                }
            }
        }
        private static long createUniqueId(long seed)
        {
            // The high 32 bits come from seed and the low 32 bits from the current time. The two
            // masks do not overlap, so the addition acts as a bitwise OR and never carries. The
            // caller passes DateTime.Now.ToBinary() as seed, so both halves come from nearly the
            // same instant.
            const long highMask = unchecked((long)0xffffffff00000000);
            const long lowMask = unchecked((long)0x00000000ffffffff);
            long id = (seed & highMask);
            id += (DateTime.Now.ToBinary() & lowMask);

            return id;
        }


        /// <summary>
        /// Builds the shared objects in dependency order. The socket comes first, with OnConnected
        /// attached before AddSocket. Next comes the data set that holds the socket, then each
        /// channel bound to the socket and feeding the data set. Last come the local index rows,
        /// which need the data set to exist.
        /// </summary>
        private static void loadStaticObjects()
        {
            /* create aplication unique id */
            long id = createUniqueId(DateTime.Now.ToBinary());

            // init data feed connection
            AllComm = new SecureClientSocket(id, false, false);
            AllComm.OnConnected += AllComm_OnConnected;
            AllComm.AddSocket();

            DSetTALRANIA = new S21DSet();
            DSetTALRANIA.ClientSocket = AllComm;

            // init remote trading connection
            RTradeComm = new RTCommunication();
            RTradeComm.Initialize(AllComm);
            RTradeComm.DataQueue = DSetTALRANIA;

            MInfoComm = new MICommunication();
            MInfoComm.Initialize(AllComm);
            MInfoComm.DataQueue = DSetTALRANIA;

            // init rt realtime info communication
            IqpInfoComm = new IqpCommunication();
            IqpInfoComm.Initialize(AllComm);
            IqpInfoComm.DataQueue = DSetTALRANIA;

            // load local indexs
            LocalIndexsLoader();
        }

        /// <summary>
        /// Seeds the Quote table with one row per sector index, tagged with StockView "AllSector"
        /// and arrival sequence 0. Codes already present are skipped, and add errors are ignored.
        /// </summary>
        private static void LocalIndexsLoader()
        {
            for (int i = 0; i < ListSector.Length; i++)
            {
                string code = ListSector[i];
                string name = ListSectorName[i];
                S21DSet.QuoteRow rowQuote = DSetTALRANIA.Quote.FindByCode(code);
                if (rowQuote == null)
                {
                    rowQuote = DSetTALRANIA.Quote.NewQuoteRow();
                    rowQuote.Code = code;
                    rowQuote.Name = name;
                    rowQuote.StockView = "AllSector";
                    rowQuote.ArrivalSequence = 0;
                    try
                    {
                        DSetTALRANIA.Quote.AddQuoteRow(rowQuote);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Returns 0 for null or unparsable text instead of throwing. Parsing uses the current
        /// culture, which InitializeStaticAssets sets to "." decimals and "," grouping on the
        /// start-up thread, so "1,234.5" gives 1234.5.
        /// </summary>
        public static double doubletryparse(string text)
        {
            double x = 0;
            double.TryParse(text, out x);
            return x;
        }

        /// <summary>
        /// Log Text and Log File
        /// </summary>
        /// <param name="exceptionMessage"></param>
        public static void LogException(string exceptionMessage)
        {
            // The path is relative, so the log folder is created under the process's current
            // directory, which need not be the executable's folder.
            string filePath = "log" + System.IO.Path.DirectorySeparatorChar;
            if(System.IO.Directory.Exists(filePath) == false)
                System.IO.Directory.CreateDirectory(filePath);
            // Names one file per call after the local date and time, to the second.
            filePath += DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log";
            using (System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.OpenOrCreate))
            {
                // Disposing the writer flushes its buffered text into the stream before the using
                // block closes the file.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(fs);
                sw.WriteLine(exceptionMessage);
                sw.Dispose();
            }
        }

        /// <summary>
        /// Resolves the primary and backup host names into servers, keeping the first address of
        /// each. It then starts a connection to servers[idxServer] and stamps lastConnectTime for
        /// WaitToConnect.
        /// </summary>
        public static void InitializingConnection()
        {
            System.Net.IPAddress[] addresses = null;
            try
            {
                addresses = System.Net.Dns.GetHostAddresses("primary.broker.example");
                if (addresses != null && addresses.Length > 0)
                    servers[0] = addresses[0].ToString();
                addresses = System.Net.Dns.GetHostAddresses("backup.broker.example");
                if (addresses != null && addresses.Length > 0)
                    servers[1] = addresses[0].ToString();
            }
            catch
            {
                // If the first lookup throws, addresses is still null, so the app shows a message
                // and exits. If only the second lookup throws, addresses holds the first result,
                // and start-up continues with servers[1] unchanged.
                if (addresses == null)
                {
                    Message("", "No internet connection, please check your network connection");
                    Application.Current.Shutdown();
                    Environment.Exit(0);
                }
            }

            if(servers == null)
            {
                Application.Current.Shutdown();
                Environment.Exit(0);
                return;
            }
            // Whether this connection is up is checked later by WaitToConnect on each timer tick.
            AllComm.Connect(servers[idxServer], ports[idxServer]);
            lastConnectTime = DateTime.Now;
        }

        /// <summary>
        /// Polled on every tick in eStConnecting. Returns true once the socket reports a
        /// connection. Otherwise, once RetryPeriod has passed since the last attempt, it moves to
        /// the next server, wrapping to 0, and reconnects. Example: an attempt on server 0 at 0 s
        /// with no connection by 5 s switches to server 1; still nothing at 10 s switches back to
        /// server 0.
        /// </summary>
        public static bool WaitToConnect()
        {
            if (AllComm.Connected == true)
            {
                return true;
            }

            TimeSpan span = DateTime.Now - lastConnectTime;
            if (span < RetryPeriod)
            {
                return false;
            }

            // Wraps past the end of servers back to index 0, so any number of entries is cycled in
            // turn.
            idxServer++;
            if (idxServer >= servers.Length)
                idxServer = 0;
            AllComm.Disconnect();
            // A short pause between Disconnect and Connect, taken on the calling UI thread.
            System.Threading.Thread.Sleep(10);
            AllComm.Connect(servers[idxServer], ports[idxServer]);
            lastConnectTime = DateTime.Now;
            return false;
        }

        /// <summary>
        /// Toggles between the two servers and reconnects immediately, without updating
        /// lastConnectTime.
        /// </summary>
        public static void ChangeServer()
        {
            if (idxServer == 0)
                idxServer = 1;
            else if (idxServer == 1)
                idxServer = 0;
            AllComm.Disconnect();
            System.Threading.Thread.Sleep(10);
            AllComm.Connect(servers[idxServer], ports[idxServer]);
        }

        /// <summary>
        /// Sends a quote subscription for one code with a broad field list. The framed text goes
        /// out as UTF-8 bytes on the quote-feed path. Unlike RequestOrderbook and
        /// RequestStockQuote, it does not register interest through InterestingOnQuote first.
        /// </summary>
        public static void Subscribe(string StockCodeA)
        {
            IqpProtocolFraming prot = IqpInfoComm.IQPlusFraming;
            /* build subscribe request frame */
            SubscribtionFrameData subData = new SubscribtionFrameData();
            subData.Clear();
            subData.SubscribeStock(StockCodeA);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_CODE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_NAME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OPENING_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_HIGH_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LOW_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_CLOSE_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_VALUE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_PREVIOUS);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_CHANGE);  /*CHANGE*/
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_PERCENT_CHANGE);  /*CHG %*/
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_DONE_TIME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FREQUENCY);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OFFER_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_ORDER_NUM);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OFFER_ORDER_NUM);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_ACQUISITION); // foreign buy
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_DISTRIBUTION); // foreign sell
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_MOVINGAVRG50);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_MOVINGAVRG200);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_ID);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FOREIGN_NETBUY_FREQUENCY);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BOARD_MARKETID);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_O_BEST_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_NAME_DET);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_TRADING_BOARD);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_PREV_BOARD);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_RG_INDEX_PREV_CLOSE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_TICK_SIZE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LIQUIDITY_VALUE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STR_SUSPEND);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STR_MARGIN);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FINANCIAL);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OFFER_VOLUME_TOTAL);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_VOLUME_TOTAL);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_DEPTH);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OFFER_DEPTH);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_DAILY_VWAP); // VWAP
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_SHARE_LISTED);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FOREIGN_SELL_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FOREIGN_SELL_FREQUENCY);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FOREIGN_BUY_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FOREIGN_BUY_FREQUENCY);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LAST_TRADE_TIME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OPEN);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_HIGH);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LOW);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LAST);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_CLOSE_PREV_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LOT_SIZE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_RG_PREV_SHARE_LISTED);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_ID);

            AllComm.SendDataIqp(System.Text.Encoding.UTF8.GetBytes(
                prot.CreateFrame(subData)
            ));
        }

        /// <summary>
        /// Registers interest in the code and subscribes to quote fields, including best-depth
        /// updates and the counter. It then sends a separate best-quote order book request for the
        /// same code.
        /// </summary>
        public static void RequestOrderbook(string StockCodeA)
        {
            IqpInfoComm.InterestingOnQuote(StockCodeA);
            IqpProtocolFraming prot = IqpInfoComm.IQPlusFraming;
            SubscribtionFrameData subData = new SubscribtionFrameData();
            subData.Clear();
            subData.SubscribeStock(StockCodeA);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_CODE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_NAME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OPENING_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_HIGH_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LOW_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_CLOSE_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_VALUE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_PREVIOUS);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_CHANGE); //
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_PERCENT_CHANGE); //
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FREQUENCY);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OFFER_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_ID);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LOT_SIZE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BEST_DEPTH_QUOTE_UPDATE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_COUNTER);

            AllComm.SendDataIqp(System.Text.Encoding.UTF8.GetBytes(
                prot.CreateFrame(subData)
            ));

            RequestBestQuoteOrderBookFrameData rBestQuote = new RequestBestQuoteOrderBookFrameData();

            rBestQuote.StockCode = StockCodeA;
            AllComm.SendDataIqp(System.Text.Encoding.UTF8.GetBytes(
                prot.CreateFrame(rBestQuote)
            ));
        }

        /// <summary>
        /// Non-regular boards are addressed by appending the board to the code: "ABCD" with "TN"
        /// subscribes "ABCDTN", while "RG" keeps the plain code. Interest is registered under that
        /// combined code too.
        /// </summary>
        public static void RequestStockQuote(string StockCodeA, string Board = "RG")
        {
            if (Board != "RG")
                StockCodeA += Board;

            IqpInfoComm.InterestingOnQuote(StockCodeA);
            IqpProtocolFraming prot = IqpInfoComm.IQPlusFraming;

            SubscribtionFrameData subData = new SubscribtionFrameData();
            subData.Clear();
            subData.SubscribeStock(StockCodeA);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_CODE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_NAME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OPENING_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_HIGH_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LOW_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_CLOSE_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_VALUE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_PREVIOUS);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_CHANGE); //
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_ID);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_PERCENT_CHANGE); //
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_DONE_TIME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FREQUENCY);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OFFER_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LOT_SIZE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_MOVINGAVRG200);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_DISTRIBUTION); // foreign sell
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_ACQUISITION); // foreign buy
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_ORDER_NUM);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BEST_DEPTH_QUOTE_UPDATE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_COUNTER);

            AllComm.SendDataIqp(System.Text.Encoding.UTF8.GetBytes(
                prot.CreateFrame(subData)
            ));
        }

        public static void DeinterestingIndexStock(string Code)
        {
            // A code containing "-R" in any letter case gets "TN" appended before its interest is
            // dropped, so "ABCD-R" becomes "ABCD-RTN". Other codes are dropped as given.
            if (Code.ToUpper().Contains("-R"))
                Code += "TN";
            IqpInfoComm.DeinterestingOnQuote(Code);
        }

        /// <summary>
        /// Switches the subscribed index. It returns early while the quote channel is not yet
        /// built. The field list suits indexes: open, high, low, last, previous close and foreign
        /// flows.
        /// </summary>
        public static void RequestIndexQuote(string NewIndex, string LastIndex)
        {
            if (IqpInfoComm == null)
                return;
            // The previous index is dropped unless it is "COMPOSITE" or empty, so the composite
            // index stays subscribed across switches.
            if (LastIndex != "COMPOSITE" && LastIndex != "")
                IqpInfoComm.DeinterestingOnQuote(LastIndex);
            IqpInfoComm.InterestingOnQuote(NewIndex);
            IqpProtocolFraming prot = IqpInfoComm.IQPlusFraming;

            SubscribtionFrameData subData = new SubscribtionFrameData();
            subData.Clear();
            subData.SubscribeStock(NewIndex);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_CODE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_NAME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LAST_TRADE_TIME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OPEN);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_HIGH);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LOW);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_LAST);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_CLOSE_PREV_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_CHANGE); //
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_PERCENT_CHANGE); //
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FREQUENCY);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OFFER_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_PRICE);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FOREIGN_SELL_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FOREIGN_SELL_FREQUENCY);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FOREIGN_BUY_VOLUME);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_FOREIGN_BUY_FREQUENCY);
            subData.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_ID);

            AllComm.SendDataIqp(System.Text.Encoding.UTF8.GetBytes(
                prot.CreateFrame(subData)
            ));
        }

        /// <summary>
        /// Called on each tick in eStRun. Drains the quote, order book, top-20 and trade queues in
        /// that order. An exception skips the remaining queues for that tick and is written to a
        /// log file; the next tick starts again from the first queue.
        /// </summary>
        public static void ProcessQueueDatafeed()
        {
            try
            {
                DSetTALRANIA.ProcessQueueQuote();
                DSetTALRANIA.ProcessQueueBestQuoteOrderBook();
                DSetTALRANIA.ProcessQueueTop20();
                DSetTALRANIA.ProcessQueueTrade();
            }
            catch (Exception x)
            {
                LogException(x.Message + "\r\n" + x.StackTrace);
            }
        }

        /// <summary>
        /// Called in both eStLogin and eStRun, so RT and MI replies, including login results, are
        /// processed before the feed queues start.
        /// </summary>
        public static void ProcessQueueRtMi()
        {
            try
            {
                DSetTALRANIA.ProcessCommandRT();
                DSetTALRANIA.ProcessCommandMI();
            }
            catch (Exception x)
            {
                LogException(x.Message + "\r\n" + x.StackTrace);
            }
        }

        /// <summary>
        /// Keeps a reference count for the live-trade subscription, and only the first caller
        /// subscribes. Each call must be matched by one DeinterestingLivetrade. Example: two
        /// windows call it and the count is 2; one leaves, the count is 1 and the subscription
        /// stays; the second leaves, the count is 0 and it unsubscribes.
        /// </summary>
        public static void InterestingLivetrade()
        {
            if (IqpInfoComm == null)
                return;

            if (interestLivetrade == 0)
                IqpInfoComm.InterestingOnLiveTrade();

            interestLivetrade++;
        }

        public static void DeinterestingLivetrade()
        {
            // Unsubscribes once the count reaches zero or below.
            interestLivetrade--;

            if(interestLivetrade <= 0)
            {
                IqpInfoComm.DeinterestingOnLiveTrade();
            }
        }
        
        // API 
        public static void InitializeStaticAssets()
        {
            // currency culture
            System.Globalization.CultureInfo ci = (System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
            // Works on a clone of the thread culture with "." as decimal and "," as group
            // separator. Parsing and "N0" formatting here then behave the same under any regional
            // setting, and 12500 formats as "12,500". Only the current thread's culture is
            // replaced.
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = ",";
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;

            loadStaticObjects();
        }
        /// <summary>
        /// Disposes the channel wrappers before the socket they share.
        /// </summary>
        public static void DestroyStaticAssets()
        {
            IqpInfoComm.Dispose();
            MInfoComm.Dispose();
            RTradeComm.Dispose();
            AllComm.Dispose();
        }

        /// <summary>
        /// Polls up to 50 times, 100 ms apart (about five seconds), for the count of processes with
        /// this process's name to fall to one. This gives a closing earlier instance time to exit.
        /// Returns true with the list if others remain.
        /// </summary>
        private static bool IsProcessAlreadyRunning(out Process[] processes)
        {
            int maxTries = 50;
            Process[] procs = null;
            while (maxTries-- > 0)
            {
                Process curProc = Process.GetCurrentProcess();
                procs = Process.GetProcessesByName(curProc.ProcessName);
                processes = procs;
                // The list includes this process, so a length of one means no other instance.
                if (procs.Length == 1)
                {
                    return false;
                }

                System.Threading.Thread.Sleep(100);
            }
            processes = procs;
            return true;
        }

        /// <summary>
        /// Returns true when the caller should stop this instance: the user declined, or no process
        /// list was available. Returns false when no other instance runs, or when the user chose to
        /// kill the others.
        /// </summary>
        public static bool IsAlreadyRunningAndNeedToClose()
        {
            Process[] processes;
            if (IsProcessAlreadyRunning(out processes))
            {
                if (MessageBox.Show("This application already running on computer. Close Running Application?", "Confirm :",
                    MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    if (processes != null)
                    {
                        for (int iCur = 0; iCur < processes.Length; iCur++)
                        {
                            // Compares process IDs so that only the other instances are killed,
                            // never this one.
                            if (processes[iCur].Id != Process.GetCurrentProcess().Id)
                                processes[iCur].Kill();
                        }
                    }
                    else
                        return true;
                }
                else
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Empties the order, trade, cash and stock tables. Start-up calls it before the login
        /// window opens.
        /// </summary>
        public static void ClearDataSets()
        {
            DSetTALRANIA.Order.Clear();
            DSetTALRANIA.RT_Trade.Clear();
            DSetTALRANIA.Client_Cash.Clear();
            DSetTALRANIA.Client_Stock.Clear();
        }

        /// <summary>
        /// Only "0" means not suspended; "1", empty, null or any other text counts as suspended.
        /// </summary>
        public static bool CekSuspendStock(string Suspend)
        {
            if (Suspend == "1")
                return true;
            else if (Suspend == "0")
                return false;
            return true;
        }

        /// <summary>
        /// Only "1" means margin; any other value, including null, returns false.
        /// </summary>
        public static bool CekMargin(string Margin)
        {
            if (Margin == "1")
                return true;
            else if (Margin == "0")
                return false;
            return false;
        }

        public static double GetStockLotSize(string stockID)
        {
            return DSetTALRANIA.getLotSize(stockID);
        }

        public static double GetClosePrice(string stockID)
        {
            return DSetTALRANIA.GetClosePrice(stockID);
        }

        /// <summary>
        /// Stored liquidity is a fraction shown as a percentage, so "0.5" gives "50 %". An unknown
        /// stock gives "0 %", as does an unparsable value.
        /// </summary>
        public static string GetLiquidity(string StockID)
        {
            S21DSet.StockRow rowStock = DSetTALRANIA.Stock.FindByStockID(StockID);
            if (rowStock != null)
                return (doubletryparse(rowStock.Liquidity) * 100).ToString() + " %";
            return "0 %";
        }

        /// <summary>
        /// Sends the stock's stored liquidity with the trade-limit request. A stock missing from
        /// the Stock table is sent with "1". An empty client ID sends nothing.
        /// </summary>
        public static void RequestTradeLimit(string ClientID, string StockID = "AALI", string BoardID = "RG")
        {
            if (String.IsNullOrEmpty(ClientID))
                return;
            StockID = StockID.ToUpper();
            String Liquidity = "0";
            var row = DSetTALRANIA.Stock.FindByStockID(StockID);
            if (row != null)
            {
                Liquidity = row.Liquidity;
                RTradeComm.RequestTradeLimitClient(ClientID, Liquidity, StockID, BoardID);
            }
            else
                RTradeComm.RequestTradeLimitClient(ClientID, "1", StockID, BoardID);
        }

        /// <summary>
        /// An empty client or stock ID sends nothing.
        /// </summary>
        public static void RequestStockBalance(string ClientID, string StockID, string Board = "RG")
        {
            if (String.IsNullOrEmpty(ClientID))
                return;
            if (String.IsNullOrEmpty(StockID))
                return;
            RTradeComm.RequestStockBalanceClient(ClientID, StockID, Board);
        }

        /// <summary>
        /// Maps the order-expiry code to a yyyy-MM-dd date. "0" and "S" give today, "6" gives the
        /// date computed from days by Calculatedate, and any other code gives an empty string.
        /// </summary>
        public static string GetExpireTime(string strDateExp, string days)
        {
            string expireTime = "";
            switch (strDateExp)
            {
                case "0":
                    expireTime = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
                case "S":
                    expireTime = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
                case "6":
                    expireTime = Calculatedate(days).ToString("yyyy-MM-dd");
                    break;
            }

            return expireTime;
        }

        /// <summary>
        /// Counts today as day 1, so "3" gives today plus two days and "1" gives today.
        /// double.TryParse writes 0 to count on failure, so empty or non-numeric text yields
        /// AddDays(-1).
        /// </summary>
        public static DateTime Calculatedate(string value)
        {
            DateTime retvalue;
            retvalue = DateTime.Now;
            double count = 1;
            double.TryParse(value, out count);
            retvalue = DateTime.Now.AddDays(count - 1);
            return retvalue;
        }

        /// <summary>
        /// Builds a limit order for the RG board from the client's stored attributes and sends it
        /// on the RT path. It then records the order in the data set and pauses 15 ms on the
        /// calling thread. An unknown client shows a message and returns before ClientOrderId is
        /// used. Invalid numeric text parses to 0.
        /// </summary>
        public static void SendOrder(string ClientID, string BuySell, string StockID, string thePrice, string theQty, string theLimit = "0", string theBal = "0", string OrderExpire = "0", string day = "0", string TotalCounterSplit = "0", bool basketOrder = false, string basketSendTime = "00:00:00")
        {
            // get client datarow
            S21DSet.ClientRow clientRow = DSetTALRANIA.Client.FindByClientID(ClientID);
            // Returns at this point when the client ID is not in the Client table; no frame is
            // sent and ClientOrderId keeps its value.
            if (clientRow == null)
            {
                Message("", "Client not Valid!!!");
                return;
            }

            double nPrice = doubletryparse(thePrice);
            double nQty = doubletryparse(theQty);
            double nLimit = doubletryparse(theLimit);
            double nBal = doubletryparse(theBal);

            // Price and lot use "N0", which rounds to a whole number and inserts group separators
            // under the start-up culture, so "1234.6" becomes "1,235". OldLot uses plain ToString
            // and keeps "1234.6". ClientOrderId++ hands out the current value and then advances
            // it.
            RTOrderSaveDataRequest rt = new RTOrderSaveDataRequest
            {
                OrderId = "0",
                ClientOrderId = (ClientOrderId++).ToString(),
                MarketOrderId = "0",
                OrderDate = DateTime.Now.Date.ToString("MM/dd/yy"),
                MarketId = "BEJ",
                BoardId = "RG",
                BrokerId = "",
                BuySell = BuySell, //  set from parameter buysell or sell
                OrderType = "LO",
                OrderExpire = OrderExpire, // "0" = day, "6" = date, "S"=GTC 
                ExpireTime = GetExpireTime(OrderExpire, day),
                StockId = StockID, //  set from variable stockid needed
                StockType = "RG",
                StockOptionId = "",
                Scriptless = "1",
                LotInShare = GetStockLotSize(StockID).ToString(),
                Advertisement = "0",
                ClientId = ClientID, // set from variable client needed, on client text box event changed
                InvestorType = clientRow.Nationality,
                CurrencyId = "IDR",
                CounterpartUserId = "",
                CounterpartInvestorType = clientRow.Nationality,
                OrderPrice = nPrice.ToString("N0"), //  set from variable price needed
                OrderLot = nQty.ToString("N0"), //   set from variable qty needed
                BasketOrder = basketOrder ? "1" : "0",
                BasketSendTime = basketSendTime, //
                OrderStatus = "o",
                TradeLimit = nLimit.ToString(), //  set from variable limit needed, on client text box event changed
                StockBalance = nBal.ToString(),
                OverLimit = "0", //  set from variable stock balance needed
                Short = "0",
                ClientOfficeId = clientRow.OfficeID,
                SalesId = clientRow.SalesPersonID,
                DealerId = clientRow.DealerID,
                ControllerId = clientRow.ControllerID,
                DoneVolume = "0",
                EntryTime = DateTime.Now.ToString("HH:mm:ss"),
                EntryBy = DSetTALRANIA.LoginData.UserId,
                EntryTerminal = DSetTALRANIA.LoginData.TerminalId,
                SaveStatus = "O",
                UserId = DSetTALRANIA.LoginData.UserId,
                NewClientId = ClientID,
                NewInvestorType = clientRow.Nationality,
                NewTradeLimit = "0",
                NewOverLimit = "0",
                Liquidity = "0",
                CurrentRatio = "0",
                Counter = "0",
                TotalCounterSplit = TotalCounterSplit,
                OldLot = nQty.ToString(),
                PrevOrderId = "0",
                ComplianceID = clientRow.ComplianceID
            };

            // Sends the frame first; AddDataOrder then adds the local copy from the same request
            // object.
            AllComm.SendDataRT(_RTframing.CreateFrame(rt));

            DSetTALRANIA.AddDataOrder(rt);
            System.Threading.Thread.Sleep(15);
        }

        /// <summary>
        /// Same as SendOrder except that BoardId is "TN"; StockType stays "RG".
        /// </summary>
        public static void SendOrderTN(string ClientID, string BuySell, string StockID, string thePrice, string theQty, string theLimit = "0", string theBal = "0", string OrderExpire = "0", string day = "0", string TotalCounterSplit = "0", bool basketOrder = false, string basketSendTime = "00:00:00")
        {
            // get client datarow
            S21DSet.ClientRow clientRow = DSetTALRANIA.Client.FindByClientID(ClientID);
            if (clientRow == null)
            {
                Message("", "Client not Valid!!!");
                return;
            }

            double nPrice = doubletryparse(thePrice);
            double nQty = doubletryparse(theQty);
            double nLimit = doubletryparse(theLimit);
            double nBal = doubletryparse(theBal);

            RTOrderSaveDataRequest rt = new RTOrderSaveDataRequest
            {
                OrderId = "0",
                ClientOrderId = (ClientOrderId++).ToString(),
                MarketOrderId = "0",
                OrderDate = DateTime.Now.Date.ToString("MM/dd/yy"),
                MarketId = "BEJ",
                BoardId = "TN",
                BrokerId = "",
                BuySell = BuySell, //  set from parameter buysell or sell
                OrderType = "LO",
                OrderExpire = OrderExpire, // "0" = day, "6" = date, "S"=GTC 
                ExpireTime = GetExpireTime(OrderExpire, day),
                StockId = StockID, //  set from variable stockid needed
                StockType = "RG",
                StockOptionId = "",
                Scriptless = "1",
                LotInShare = GetStockLotSize(StockID).ToString(),
                Advertisement = "0",
                ClientId = ClientID, // set from variable client needed, on client text box event changed
                InvestorType = clientRow.Nationality,
                CurrencyId = "IDR",
                CounterpartUserId = "",
                CounterpartInvestorType = clientRow.Nationality,
                OrderPrice = nPrice.ToString("N0"), //  set from variable price needed
                OrderLot = nQty.ToString("N0"), //   set from variable qty needed
                BasketOrder = basketOrder ? "1" : "0",
                BasketSendTime = basketSendTime, //
                OrderStatus = "o",
                TradeLimit = nLimit.ToString(), //  set from variable limit needed, on client text box event changed
                StockBalance = nBal.ToString(),
                OverLimit = "0", //  set from variable stock balance needed
                Short = "0",
                ClientOfficeId = clientRow.OfficeID,
                SalesId = clientRow.SalesPersonID,
                DealerId = clientRow.DealerID,
                ControllerId = clientRow.ControllerID,
                DoneVolume = "0",
                EntryTime = DateTime.Now.ToString("HH:mm:ss"),
                EntryBy = DSetTALRANIA.LoginData.UserId,
                EntryTerminal = DSetTALRANIA.LoginData.TerminalId,
                SaveStatus = "O",
                UserId = DSetTALRANIA.LoginData.UserId,
                NewClientId = ClientID,
                NewInvestorType = clientRow.Nationality,
                NewTradeLimit = "0",
                NewOverLimit = "0",
                Liquidity = "0",
                CurrentRatio = "0",
                Counter = "0",
                TotalCounterSplit = TotalCounterSplit,
                OldLot = nQty.ToString(),
                PrevOrderId = "0",
                ComplianceID = clientRow.ComplianceID
            };

            AllComm.SendDataRT(_RTframing.CreateFrame(rt));

            DSetTALRANIA.AddDataOrder(rt);
            System.Threading.Thread.Sleep(15);
        }

        /// <summary>
        /// Amends an existing order. It reads the order by OrderID and builds a request carrying
        /// the new price and lot. It then marks the local row "A", sends and records the request,
        /// and finally requests the full order list again.
        /// </summary>
        public static void SendAmendOrder(string OrderID, string NewPrice, string NewQty, string TradeLimit, string Balance, int count = 0)
        {
            // get selected order
            S21DSet.OrderRow[] orders = (S21DSet.OrderRow[])(DSetTALRANIA.Order.Select("OrderID = '" + OrderID + "'"));
            // OrderID is inserted into a DataTable filter string. When no row matches, a message
            // is shown and nothing is sent.
            if (orders == null || orders.Length == 0)
            {
                Message("", "Order not Valid!!!");
                return;
            }

            // get order
            S21DSet.OrderRow order = orders[0];
            // get client datarow
            S21DSet.ClientRow clientRow = DSetTALRANIA.Client.FindByClientID(order.ClientID);
            // set compliance id
            string complianceId = "123456789054321";
            // Without a client row the fixed fallback compliance ID is kept. The office, sales,
            // dealer, controller and new investor type fields then go out as null through the ?.
            // operator.
            if (clientRow != null)
            {
                complianceId = clientRow.ComplianceID;
            }

            // In the request below, TradeLimit is sent only for buys and StockBalance only for
            // sells, with "0" otherwise. SaveStatus is "a" when the order's status is "B" and "A"
            // for any other status. NewPrice and NewQty are sent exactly as given, without the
            // "N0" formatting that new orders use.
            double oldprice = order.OrderPrice;
            // common attribute
            RTOrderSaveDataRequest rt = new RTOrderSaveDataRequest
            {
                OrderId = order.OrderID.ToString(),
                ClientOrderId = (ClientOrderId++).ToString(),
                MarketOrderId = order.MarketOrderID,
                OrderDate = DateTime.Now.ToString("MM/dd/yy"),
                MarketId = order.MarketID,
                BoardId = order.BoardID,
                BrokerId = "",
                BuySell = order.BuySell,
                OrderType = "LO",
                OrderExpire = order.OrderExpire, // "0" = day, "6" = date, "S"=GTC 
                ExpireTime = order.ExpireTime,
                StockId = order.StockID,
                StockType = "",
                StockOptionId = "",
                Scriptless = "1",
                LotInShare = order.LotInShare,
                Advertisement = "0",
                ClientId = order.ClientID,
                InvestorType = order.InvestorType,
                CurrencyId = "IDR",
                CounterpartUserId = "",
                CounterpartInvestorType = "",
                OrderPrice = NewPrice,
                OrderLot = NewQty,
                BasketOrder = (order.BasketOrder == "Y" ? "1" : "0"),
                BasketSendTime = "00:00:00",
                OrderStatus = order.OrderStatus,
                TradeLimit = (order.BuySell == "B") ? TradeLimit : "0",
                StockBalance = (order.BuySell == "S") ? Balance : "0",
                OverLimit = "0",
                Short = "0",
                ClientOfficeId = clientRow?.OfficeID,
                SalesId = clientRow?.SalesPersonID,
                DealerId = clientRow?.DealerID,
                ControllerId = clientRow?.ControllerID,
                DoneVolume = order.DoneVolume.ToString(),
                EntryTime = DateTime.Now.ToString("HH:mm:ss"),
                EntryBy = DSetTALRANIA.LoginData.UserId,
                EntryTerminal = DSetTALRANIA.LoginData.TerminalId,
                SaveStatus = (order.OrderStatus == "B") ? "a" : "A",
                UserId = DSetTALRANIA.LoginData.UserId,
                NewClientId = order.ClientID,
                NewInvestorType = clientRow?.Nationality,
                NewTradeLimit = TradeLimit,
                NewOverLimit = "0",
                Liquidity = GetLiquidity(order.StockID),
                CurrentRatio = "0",
                Counter = "0",
                TotalCounterSplit = "1",
                OldLot = order.OrderLot.ToString(),
                PrevOrderId = order.OrderID.ToString(),
                ComplianceID = complianceId
            };

            // The local row is changed and committed before the frame is sent.
            order.OrderStatus = "A";
            order.LastUpdate = DateTime.Now.ToString("HH:mm:ss");

            // AcceptChanges commits every pending edit in the Order table, not only this row.
            DSetTALRANIA.Order.AcceptChanges();

            AllComm.SendDataRT(_RTframing.CreateFrame(rt));
            DSetTALRANIA.AddDataOrder(rt);
            System.Threading.Thread.Sleep(15);
            RequestAllOrder();
        }

        /// <summary>
        /// Sends an advertisement order on the NG board. Advertisement is "1", expiry is always
        /// today, and liquidity comes from GetLiquidity. theLimit and theBal are passed through as
        /// text without parsing.
        /// </summary>
        public static void SendOrderAdv(string ClientID, string BuySell, string StockID, string thePrice, string theQty, string theLimit = "0", string theBal = "0")
        {
            // get client datarow
            S21DSet.ClientRow clientRow = DSetTALRANIA.Client.FindByClientID(ClientID);
            if (clientRow == null)
            {
                Message("", "Client not Valid!!!");
                return;
            }

            double nPrice = doubletryparse(thePrice);
            double nQty = doubletryparse(theQty);
            
            RTOrderSaveDataRequest rt = new RTOrderSaveDataRequest
            {
                OrderId = "0",
                ClientOrderId = (ClientOrderId++).ToString(),
                MarketOrderId = "0",
                OrderDate = DateTime.Now.Date.ToString("MM/dd/yy"),
                MarketId = "BEJ",
                BoardId = "NG",
                BrokerId = "",
                BuySell = BuySell, //  set from parameter buysell or sell
                OrderType = "LO",
                OrderExpire = "0", // "0" = day, "6" = date, "S"=GTC 
                ExpireTime = GetExpireTime("0",""),
                StockId = StockID, //  set from variable stockid needed
                StockType = "RG",
                StockOptionId = "",
                Scriptless = "1",
                LotInShare = GetStockLotSize(StockID).ToString(),
                Advertisement = "1",
                ClientId = ClientID, // set from variable client needed, on client text box event changed
                InvestorType = clientRow.Nationality,
                CurrencyId = "IDR",
                CounterpartUserId = "",
                CounterpartInvestorType = clientRow.Nationality,
                OrderPrice = nPrice.ToString("N0"), //  set from variable price needed
                OrderLot = nQty.ToString("N0"), //   set from variable qty needed
                BasketOrder = "0",
                BasketSendTime = "00:00:00",
                OrderStatus = "o",
                TradeLimit = theLimit, //  set from variable limit needed, on client text box event changed
                StockBalance = theBal,
                OverLimit = "0", //  set from variable stock balance needed
                Short = "0",
                ClientOfficeId = clientRow.OfficeID,
                SalesId = clientRow.SalesPersonID,
                DealerId = clientRow.DealerID,
                ControllerId = clientRow.ControllerID,
                DoneVolume = "0",
                EntryTime = DateTime.Now.ToString("HH:mm:ss"),
                EntryBy = DSetTALRANIA.LoginData.UserId,
                EntryTerminal = DSetTALRANIA.LoginData.TerminalId,
                SaveStatus = "O",
                UserId = DSetTALRANIA.LoginData.UserId,
                NewClientId = ClientID,
                NewInvestorType = clientRow.Nationality,
                NewTradeLimit = "0",
                NewOverLimit = "0",
                Liquidity = GetLiquidity(StockID),
                CurrentRatio = "0",
                Counter = "0",
                TotalCounterSplit = "0",
                OldLot = nQty.ToString("N0"),
                PrevOrderId = "0",
                ComplianceID = clientRow.ComplianceID
            };

            AllComm.SendDataRT(_RTframing.CreateFrame(rt));

            DSetTALRANIA.AddDataOrder(rt);
            System.Threading.Thread.Sleep(15);
        }

        /// <summary>
        /// Sends a negotiated order on the NG board for a share count rather than lots, with
        /// Counter and TotalCounterSplit set to "1".
        /// </summary>
        public static void SendOrderNG(string ClientID, string BuySell, string StockID, string thePrice, string theShare, bool? chkAutoConfirm, bool? chkFop, string Settle, string theLimit = "0", string theBal = "0")
        {
            // get client datarow
            S21DSet.ClientRow clientRow = DSetTALRANIA.Client.FindByClientID(ClientID);
            if (clientRow == null)
            {
                Message("", "Client not Valid!!!");
                return;
            }

            double nPrice = doubletryparse(thePrice);
            double nShare = doubletryparse(theShare);

            RTOrderSaveDataRequest rt = new RTOrderSaveDataRequest
            {
                OrderId = "0",
                ClientOrderId = (ClientOrderId++).ToString(),
                MarketOrderId = "0",
                OrderDate = DateTime.Now.Date.ToString("MM/dd/yy"),
                MarketId = "BEJ",
                BoardId = "NG",
                BrokerId = "",
                BuySell = BuySell, //  set from parameter buysell or sell
                OrderType = "LO",
                OrderExpire = "0", // "0" = day, "6" = date, "S"=GTC 
                ExpireTime = GetExpireTime("0", ""),
                StockId = StockID, //  set from variable stockid needed
                StockType = "RG",
                StockOptionId = "",
                Scriptless = "1",
                LotInShare = GetStockLotSize(StockID).ToString(),
                Advertisement = "0",
                ClientId = ClientID, // set from variable client needed, on client text box event changed
                InvestorType = clientRow.Nationality,
                CurrencyId = "IDR",
                CounterpartUserId = "",
                CounterpartInvestorType = clientRow.Nationality,
                OrderPrice = nPrice.ToString("N0"), //  set from variable price needed
                OrderLot = nShare.ToString("N0"), //   set from variable shares needed
                BasketOrder = "0",
                BasketSendTime = "00:00:00",
                OrderStatus = "o",
                TradeLimit = theLimit, //  set from variable limit needed, on client text box event changed
                StockBalance = theBal,
                OverLimit = "0", //  set from variable stock balance needed
                Short = "0",
                ClientOfficeId = clientRow.OfficeID,
                SalesId = clientRow.SalesPersonID,
                DealerId = clientRow.DealerID,
                ControllerId = clientRow.ControllerID,
                DoneVolume = "0",
                EntryTime = DateTime.Now.ToString("HH:mm:ss"),
                EntryBy = DSetTALRANIA.LoginData.UserId,
                EntryTerminal = DSetTALRANIA.LoginData.TerminalId,
                SaveStatus = "O",
                UserId = DSetTALRANIA.LoginData.UserId,
                NewClientId = ClientID,
                NewInvestorType = clientRow.Nationality,
                NewTradeLimit = "0",
                NewOverLimit = "0",
                Liquidity = GetLiquidity(StockID),
                CurrentRatio = "0",
                Counter = "1",
                TotalCounterSplit = "1",
                OldLot = nShare.ToString("N0"),
                PrevOrderId = "0",
                ComplianceID = clientRow.ComplianceID
            };

            // A true auto-confirm flag appends "*" to NewClientId. A null flag counts as false,
            // because only == true passes.
            if (chkAutoConfirm == true)
                rt.NewClientId = ClientID + "*";

            // ExecInst carries the settlement: "FOP:" plus Settle when chkFop is true, otherwise
            // "VP:" plus Settle, which includes a null chkFop.
            rt.ExecInst = "";
            if (chkFop == true)
                rt.ExecInst = "FOP:" + Settle;
            else
                rt.ExecInst = "VP:" + Settle;
            AllComm.SendDataRT(_RTframing.CreateFrame(rt));

            DSetTALRANIA.AddDataOrder(rt);
            System.Threading.Thread.Sleep(15);
        }

        /// <summary>
        /// Withdraws an order by ID; an unknown ID returns silently without a message.
        /// </summary>
        public static void SendWithdrawOrder(string OrderID)
        {
            // get selected order
            S21DSet.OrderRow[] orders = (S21DSet.OrderRow[])(DSetTALRANIA.Order.Select("OrderID = '" + OrderID + "'"));
            if (orders == null || orders.Length == 0)
                return;

            RTOrderWithdrawData rt = new RTOrderWithdrawData
            {
                OrderId = OrderID,
                Status = orders[0].OrderStatus,
                UserId = DSetTALRANIA.LoginData.UserId,
                TerminalId = DSetTALRANIA.LoginData.TerminalId
            };
            List<RTData> frs = new List<RTData>();
            frs.Add(rt);
            // The request has already captured the old status, so marking the row "w" and
            // deselecting it changes only the local copy.
            orders[0].OrderStatus = "w";
            orders[0].Selected = false;

            DSetTALRANIA.Order.AcceptChanges();

            for (int i = 0; i < frs.Count; i++)
                AllComm.SendDataRT(_RTframing.CreateFrame(frs[i]));
        }

        /// <summary>
        /// Passes the logged-in user and StatusUser to the RT channel.
        /// </summary>
        public static void RequestAllOrder()
        {
            RTradeComm.RequestAllOrder(DSetTALRANIA.LoginData.UserId, StatusUser);
        }

        public static void RequestAllRTTradeData(string WithOutCPFirm = "0")
        {
            // Asks the MI channel for the user's trades, passing a fixed "4", an empty argument,
            // and WithOutCPFirm unchanged.
            MInfoComm.RequestAllRTTradeData(DSetTALRANIA.LoginData.UserId,"4","",WithOutCPFirm);
        }

        public static void RequestClientCash(string ClientID)
        {
            string sales = "0";
            string dealer = "0";
            string controller = "0";
            // The LIKE filter matches any user ID that contains the login ID, and only the first
            // match is read. Without a match, sales, dealer and controller stay "0".
            S21DSet.RTUserRow[] rows = (S21DSet.RTUserRow[])DSetTALRANIA.RTUser.Select("UserID Like '%" + DSetTALRANIA.LoginData.UserId + "%'");
            if (rows != null && rows.Length > 0)
            {
                sales = rows[0].AsSales;
                dealer = rows[0].AsDealer;
                controller = rows[0].AsController;
            }
            var rowClient = DSetTALRANIA.Client.FindByClientID(ClientID);
            // The request is sent only for a known client and uses that row's own ClientID and
            // OfficeID.
            if (rowClient != null)
            RTradeComm.RequestClientPositionPortfolio(DateTime.Now.ToString("MM/dd/yy"), DSetTALRANIA.LoginData.UserId, sales, dealer, controller, "0", "0", rowClient.ClientID, rowClient.OfficeID);
        }

        public static void RequestClientPortfolioDetail(string ClientID)
        {
            RTradeComm.RequestClientPortfolioDetail(DateTime.Now, ClientID);
        }

        /// <summary>
        /// Both ratio requests use a fresh framing object and send through the RT channel's own
        /// socket.
        /// </summary>
        public static void RequestCurrentRatio(string ClientID)
        {
            var rt = new RTCurrentRatioRequest
            {
                ClientID = ClientID
            };

            var framing = new RemoteTradingFraming();
            RTradeComm.ClientSocket.SendDataRT(framing.CreateFrame(rt));
        }

        public static void RequestPotentialRatio(string ClientID, string WithdrawCash)
        {
            // The potential-ratio request always sends liquidity "0".
            var rt = new RTPotentialRatioRequest
            {
                ClientID = ClientID,
                Withdraw = WithdrawCash,
                Liquidity = "0"
            };

            var framing = new RemoteTradingFraming();
            RTradeComm.ClientSocket.SendDataRT(framing.CreateFrame(rt));
        }

        /// <summary>
        /// Sends a HEAD request and returns true only for status 200. GetResponse throws for error
        /// statuses such as 404, and that, like any other failure, returns false.
        /// </summary>
        public static bool RemoteFileExists(string url)
        {
            try
            {
                //Creating the HttpWebRequest
                System.Net.HttpWebRequest request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
                //Setting the Request method HEAD, you can also use GET too.
                request.Method = "HEAD";
                //Getting the Web Response.
                System.Net.HttpWebResponse response = request.GetResponse() as System.Net.HttpWebResponse;
                //Returns TURE if the Status code == 200
                response.Close();
                return (response.StatusCode == System.Net.HttpStatusCode.OK);
            }
            catch
            {
                //Any exception will returns false.
                return false;
            }
        }

        /// <summary>
        /// Replaces any existing sort with one on the chosen column's SortMemberPath. It clears the
        /// sort arrow on every column, sets it on the chosen one, and refreshes the items. A
        /// columnIndex outside the column list throws.
        /// </summary>
        public static void SortDataGrid(System.Windows.Controls.DataGrid dataGrid, int columnIndex = 0, System.ComponentModel.ListSortDirection sortDirection = System.ComponentModel.ListSortDirection.Ascending)
        {
            var column = dataGrid.Columns[columnIndex];
            dataGrid.Items.SortDescriptions.Clear();
            dataGrid.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, sortDirection));

            //Update sort direction
            foreach (var col in dataGrid.Columns)
            {
                col.SortDirection = null;
            }
            column.SortDirection = sortDirection;

            // Refresh items to display sort
            dataGrid.Items.Refresh();
        }

        /// <summary>
        /// Splits a lot quantity into pieces of at most MaxLotPerOrder, rounding the piece count
        /// up. Example: 120000 gives 2.4 and so three pieces, 50000, 50000 and 20000. 100000 gives
        /// exactly 2 and two pieces. 0 gives an empty array.
        /// </summary>
        public static double[] GetSplitMaxLot(double Qty)
        {
            int split = 0;
            double conv = (Qty / MaxLotPerOrder);
            split = (int)Math.Floor(conv);
            if (conv > split)
                split++;

            double[] data = new double[split];
            for (int i = 0; i < split; i++)
            {
                if (Qty > MaxLotPerOrder)
                {
                    data[i] = MaxLotPerOrder;
                    Qty -= MaxLotPerOrder;
                }
                else
                {
                    data[i] = Qty;
                    Qty = 0;
                }
            }
            return data;
        }

        /// <summary>
        /// Splits evenly. Each piece but the last is Qty / MaxSplit rounded by Math.Round, which
        /// rounds halves to even. Example: 10 in 3 gives 3, 3, 4; 5 in 2 gives 2.5, rounded to 2,
        /// so 2 and 3. MaxSplit 0 gives an empty array.
        /// </summary>
        public static double[] GetSplitNormal(double Qty, int MaxSplit)
        {
            double[] data = new double[MaxSplit];
            double qty = Qty;
            for (int i = 0; i < MaxSplit; i++)
            {
                // The last slot takes whatever remains, so the pieces always add up to Qty despite
                // rounding.
                if (i == (MaxSplit - 1))
                    data[i] = qty;
                else
                    data[i] = Math.Round(Qty / MaxSplit, 0);
                qty -= data[i];
            }
            return data;
        }

        /// <summary>
        /// Splits into up to MaxSplit random pieces. Example: 100 in 4 has an even share of 25,
        /// minRand 13 and maxRand 38, and Random.Next excludes the upper bound, so each piece is 13
        /// to 37. A draw at or above what remains, or reaching the last slot, takes the whole
        /// remainder and ends the loop, which leaves any later slots at 0.
        /// </summary>
        public static double[] GetSplitRandom(double Qty, int MaxSplit)
        {
            double[] data = new double[MaxSplit];
            // minRand is half the integer share plus 1. maxRand is the share plus minRand, so
            // maxRand >= minRand holds for any non-negative Qty.
            int minRand = ((int)Qty / MaxSplit) / 2 + 1;
            int maxRand = ((int)Qty / MaxSplit) + minRand;
            double rand;
            for (int i = 0; i < MaxSplit; i++)
            {
                if (maxRand >= minRand)
                {
                    // Each slot seeds Random with its own index, so the same Qty and MaxSplit give
                    // the same split on every call.
                    Random rnd = new Random(i);
                    rand = rnd.Next(minRand, maxRand);
                }
                else
                {
                    rand = Qty;
                }
                if (rand >= Qty || (i + 1) == MaxSplit)
                {
                    data[i] = Qty;
                    Qty = 0;
                    // Setting i to the last index lets the loop's increment end it.
                    i = MaxSplit - 1;
                }
                else
                {
                    data[i] = rand;
                    Qty -= rand;
                }
            }
            return data;
        }

        /// <summary>
        /// Writes the text to a file under a "data" folder beside the executable, replacing earlier
        /// content and creating the folder if needed. Errors are swallowed.
        /// </summary>
        public static void SaveData(string name, string data)
        {
            try
            {
                string currentdir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                string folder = currentdir + System.IO.Path.DirectorySeparatorChar + "data" + System.IO.Path.DirectorySeparatorChar;
                if (System.IO.Directory.Exists(folder) == false)
                    System.IO.Directory.CreateDirectory(folder);

                string DataPath = folder + name;
 
                System.IO.File.WriteAllText(DataPath, data);
            }
            catch { }
        }

        /// <summary>
        /// Reads the whole file from the same data folder, or returns "" when the file is absent.
        /// There is no try block, so read errors reach the caller.
        /// </summary>
        public static string LoadData(string name)
        {
            string data = "";
            string currentdir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            string folder = currentdir + System.IO.Path.DirectorySeparatorChar + "data" + System.IO.Path.DirectorySeparatorChar;
            string DataPath = folder + name;
            bool FileExists = System.IO.File.Exists(DataPath);
            if (FileExists)
            {
                data = System.IO.File.ReadAllText(DataPath);
            }
            return data;
        }

        /// <summary>
        /// Adds data as one line, creating the file first when needed. Errors are swallowed.
        /// </summary>
        public static void AppendData(string name, string data)
        {
            try
            {
                string currentdir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                string folder = currentdir + System.IO.Path.DirectorySeparatorChar + "data" + System.IO.Path.DirectorySeparatorChar;
                if (System.IO.Directory.Exists(folder) == false)
                    System.IO.Directory.CreateDirectory(folder);

                string DataPath = folder + name;
                if (!System.IO.File.Exists(DataPath))
                {
                    using (System.IO.StreamWriter sw = System.IO.File.CreateText(DataPath))
                    {
                        sw.WriteLine(data);
                    }
                }
                else
                {
                    using (System.IO.StreamWriter sw = System.IO.File.AppendText(DataPath))
                    {
                        sw.WriteLine(data);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Shows a topmost modal notification and blocks the caller until it is closed. The timer
        /// flag is passed on to the window's SetMessage.
        /// </summary>
        public static void Message(string theTitle, string theMessage, bool timer = false)
        {
            Notifikasi notif = new Notifikasi();
            notif.SetMessage(theTitle, theMessage, timer);
            notif.Topmost = true;
            notif.ShowDialog();
        }

        /// <summary>
        /// Start-up runs in this order: culture and shared objects first, then the first connection
        /// and the cleared tables. After that come the 100 ms state-machine timer, the login
        /// window, the message handler, a clock-based ClientOrderId, and a framework check.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            App.InitializeStaticAssets();
            App.InitializingConnection();
            App.ClearDataSets();

            tmrCoreProcess.Interval = new TimeSpan(0, 0, 0, 0, 100);
            tmrCoreProcess.Tick += TmrCoreProcess_Tick;
            tmrCoreProcess.Start();

            Login w = new Login();
            w.Show();

            // Messages the data set raises before this line runs do not reach the handler.
            DSetTALRANIA.OnMessage += DSetTALRANIA_OnMessage;
            DateTime now = DateTime.Now;
            // Seeds ClientOrderId from the clock with fixed multipliers: seconds, minutes × 60,
            // hours × 3600, day × 86400, month × 2678400 (31 days) and years past a base year ×
            // 32140800. No lower unit can reach the next unit's step, so a later start always
            // gives a larger seed.
            ClientOrderId = now.Second + now.Minute * 60 + now.Hour * 3600 + now.Day * 24 * 3600 + now.Month * 24 * 31 * 3600 + (now.Year - 2020) * 12 * 24 * 31 * 3600;
            if (Is462Installed() == false)
                Message("", ".NET Framework Version 4.6.2 is required");
        }

        /// <summary>
        /// Returns whether the assembly-qualified type name resolves. Type.GetType returns null
        /// rather than throwing when the type cannot be found.
        /// </summary>
        private static bool Is462Installed()
        {
            return Type.GetType("System.Security.Cryptography.AesCng, System.Core, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089") != null;
        }

        /// <summary>
        /// Routes server messages. Texts containing "nego" in any case are ignored. Not-logged-on
        /// texts trigger Relogin, and "[999]" may force a shutdown. Password and PIN replies are
        /// shown only while a change is pending, and any other text is shown. The tests run in this
        /// order, so a text containing both "PASSWORD" and "PIN" is handled as a password reply.
        /// </summary>
        private void DSetTALRANIA_OnMessage(object sender, RTMessageEventArgs e)
        {
            if (e.Message.ToLower().Contains("nego"))
                return;

            string msg = e.Message;
            if (msg.Length <= 0 || String.IsNullOrEmpty(msg))
                return;

            if (msg.Contains("You are not logged on to this server."))
                App.Relogin();
            else if(msg.Contains("You still not login"))
                App.Relogin();
            else if (msg.Contains("[999]")) //You already login with same user ID on another terminal
            {
                string UserID = DSetTALRANIA.LoginData.UserId;
                string Terminal = "";
                // The message is split on carriage returns, with fields 1, 2 and 4 holding the
                // user, terminal and text. With two fields or fewer, UserID stays the logged-in
                // user and Terminal stays empty. The shutdown branch then still runs whenever the
                // own terminal ID is not empty.
                string[] fields = msg.Split('\r');
                if (fields.Length > 2)
                {
                    UserID = fields[1];
                    Terminal = fields[2];
                    msg = fields[4];
                }
                // Same user on another terminal: the socket is closed and disposed, both messages
                // are shown, and ProgramState becomes eStStop, so the next tick shuts the
                // application down.
                if (UserID == DSetTALRANIA.LoginData.UserId && Terminal != DSetTALRANIA.LoginData.TerminalId)
                {
                    AllComm.Disconnect();
                    AllComm.Dispose();
                    Message("", msg);
                    Message("", "UserId Anda telah digunakan Login di Terminal Lain.");
                    forceShutDown = true;
                    App.ProgramState = App.eProgramState.eStStop;
                }
            }
            else if (msg.ToUpper().Contains("PASSWORD")) 
            {
                // Replies containing the word are ignored unless a password change is pending, and
                // the flag is cleared after the first such reply.
                if(isChangePass)
                {
                    isChangePass = false;
                    // A successful reply replaces the stored password, so later Relogin calls use
                    // the new one.
                    if (msg.ToUpper().Contains("SUCCESS"))
                    {
                        DSetTALRANIA.LoginData.Password = NewPass;
                        NewPass = "";
                    }

                    Message("", msg);
                }
            }
            else if (msg.ToUpper().Contains("PIN"))
            {
                // PIN replies are shown only while a PIN change is pending, and the flag is
                // cleared after the first such reply.
                if (isChangePIN)
                {
                    isChangePIN = false;
                    Message("", msg);
                }
            }
            else
            {
                Message("", msg);
            }
        }
        private void TmrCoreProcess_Tick(object sender, EventArgs e)
        {

            // Each 100 ms tick serves the current state. eStLogin serves only the RT and MI
            // queues, and eStRun adds the datafeed queues. eStStop disconnects, disposes the
            // channels, stops this timer and shuts the application down.
            switch (ProgramState)
            {
                case eProgramState.eStStart:
                    ProgramState = eProgramState.eStConnecting;
                    break;

                case eProgramState.eStConnecting:
                    if (WaitToConnect())
                    {
                        ProgramState = eProgramState.eStLogin;
                    }
                    break;

                case eProgramState.eStLogin:
                    ProcessQueueRtMi();
                    break;

                case eProgramState.eStRun:
                    ProcessQueueDatafeed();
                    ProcessQueueRtMi();
                    break;

                case eProgramState.eStStop:
                    AllComm.Disconnect();
                    AllComm.Dispose();
                    App.DestroyStaticAssets();
                    tmrCoreProcess.Stop();
                    Application.Current.Shutdown();
                    break;
            }
        }

        /// <summary>
        /// Sums the unfilled value of the client's buy orders for one stock whose status is "O" or
        /// "P": price times (order volume minus done volume). Example: price 1000, volume 500 and
        /// done 200 add 300000. Sell orders and other statuses are skipped.
        /// </summary>
        public static double getBidAmount(string ClientID, string StockID)
        {
            double result = 0;
            // The client and stock IDs are placed inside single quotes in the DataTable filter
            // text.
            S21DSet.OrderRow[] orders = (S21DSet.OrderRow[])(DSetTALRANIA.Order.Select("ClientID = '" + ClientID + "' and StockID = '" + StockID + "'"));            
            if (orders != null && orders.Length > 0)
            {
                foreach (var order in orders)
                {
                    if (order.BuySell == "S")
                        continue;
                    if (order.OrderStatus == "O" || order.OrderStatus == "P")
                        result += (order.OrderPrice * (order.OrderVolume - order.DoneVolume));
                }
            }

            return result;
        }

        /// <summary>
        /// Computes the client's ratio as a percentage. With no liquidity, the result is 0 when
        /// BuyingPower is not negative and 99.99 otherwise. Otherwise it is Equity / liquidity ×
        /// 100, floored at 0; for example, 30 over 200 gives 15. A client with no cash row has
        /// BuyingPower and Equity of 0.
        /// </summary>
        public static double GetCurrentRatio(string ClientID,int flag, double PotensialBid = 0)
        {
            double result = 0;
            double cashMargin = 0;
            S21DSet.ClientRow rowClient = DSetTALRANIA.Client.FindByClientID(ClientID);
            if (rowClient != null)
                cashMargin = doubletryparse(rowClient.CashMargin);

            double Equity = 0;
            double BuyingPower= 0;
            S21DSet.Client_CashRow rowClientCash = DSetTALRANIA.Client_Cash.FindByClientID(ClientID);
            if (rowClientCash != null)            
            {
                // BuyingPower is deposit + AC + sell − buy. Equity is 0 when the client's cash
                // margin parses to 0, otherwise buy + PotensialBid − sell − deposit − AC +
                // interest.
                BuyingPower = rowClientCash.Deposit + rowClientCash.AC + rowClientCash.Sell - rowClientCash.Buy;
                Equity = cashMargin == 0 ? 0 : rowClientCash.Buy + PotensialBid - rowClientCash.Sell - rowClientCash.Deposit - rowClientCash.AC + rowClientCash.Interest;
            }

            double liquidity = 0;
            S21DSet.Client_StockRow[] rowClientStocks = (S21DSet.Client_StockRow[])(DSetTALRANIA.Client_Stock.Select("ClientID = '" + ClientID + "'"));
            if(rowClientStocks != null)            
            {
                for (int i = 0; i < rowClientStocks.Length; i++)
                {
                    double lq = 0;
                    double lqBid = 0;
                    lq = doubletryparse(rowClientStocks[i].Liquidity);
                    // Only flag 2 adds each stock's pending bid value times its liquidity
                    // fraction; any other flag uses LqValue alone.
                    if (flag == 2)
                        lqBid = getBidAmount(ClientID, rowClientStocks[i].StockID) * lq;
                    liquidity += rowClientStocks[i].LqValue + lqBid;
                }
            }
            if (liquidity == 0)
                result = BuyingPower >= 0 ? 0 : 99.99;
            else
                result = Equity / (liquidity) <= 0 ? 0 : (Equity / (liquidity)) * 100;
            return result;
        }

        /// <summary>
        /// Unparsable text counts as 0 and so is not negative.
        /// </summary>
        public static bool IsNegative(string data)
        {
            double x = doubletryparse(data);
            if (x < 0)
                return true;
            return false;
                
        }

        /// <summary>
        /// Rounds a price down onto the tick grid of its band. The loop walks rows from last to
        /// first and uses the first band whose PriceFrom is strictly below the price; that is the
        /// price's own band when the rows come back in ascending PriceFrom order. A price with no
        /// band below it is returned unchanged.
        /// </summary>
        public static double FloorPriceFraksi(double Price)
        {
            S21DSet.PriceFraksiRow[] Fraksi = (S21DSet.PriceFraksiRow[])(DSetTALRANIA.PriceFraksi.Select("PriceFrom >= 0"));            
            if (Fraksi != null && Fraksi.Length > 0)
            {
                double Result = 0;
                for(int i = Fraksi.Length-1; i >= 0; i--)
                {
                    if (Price > Fraksi[i].PriceFrom)
                    {
                        Result = Price - Fraksi[i].PriceFrom;
                        // The int cast truncates, which makes this a floor. With bands from 200
                        // (tick 2) and from 500 (tick 5), 537 gives 37 / 5 = 7.4, so 7 ticks and
                        // 535. A price of exactly 500 falls into the lower band and stays 500.
                        int ticks = (int)(Result / Fraksi[i].Fraksi);
                        Result = Fraksi[i].PriceFrom + (ticks * Fraksi[i].Fraksi);

                        return Result;
                    }
                }
            }
            return Price;
        }

        /// <summary>
        /// Returns the tick size of the band containing the price, using &gt;= so a price equal to
        /// a band start takes that band. With no matching band, the price itself is returned.
        /// </summary>
        public static double GetPriceFraksi(double Price)
        {
            DSetTALRANIA.PriceFraksi.DefaultView.Sort = "PriceFrom";
            S21DSet.PriceFraksiRow[] Fraksi = (S21DSet.PriceFraksiRow[])(DSetTALRANIA.PriceFraksi.Select("PriceFrom >= 0"));
            if (Fraksi != null && Fraksi.Length > 0)
            {
                for (int i = Fraksi.Length - 1; i >= 0; i--)
                {
                    if(Price >= Fraksi[i].PriceFrom)
                        return Fraksi[i].Fraksi;
                }
            }
            return Price;
        }

        /// <summary>
        /// Maps a UI label to a quote reference "Q.&lt;stock&gt;.&lt;field&gt;", so "Best Bid" for
        /// ABCD gives "Q.ABCD.24". Unknown labels give "0". parsingCode maps these references back
        /// to readable labels.
        /// </summary>
        public static string GetQuote(string stockID, string Quote)
        {
            string ContentQuote = "0";
            switch (Quote)
            {
                case "Best Offer":
                    ContentQuote = "Q." + stockID + ".39";
                    break;
                case "1 Step Up":
                    ContentQuote = "Q." + stockID + ".311";
                    break;
                case "2 Step Up":
                    ContentQuote = "Q." + stockID + ".312";
                    break;
                case "3 Step Up":
                    ContentQuote = "Q." + stockID + ".313";
                    break;
                case "4 Step Up":
                    ContentQuote = "Q." + stockID + ".314";
                    break;
                case "5 Step Up":
                    ContentQuote = "Q." + stockID + ".315";
                    break;
                case "Best Bid":
                    ContentQuote = "Q." + stockID + ".24";
                    break;
                case "1 Step Below":
                    ContentQuote = "Q." + stockID + ".301";
                    break;
                case "2 Step Below":
                    ContentQuote = "Q." + stockID + ".302";
                    break;
                case "3 Step Below":
                    ContentQuote = "Q." + stockID + ".303";
                    break;
                case "4 Step Below":
                    ContentQuote = "Q." + stockID + ".304";
                    break;
                case "5 Step Below":
                    ContentQuote = "Q." + stockID + ".305";
                    break;
            }

            return ContentQuote;
        }

        /// <summary>
        /// Turns one rule operand into readable text. Contains matches substrings, so the checks
        /// run in a fixed order. Null or empty gives "Null", and an unlisted "Q." number or unknown
        /// code is returned as given. A "TM" operand takes its last six characters as HHmmss, so
        /// "TM&gt;093000" gives "Time &gt; 09:30:00"; a shorter code makes Substring throw.
        /// </summary>
        public static string parsingCode(string code)
        {
            if (String.IsNullOrEmpty(code))
                return "Null";

            string name = code;

            if (code.Contains("Q."))
            {
                if (code.Contains("301"))
                    name = "Best Bid down 1 step";
                else if (code.Contains("302"))
                    name = "Best Bid down 2 step";
                else if (code.Contains("303"))
                    name = "Best Bid down 3 step";
                else if (code.Contains("304"))
                    name = "Best Bid down 4 step";
                else if (code.Contains("305"))
                    name = "Best Bid down 5 step";
                else if (code.Contains("24"))
                    name = "Best Bid";
                else if (code.Contains("39"))
                    name = "Best Offer";
                else if (code.Contains("42"))
                    name = "High Offer Price";
                else if (code.Contains("311"))
                    name = "Best Offer up 1 step";
                else if (code.Contains("312"))
                    name = "Best Offer up 2 step";
                else if (code.Contains("313"))
                    name = "Best Offer up 3 step";
                else if (code.Contains("314"))
                    name = "Best Offer up 4 step";
                else if (code.Contains("315"))
                    name = "Best Offer up 5 step";
                else if (code.Contains("56"))
                    name = "Last Trade Price";
            }
            else if (code.Contains("CO."))
            {
                if (code.Contains(".DONE"))
                    name = "Done Volume";
            }
            else if (code.Contains("TM"))
                name = "Time > " + code.Substring(code.Length - 6, 2) + ":" + code.Substring(code.Length - 4, 2) + ":" + code.Substring(code.Length - 2, 2);
            else if (code.Contains(".ACBUY"))
                name = "AutoClose Buy";
            else if (code.Contains(".ACSELL"))
                name = "AutoClose Sell";
            return name;
        }
        /// <summary>
        /// Turns a rule into text, recursing on each side of the first "&amp;&amp;".
        /// "Q.ABCD.24&gt;5000&amp;&amp;TM&gt;093000" gives "Best Bid&gt; 5000 and Time &gt;
        /// 09:30:00". A "&amp;&amp;" at position 0 does not split the rule.
        /// </summary>
        public static string parsingRule(string rule)
        {
            if (String.IsNullOrEmpty(rule))
                return "Null Rule";

            string str = "";
            string code1 = "";
            string code2 = "";
            int index = rule.IndexOf("&&");
            if (index > 0)
            {
                code1 = rule.Substring(0, index);
                code2 = rule.Substring(index + 2, rule.Length - (index + 2));
                str = parsingRule(code1) + " and " + parsingRule(code2);
            }
            else
            {
                string[] single = rule.Split('>');
                if (single.Length > 1)
                {                    
                    // A "TM" comparison is rendered from the whole rule, so the time digits after
                    // '>' reach parsingCode.
                    if (single[0] == "TM")
                        str = parsingCode(rule);
                    else
                        str = parsingCode(single[0]) + "> " + single[1];
                }
                // This split runs after the '>' branch and overwrites its text whenever the rule
                // contains '<'. A rule with neither operator gives "".
                single = rule.Split('<');
                if (single.Length > 1)
                    str = parsingCode(single[0]) + "< " + single[1];
            }

            return str;
        }
        public static void sendSmartOrder(string rule, string client, string clientOrderID, string stock, string OrderQty, string Price, bool isBuy, string Botname, string GTC = "1")
        {
            // Expiry comes from Calculatedate(GTC) at 16:00:00, so the default "1" expires today.
            // The month in "dd-MMM-yyyy" is the current culture's abbreviation.
            DateTime expTime = Calculatedate(GTC);
            string endTime = expTime.ToString("dd-MMM-yyyy") + " 16:00:00";

            StringBuilder data = new StringBuilder();
            data.Append("CreateBot" + "\u0002");
            data.Append("0" + "\u0002");
            data.Append(Botname + "\u0002");
            data.Append(client + "\u0002");
            data.Append(clientOrderID + "\u0002");
            data.Append("0" + "\u0002");
            data.Append(stock + "\u0002");
            data.Append((isBuy) ? "B" + "\u0002" : "S" + "\u0002");
            data.Append(rule + "\u0002");
            data.Append(Price + "\u0002");
            data.Append(OrderQty + "\u0002");
            data.Append(DSetTALRANIA.LoginData.UserId.ToUpper() + "\u0002");
            data.Append(endTime + "\u0002");
            AllComm.SendDataArm(System.Text.Encoding.UTF8.GetBytes(data.ToString()));
        }

        /// <summary>
        /// Writes the gzip-decompressed bytes to fileName, deleting any earlier file first.
        /// Failures are swallowed, and a failure partway leaves the part already written.
        /// </summary>
        public static void ExtractFile(byte[] gzipData, string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                    File.Delete(fileName);
                using (FileStream fs = new FileStream(fileName, System.IO.FileMode.OpenOrCreate))
                {
                    using (MemoryStream m = new MemoryStream(gzipData))
                    {
                        using (System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(m, System.IO.Compression.CompressionMode.Decompress))
                        {
                            // Copies one byte at a time until ReadByte returns -1 at the end of
                            // the stream.
                            int value = gzip.ReadByte();
                            while (value != -1)
                            {
                                fs.WriteByte((byte)value);
                                value = gzip.ReadByte();
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The ReadData overloads return a stored file's content, or LocalProperty when the file is
        /// missing or empty.
        /// </summary>
        public static string ReadData(string FileName, string LocalProperty)
        {
            string text = LoadData(FileName);
            if (String.IsNullOrEmpty(text))
                text = LocalProperty;
            return text;
        }

        /// <summary>
        /// The text is parsed as a double and truncated, so "12.7" gives 12. Non-numeric text gives
        /// 0 rather than LocalProperty.
        /// </summary>
        public static int ReadData(string FileName, int LocalProperty)
        {
            string text = LoadData(FileName);
            if (String.IsNullOrEmpty(text))
                return LocalProperty;
            else
                return (int)doubletryparse(text);            
        }

        public static bool ReadData(string FileName, bool LocalProperty)
        {
            string text = LoadData(FileName);
            if (String.IsNullOrEmpty(text))
                return LocalProperty;
            else
            {
                // Only the exact text "1" is true; "true", or "1" followed by a newline, is false.
                // SaveData writes no newline, so values it stored read back as written.
                if (text == "1")
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Opens a fixed web address with the system's default handler; any failure is ignored.
        /// </summary>
        public static void WhatsAppClick()
        {
            try
            {
                System.Diagnostics.Process.Start("https://web.whatsapp.com/send?phone=+620000000000");
            }
            catch { }
        }
    }
}
