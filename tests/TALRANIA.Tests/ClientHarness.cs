/*
 * Builds the client-side objects for integration tests: one SecureClientSocket shared by the RT,
 * MI and Iqp communicators, all of which use one S21DSet as their DataQueue. The socket connects
 * to a server started on a free loopback port. DSet's Process methods, which here are called only
 * from Pump, drain its queues, so tests wait for DSet events through Pump. SendOrder reads the
 * client row and lot size from downloaded data, so it needs LogOn and LoadStocksAndClients first.
 * Dispose tears down the communicators, then the socket, then the server.
 */
using System;
using System.Diagnostics;
using System.Threading;
using BrokerServer;
using TALRANIA.Net.Communication;
using TALRANIA.Net.Data;
using TALRANIA.ProtocolFraming.MIFrame;
using TALRANIA.ProtocolFraming.RemoteTrading;
using TALRANIA.SecureMultiSocket;

namespace TALRANIA.Tests
{
    /// <summary>
    /// The client objects wired the way App.loadStaticObjects wires them (one socket, an S21DSet
    /// that is the DataQueue of all three communicators), connected to a stand-in server on a free
    /// loopback port. Pump drains the queues the way App's timer does.
    /// </summary>
    public sealed class ClientHarness : IDisposable
    {
        public readonly StandInServer Server = new StandInServer();
        public readonly int Port;
        public readonly SecureClientSocket AllComm;
        public readonly S21DSet DSet;
        public readonly RTCommunication RTradeComm;
        public readonly MICommunication MInfoComm;
        public readonly IqpCommunication IqpInfoComm;
        /// <summary>
        /// Counts OnConnected events. Connect compares against this count, and the redial test
        /// expects it to reach 2.
        /// </summary>
        public int ConnectedCount;

        public ClientHarness()
        {
            // Start(0) picks a free port. Port keeps that port so Connect can redial it and a
            // second server can bind the same one.
            Port = Server.Start(0);
            AllComm = new SecureClientSocket(DateTime.Now.ToBinary(), false, false);
            AllComm.OnConnected += (s, e) => Interlocked.Increment(ref ConnectedCount);
            AllComm.AddSocket();
            // The single DSet gets the socket and then becomes every communicator's DataQueue, so
            // all three channels fill the same tables and raise the same events.
            DSet = new S21DSet { ClientSocket = AllComm };
            RTradeComm = new RTCommunication();
            RTradeComm.Initialize(AllComm);
            RTradeComm.DataQueue = DSet;
            MInfoComm = new MICommunication();
            MInfoComm.Initialize(AllComm);
            MInfoComm.DataQueue = DSet;
            IqpInfoComm = new IqpCommunication();
            IqpInfoComm.Initialize(AllComm);
            IqpInfoComm.DataQueue = DSet;
            Connect();
        }

        public void Connect()
        {
            // Takes the count before dialling so the wait needs a new OnConnected rather than one
            // from an earlier connection. Both the count and Connected must hold.
            int before = ConnectedCount;
            AllComm.Connect("127.0.0.1", Port);
            Assert(() => ConnectedCount > before && AllComm.Connected, "connect");
        }

        /// <summary>Drains every queue, as App's timer does in eStRun, until done() holds.</summary>
        public void Pump(Func<bool> done, string what = "the awaited event")
        {
            // Each pass drains the quote, order book, top 20 and trade queues and the RT and MI
            // command queues, then checks done. Because the check follows the drains, data handled
            // in a pass is seen in that pass. After 5000 ms it throws TimeoutException naming
            // what.
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 5000)
            {
                DSet.ProcessQueueQuote();
                DSet.ProcessQueueBestQuoteOrderBook();
                DSet.ProcessQueueTop20();
                DSet.ProcessQueueTrade();
                DSet.ProcessCommandRT();
                DSet.ProcessCommandMI();
                if (done())
                    return;
                Thread.Sleep(10);
            }
            throw new TimeoutException("Timed out waiting for " + what);
        }

