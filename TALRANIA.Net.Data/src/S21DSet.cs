/*
 * Turns queued RT and MI frames into table rows and events: HandleRT and HandleMI switch on the
 * frame's type, row frames go through Fill, which copies fields into same-named columns, and
 * list-end frames raise the events that tell the app a list is complete. Order rows are shared by
 * the app and the server: AddDataOrder adds a row for an order just sent, and FindOrder lets the
 * save reply and later order frames update that row rather than add another. The lookup helpers
 * read the Quote table first and fall back to the Stock list.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using TALRANIA.Net.Common;
using TALRANIA.Net.Util;
using TALRANIA.ProtocolFraming;
using TALRANIA.ProtocolFraming.IqpFraming;
using TALRANIA.ProtocolFraming.MIFrame;
using TALRANIA.ProtocolFraming.RemoteTrading;
using TALRANIA.SecureMultiSocket;

namespace TALRANIA.Net.Data
{
    /// <summary>
    /// The client's data: typed tables the app reads and binds, filled from the frames the
    /// communicators queue here. The queues are filled on socket threads and drained by
    /// ProcessCommandRT, ProcessCommandMI and ProcessQueue* on the caller's (the UI timer's)
    /// thread, which is where every On* event is raised. Each frame is dequeued before its event
    /// is raised, because handlers open modal dialogs that run the timer, and so these methods,
    /// again.
    /// </summary>
    public partial class S21DSet : DataSet, IS21NetQueueData
    {
        public class LogOnData
        {
            public string UserId { get; set; }
            public string Password { get; set; }
            public string TerminalId { get; set; }
        }

        /// <summary>
        /// Concurrent queues, because EnqueueRT and EnqueueMI run on socket threads while
        /// ProcessCommandRT and ProcessCommandMI drain them on the timer's thread.
        /// </summary>
        private readonly ConcurrentQueue<RTData> _rtQueue = new ConcurrentQueue<RTData>();
        private readonly ConcurrentQueue<MIData> _miQueue = new ConcurrentQueue<MIData>();
        // Set by the first trade row of an MI trade list, so the list replaces RT_Trade.
        private bool _tradeListOpen;

        /// <summary>
        /// The table properties are initialized before this body runs, so AddRange sees them all; a
        /// table left out of this list would not belong to the DataSet.
        /// </summary>
        public S21DSet()
        {
            DataSetName = "S21DSet";
            Tables.AddRange(new DataTable[] { Quote, Stock, Client, Client_Cash, Client_Stock, Order, RT_Trade, RTUser, PriceFraksi, Board, Broker, Top20, OrderBook });
        }

        public QuoteDataTable Quote { get; } = new QuoteDataTable();
        public StockDataTable Stock { get; } = new StockDataTable();
        public ClientDataTable Client { get; } = new ClientDataTable();
        public Client_CashDataTable Client_Cash { get; } = new Client_CashDataTable();
        public Client_StockDataTable Client_Stock { get; } = new Client_StockDataTable();
        public OrderDataTable Order { get; } = new OrderDataTable();
        public RT_TradeDataTable RT_Trade { get; } = new RT_TradeDataTable();
        public RTUserDataTable RTUser { get; } = new RTUserDataTable();
        public PriceFraksiDataTable PriceFraksi { get; } = new PriceFraksiDataTable();
        public BoardDataTable Board { get; } = new BoardDataTable();
        public BrokerDataTable Broker { get; } = new BrokerDataTable();
        public Top20DataTable Top20 { get; } = new Top20DataTable();
        public OrderBookDataTable OrderBook { get; } = new OrderBookDataTable();

        /// <summary>The user logged on, with the password and terminal id of that log on.</summary>
        public LogOnData LoginData { get; } = new LogOnData();

        /// <summary>The socket the connection checks go out on.</summary>
        public SecureClientSocket ClientSocket { get; set; }

        /// <summary>The broker interface settings; null until the server sends them.</summary>
        public RTBrokerInterfaceData InitBrokerInterfaceData { get; private set; }

        /// <summary>
        /// Stocks in the server's list, and how many of them have arrived. Total is -1 until the
        /// first list end, so the two differ until then.
        /// </summary>
        public int TotalSendStock { get; private set; } = -1;
        /// <summary>
        /// Set together with TotalSendStock from the same stock list-end frame; unreadable text
        /// gives 0.
        /// </summary>
        public int ProgressSendStock { get; private set; }

        public event EventHandler<RTLogOnEventArgs> OnLoginData;
        public event EventHandler<RTLogOnDeniedEventArgs> OnLoginDenied;
        public event EventHandler<RTLogOnPinEventArgs> OnLogPinAccepted;
        public event EventHandler<RTLogOnPinDeniedEventArgs> OnLogPinDenied;
        public event EventHandler<RTMessageEventArgs> OnMessage;
        public event EventHandler<RTCheckConnectStatusEventArgs> OnCheckConnectStatusData;
        /// <summary>
        /// Raised at each stock list end with the frame's raw Progress and Total text.
        /// </summary>
        public event EventHandler<StockDataEventArgs> OnAllStockBlock;
        public event EventHandler<EventArgs> OnAllClientLastData;
        public event EventHandler<EventArgs> OnAllOrderLastData;
        /// <summary>
        /// Raised at each MI list end, once RT_Trade holds the whole list just received.
        /// </summary>
        public event EventHandler<EventArgs> OnMIAllTradeList;
        public event EventHandler<EventArgs> OnRTInitUserData;
        public event EventHandler<EventArgs> OnRTInitBrokerInterface;
        public event EventHandler<RTOrderSaveEventArgs> OnOrderSaveData;
        public event EventHandler<RTOrderChangedEventArgs> OnRTOrderChangedData;
        public event EventHandler<TradeLimitDataEventArgs> OnTradeLimitLastData;
        public event EventHandler<StockBalanceDataEventArgs> OnStockBalanceLastData;
        public event EventHandler<ClientPositionPorfolioDataEventArgs> OnClientPositionPortfolioData;
        public event EventHandler<ClientPorfolioDetailDataEventArgs> OnClientPortfolioDetailData;
        public event EventHandler<EventArgs> OnUpdateClientStock;
        public event EventHandler<CurrentRatioEventArgs> OnCurrentRatio;
        /// <summary>The ratio a client would have after a cash withdrawal.</summary>
        public event EventHandler<CurrentRatioEventArgs> OnPotentialRatio;

        /// <summary>
        /// Filled from the order row after the frame has been written into it, so handlers see the
        /// merged row, not only the frame's fields.
        /// </summary>
        public class RTOrderChangedEventArgs : EventArgs
        {
            public string Status { get; set; }
            public string BuySell { get; set; }
            public string Stock { get; set; }
            public double Price { get; set; }
            public double OrderLot { get; set; }
            public long OrderID { get; set; }
            public string ClientID { get; set; }
        }

        /// <summary>
        /// Called from socket threads; they only queue, so no table is touched off the timer's
        /// thread.
        /// </summary>
        public void EnqueueRT(RTData frame) => _rtQueue.Enqueue(frame);
        public void EnqueueMI(MIData frame) => _miQueue.Enqueue(frame);

        public void SendRTCheckConnectData()
        {
            // A fresh framing only builds this outgoing frame and leaves the communicators'
            // framing instances alone; with no socket set, nothing is sent.
            ClientSocket?.SendDataRT(new RemoteTradingFraming().CreateFrame(new RTCheckConnectData { UserId = LoginData.UserId }));
        }

        public void SendMICheckConnect()
        {
            // Same as the RT check, on the MI channel.
            ClientSocket?.SendDataMI(new MIFraming().CreateFrame(new MICheckConnectData { UserId = LoginData.UserId }));
        }

        /// <summary>Empties what belongs to the previous user: clients, cash, holdings, orders, trades, rights.</summary>
        public void ClearClientData()
        {
            // The market tables (Quote, Stock, Board, Broker, PriceFraksi, Top20, OrderBook) are
            // left as they are.
            Client.Clear();
            Client_Cash.Clear();
            Client_Stock.Clear();
            Order.Clear();
            RT_Trade.Clear();
            RTUser.Clear();
        }

        /// <summary>Invariant number text, group separators allowed; unreadable text is 0.</summary>
        public double doubletryparse(string text)
        {
            return NumberText.Parse(text);
        }

        /// <summary>Shares in one lot: the quote's, else the stock list's; 0 for an unknown stock.</summary>
        public double getLotSize(string stockId)
        {
            // A quote row wins only with a positive LotSize. A quote with 0 falls back to the
            // stock list, and a stock found in neither table gives 0.
            var quote = Quote.FindByCode(stockId);
            if (quote != null && quote.LotSize > 0)
                return quote.LotSize;
            return Stock.FindByStockID(stockId)?.LotSize ?? 0;
        }

        /// <summary>The previous close of a stock; 0 when unknown.</summary>
        public double GetClosePrice(string stockId)
        {
            // A found quote row's ClosePrice is used even when it is 0. Only with no quote row is
            // the stock list's text parsed, and with no stock row either, doubletryparse gets null
            // and gives 0.
            return Quote.FindByCode(stockId)?.ClosePrice ?? doubletryparse(Stock.FindByStockID(stockId)?.ClosePrice);
        }

        /// <summary>
        /// Both best prices are 0 when the stock has no quote row.
        /// </summary>
        public double GetQuoteBestBid(string stockId) => Quote.FindByCode(stockId)?.BestBid ?? 0;

        public double GetQuoteBestOffer(string stockId) => Quote.FindByCode(stockId)?.BestOffer ?? 0;

        public void ProcessCommandRT()
        {
            // Each frame leaves the queue before HandleRT runs, so a nested call from a modal
            // dialog cannot handle it twice. Frames queued meanwhile are handled in the same loop,
            // which ends only when the queue is found empty.
            while (_rtQueue.TryDequeue(out RTData frame))
                HandleRT(frame);
        }

        public void ProcessCommandMI()
        {
            // Drained the same way as the RT queue.
            while (_miQueue.TryDequeue(out MIData frame))
                HandleMI(frame);
        }

        private void HandleRT(RTData frame)
        {
            // A frame of any type not listed here matches no case and is dropped.
            switch (frame)
            {
                // Log-on replies only raise events and change no table.
                case RTLogOnAccepted f: OnLoginData?.Invoke(this, new RTLogOnEventArgs(f)); break;
                case RTLogOnDenied f: OnLoginDenied?.Invoke(this, new RTLogOnDeniedEventArgs(f)); break;
                case RTLogOnPinAccepted f: OnLogPinAccepted?.Invoke(this, new RTLogOnPinEventArgs(f)); break;
                case RTLogOnPinDenied f: OnLogPinDenied?.Invoke(this, new RTLogOnPinDeniedEventArgs(f)); break;
                case RTMessage f: OnMessage?.Invoke(this, new RTMessageEventArgs(f.Message)); break;
                // The RT and MI check-connect replies raise this same event, so a handler cannot
                // tell which channel answered.
                case RTCheckConnectStatus _: OnCheckConnectStatusData?.Invoke(this, new RTCheckConnectStatusEventArgs()); break;
                case RTListEnd f: HandleListEnd(f); break;
                case RTStockData f: AddStock(f); break;
                // FindByClientID gives null for a new client, so Fill adds a row; an existing row
                // is overwritten field by field.
                case RTClientData f: Fill(Client, Client.FindByClientID(f.ClientID), f); break;
                // RTOrderChanged is handed to FillOrder, so it is an RTOrderData. This case must
                // come before the RTOrderData case, which would otherwise take it, and C# rejects
                // a case subsumed by an earlier one.
                case RTOrderChanged f:
                    var order = FillOrder(f);
                    OnRTOrderChangedData?.Invoke(this, new RTOrderChangedEventArgs
                    {
                        Status = order.OrderStatus, BuySell = order.BuySell, Stock = order.StockID, Price = order.OrderPrice,
                        OrderLot = order.OrderLot, OrderID = order.OrderID, ClientID = order.ClientID
                    });
                    break;
                case RTOrderData f: FillOrder(f); break;
                case RTBoardData f: Fill(Board, Board.Rows.Find(f.BoardID), f); break;
                case RTBrokerData f: Fill(Broker, Broker.Rows.Find(f.BrokerID), f); break;
                // PriceFraksi is keyed by the number in PriceFrom, so "1,000" and "1000" find the
                // same row.
                case RTPriceFraksiData f: Fill(PriceFraksi, PriceFraksi.Rows.Find(doubletryparse(f.PriceFrom)), f); break;
                case RTUserData f:
                    Fill(RTUser, RTUser.Rows.Find(f.UserID), f);
                    // Raised after every user row, not once per list.
                    OnRTInitUserData?.Invoke(this, EventArgs.Empty);
                    break;
                case RTBrokerInterfaceData f:
                    // Each broker-interface frame replaces the previous settings.
                    InitBrokerInterfaceData = f;
                    OnRTInitBrokerInterface?.Invoke(this, EventArgs.Empty);
                    break;
                case RTOrderSaveReply f: HandleOrderSaved(f); break;
                case RTTradeLimitData f: OnTradeLimitLastData?.Invoke(this, new TradeLimitDataEventArgs(f.ClientID, f.TradeLimit)); break;
                case RTStockBalanceData f: OnStockBalanceLastData?.Invoke(this, new StockBalanceDataEventArgs(f.ClientID, f.StockID, f.Balance)); break;
                case RTPositionPortfolioData f:
                    Fill(Client_Cash, Client_Cash.FindByClientID(f.ClientID), f);
                    OnClientPositionPortfolioData?.Invoke(this, new ClientPositionPorfolioDataEventArgs(f.ClientID));
                    break;
                case RTPortfolioDetailData f:
                    // Quoted doubles single quotes, so an id like A'B stays inside the filter
                    // literal. With no match, FirstOrDefault gives null and Fill adds the holding.
                    var held = Client_Stock.Select("ClientID = '" + Quoted(f.ClientID) + "' and StockID = '" + Quoted(f.StockID) + "'");
                    Fill(Client_Stock, held.FirstOrDefault(), f);
                    break;
                case RTCurrentRatioData f: OnCurrentRatio?.Invoke(this, new CurrentRatioEventArgs(f.ClientID, f.ClientRatio)); break;
                case RTPotentialRatioData f: OnPotentialRatio?.Invoke(this, new CurrentRatioEventArgs(f.ClientID, f.PotentialRatio)); break;
            }
        }

        private void HandleListEnd(RTListEnd end)
        {
            // ListType arrives as text and is parsed, then truncated; unreadable text gives 0, and
            // list types not listed are ignored.
            switch ((int)doubletryparse(end.ListType))
            {
                case RTProtocol.StockData:
                    // Both counts are set before the event, so handlers read the new values. For
                    // example, Progress "200" and Total "850" leave the two unequal until the last
                    // block.
                    TotalSendStock = (int)doubletryparse(end.Total);
                    ProgressSendStock = (int)doubletryparse(end.Progress);
                    OnAllStockBlock?.Invoke(this, new StockDataEventArgs(end.Progress, end.Total));
                    break;
                case RTProtocol.ClientData: OnAllClientLastData?.Invoke(this, EventArgs.Empty); break;
                case RTProtocol.OrderData: OnAllOrderLastData?.Invoke(this, EventArgs.Empty); break;
                case RTProtocol.PortfolioDetailData: OnClientPortfolioDetailData?.Invoke(this, new ClientPorfolioDetailDataEventArgs()); break;
            }
        }

        private void HandleMI(MIData frame)
        {
            switch (frame)
            {
                // An MI log-on reply with Status "1" matches no case and is dropped; any other
                // status is shown as a message carrying its reason.
                case MILogOnReply f when f.Status != "1": OnMessage?.Invoke(this, new RTMessageEventArgs(f.Reason)); break;
                case MIMessage f: OnMessage?.Invoke(this, new RTMessageEventArgs(f.Message)); break;
                case MICheckConnectStatus _: OnCheckConnectStatusData?.Invoke(this, new RTCheckConnectStatusEventArgs()); break;
                case MITradeData f:
                    // The first trade row of a list clears RT_Trade, and later rows only append,
                    // because Fill with a null row always adds. For example, rows A, B and C, then
                    // a list end: clear, add three, flag reset.
                    if (!_tradeListOpen)
                        RT_Trade.Clear();
                    _tradeListOpen = true;
                    Fill(RT_Trade, null, f);
                    break;
                case MIListEnd _:
                    // A list end with no trade rows before it still clears RT_Trade, so an empty
                    // list leaves the table empty. Resetting the flag makes the next list replace
                    // this one.
                    if (!_tradeListOpen)
                        RT_Trade.Clear();
                    _tradeListOpen = false;
                    OnMIAllTradeList?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }

        private void AddStock(RTStockData frame)
        {
            // An existing stock row is updated in place, and its derived columns are then
            // recomputed from the new Remarks2.
            var row = Fill(Stock, Stock.FindByStockID(frame.StockID), frame);
            // Computed here as StockLoader does for the cached list.
            row.Notifikasi = Remarks2.GetNotasiKhusus(row.Remarks2);
            // For Remarks2 "X|B121", Notifikasi is "X" and the remark "Watchlist: full call
            // auction|" loses its bar. Several letters give their meanings separated by spaces.
            row.NotifikasiDetail = Remarks2.GetNotasiKhususRemark(row.Notifikasi).Replace('|', ' ').Trim();
            // Commits the row so that setting the derived columns does not leave it marked
            // modified.
            row.AcceptChanges();
        }

        /// <summary>
        /// The order row with this OrderID, else the local row still waiting for its id (OrderID 0,
        /// same ClientOrderID), else a new one.
        /// </summary>
        private OrderRow FindOrder(string orderId, string clientOrderId)
        {
            // The OrderID text is parsed and truncated. "0", empty or unreadable text gives 0, the
            // id of rows still waiting for the server.
            long id = (long)doubletryparse(orderId);
            var rows = (OrderRow[])Order.Select("OrderID = " + id);
            // The ClientOrderID fallback runs only when no row has this OrderID and a
            // ClientOrderID is given; with several matches, the first is taken.
            if (rows.Length == 0 && !string.IsNullOrEmpty(clientOrderId))
                rows = (OrderRow[])Order.Select("OrderID = 0 and ClientOrderID = '" + Quoted(clientOrderId) + "'");
            return rows.FirstOrDefault();
        }

        private OrderRow FillOrder(RTOrderData frame)
        {
            // Fill overwrites the matched row, including a pending row with OrderID 0, which so
            // takes the server's OrderID.
            var row = Fill(Order, FindOrder(frame.OrderID, frame.ClientOrderID), frame);
            row.AcceptChanges();
            return row;
        }

        private void HandleOrderSaved(RTOrderSaveReply reply)
        {
            // The reply's OrderID replaces the 0 on a pending row, so later order frames find it
            // by id. The event is raised even when no row matched.
            var row = FindOrder(reply.OrderID, reply.ClientOrderID);
            if (row != null)
            {
                row.OrderID = (long)doubletryparse(reply.OrderID);
                row.MarketOrderID = reply.MarketOrderID;
                row.OrderStatus = reply.OrderStatus;
                row.AcceptChanges();
            }
            OnOrderSaveData?.Invoke(this, new RTOrderSaveEventArgs(reply.BuySell, reply.OrderID));
        }

        /// <summary>
        /// Adds or updates the local order row of an order just sent: a new order (OrderId "0")
        /// gets a row of its own, found again by ClientOrderId when the server answers; an amended
        /// one updates its row. Price and lots arrive as "N0" text such as "1,250".
        /// </summary>
        public void AddDataOrder(RTOrderSaveDataRequest rt)
        {
            // Only a new order (OrderId "0") may be matched by ClientOrderId. An amended order is
            // looked up by its id alone, and finding nothing makes a new row.
            var row = FindOrder(rt.OrderId, rt.OrderId == "0" ? rt.ClientOrderId : null);
            bool isNew = row == null;
            if (isNew)
            {
                row = (OrderRow)Order.NewRow();
                // Identity and entry fields are set only on a new row, so an amendment keeps the
                // row's id, status and entry time.
                row.OrderID = (long)doubletryparse(rt.OrderId);
                row.ClientOrderID = rt.ClientOrderId;
                row.MarketOrderID = rt.MarketOrderId;
                row.OrderStatus = rt.OrderStatus;
                row.EntryTime = rt.EntryTime;
            }
            row.BoardID = rt.BoardId;
            row.MarketID = rt.MarketId;
            row.BuySell = rt.BuySell;
            row.StockID = rt.StockId;
            row.ClientID = rt.ClientId;
            row.OrderPrice = doubletryparse(rt.OrderPrice);
            row.OrderLot = doubletryparse(rt.OrderLot);
            // Derived from the text fields. For example, price "1,250", 10 lots and LotInShare
            // "100" give a volume of 1,000 shares and an amount of 1,250,000.
            row.OrderVolume = row.OrderLot * doubletryparse(rt.LotInShare);
            // Outstanding values subtract what the row has already done, so an amended order keeps
            // its fills.
            row.OutstandingLot = row.OrderLot - row.DoneLot;
            row.OutstandingVolume = row.OrderVolume - row.DoneVolume;
            row.Amount = row.OrderPrice * row.OrderVolume;
            row.OrderExpire = rt.OrderExpire;
            row.ExpireTime = rt.ExpireTime;
            row.LotInShare = rt.LotInShare;
            row.InvestorType = rt.InvestorType;
            // BasketOrder "1" becomes "Y"; any other value, null included, becomes "N".
            row.BasketOrder = rt.BasketOrder == "1" ? "Y" : "N";
            // Local clock time of this change.
            row.LastUpdate = DateTime.Now.ToString("HH:mm:ss");
            // The new row is added only after every column is set.
            if (isNew)
                Order.Rows.Add(row);
            // Commits the whole Order table, not only this row.
            Order.AcceptChanges();
        }

        /// <summary>
        /// Copies each field of the frame into the column of the same name, into row or, when
        /// row is null, into a new row added to table.
        /// </summary>
        private static TRow Fill<TRow>(S21Table<TRow> table, DataRow row, StxFrameData frame) where TRow : S21Row
        {
            bool isNew = row == null;
            if (isNew)
                row = table.NewRow();
            // The field list comes from the frame's packet type: the MI list for MI frames, the RT
            // list for every other frame.
            foreach (string name in frame is MIData ? MIProtocol.FieldsOf(frame.PacketType) : RTProtocol.FieldsOf(frame.PacketType))
            {
                DataColumn column = table.Columns[name];
                // Fields with no column of the same name are skipped.
                if (column == null)
                    continue;
                string text = frame[name];
                // String columns take the text as it is. Other columns take the number NumberText
                // reads, converted to the column's type, so "1,250" gives 1250 and empty text
                // gives 0.
                row[column] = column.DataType == typeof(string) ? text : Convert.ChangeType(NumberText.Parse(text), column.DataType);
            }
            if (isNew)
                table.Rows.Add(row);
            return (TRow)row;
        }

        /// <summary>
        /// Escapes text for a DataTable filter literal: each ' becomes '', and null becomes empty.
        /// </summary>
        private static string Quoted(string text) => (text ?? "").Replace("'", "''");
    }
}
