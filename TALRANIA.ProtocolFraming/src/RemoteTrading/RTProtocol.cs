/*
 * Maps every remote-trading packet type number to the names of its fields, in order, and to a
 * factory that wraps a received BackOfficeData frame in that type's typed class. Request numbers
 * run from 1 to 20 and reply numbers from 101 to 123, and both blocks live in the single Packets
 * table. FieldsOf gives out a packet's layout, either by number or by the type as text. Retype
 * swaps a received frame for its typed copy and falls back to a plain RTData when the number has
 * no entry.
 */
using System;
using TALRANIA.ProtocolFraming.BackOffice;

namespace TALRANIA.ProtocolFraming.RemoteTrading
{
    /// <summary>
    /// The remote-trading packets: each packet type number with its field order and the typed
    /// class a received frame becomes. Client and server both frame through this table.
    /// Lists come as one frame per row, then an RTListEnd naming the row packet type.
    /// </summary>
    public static class RTProtocol
    {
        // Requests, client to server.
        public const int LogOn = 1;
        /// <summary>
        /// The request numbers run from 1 to 20 with no gaps. A constant is only a key: a new
        /// number does nothing until Packets below gets an entry that pairs it with a field list
        /// and a factory.
        /// </summary>
        public const int LogOnPin = 2;
        public const int CheckConnect = 3;
        public const int OrderSave = 4;
        public const int OrderWithdraw = 5;
        public const int CurrentRatioRequest = 6;
        public const int PotentialRatioRequest = 7;
        public const int AllBoardRequest = 8;
        public const int AllBrokerRequest = 9;
        public const int AllClientRequest = 10;
        public const int AllOrderRequest = 11;
        public const int AllStockRequest = 12;
        public const int ClientPortfolioDetailRequest = 13;
        public const int ClientPositionPortfolioRequest = 14;
        public const int InitBrokerInterfaceRequest = 15;
        public const int PriceFraksiRequest = 16;
        public const int StockBalanceRequest = 17;
        public const int TradeLimitRequest = 18;
        public const int ChangePassword = 19;
        public const int ChangePin = 20;

        // Replies, server to client.
        public const int LogOnAccepted = 101;
        /// <summary>
        /// The reply numbers start at 101, above every request number. That keeps the two
        /// directions apart in one table, and they run with no gaps up to 123.
        /// </summary>
        public const int LogOnDenied = 102;
        public const int LogOnPinAccepted = 103;
        public const int LogOnPinDenied = 104;
        public const int Message = 105;
        public const int CheckConnectStatus = 106;
        /// <summary>
        /// ListEnd (107) follows the rows of a list. Its ListType field holds one of the row
        /// numbers in this block, for example StockData (108) at the end of the stock list.
        /// </summary>
        public const int ListEnd = 107;
        public const int StockData = 108;
        public const int ClientData = 109;
        public const int OrderData = 110;
        public const int BoardData = 111;
        public const int BrokerData = 112;
        public const int PriceFraksiData = 113;
        public const int UserData = 114;
        public const int BrokerInterfaceData = 115;
        public const int OrderSaveReply = 116;
        /// <summary>
        /// OrderChanged (117) uses the same OrderRow layout as OrderData (110) in Packets. That is
        /// why its typed class can be a subclass of RTOrderData rather than a class of its own.
        /// </summary>
        public const int OrderChanged = 117;
        public const int TradeLimitData = 118;
        public const int StockBalanceData = 119;
        public const int PositionPortfolioData = 120;
        public const int PortfolioDetailData = 121;
        public const int CurrentRatioData = 122;
        public const int PotentialRatioData = 123;

        /// <summary>
        /// OrderData and OrderChanged both point at this one array. Adding, removing or moving a
        /// name here changes both packets at once, and RTOrderChanged relies on that by inheriting
        /// every RTOrderData property. The 27 names are in wire order, so a name inserted in the
        /// middle moves the position of every later field.
        /// </summary>
        private static readonly string[] OrderRow =
        {
            "OrderID", "ClientOrderID", "MarketOrderID", "JATSID", "BoardID", "MarketID", "BuySell",
            "StockID", "ClientID", "OrderPrice", "OrderLot", "OrderVolume", "DoneLot", "DoneVolume",
            "OutstandingLot", "OutstandingVolume", "Amount", "OrderStatus", "EntryTime", "MatchTime",
            "Note", "OrderExpire", "ExpireTime", "LotInShare", "InvestorType", "BasketOrder", "LastUpdate"
        };

