/*
 * Defines typed request messages for the remote trading protocol, each a subclass of RTData whose
 * fields are strings kept in the base class's indexer under the property's own name. A message is
 * built in one of two ways. The parameterless constructor tags a new instance with one RTProtocol
 * code, and the caller then fills its properties. The BackOfficeData constructor hands a
 * BackOfficeData instance to the base, so the same fields can be read through typed names. These
 * classes declare no fields and no property validates, converts or caches anything; every get and
 * set goes straight to the indexer.
 */
using TALRANIA.ProtocolFraming.BackOffice;

namespace TALRANIA.ProtocolFraming.RemoteTrading
{
    /// <summary>
    /// Log on request: the user, the password and the terminal that sends it.
    /// </summary>
    public class RTLogOnData : RTData
    {
        /// <summary>
        /// Tags a new outgoing request with RTProtocol.LogOn; no field is set yet, so a getter on
        /// an unassigned field yields whatever the base indexer returns for a key it does not hold.
        /// </summary>
        public RTLogOnData()
            : base(RTProtocol.LogOn)
        {
        }

        /// <summary>
        /// Builds the request from a BackOfficeData instance by passing it whole to the base; no
        /// protocol code is passed here, so the code the instance carries comes from what the base
        /// takes from source, and this class does not check that it is LogOn.
        /// </summary>
        public RTLogOnData(BackOfficeData source)
            : base(source)
        {
        }

        /// <summary>
        /// Each accessor keys the indexer with nameof, so the key is the exact text "UserId";
        /// renaming the property renames the key and changes which entry it reads and writes.
        /// </summary>
        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        /// <summary>
        /// Stored and returned exactly as given; the property does no trimming, encoding or
        /// conversion of its own.
        /// </summary>
        public string Password
        {
            get { return this[nameof(Password)]; }
            set { this[nameof(Password)] = value; }
        }

        public string TerminalId
        {
            get { return this[nameof(TerminalId)]; }
            set { this[nameof(TerminalId)] = value; }
        }

        /// <summary>
        /// Free-form text; this class puts no limit on which channel values are accepted.
        /// </summary>
        public string TradingChannel
        {
            get { return this[nameof(TradingChannel)]; }
            set { this[nameof(TradingChannel)] = value; }
        }

        /// <summary>
        /// Uses the key text "Version", the same key RTAllStockRequest uses, but on a message
        /// tagged with a different protocol code.
        /// </summary>
        public string Version
        {
            get { return this[nameof(Version)]; }
            set { this[nameof(Version)] = value; }
        }
    }

    /// <summary>
    /// PIN log on of the user already logged on; opens the trading session.
    /// </summary>
    public class RTLogOnPin : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.LogOnPin, a code separate from LogOn, so the password step and the
        /// PIN step travel as distinct message types.
        /// </summary>
        public RTLogOnPin()
            : base(RTProtocol.LogOnPin)
        {
        }

