/*
 * Typed wrappers for the remote-trading reply frames, with one class for each reply packet type,
 * each built on RTData. Each class has two constructors: the parameterless one starts an outgoing
 * frame under its RTProtocol packet type, and the one taking a BackOfficeData is called by
 * RTProtocol's factory when a received frame is retyped. Each property is a string read and
 * written through the inherited name indexer, keyed by nameof the property. The property name is
 * therefore the field name, and it must match an entry in that packet's list in RTProtocol.
 * Nothing here parses or checks a value: prices, flags, counts and times stay as the text the
 * frame holds.
 */
using TALRANIA.ProtocolFraming.BackOffice;

namespace TALRANIA.ProtocolFraming.RemoteTrading
{
    /// <summary>
    /// Log on accepted.
    /// </summary>
    public class RTLogOnAccepted : RTData
    {
        /// <summary>
        /// Stamps the frame with LogOnAccepted (101). Its layout in RTProtocol is UserId, then
        /// Reason.
        /// </summary>
        public RTLogOnAccepted()
            : base(RTProtocol.LogOnAccepted)
        {
        }

        /// <summary>
        /// RTProtocol's factory for 101 calls this while retyping a received frame, and the frame's
        /// contents come from source through the RTData constructor.
        /// </summary>
        public RTLogOnAccepted(BackOfficeData source)
            : base(source)
        {
        }

        /// <summary>
        /// nameof ties the key to the property name. Renaming this property renames the field it
        /// reaches, which would then no longer match the UserId entry in RTProtocol.
        /// </summary>
        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        public string Reason
        {
            get { return this[nameof(Reason)]; }
            set { this[nameof(Reason)] = value; }
        }
    }

    /// <summary>
    /// Log on denied, with the reason.
    /// </summary>
    public class RTLogOnDenied : RTData
    {
        /// <summary>
        /// The layout is the same as RTLogOnAccepted's. Only the packet type, 102 against 101,
        /// tells a denial from an acceptance, so a receiver has to branch on the type or the class,
        /// not on the fields.
        /// </summary>
        public RTLogOnDenied()
            : base(RTProtocol.LogOnDenied)
        {
        }

        public RTLogOnDenied(BackOfficeData source)
            : base(source)
        {
        }

        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        /// <summary>
        /// The denial reason is returned as the text sent, with nothing mapped to codes.
        /// </summary>
        public string Reason
        {
            get { return this[nameof(Reason)]; }
            set { this[nameof(Reason)] = value; }
        }
    }

    /// <summary>
    /// PIN accepted.
    /// </summary>
    public class RTLogOnPinAccepted : RTData
    {
        /// <summary>
        /// The PIN step answers with 103 or 104 in the same UserId and Reason layout that the
        /// password step uses with 101 and 102.
        /// </summary>
        public RTLogOnPinAccepted()
            : base(RTProtocol.LogOnPinAccepted)
        {
        }

        public RTLogOnPinAccepted(BackOfficeData source)
            : base(source)
        {
        }

        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        public string Reason
        {
            get { return this[nameof(Reason)]; }
            set { this[nameof(Reason)] = value; }
        }
    }

    /// <summary>
    /// PIN denied, with the reason.
    /// </summary>
    public class RTLogOnPinDenied : RTData
    {
        /// <summary>
        /// LogOnPinDenied (104); as with the password step, only the type separates it from the
        /// acceptance.
        /// </summary>
        public RTLogOnPinDenied()
            : base(RTProtocol.LogOnPinDenied)
        {
        }

        public RTLogOnPinDenied(BackOfficeData source)
            : base(source)
        {
        }

