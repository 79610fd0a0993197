using System;
using System.Collections.Generic;
using TALRANIA.ProtocolFraming.BackOffice;

namespace TALRANIA.ProtocolFraming.MIFrame
{
    /// <summary>
    /// The market-information packets: each packet type number with its field order and the
    /// typed class a received frame becomes. The trade list comes as one MITradeData frame per
    /// trade, then an MIListEnd.
    /// </summary>
    public static class MIProtocol
    {
        // Requests, client to server.
        public const int LogOn = 1;
        public const int CheckConnect = 2;
        public const int AllTradeRequest = 3;

        // Replies, server to client.
        public const int LogOnReply = 101;
        public const int Message = 102;
        public const int CheckConnectStatus = 103;
        public const int TradeData = 104;
        public const int ListEnd = 105;

        private static readonly PacketTable<MIData> Packets = new PacketTable<MIData>
        {
            [LogOn] = (new[] { "UserId", "TerminalId" }, s => new MIDataLogOn(s)),
            [CheckConnect] = (new[] { "UserId" }, s => new MICheckConnectData(s)),
            [AllTradeRequest] = (new[] { "UserId", "UserType", "ClientId", "WithoutCPFirm" }, s => new MIAllTradeRequest(s)),
            [LogOnReply] = (new[] { "UserId", "Status", "Reason" }, s => new MILogOnReply(s)),
            [Message] = (new[] { "Message" }, s => new MIMessage(s)),
            [CheckConnectStatus] = (new[] { "Status" }, s => new MICheckConnectStatus(s)),
            [TradeData] = (new[]
            {
                "ClientID", "StockID", "BuySell", "TradePrice", "TradeLot", "OrderTime", "TradeTime",
                "OrderID", "MarketOrderID", "CounterPartBrokerID", "Amount"
            }, s => new MITradeData(s)),
            [ListEnd] = (new[] { "ListType", "Total" }, s => new MIListEnd(s)),
        };

        /// <summary>Field names of a packet type in wire order; none for an unknown type.</summary>
        public static string[] FieldsOf(string packetType) => Packets.FieldsOf(packetType);

        internal static string[] FieldsOf(int packetType) => Packets[packetType].Fields;

        /// <summary>The typed copy of a received frame; an unknown type stays a plain MIData.</summary>
        internal static MIData Retype(BackOfficeData frame) => Packets.Retype(frame, f => new MIData(f));
    }

    /// <summary>
    /// Base of every market-information frame: a BackOfficeData whose fields follow the layout
    /// that MIProtocol gives its packet type.
    /// </summary>
    public class MIData : StxFrameData
    {
        public MIData(int packetType)
            : base(packetType, MIProtocol.FieldsOf(packetType).Length)
        {
        }

        public MIData(BackOfficeData source)
            : base(source)
        {
        }

        protected override IList<string> FieldNames => MIProtocol.FieldsOf(PacketType);
    }

    /// <summary>
    /// Writes MI frames ("MI" prefix) and reads them back: OnNewFrame carries the typed copy of
    /// each frame.
    /// </summary>
    public class MIFraming : StxFraming
    {
        public MIFraming()
            : base("MI")
        {
        }

        public byte[] CreateFrame(MIData data)
        {
            return Write(data);
        }

        protected override BackOfficeData Retype(BackOfficeData frame)
        {
            return MIProtocol.Retype(frame);
        }
    }
}
