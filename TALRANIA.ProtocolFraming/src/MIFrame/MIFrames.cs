/*
 * Typed views of the market-information frames: log on and its reply, the connection check and its
 * status, the all-trade request, one trade row, a list end and a server message. Each class has
 * two constructors. One builds a new frame stamped through MIData with its MIProtocol type; the
 * other wraps a frame already read as BackOfficeData. Every property reads and writes a text field
 * through the base indexer, keyed by the property's own name. Nothing here parses or checks a
 * value.
 */
using TALRANIA.ProtocolFraming.BackOffice;

namespace TALRANIA.ProtocolFraming.MIFrame
{
    /// <summary>
    /// Market-information log on: the user and terminal, without a password.
    /// </summary>
    public class MIDataLogOn : MIData
    {
        /// <summary>
        /// Used for sending. The base stamps MIProtocol.LogOn, and the caller then fills UserId and
        /// TerminalId before the frame is written.
        /// </summary>
        public MIDataLogOn()
            : base(MIProtocol.LogOn)
        {
        }

        /// <summary>
        /// Used on receipt, to view a frame already read as BackOfficeData as a log on.
        /// </summary>
        public MIDataLogOn(BackOfficeData source)
            : base(source)
        {
        }

        /// <summary>
        /// nameof makes the key "UserId". Renaming the property renames the key as well, which
        /// changes the field it reads and writes.
        /// </summary>
        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        public string TerminalId
        {
            get { return this[nameof(TerminalId)]; }
            set { this[nameof(TerminalId)] = value; }
        }
    }

    /// <summary>
    /// Connection check; answered with MICheckConnectStatus.
    /// </summary>
    public class MICheckConnectData : MIData
    {
        /// <summary>
        /// Sent to check the connection. The answer is a separate class, MICheckConnectStatus, with
        /// its own packet type.
        /// </summary>
        public MICheckConnectData()
            : base(MIProtocol.CheckConnect)
        {
        }

        public MICheckConnectData(BackOfficeData source)
            : base(source)
        {
        }

        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }
    }

    /// <summary>
    /// Asks for the user's trades of today.
    /// </summary>
    public class MIAllTradeRequest : MIData
    {
        public MIAllTradeRequest()
            : base(MIProtocol.AllTradeRequest)
        {
        }

        public MIAllTradeRequest(BackOfficeData source)
            : base(source)
        {
        }

        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        public string UserType
        {
            get { return this[nameof(UserType)]; }
            set { this[nameof(UserType)] = value; }
        }

        /// <summary>
        /// The key is "ClientId", unlike the "ClientID" of MITradeData, so the two frames use
        /// differently cased field names.
        /// </summary>
        public string ClientId
        {
            get { return this[nameof(ClientId)]; }
            set { this[nameof(ClientId)] = value; }
        }

        public string WithoutCPFirm
        {
            get { return this[nameof(WithoutCPFirm)]; }
            set { this[nameof(WithoutCPFirm)] = value; }
        }
    }

    /// <summary>
    /// Answer to the log on: Status "1" accepted, "0" denied with the reason.
    /// </summary>
    public class MILogOnReply : MIData
    {
        public MILogOnReply()
            : base(MIProtocol.LogOnReply)
        {
        }

        public MILogOnReply(BackOfficeData source)
            : base(source)
        {
        }

        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        /// <summary>
        /// Status is text, so a reply has to be compared with the string "1", not with a number.
        /// </summary>
        public string Status
        {
            get { return this[nameof(Status)]; }
            set { this[nameof(Status)] = value; }
        }

        public string Reason
        {
            get { return this[nameof(Reason)]; }
            set { this[nameof(Reason)] = value; }
        }
    }

    /// <summary>
    /// Server text for the user.
    /// </summary>
    public class MIMessage : MIData
    {
        public MIMessage()
            : base(MIProtocol.Message)
        {
        }

        public MIMessage(BackOfficeData source)
            : base(source)
        {
        }

        public string Message
        {
            get { return this[nameof(Message)]; }
            set { this[nameof(Message)] = value; }
        }
    }

    /// <summary>
    /// Answer to a connection check.
    /// </summary>
    public class MICheckConnectStatus : MIData
    {
        public MICheckConnectStatus()
            : base(MIProtocol.CheckConnectStatus)
        {
        }

        public MICheckConnectStatus(BackOfficeData source)
            : base(source)
        {
        }

        public string Status
        {
            get { return this[nameof(Status)]; }
            set { this[nameof(Status)] = value; }
        }
    }

    /// <summary>
    /// One trade of the trade list.
    /// </summary>
    public class MITradeData : MIData
    {
        /// <summary>
        /// Each trade travels as its own frame of type MIProtocol.TradeData, and MIListEnd closes
        /// the run of them.
        /// </summary>
        public MITradeData()
            : base(MIProtocol.TradeData)
        {
        }

        public MITradeData(BackOfficeData source)
            : base(source)
        {
        }

        public string ClientID
        {
            get { return this[nameof(ClientID)]; }
            set { this[nameof(ClientID)] = value; }
        }

        public string StockID
        {
            get { return this[nameof(StockID)]; }
            set { this[nameof(StockID)] = value; }
        }

        public string BuySell
        {
            get { return this[nameof(BuySell)]; }
            set { this[nameof(BuySell)] = value; }
        }

        /// <summary>
        /// The price, the lot and the amount are carried as text, like every field here; a caller
        /// has to parse them before doing arithmetic.
        /// </summary>
        public string TradePrice
        {
            get { return this[nameof(TradePrice)]; }
            set { this[nameof(TradePrice)] = value; }
        }

        public string TradeLot
        {
            get { return this[nameof(TradeLot)]; }
            set { this[nameof(TradeLot)] = value; }
        }

        public string OrderTime
        {
            get { return this[nameof(OrderTime)]; }
            set { this[nameof(OrderTime)] = value; }
        }

        public string TradeTime
        {
            get { return this[nameof(TradeTime)]; }
            set { this[nameof(TradeTime)] = value; }
        }

        public string OrderID
        {
            get { return this[nameof(OrderID)]; }
            set { this[nameof(OrderID)] = value; }
        }

        public string MarketOrderID
        {
            get { return this[nameof(MarketOrderID)]; }
            set { this[nameof(MarketOrderID)] = value; }
        }

        public string CounterPartBrokerID
        {
            get { return this[nameof(CounterPartBrokerID)]; }
            set { this[nameof(CounterPartBrokerID)] = value; }
        }

        public string Amount
        {
            get { return this[nameof(Amount)]; }
            set { this[nameof(Amount)] = value; }
        }
    }

    /// <summary>
    /// Ends a list: ListType is the packet type of its rows, Total the rows sent.
    /// </summary>
    public class MIListEnd : MIData
    {
        public MIListEnd()
            : base(MIProtocol.ListEnd)
        {
        }

        public MIListEnd(BackOfficeData source)
            : base(source)
        {
        }

        public string ListType
        {
            get { return this[nameof(ListType)]; }
            set { this[nameof(ListType)] = value; }
        }

        /// <summary>
        /// Total is text too. Once parsed, it can be compared with the number of rows received to
        /// tell whether the list named by ListType arrived whole.
        /// </summary>
        public string Total
        {
            get { return this[nameof(Total)]; }
            set { this[nameof(Total)] = value; }
        }
    }
}