        public string UserId
        {
            get { return this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        public string Reason
        {
            get { return this[nameof(Reason)]; }
            set { this[nameof(Reason)] = value; }
        }
    }

    /// <summary>
    /// Server text for the user; it may hold '\r' separated parts.
    /// </summary>
    public class RTMessage : RTData
    {
        /// <summary>
        /// Stamps Message (105), a packet with a single field.
        /// </summary>
        public RTMessage()
            : base(RTProtocol.Message)
        {
        }

        public RTMessage(BackOfficeData source)
            : base(source)
        {
        }

        /// <summary>
        /// Inside this class nameof(Message) names the property, which yields the text "Message",
        /// the one field in the table. The text is returned whole: any splitting on '\r' is left to
        /// the caller.
        /// </summary>
        public string Message
        {
            get { return this[nameof(Message)]; }
            set { this[nameof(Message)] = value; }
        }
    }

    /// <summary>
    /// Answer to a connection check.
    /// </summary>
    public class RTCheckConnectStatus : RTData
    {
        public RTCheckConnectStatus()
            : base(RTProtocol.CheckConnectStatus)
        {
        }

        public RTCheckConnectStatus(BackOfficeData source)
            : base(source)
        {
        }

        /// <summary>
        /// The text is kept as sent; no value is turned into a bool or an enum here.
        /// </summary>
        public string Status
        {
            get { return this[nameof(Status)]; }
            set { this[nameof(Status)] = value; }
        }
    }

    /// <summary>
    /// Ends a list: ListType is the packet type of its rows, Total the rows in all, Progress the rows sent so far.
    /// </summary>
    public class RTListEnd : RTData
    {
        /// <summary>
        /// Stamps ListEnd (107). The same packet type closes every kind of list, and only ListType
        /// says which kind.
        /// </summary>
        public RTListEnd()
            : base(RTProtocol.ListEnd)
        {
        }

        public RTListEnd(BackOfficeData source)
            : base(source)
        {
        }

        /// <summary>
        /// This is a string, so comparing it with an RTProtocol constant such as StockData (108)
        /// needs a conversion first.
        /// </summary>
        public string ListType
        {
            get { return this[nameof(ListType)]; }
            set { this[nameof(ListType)] = value; }
        }

        public string Total
        {
            get { return this[nameof(Total)]; }
            set { this[nameof(Total)] = value; }
        }

        /// <summary>
        /// Total and Progress are both text. To show, for example, 40 of 100 rows, a receiver
        /// parses Progress and Total itself; nothing here does the arithmetic.
        /// </summary>
        public string Progress
        {
            get { return this[nameof(Progress)]; }
            set { this[nameof(Progress)] = value; }
        }
    }

    /// <summary>
    /// One stock of the stock list.
    /// </summary>
    public class RTStockData : RTData
    {
        /// <summary>
        /// Stamps StockData (108). The eleven properties match the eleven StockData names in
        /// RTProtocol one for one, in the same order.
        /// </summary>
        public RTStockData()
            : base(RTProtocol.StockData)
        {
        }

        public RTStockData(BackOfficeData source)
            : base(source)
        {
        }

        public string StockID
        {
            get { return this[nameof(StockID)]; }
            set { this[nameof(StockID)] = value; }
        }

        public string StockName
        {
            get { return this[nameof(StockName)]; }
            set { this[nameof(StockName)] = value; }
        }

        public string ClosePrice
        {
            get { return this[nameof(ClosePrice)]; }
            set { this[nameof(ClosePrice)] = value; }
        }

        public string LotSize
        {
            get { return this[nameof(LotSize)]; }
            set { this[nameof(LotSize)] = value; }
        }

        public string Liquidity
        {
            get { return this[nameof(Liquidity)]; }
            set { this[nameof(Liquidity)] = value; }
        }

        public string Margin
        {
            get { return this[nameof(Margin)]; }
            set { this[nameof(Margin)] = value; }
        }

        /// <summary>
        /// SuspendBuy and SuspendSell are kept as the frame's text, not turned into bools.
        /// </summary>
        public string SuspendBuy
        {
            get { return this[nameof(SuspendBuy)]; }
            set { this[nameof(SuspendBuy)] = value; }
        }

        public string SuspendSell
        {
            get { return this[nameof(SuspendSell)]; }
            set { this[nameof(SuspendSell)] = value; }
        }

        public string VersionRevision
        {
            get { return this[nameof(VersionRevision)]; }
            set { this[nameof(VersionRevision)] = value; }
        }

        /// <summary>
        /// Remarks2 is the field name exactly as it stands in the table; renaming the property
        /// would change the key.
        /// </summary>
        public string Remarks2
        {
            get { return this[nameof(Remarks2)]; }
            set { this[nameof(Remarks2)] = value; }
        }

        public string SectorID
        {
            get { return this[nameof(SectorID)]; }
            set { this[nameof(SectorID)] = value; }
        }
    }

    /// <summary>
    /// One client of the client list.
    /// </summary>
    public class RTClientData : RTData
    {
        /// <summary>
        /// Stamps ClientData (109). There are ten properties, one for each ClientData name, and
        /// ClientID is spelled with a capital D here, unlike the ClientId of the OrderSave request.
        /// </summary>
        public RTClientData()
            : base(RTProtocol.ClientData)
        {
        }

        public RTClientData(BackOfficeData source)
            : base(source)
        {
        }

        public string ClientID
        {
            get { return this[nameof(ClientID)]; }
            set { this[nameof(ClientID)] = value; }
        }

        public string ClientName
        {
            get { return this[nameof(ClientName)]; }
            set { this[nameof(ClientName)] = value; }
        }

        public string ClientCategory
        {
            get { return this[nameof(ClientCategory)]; }
            set { this[nameof(ClientCategory)] = value; }
        }

        public string Nationality
        {
            get { return this[nameof(Nationality)]; }
            set { this[nameof(Nationality)] = value; }
        }

        public string OfficeID
        {
            get { return this[nameof(OfficeID)]; }
            set { this[nameof(OfficeID)] = value; }
        }

        public string SalesPersonID
        {
            get { return this[nameof(SalesPersonID)]; }
            set { this[nameof(SalesPersonID)] = value; }
        }

        public string DealerID
        {
            get { return this[nameof(DealerID)]; }
            set { this[nameof(DealerID)] = value; }
        }

        public string ControllerID
        {
            get { return this[nameof(ControllerID)]; }
            set { this[nameof(ControllerID)] = value; }
        }

        /// <summary>
        /// ComplianceID also appears, with the same spelling, among the OrderSave request fields.
        /// </summary>
        public string ComplianceID
        {
            get { return this[nameof(ComplianceID)]; }
            set { this[nameof(ComplianceID)] = value; }
        }

        public string CashMargin
        {
            get { return this[nameof(CashMargin)]; }
            set { this[nameof(CashMargin)] = value; }
        }
    }

    /// <summary>
    /// One order of the order list.
    /// </summary>
    public class RTOrderData : RTData
    {
        /// <summary>
        /// Stamps OrderData (110), the row type of the order list.
        /// </summary>
        public RTOrderData()
            : base(RTProtocol.OrderData)
        {
        }

        /// <summary>
        /// Lets a subclass reuse every order property under another packet type. RTOrderChanged
        /// passes OrderChanged (117), which works because RTProtocol gives both types the same
        /// OrderRow layout.
        /// </summary>
        protected RTOrderData(int packetType)
            : base(packetType)
        {
        }

        /// <summary>
        /// RTProtocol's OrderData factory calls this. An OrderChanged frame goes through
        /// RTOrderChanged's own constructor instead, which ends here as well.
        /// </summary>
        public RTOrderData(BackOfficeData source)
            : base(source)
        {
        }

        public string OrderID
        {
            get { return this[nameof(OrderID)]; }
            set { this[nameof(OrderID)] = value; }
        }

        public string ClientOrderID
        {
            get { return this[nameof(ClientOrderID)]; }
            set { this[nameof(ClientOrderID)] = value; }
        }

        public string MarketOrderID
        {
            get { return this[nameof(MarketOrderID)]; }
            set { this[nameof(MarketOrderID)] = value; }
        }

        public string JATSID
        {
            get { return this[nameof(JATSID)]; }
            set { this[nameof(JATSID)] = value; }
        }

        public string BoardID
        {
            get { return this[nameof(BoardID)]; }
            set { this[nameof(BoardID)] = value; }
        }

        public string MarketID
        {
            get { return this[nameof(MarketID)]; }
            set { this[nameof(MarketID)] = value; }
        }

        public string BuySell
        {
            get { return this[nameof(BuySell)]; }
            set { this[nameof(BuySell)] = value; }
        }

        public string StockID
        {
            get { return this[nameof(StockID)]; }
            set { this[nameof(StockID)] = value; }
        }

        public string ClientID
        {
            get { return this[nameof(ClientID)]; }
            set { this[nameof(ClientID)] = value; }
        }

        /// <summary>
        /// OrderPrice, the lot and volume figures and Amount all stay as text. No total is worked
        /// out from price and lot in this class.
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

        public string OrderVolume
        {
            get { return this[nameof(OrderVolume)]; }
            set { this[nameof(OrderVolume)] = value; }
        }

        public string DoneLot
        {
            get { return this[nameof(DoneLot)]; }
            set { this[nameof(DoneLot)] = value; }
        }

        public string DoneVolume
        {
            get { return this[nameof(DoneVolume)]; }
            set { this[nameof(DoneVolume)] = value; }
        }

        public string OutstandingLot
        {
            get { return this[nameof(OutstandingLot)]; }
            set { this[nameof(OutstandingLot)] = value; }
        }

        public string OutstandingVolume
        {
            get { return this[nameof(OutstandingVolume)]; }
            set { this[nameof(OutstandingVolume)] = value; }
        }

        public string Amount
        {
            get { return this[nameof(Amount)]; }
            set { this[nameof(Amount)] = value; }
        }

        public string OrderStatus
        {
            get { return this[nameof(OrderStatus)]; }
            set { this[nameof(OrderStatus)] = value; }
        }

        public string EntryTime
        {
            get { return this[nameof(EntryTime)]; }
            set { this[nameof(EntryTime)] = value; }
        }

        public string MatchTime
        {
            get { return this[nameof(MatchTime)]; }
            set { this[nameof(MatchTime)] = value; }
        }

        public string Note
        {
            get { return this[nameof(Note)]; }
            set { this[nameof(Note)] = value; }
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

        public string LotInShare
        {
            get { return this[nameof(LotInShare)]; }
            set { this[nameof(LotInShare)] = value; }
        }

        public string InvestorType
        {
            get { return this[nameof(InvestorType)]; }
            set { this[nameof(InvestorType)] = value; }
        }

        public string BasketOrder
        {
            get { return this[nameof(BasketOrder)]; }
            set { this[nameof(BasketOrder)] = value; }
        }

        /// <summary>
        /// LastUpdate is the last of the 27 order fields, matching the end of OrderRow. A property
        /// for a new order field has to come with a name added to OrderRow, and that changes both
        /// order packets.
        /// </summary>
        public string LastUpdate
        {
            get { return this[nameof(LastUpdate)]; }
            set { this[nameof(LastUpdate)] = value; }
        }
    }

    /// <summary>
    /// One board of the board list.
    /// </summary>
    public class RTBoardData : RTData
    {
        /// <summary>
        /// Stamps BoardData (111), whose only field is BoardID.
        /// </summary>
        public RTBoardData()
            : base(RTProtocol.BoardData)
        {
        }

        public RTBoardData(BackOfficeData source)
            : base(source)
        {
        }

        public string BoardID
        {
            get { return this[nameof(BoardID)]; }
            set { this[nameof(BoardID)] = value; }
        }
    }

    /// <summary>
    /// One broker of the broker list.
    /// </summary>
    public class RTBrokerData : RTData
    {
        /// <summary>
        /// Stamps BrokerData (112): BrokerID, then BrokerName.
        /// </summary>
        public RTBrokerData()
            : base(RTProtocol.BrokerData)
        {
        }

        public RTBrokerData(BackOfficeData source)
            : base(source)
        {
        }

        public string BrokerID
        {
            get { return this[nameof(BrokerID)]; }
            set { this[nameof(BrokerID)] = value; }
        }

        public string BrokerName
        {
            get { return this[nameof(BrokerName)]; }
            set { this[nameof(BrokerName)] = value; }
        }
    }

    /// <summary>
    /// One tick-size band: prices from PriceFrom move in steps of Fraksi.
    /// </summary>
    public class RTPriceFraksiData : RTData
    {
        /// <summary>
        /// Stamps PriceFraksiData (113). Both fields stay text, so with PriceFrom 200 and Fraksi 5
        /// the caller parses the two strings to find that the next step above 200 is 205.
        /// </summary>
        public RTPriceFraksiData()
            : base(RTProtocol.PriceFraksiData)
        {
        }

        public RTPriceFraksiData(BackOfficeData source)
            : base(source)
        {
        }

        public string PriceFrom
        {
            get { return this[nameof(PriceFrom)]; }
            set { this[nameof(PriceFrom)] = value; }
        }

        public string Fraksi
        {
            get { return this[nameof(Fraksi)]; }
            set { this[nameof(Fraksi)] = value; }
        }
    }

    /// <summary>
    /// The user's roles and rights.
    /// </summary>
    public class RTUserData : RTData
    {
        /// <summary>
        /// Stamps UserData (114). There are nine properties, one for each UserData name.
        /// </summary>
        public RTUserData()
            : base(RTProtocol.UserData)
        {
        }

        public RTUserData(BackOfficeData source)
            : base(source)
        {
        }

        public string UserID
        {
            get { return this[nameof(UserID)]; }
            set { this[nameof(UserID)] = value; }
        }

        public string AsSales
        {
            get { return this[nameof(AsSales)]; }
            set { this[nameof(AsSales)] = value; }
        }

        public string AsDealer
        {
            get { return this[nameof(AsDealer)]; }
            set { this[nameof(AsDealer)] = value; }
        }

        public string AsController
        {
            get { return this[nameof(AsController)]; }
            set { this[nameof(AsController)] = value; }
        }

        public string AsClient
        {
            get { return this[nameof(AsClient)]; }
            set { this[nameof(AsClient)] = value; }
        }

        public string OrderEntryBuy
        {
            get { return this[nameof(OrderEntryBuy)]; }
            set { this[nameof(OrderEntryBuy)] = value; }
        }

        public string OrderEntrySell
        {
            get { return this[nameof(OrderEntrySell)]; }
            set { this[nameof(OrderEntrySell)] = value; }
        }

        /// <summary>
        /// AmmendOrderBuy keeps the spelling of the table entry, because nameof makes the property
        /// name the key.
        /// </summary>
        public string AmmendOrderBuy
        {
            get { return this[nameof(AmmendOrderBuy)]; }
            set { this[nameof(AmmendOrderBuy)] = value; }
        }

        public string WithdrawOrder
        {
            get { return this[nameof(WithdrawOrder)]; }
            set { this[nameof(WithdrawOrder)] = value; }
        }
    }

    /// <summary>
    /// The broker interface settings.
    /// </summary>
    public class RTBrokerInterfaceData : RTData
    {
        /// <summary>
        /// Stamps BrokerInterfaceData (115), which has one field.
        /// </summary>
        public RTBrokerInterfaceData()
            : base(RTProtocol.BrokerInterfaceData)
        {
        }

        public RTBrokerInterfaceData(BackOfficeData source)
            : base(source)
        {
        }

        /// <summary>
        /// The value comes as text; the frame carries no other setting.
        /// </summary>
        public string DefaultMaxOrderLot
        {
            get { return this[nameof(DefaultMaxOrderLot)]; }
            set { this[nameof(DefaultMaxOrderLot)] = value; }
        }
    }

    /// <summary>
    /// An order was accepted: the ids the server gave the order with ClientOrderID.
    /// </summary>
    public class RTOrderSaveReply : RTData
    {
        /// <summary>
        /// Stamps OrderSaveReply (116). Its seven fields use the ID spelling of the order row, not
        /// of the OrderSave request.
        /// </summary>
        public RTOrderSaveReply()
            : base(RTProtocol.OrderSaveReply)
        {
        }

        public RTOrderSaveReply(BackOfficeData source)
            : base(source)
        {
        }

        /// <summary>
        /// The request sends this as ClientOrderId and the reply returns it as ClientOrderID. The
        /// value is what links the reply to the order the client saved.
        /// </summary>
        public string ClientOrderID
        {
            get { return this[nameof(ClientOrderID)]; }
            set { this[nameof(ClientOrderID)] = value; }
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

        public string BuySell
        {
            get { return this[nameof(BuySell)]; }
            set { this[nameof(BuySell)] = value; }
        }

        public string StockID
        {
            get { return this[nameof(StockID)]; }
            set { this[nameof(StockID)] = value; }
        }

        public string ClientID
        {
            get { return this[nameof(ClientID)]; }
            set { this[nameof(ClientID)] = value; }
        }

        public string OrderStatus
        {
            get { return this[nameof(OrderStatus)]; }
            set { this[nameof(OrderStatus)] = value; }
        }
    }

    /// <summary>
    /// An order changed (opened, amended, matched, withdrawn): the whole order row.
    /// </summary>
    public class RTOrderChanged : RTOrderData
    {
        /// <summary>
        /// Passes OrderChanged (117) to the protected RTOrderData constructor, so the class adds no
        /// properties of its own and reads all 27 order fields.
        /// </summary>
        public RTOrderChanged()
            : base(RTProtocol.OrderChanged)
        {
        }

        /// <summary>
        /// RTProtocol's OrderChanged factory calls this. Because the class is an RTOrderData, a
        /// changed order can go through any code written for rows of the order list.
        /// </summary>
        public RTOrderChanged(BackOfficeData source)
            : base(source)
        {
        }
    }

    /// <summary>
    /// A client's trade limit.
    /// </summary>
    public class RTTradeLimitData : RTData
    {
        /// <summary>
        /// Stamps TradeLimitData (118).
        /// </summary>
        public RTTradeLimitData()
            : base(RTProtocol.TradeLimitData)
        {
        }

        public RTTradeLimitData(BackOfficeData source)
            : base(source)
        {
        }

        public string ClientID
        {
            get { return this[nameof(ClientID)]; }
            set { this[nameof(ClientID)] = value; }
        }

        /// <summary>
        /// The request asks with ClientId, Liquidity, StockId and BoardId, but the reply carries
        /// back only ClientID and this limit, as text.
        /// </summary>
        public string TradeLimit
        {
            get { return this[nameof(TradeLimit)]; }
            set { this[nameof(TradeLimit)] = value; }
        }
    }

    /// <summary>
    /// A client's balance of one stock, in shares.
    /// </summary>
    public class RTStockBalanceData : RTData
    {
        /// <summary>
        /// Stamps StockBalanceData (119).
        /// </summary>
        public RTStockBalanceData()
            : base(RTProtocol.StockBalanceData)
        {
        }

        public RTStockBalanceData(BackOfficeData source)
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

        /// <summary>
        /// The request names ClientId, StockId and BoardId, and the reply returns ClientID and
        /// StockID with this balance but no board.
        /// </summary>
        public string Balance
        {
            get { return this[nameof(Balance)]; }
            set { this[nameof(Balance)] = value; }
        }
    }

    /// <summary>
    /// A client's cash position.
    /// </summary>
    public class RTPositionPortfolioData : RTData
    {
        /// <summary>
        /// Stamps PositionPortfolioData (120). The twelve properties match the twelve table names
        /// in order.
        /// </summary>
        public RTPositionPortfolioData()
            : base(RTProtocol.PositionPortfolioData)
        {
        }

        public RTPositionPortfolioData(BackOfficeData source)
            : base(source)
        {
        }

        public string ClientID
        {
            get { return this[nameof(ClientID)]; }
            set { this[nameof(ClientID)] = value; }
        }

        public string APtoday
        {
            get { return this[nameof(APtoday)]; }
            set { this[nameof(APtoday)] = value; }
        }

        public string APplus1
        {
            get { return this[nameof(APplus1)]; }
            set { this[nameof(APplus1)] = value; }
        }

        public string APplus2
        {
            get { return this[nameof(APplus2)]; }
            set { this[nameof(APplus2)] = value; }
        }

        public string ARtoday
        {
            get { return this[nameof(ARtoday)]; }
            set { this[nameof(ARtoday)] = value; }
        }

        public string ARplus1
        {
            get { return this[nameof(ARplus1)]; }
            set { this[nameof(ARplus1)] = value; }
        }

        public string ARplus2
        {
            get { return this[nameof(ARplus2)]; }
            set { this[nameof(ARplus2)] = value; }
        }

        public string Deposit
        {
            get { return this[nameof(Deposit)]; }
            set { this[nameof(Deposit)] = value; }
        }

        /// <summary>
        /// Short names such as AC are the field names themselves and cannot be renamed without
        /// changing the key.
        /// </summary>
        public string AC
        {
            get { return this[nameof(AC)]; }
            set { this[nameof(AC)] = value; }
        }

        public string Sell
        {
            get { return this[nameof(Sell)]; }
            set { this[nameof(Sell)] = value; }
        }

        public string Buy
        {
            get { return this[nameof(Buy)]; }
            set { this[nameof(Buy)] = value; }
        }

        public string Interest
        {
            get { return this[nameof(Interest)]; }
            set { this[nameof(Interest)] = value; }
        }
    }

    /// <summary>
    /// One holding of a client.
    /// </summary>
    public class RTPortfolioDetailData : RTData
    {
        /// <summary>
        /// Stamps PortfolioDetailData (121). The thirteen properties match the thirteen table names
        /// in order.
        /// </summary>
        public RTPortfolioDetailData()
            : base(RTProtocol.PortfolioDetailData)
        {
        }

        public RTPortfolioDetailData(BackOfficeData source)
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

        public string MarketVal
        {
            get { return this[nameof(MarketVal)]; }
            set { this[nameof(MarketVal)] = value; }
        }

        public string StockVal
        {
            get { return this[nameof(StockVal)]; }
            set { this[nameof(StockVal)] = value; }
        }

        public string Unrealized
        {
            get { return this[nameof(Unrealized)]; }
            set { this[nameof(Unrealized)] = value; }
        }

        public string LqValue
        {
            get { return this[nameof(LqValue)]; }
            set { this[nameof(LqValue)] = value; }
        }

        public string Liquidity
        {
            get { return this[nameof(Liquidity)]; }
            set { this[nameof(Liquidity)] = value; }
        }

        public string AvgPrice
        {
            get { return this[nameof(AvgPrice)]; }
            set { this[nameof(AvgPrice)] = value; }
        }

        public string MarketPrice
        {
            get { return this[nameof(MarketPrice)]; }
            set { this[nameof(MarketPrice)] = value; }
        }

        public string NetBalance
        {
            get { return this[nameof(NetBalance)]; }
            set { this[nameof(NetBalance)] = value; }
        }

        public string LastPrice
        {
            get { return this[nameof(LastPrice)]; }
            set { this[nameof(LastPrice)] = value; }
        }

        /// <summary>
        /// UnrealizedPct arrives as its own field beside Unrealized; nothing here derives one from
        /// the other.
        /// </summary>
        public string UnrealizedPct
        {
            get { return this[nameof(UnrealizedPct)]; }
            set { this[nameof(UnrealizedPct)] = value; }
        }

        public string Haircut
        {
            get { return this[nameof(Haircut)]; }
            set { this[nameof(Haircut)] = value; }
        }
    }

    /// <summary>
    /// A client's current ratio, as a fraction.
    /// </summary>
    public class RTCurrentRatioData : RTData
    {
        /// <summary>
        /// Stamps CurrentRatioData (122), the answer layout for CurrentRatioRequest's ClientID.
        /// </summary>
        public RTCurrentRatioData()
            : base(RTProtocol.CurrentRatioData)
        {
        }

        public RTCurrentRatioData(BackOfficeData source)
            : base(source)
        {
        }

        public string ClientID
        {
            get { return this[nameof(ClientID)]; }
            set { this[nameof(ClientID)] = value; }
        }

        /// <summary>
        /// The ratio stays text, so a value such as 0.75 must be parsed by the caller before any
        /// comparison.
        /// </summary>
        public string ClientRatio
        {
            get { return this[nameof(ClientRatio)]; }
            set { this[nameof(ClientRatio)] = value; }
        }
    }

    /// <summary>
    /// A client's ratio after withdrawing Withdraw, as a fraction.
    /// </summary>
    public class RTPotentialRatioData : RTData
    {
        /// <summary>
        /// Stamps PotentialRatioData (123).
        /// </summary>
        public RTPotentialRatioData()
            : base(RTProtocol.PotentialRatioData)
        {
        }

        public RTPotentialRatioData(BackOfficeData source)
            : base(source)
        {
        }

        public string ClientID
        {
            get { return this[nameof(ClientID)]; }
            set { this[nameof(ClientID)] = value; }
        }

        /// <summary>
        /// Withdraw appears in both PotentialRatioRequest and this reply. The request's Liquidity
        /// field has no place in this layout.
        /// </summary>
        public string Withdraw
        {
            get { return this[nameof(Withdraw)]; }
            set { this[nameof(Withdraw)] = value; }
        }

        public string PotentialRatio
        {
            get { return this[nameof(PotentialRatio)]; }
            set { this[nameof(PotentialRatio)] = value; }
        }
    }
}