        /// <summary>
        /// Polls every 10 ms for up to 5000 ms without draining any queue. It is for conditions the
        /// socket sets by itself, such as the connect count.
        /// </summary>
        private static void Assert(Func<bool> done, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.ElapsedMilliseconds > 5000)
                    throw new TimeoutException("Timed out waiting for " + what);
                Thread.Sleep(10);
            }
        }

        /// <summary>Logs on as the login window's SendLogin does (RT only) and waits for the answer.</summary>
        public void LogOn(string user = "USER1", string password = "secret")
        {
            bool done = false;
            EventHandler<RTLogOnEventArgs> handler = (s, e) => done = true;
            // LoginData is filled before sending because SendRtLogOn and Relogin both read the
            // user, password and terminal id from it.
            DSet.OnLoginData += handler;
            DSet.LoginData.UserId = user;
            DSet.LoginData.Password = password;
            DSet.LoginData.TerminalId = "127.0.0.1|TESTPC^";
            SendRtLogOn();
            Pump(() => done, "OnLoginData");
            // The handler is removed so a later log on in the same test does not write to this
            // finished local.
            DSet.OnLoginData -= handler;
        }

        /// <summary>Sends App.Relogin's log ons (RT, then MI) from LoginData, as after every reconnect.</summary>
        public void Relogin()
        {
            SendRtLogOn();
            // The MI log on carries only the user and terminal id from LoginData, with no
            // password.
            AllComm.SendDataMI(new MIFraming().CreateFrame(new MIDataLogOn { UserId = DSet.LoginData.UserId, TerminalId = DSet.LoginData.TerminalId }));
        }

        /// <summary>The RT log on from LoginData.</summary>
        private void SendRtLogOn()
        {
            AllComm.SendDataRT(new RemoteTradingFraming().CreateFrame(new RTLogOnData
            {
                UserId = DSet.LoginData.UserId, Password = DSet.LoginData.Password, TerminalId = DSet.LoginData.TerminalId, TradingChannel = "1", Version = "1.0.0.0"
            }));
        }

        /// <summary>Downloads the stock list and the user's clients, as Login and PortfolioLoader do.</summary>
        public void LoadStocksAndClients()
        {
            bool clients = false;
            DSet.OnAllClientLastData += (s, e) => clients = true;
            // Passes -10, the current ProgressSendStock and "300" as the stock request's
            // arguments. The wait needs the client list's last record and a nonzero TotalSendStock
            // that ProgressSendStock has reached.
            RTradeComm.RequestAllStock(-10, DSet.ProgressSendStock.ToString(), "300");
            RTradeComm.RequestAllClient(DSet.LoginData.UserId);
            Pump(() => clients && DSet.TotalSendStock > 0 && DSet.ProgressSendStock == DSet.TotalSendStock, "stocks and clients");
        }

        /// <summary>
        /// Static, so client order ids stay distinct across harness instances in one run. The first
        /// order gets 1001.
        /// </summary>
        private static int _clientOrderId = 1000;

        /// <summary>
        /// Sends a regular-board day order the way App.SendOrder does: the frame first, then
        /// AddDataOrder. Price and lots go out as "N0" text.
        /// </summary>
        public RTOrderSaveDataRequest SendOrder(string clientId, string buySell, string stockId, double price, double lots)
        {
            var client = DSet.Client.FindByClientID(clientId);
            // FindByClientID must return a row, or reading its Nationality fails, and its office,
            // sales, dealer, controller and compliance ids are copied in. Price and lots use
            // invariant "N0", so 9050 becomes "9,050" and 3 becomes "3". OldLot uses the current
            // culture's plain ToString.
            var rt = new RTOrderSaveDataRequest
            {
                OrderId = "0", ClientOrderId = (Interlocked.Increment(ref _clientOrderId)).ToString(), MarketOrderId = "0",
                OrderDate = DateTime.Now.Date.ToString("MM/dd/yy"), MarketId = "BEJ", BoardId = "RG", BrokerId = "",
                BuySell = buySell, OrderType = "LO", OrderExpire = "0", ExpireTime = DateTime.Now.ToString("yyyy-MM-dd"),
                StockId = stockId, StockType = "RG", StockOptionId = "", Scriptless = "1",
                LotInShare = DSet.getLotSize(stockId).ToString(), Advertisement = "0", ClientId = clientId,
                InvestorType = client.Nationality, CurrencyId = "IDR", CounterpartInvestorType = client.Nationality,
                OrderPrice = price.ToString("N0", System.Globalization.CultureInfo.InvariantCulture),
                OrderLot = lots.ToString("N0", System.Globalization.CultureInfo.InvariantCulture),
                BasketOrder = "0", BasketSendTime = "00:00:00", OrderStatus = "o", TradeLimit = "0", StockBalance = "0",
                OverLimit = "0", Short = "0", ClientOfficeId = client.OfficeID, SalesId = client.SalesPersonID,
                DealerId = client.DealerID, ControllerId = client.ControllerID, DoneVolume = "0",
                EntryTime = DateTime.Now.ToString("HH:mm:ss"), EntryBy = DSet.LoginData.UserId,
                EntryTerminal = DSet.LoginData.TerminalId, SaveStatus = "O", UserId = DSet.LoginData.UserId,
                NewClientId = clientId, NewInvestorType = client.Nationality, NewTradeLimit = "0", NewOverLimit = "0",
                Liquidity = "0", CurrentRatio = "0", Counter = "0", TotalCounterSplit = "0", OldLot = lots.ToString(),
                PrevOrderId = "0", ComplianceID = client.ComplianceID
            };
            // The frame is sent before AddDataOrder records the same request in DSet.
            AllComm.SendDataRT(new RemoteTradingFraming().CreateFrame(rt));
            DSet.AddDataOrder(rt);
            return rt;
        }

        public void Dispose()
        {
            // Communicators go first, then the shared socket they were initialised with, then the
            // server.
            IqpInfoComm.Dispose();
            MInfoComm.Dispose();
            RTradeComm.Dispose();
            AllComm.Dispose();
            Server.Dispose();
        }
    }
}