        /// <summary>
        /// Wraps a BackOfficeData instance through the base constructor, with no protocol code of
        /// its own.
        /// </summary>
        public RTLogOnPin(BackOfficeData source)
            : base(source)
        {
        }

        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        /// <summary>
        /// The key is "PIN" in capitals, copied from the property name by nameof;
        /// RTChangePinRequest uses the differently spelled keys "OldPin" and "NewPin" for its
        /// fields.
        /// </summary>
        public string PIN
        {
            get { return this[nameof(PIN)]; }
            set { this[nameof(PIN)] = value; }
        }
    }

    /// <summary>
    /// Connection check; answered with RTCheckConnectStatus.
    /// </summary>
    public class RTCheckConnectData : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.CheckConnect; UserId is this class's only field, so it is the only
        /// value a caller needs to set before sending.
        /// </summary>
        public RTCheckConnectData()
            : base(RTProtocol.CheckConnect)
        {
        }

        /// <summary>
        /// Wraps a BackOfficeData instance through the base, as the other request types do.
        /// </summary>
        public RTCheckConnectData(BackOfficeData source)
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
    /// New or amended order (SaveStatus "O" new, "A"/"a" amend).
    /// </summary>
    public class RTOrderSaveDataRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.OrderSave for both new and amended orders; the two cases share this
        /// one protocol code and are told apart only by the SaveStatus field.
        /// </summary>
        public RTOrderSaveDataRequest()
            : base(RTProtocol.OrderSave)
        {
        }

        /// <summary>
        /// Wraps a BackOfficeData instance through the base; every order field below is then read
        /// from whatever entries the base holds under the matching names.
        /// </summary>
        public RTOrderSaveDataRequest(BackOfficeData source)
            : base(source)
        {
        }

        /// <summary>
        /// OrderId, ClientOrderId and MarketOrderId are three separate keys; setting one never
        /// fills the others.
        /// </summary>
        public string OrderId
        {
            get { return this[nameof(OrderId)]; }
            set { this[nameof(OrderId)] = value; }
        }

        public string ClientOrderId
        {
            get { return this[nameof(ClientOrderId)]; }
            set { this[nameof(ClientOrderId)] = value; }
        }

        public string MarketOrderId
        {
            get { return this[nameof(MarketOrderId)]; }
            set { this[nameof(MarketOrderId)] = value; }
        }

        /// <summary>
        /// Dates and times are strings here, so their format is whatever the sender writes; this
        /// class neither parses nor checks it.
        /// </summary>
        public string OrderDate
        {
            get { return this[nameof(OrderDate)]; }
            set { this[nameof(OrderDate)] = value; }
        }

        public string MarketId
        {
            get { return this[nameof(MarketId)]; }
            set { this[nameof(MarketId)] = value; }
        }

        public string BoardId
        {
            get { return this[nameof(BoardId)]; }
            set { this[nameof(BoardId)] = value; }
        }

        public string BrokerId
        {
            get { return this[nameof(BrokerId)]; }
            set { this[nameof(BrokerId)] = value; }
        }

        /// <summary>
        /// The side of the order is kept as text; no set of allowed values is enforced by the
        /// property.
        /// </summary>
        public string BuySell
        {
            get { return this[nameof(BuySell)]; }
            set { this[nameof(BuySell)] = value; }
        }

        public string OrderType
        {
            get { return this[nameof(OrderType)]; }
            set { this[nameof(OrderType)] = value; }
        }

        public string OrderExpire
        {
            get { return this[nameof(OrderExpire)]; }
            set { this[nameof(OrderExpire)] = value; }
        }

        public string ExpireTime
        {
            get { return this[nameof(ExpireTime)]; }
            set { this[nameof(ExpireTime)] = value; }
        }

        public string StockId
        {
            get { return this[nameof(StockId)]; }
            set { this[nameof(StockId)] = value; }
        }

        public string StockType
        {
            get { return this[nameof(StockType)]; }
            set { this[nameof(StockType)] = value; }
        }

        public string StockOptionId
        {
            get { return this[nameof(StockOptionId)]; }
            set { this[nameof(StockOptionId)] = value; }
        }

        public string Scriptless
        {
            get { return this[nameof(Scriptless)]; }
            set { this[nameof(Scriptless)] = value; }
        }

        public string LotInShare
        {
            get { return this[nameof(LotInShare)]; }
            set { this[nameof(LotInShare)] = value; }
        }

        public string Advertisement
        {
            get { return this[nameof(Advertisement)]; }
            set { this[nameof(Advertisement)] = value; }
        }

        public string ClientId
        {
            get { return this[nameof(ClientId)]; }
            set { this[nameof(ClientId)] = value; }
        }

        public string InvestorType
        {
            get { return this[nameof(InvestorType)]; }
            set { this[nameof(InvestorType)] = value; }
        }

        public string CurrencyId
        {
            get { return this[nameof(CurrencyId)]; }
            set { this[nameof(CurrencyId)] = value; }
        }

        public string CounterpartUserId
        {
            get { return this[nameof(CounterpartUserId)]; }
            set { this[nameof(CounterpartUserId)] = value; }
        }

        public string CounterpartInvestorType
        {
            get { return this[nameof(CounterpartInvestorType)]; }
            set { this[nameof(CounterpartInvestorType)] = value; }
        }

        /// <summary>
        /// Numeric fields such as price and lot are strings; a caller doing arithmetic must parse
        /// them itself, and a value that does not parse passes through here unnoticed.
        /// </summary>
        public string OrderPrice
        {
            get { return this[nameof(OrderPrice)]; }
            set { this[nameof(OrderPrice)] = value; }
        }

        public string OrderLot
        {
            get { return this[nameof(OrderLot)]; }
            set { this[nameof(OrderLot)] = value; }
        }

        public string BasketOrder
        {
            get { return this[nameof(BasketOrder)]; }
            set { this[nameof(BasketOrder)] = value; }
        }

        public string BasketSendTime
        {
            get { return this[nameof(BasketSendTime)]; }
            set { this[nameof(BasketSendTime)] = value; }
        }

        public string OrderStatus
        {
            get { return this[nameof(OrderStatus)]; }
            set { this[nameof(OrderStatus)] = value; }
        }

        public string TradeLimit
        {
            get { return this[nameof(TradeLimit)]; }
            set { this[nameof(TradeLimit)] = value; }
        }

        public string StockBalance
        {
            get { return this[nameof(StockBalance)]; }
            set { this[nameof(StockBalance)] = value; }
        }

        public string OverLimit
        {
            get { return this[nameof(OverLimit)]; }
            set { this[nameof(OverLimit)] = value; }
        }

        public string Short
        {
            get { return this[nameof(Short)]; }
            set { this[nameof(Short)] = value; }
        }

        public string ClientOfficeId
        {
            get { return this[nameof(ClientOfficeId)]; }
            set { this[nameof(ClientOfficeId)] = value; }
        }

        public string SalesId
        {
            get { return this[nameof(SalesId)]; }
            set { this[nameof(SalesId)] = value; }
        }

        public string DealerId
        {
            get { return this[nameof(DealerId)]; }
            set { this[nameof(DealerId)] = value; }
        }

        public string ControllerId
        {
            get { return this[nameof(ControllerId)]; }
            set { this[nameof(ControllerId)] = value; }
        }

        /// <summary>
        /// DoneVolume is kept apart from OrderLot under its own key; the class computes no
        /// remaining volume from the two.
        /// </summary>
        public string DoneVolume
        {
            get { return this[nameof(DoneVolume)]; }
            set { this[nameof(DoneVolume)] = value; }
        }

        public string EntryTime
        {
            get { return this[nameof(EntryTime)]; }
            set { this[nameof(EntryTime)] = value; }
        }

        public string EntryBy
        {
            get { return this[nameof(EntryBy)]; }
            set { this[nameof(EntryBy)] = value; }
        }

        public string EntryTerminal
        {
            get { return this[nameof(EntryTerminal)]; }
            set { this[nameof(EntryTerminal)] = value; }
        }

        /// <summary>
        /// The property only stores the flag; any choice between a new order and an amendment is
        /// made by code that reads this value.
        /// </summary>
        public string SaveStatus
        {
            get { return this[nameof(SaveStatus)]; }
            set { this[nameof(SaveStatus)] = value; }
        }

        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        /// <summary>
        /// The New fields sit beside ClientId, InvestorType, TradeLimit and OverLimit under
        /// separate keys, so setting a New value leaves the matching original field as it was.
        /// </summary>
        public string NewClientId
        {
            get { return this[nameof(NewClientId)]; }
            set { this[nameof(NewClientId)] = value; }
        }

        public string NewInvestorType
        {
            get { return this[nameof(NewInvestorType)]; }
            set { this[nameof(NewInvestorType)] = value; }
        }

        public string NewTradeLimit
        {
            get { return this[nameof(NewTradeLimit)]; }
            set { this[nameof(NewTradeLimit)] = value; }
        }

        public string NewOverLimit
        {
            get { return this[nameof(NewOverLimit)]; }
            set { this[nameof(NewOverLimit)] = value; }
        }

        public string Liquidity
        {
            get { return this[nameof(Liquidity)]; }
            set { this[nameof(Liquidity)] = value; }
        }

        public string CurrentRatio
        {
            get { return this[nameof(CurrentRatio)]; }
            set { this[nameof(CurrentRatio)] = value; }
        }

        /// <summary>
        /// Counter and TotalCounterSplit are plain strings; the class does not compare them or keep
        /// one within the other.
        /// </summary>
        public string Counter
        {
            get { return this[nameof(Counter)]; }
            set { this[nameof(Counter)] = value; }
        }

        public string TotalCounterSplit
        {
            get { return this[nameof(TotalCounterSplit)]; }
            set { this[nameof(TotalCounterSplit)] = value; }
        }

        /// <summary>
        /// OldLot has its own key apart from OrderLot, so both values can travel in one message;
        /// neither setter updates the other.
        /// </summary>
        public string OldLot
        {
            get { return this[nameof(OldLot)]; }
            set { this[nameof(OldLot)] = value; }
        }

        /// <summary>
        /// PrevOrderId is a separate key from OrderId, so both ids can be carried at once.
        /// </summary>
        public string PrevOrderId
        {
            get { return this[nameof(PrevOrderId)]; }
            set { this[nameof(PrevOrderId)] = value; }
        }

        /// <summary>
        /// The key ends in a capital "ID", unlike most id keys in this class; nameof keeps that
        /// spelling exactly, so a reader must use the same casing.
        /// </summary>
        public string ComplianceID
        {
            get { return this[nameof(ComplianceID)]; }
            set { this[nameof(ComplianceID)] = value; }
        }

        public string ExecInst
        {
            get { return this[nameof(ExecInst)]; }
            set { this[nameof(ExecInst)] = value; }
        }
    }

    /// <summary>
    /// Withdrawal of an order by its id.
    /// </summary>
    public class RTOrderWithdrawData : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.OrderWithdraw; the order is named by OrderId and the sender by
        /// UserId and TerminalId.
        /// </summary>
        public RTOrderWithdrawData()
            : base(RTProtocol.OrderWithdraw)
        {
        }

        /// <summary>
        /// Wraps a BackOfficeData instance through the base constructor.
        /// </summary>
        public RTOrderWithdrawData(BackOfficeData source)
            : base(source)
        {
        }

        public string OrderId
        {
            get { return this[nameof(OrderId)]; }
            set { this[nameof(OrderId)] = value; }
        }

        /// <summary>
        /// Status is stored as given; this class attaches no meaning to its values.
        /// </summary>
        public string Status
        {
            get { return this[nameof(Status)]; }
            set { this[nameof(Status)] = value; }
        }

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
    /// Asks for a client's current ratio.
    /// </summary>
    public class RTCurrentRatioRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.CurrentRatioRequest; ClientID is the only field this class adds.
        /// </summary>
        public RTCurrentRatioRequest()
            : base(RTProtocol.CurrentRatioRequest)
        {
        }

        public RTCurrentRatioRequest(BackOfficeData source)
            : base(source)
        {
        }

        /// <summary>
        /// The key is "ClientID", spelled differently from the "ClientId" used by the order,
        /// portfolio, balance and limit requests; nameof copies the property's spelling, so the two
        /// keys are distinct strings.
        /// </summary>
        public string ClientID
        {
            get { return this[nameof(ClientID)]; }
            set { this[nameof(ClientID)] = value; }
        }
    }

    /// <summary>
    /// Asks for a client's ratio after a cash withdrawal.
    /// </summary>
    public class RTPotentialRatioRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.PotentialRatioRequest, which carries a withdrawal amount beside the
        /// client.
        /// </summary>
        public RTPotentialRatioRequest()
            : base(RTProtocol.PotentialRatioRequest)
        {
        }

        public RTPotentialRatioRequest(BackOfficeData source)
            : base(source)
        {
        }

        public string ClientID
        {
            get { return this[nameof(ClientID)]; }
            set { this[nameof(ClientID)] = value; }
        }

        /// <summary>
        /// The withdrawal amount as text; like the other numbers here it is neither parsed nor
        /// range-checked, so zero, negative or empty values go through as given.
        /// </summary>
        public string Withdraw
        {
            get { return this[nameof(Withdraw)]; }
            set { this[nameof(Withdraw)] = value; }
        }

        /// <summary>
        /// Uses the key text "Liquidity", the same key the order and trade limit requests use.
        /// </summary>
        public string Liquidity
        {
            get { return this[nameof(Liquidity)]; }
            set { this[nameof(Liquidity)] = value; }
        }
    }

    /// <summary>
    /// Asks for the board list.
    /// </summary>
    public class RTAllBoardRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.AllBoardRequest; the class adds no fields, so the message carries
        /// only what the base holds.
        /// </summary>
        public RTAllBoardRequest()
            : base(RTProtocol.AllBoardRequest)
        {
        }

        public RTAllBoardRequest(BackOfficeData source)
            : base(source)
        {
        }
    }

    /// <summary>
    /// Asks for the broker list.
    /// </summary>
    public class RTAllBrokerRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.AllBrokerRequest; its one added field is Flag.
        /// </summary>
        public RTAllBrokerRequest()
            : base(RTProtocol.AllBrokerRequest)
        {
        }

        public RTAllBrokerRequest(BackOfficeData source)
            : base(source)
        {
        }

        /// <summary>
        /// Flag is stored as given; this class does not interpret it.
        /// </summary>
        public string Flag
        {
            get { return this[nameof(Flag)]; }
            set { this[nameof(Flag)] = value; }
        }
    }

    /// <summary>
    /// Asks for the clients the user may trade for.
    /// </summary>
    public class RTAllClientRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.AllClientRequest; the user is named by UserId.
        /// </summary>
        public RTAllClientRequest()
            : base(RTProtocol.AllClientRequest)
        {
        }

        public RTAllClientRequest(BackOfficeData source)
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
    /// Asks for the user's orders (StatusUser: 1 controller, 2 dealer, 3 sales, 4 client).
    /// </summary>
    public class RTAllOrderRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.AllOrderRequest; the user and the user's role travel together.
        /// </summary>
        public RTAllOrderRequest()
            : base(RTProtocol.AllOrderRequest)
        {
        }

        public RTAllOrderRequest(BackOfficeData source)
            : base(source)
        {
        }

        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        /// <summary>
        /// The role number is stored as text, for example "2" for a dealer; nothing here limits it
        /// to the four values listed for this class.
        /// </summary>
        public string StatusUser
        {
            get { return this[nameof(StatusUser)]; }
            set { this[nameof(StatusUser)] = value; }
        }
    }

    /// <summary>
    /// Asks for one page of the stock list: Count rows from Offset.
    /// </summary>
    public class RTAllStockRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.AllStockRequest; a full list is fetched by sending this request
        /// once per page.
        /// </summary>
        public RTAllStockRequest()
            : base(RTProtocol.AllStockRequest)
        {
        }

        public RTAllStockRequest(BackOfficeData source)
            : base(source)
        {
        }

        public string Version
        {
            get { return this[nameof(Version)]; }
            set { this[nameof(Version)] = value; }
        }

        /// <summary>
        /// Paging example: to read stocks in pages of 100, a caller sends Offset "0", then "100",
        /// then "200", each with Count "100"; this class keeps both as strings and computes
        /// nothing.
        /// </summary>
        public string Offset
        {
            get { return this[nameof(Offset)]; }
            set { this[nameof(Offset)] = value; }
        }

        public string Count
        {
            get { return this[nameof(Count)]; }
            set { this[nameof(Count)] = value; }
        }
    }

    /// <summary>
    /// Asks for a client's holdings.
    /// </summary>
    public class RTClientPortfolioDetailRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.ClientPortfolioDetailRequest; Date and ClientId pick the holdings
        /// asked for.
        /// </summary>
        public RTClientPortfolioDetailRequest()
            : base(RTProtocol.ClientPortfolioDetailRequest)
        {
        }

        public RTClientPortfolioDetailRequest(BackOfficeData source)
            : base(source)
        {
        }

        public string Date
        {
            get { return this[nameof(Date)]; }
            set { this[nameof(Date)] = value; }
        }

        public string ClientId
        {
            get { return this[nameof(ClientId)]; }
            set { this[nameof(ClientId)] = value; }
        }
    }

    /// <summary>
    /// Asks for a client's cash position.
    /// </summary>
    public class RTClientPositionPortfolioRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.ClientPositionPortfolioRequest, which has more selection fields
        /// than any other request here.
        /// </summary>
        public RTClientPositionPortfolioRequest()
            : base(RTProtocol.ClientPositionPortfolioRequest)
        {
        }

        public RTClientPositionPortfolioRequest(BackOfficeData source)
            : base(source)
        {
        }

        public string Date
        {
            get { return this[nameof(Date)]; }
            set { this[nameof(Date)] = value; }
        }

        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        /// <summary>
        /// Sales, Dealer and Controller are separate keys from UserId; the class does not fill any
        /// of them from the others.
        /// </summary>
        public string Sales
        {
            get { return this[nameof(Sales)]; }
            set { this[nameof(Sales)] = value; }
        }

        public string Dealer
        {
            get { return this[nameof(Dealer)]; }
            set { this[nameof(Dealer)] = value; }
        }

        public string Controller
        {
            get { return this[nameof(Controller)]; }
            set { this[nameof(Controller)] = value; }
        }

        /// <summary>
        /// Option1 and Option2 are kept as opaque strings; nothing in this class gives them
        /// meaning.
        /// </summary>
        public string Option1
        {
            get { return this[nameof(Option1)]; }
            set { this[nameof(Option1)] = value; }
        }

        public string Option2
        {
            get { return this[nameof(Option2)]; }
            set { this[nameof(Option2)] = value; }
        }

        public string ClientId
        {
            get { return this[nameof(ClientId)]; }
            set { this[nameof(ClientId)] = value; }
        }

        /// <summary>
        /// The key is "OfficeId", while the order request uses "ClientOfficeId"; they are different
        /// entries.
        /// </summary>
        public string OfficeId
        {
            get { return this[nameof(OfficeId)]; }
            set { this[nameof(OfficeId)] = value; }
        }
    }

    /// <summary>
    /// Asks for the broker interface settings.
    /// </summary>
    public class RTInitBrokerInterfaceRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.InitBrokerInterfaceRequest and adds no fields.
        /// </summary>
        public RTInitBrokerInterfaceRequest()
            : base(RTProtocol.InitBrokerInterfaceRequest)
        {
        }

        public RTInitBrokerInterfaceRequest(BackOfficeData source)
            : base(source)
        {
        }
    }

    /// <summary>
    /// Asks for the tick-size bands.
    /// </summary>
    public class RTPriceFraksiRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.PriceFraksiRequest and adds no fields of its own.
        /// </summary>
        public RTPriceFraksiRequest()
            : base(RTProtocol.PriceFraksiRequest)
        {
        }

        public RTPriceFraksiRequest(BackOfficeData source)
            : base(source)
        {
        }
    }

    /// <summary>
    /// Asks for a client's balance of one stock.
    /// </summary>
    public class RTStockBalanceRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.StockBalanceRequest; the balance is selected by client, stock and
        /// board together.
        /// </summary>
        public RTStockBalanceRequest()
            : base(RTProtocol.StockBalanceRequest)
        {
        }

        public RTStockBalanceRequest(BackOfficeData source)
            : base(source)
        {
        }

        public string ClientId
        {
            get { return this[nameof(ClientId)]; }
            set { this[nameof(ClientId)] = value; }
        }

        public string StockId
        {
            get { return this[nameof(StockId)]; }
            set { this[nameof(StockId)] = value; }
        }

        public string BoardId
        {
            get { return this[nameof(BoardId)]; }
            set { this[nameof(BoardId)] = value; }
        }
    }

    /// <summary>
    /// Asks for a client's trade limit for one stock.
    /// </summary>
    public class RTTradeLimitRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.TradeLimitRequest; like the stock balance request it names client,
        /// stock and board, and also adds Liquidity.
        /// </summary>
        public RTTradeLimitRequest()
            : base(RTProtocol.TradeLimitRequest)
        {
        }

        public RTTradeLimitRequest(BackOfficeData source)
            : base(source)
        {
        }

        public string ClientId
        {
            get { return this[nameof(ClientId)]; }
            set { this[nameof(ClientId)] = value; }
        }

        /// <summary>
        /// Uses the same key text "Liquidity" as RTOrderSaveDataRequest and
        /// RTPotentialRatioRequest.
        /// </summary>
        public string Liquidity
        {
            get { return this[nameof(Liquidity)]; }
            set { this[nameof(Liquidity)] = value; }
        }

        public string StockId
        {
            get { return this[nameof(StockId)]; }
            set { this[nameof(StockId)] = value; }
        }

        public string BoardId
        {
            get { return this[nameof(BoardId)]; }
            set { this[nameof(BoardId)] = value; }
        }
    }

    /// <summary>
    /// Changes the user's password; the answer is an RTMessage.
    /// </summary>
    public class RTChangePasswordRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.ChangePassword; both the old and the new password travel in the
        /// same message.
        /// </summary>
        public RTChangePasswordRequest()
            : base(RTProtocol.ChangePassword)
        {
        }

        public RTChangePasswordRequest(BackOfficeData source)
            : base(source)
        {
        }

        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        /// <summary>
        /// OldPassword and NewPassword are separate keys; this class does not compare them, so
        /// equal or empty values pass through as given.
        /// </summary>
        public string OldPassword
        {
            get { return this[nameof(OldPassword)]; }
            set { this[nameof(OldPassword)] = value; }
        }

        public string NewPassword
        {
            get { return this[nameof(NewPassword)]; }
            set { this[nameof(NewPassword)] = value; }
        }
    }

    /// <summary>
    /// Changes the user's PIN; the answer is an RTMessage.
    /// </summary>
    public class RTChangePinRequest : RTData
    {
        /// <summary>
        /// Tags with RTProtocol.ChangePin, which is distinct from the ChangePassword code.
        /// </summary>
        public RTChangePinRequest()
            : base(RTProtocol.ChangePin)
        {
        }

        public RTChangePinRequest(BackOfficeData source)
            : base(source)
        {
        }

        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        /// <summary>
        /// OldPin and NewPin are separate keys; this class does not compare them or check their
        /// length.
        /// </summary>
        public string OldPin
        {
            get { return this[nameof(OldPin)]; }
            set { this[nameof(OldPin)] = value; }
        }

        public string NewPin
        {
            get { return this[nameof(NewPin)]; }
            set { this[nameof(NewPin)] = value; }
        }
    }
}