        /// <summary>
        /// Each entry pairs a field list in wire order with a factory; FieldsOf reads the list and
        /// Retype calls the factory. The spelling of ids is not the same everywhere: OrderSave and
        /// StockBalanceRequest use ClientId, while CurrentRatioRequest and every reply use
        /// ClientID. The reply classes read fields by these exact strings. Entries built with new
        /// string[0], such as AllBoardRequest, InitBrokerInterfaceRequest and PriceFraksiRequest,
        /// are requests that carry no fields.
        /// </summary>
        private static readonly PacketTable<RTData> Packets = new PacketTable<RTData>
        {
            [LogOn] = (new[] { "UserId", "Password", "TerminalId", "TradingChannel", "Version" }, s => new RTLogOnData(s)),
            [LogOnPin] = (new[] { "UserId", "PIN" }, s => new RTLogOnPin(s)),
            [CheckConnect] = (new[] { "UserId" }, s => new RTCheckConnectData(s)),
            [OrderSave] = (new[]
            {
                "OrderId", "ClientOrderId", "MarketOrderId", "OrderDate", "MarketId", "BoardId", "BrokerId",
                "BuySell", "OrderType", "OrderExpire", "ExpireTime", "StockId", "StockType", "StockOptionId",
                "Scriptless", "LotInShare", "Advertisement", "ClientId", "InvestorType", "CurrencyId",
                "CounterpartUserId", "CounterpartInvestorType", "OrderPrice", "OrderLot", "BasketOrder",
                "BasketSendTime", "OrderStatus", "TradeLimit", "StockBalance", "OverLimit", "Short",
                "ClientOfficeId", "SalesId", "DealerId", "ControllerId", "DoneVolume", "EntryTime", "EntryBy",
                "EntryTerminal", "SaveStatus", "UserId", "NewClientId", "NewInvestorType", "NewTradeLimit",
                "NewOverLimit", "Liquidity", "CurrentRatio", "Counter", "TotalCounterSplit", "OldLot",
                "PrevOrderId", "ComplianceID", "ExecInst"
            }, s => new RTOrderSaveDataRequest(s)),
            [OrderWithdraw] = (new[] { "OrderId", "Status", "UserId", "TerminalId" }, s => new RTOrderWithdrawData(s)),
            [CurrentRatioRequest] = (new[] { "ClientID" }, s => new RTCurrentRatioRequest(s)),
            [PotentialRatioRequest] = (new[] { "ClientID", "Withdraw", "Liquidity" }, s => new RTPotentialRatioRequest(s)),
            [AllBoardRequest] = (new string[0], s => new RTAllBoardRequest(s)),
            [AllBrokerRequest] = (new[] { "Flag" }, s => new RTAllBrokerRequest(s)),
            [AllClientRequest] = (new[] { "UserId" }, s => new RTAllClientRequest(s)),
            [AllOrderRequest] = (new[] { "UserId", "StatusUser" }, s => new RTAllOrderRequest(s)),
            [AllStockRequest] = (new[] { "Version", "Offset", "Count" }, s => new RTAllStockRequest(s)),
            [ClientPortfolioDetailRequest] = (new[] { "Date", "ClientId" }, s => new RTClientPortfolioDetailRequest(s)),
            [ClientPositionPortfolioRequest] = (new[] { "Date", "UserId", "Sales", "Dealer", "Controller", "Option1", "Option2", "ClientId", "OfficeId" }, s => new RTClientPositionPortfolioRequest(s)),
            [InitBrokerInterfaceRequest] = (new string[0], s => new RTInitBrokerInterfaceRequest(s)),
            [PriceFraksiRequest] = (new string[0], s => new RTPriceFraksiRequest(s)),
            [StockBalanceRequest] = (new[] { "ClientId", "StockId", "BoardId" }, s => new RTStockBalanceRequest(s)),
            [TradeLimitRequest] = (new[] { "ClientId", "Liquidity", "StockId", "BoardId" }, s => new RTTradeLimitRequest(s)),
            [ChangePassword] = (new[] { "UserId", "OldPassword", "NewPassword" }, s => new RTChangePasswordRequest(s)),
            [ChangePin] = (new[] { "UserId", "OldPin", "NewPin" }, s => new RTChangePinRequest(s)),

            [LogOnAccepted] = (new[] { "UserId", "Reason" }, s => new RTLogOnAccepted(s)),
            [LogOnDenied] = (new[] { "UserId", "Reason" }, s => new RTLogOnDenied(s)),
            [LogOnPinAccepted] = (new[] { "UserId", "Reason" }, s => new RTLogOnPinAccepted(s)),
            [LogOnPinDenied] = (new[] { "UserId", "Reason" }, s => new RTLogOnPinDenied(s)),
            [Message] = (new[] { "Message" }, s => new RTMessage(s)),
            [CheckConnectStatus] = (new[] { "Status" }, s => new RTCheckConnectStatus(s)),
            [ListEnd] = (new[] { "ListType", "Total", "Progress" }, s => new RTListEnd(s)),
            [StockData] = (new[]
            {
                "StockID", "StockName", "ClosePrice", "LotSize", "Liquidity", "Margin", "SuspendBuy",
                "SuspendSell", "VersionRevision", "Remarks2", "SectorID"
            }, s => new RTStockData(s)),
            [ClientData] = (new[]
            {
                "ClientID", "ClientName", "ClientCategory", "Nationality", "OfficeID", "SalesPersonID",
                "DealerID", "ControllerID", "ComplianceID", "CashMargin"
            }, s => new RTClientData(s)),
            [OrderData] = (OrderRow, s => new RTOrderData(s)),
            [BoardData] = (new[] { "BoardID" }, s => new RTBoardData(s)),
            [BrokerData] = (new[] { "BrokerID", "BrokerName" }, s => new RTBrokerData(s)),
            [PriceFraksiData] = (new[] { "PriceFrom", "Fraksi" }, s => new RTPriceFraksiData(s)),
            [UserData] = (new[]
            {
                "UserID", "AsSales", "AsDealer", "AsController", "AsClient", "OrderEntryBuy",
                "OrderEntrySell", "AmmendOrderBuy", "WithdrawOrder"
            }, s => new RTUserData(s)),
            [BrokerInterfaceData] = (new[] { "DefaultMaxOrderLot" }, s => new RTBrokerInterfaceData(s)),
            [OrderSaveReply] = (new[] { "ClientOrderID", "OrderID", "MarketOrderID", "BuySell", "StockID", "ClientID", "OrderStatus" }, s => new RTOrderSaveReply(s)),
            [OrderChanged] = (OrderRow, s => new RTOrderChanged(s)),
            [TradeLimitData] = (new[] { "ClientID", "TradeLimit" }, s => new RTTradeLimitData(s)),
            [StockBalanceData] = (new[] { "ClientID", "StockID", "Balance" }, s => new RTStockBalanceData(s)),
            [PositionPortfolioData] = (new[]
            {
                "ClientID", "APtoday", "APplus1", "APplus2", "ARtoday", "ARplus1", "ARplus2",
                "Deposit", "AC", "Sell", "Buy", "Interest"
            }, s => new RTPositionPortfolioData(s)),
            [PortfolioDetailData] = (new[]
            {
                "ClientID", "StockID", "MarketVal", "StockVal", "Unrealized", "LqValue", "Liquidity",
                "AvgPrice", "MarketPrice", "NetBalance", "LastPrice", "UnrealizedPct", "Haircut"
            }, s => new RTPortfolioDetailData(s)),
            [CurrentRatioData] = (new[] { "ClientID", "ClientRatio" }, s => new RTCurrentRatioData(s)),
            [PotentialRatioData] = (new[] { "ClientID", "Withdraw", "PotentialRatio" }, s => new RTPotentialRatioData(s)),
        };

        /// <summary>Field names of a packet type in wire order; none for an unknown type.</summary>
        public static string[] FieldsOf(string packetType) => Packets.FieldsOf(packetType);

        /// <summary>
        /// This overload takes the type as a number, where the public one takes it as text. It
        /// matches MIProtocol.FieldsOf(int), which MIData uses both for the field count of a new
        /// frame and for its FieldNames.
        /// </summary>
        internal static string[] FieldsOf(int packetType) => Packets[packetType].Fields;

        /// <summary>The typed copy of a received frame; an unknown type stays a plain RTData.</summary>
        internal static RTData Retype(BackOfficeData frame) => Packets.Retype(frame, f => new RTData(f));
    }
}
