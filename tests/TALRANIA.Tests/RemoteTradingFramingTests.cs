/*
 * Checks that frames built by RemoteTradingFraming and MIFraming decode back to equal typed
 * objects when the same framing instance parses them character by character. Each test builds
 * frames with CreateFrame, passes the bytes through Feed, and inspects the frames raised by
 * OnNewFrame in arrival order. The cases cover delimiter-like and non-ASCII characters inside
 * field values, and recovery after a truncated frame.
 */
using System.Collections.Generic;
using System.Text;
using TALRANIA.ProtocolFraming;
using TALRANIA.ProtocolFraming.MIFrame;
using TALRANIA.ProtocolFraming.RemoteTrading;
using Xunit;

namespace TALRANIA.Tests
{
    public class RemoteTradingFramingTests
    {
        /// <summary>
        /// Replays encoded chunks through the parser and returns every frame it raised, in the
        /// order they completed.
        /// </summary>
        private static List<IFramingData> Feed(StxFraming framing, params byte[][] chunks)
        {
            var frames = new List<IFramingData>();
            // The handler is attached before any character is fed, so frames raised during the
            // loops below are all captured.
            framing.OnNewFrame += (s, e) => frames.Add(e.Data);
            // Each chunk is decoded on its own, so a chunk must end on a character boundary or its
            // last character will not decode as sent.
            foreach (var chunk in chunks)
                foreach (char c in Encoding.UTF8.GetString(chunk))
                    framing.ProcessStream(c);
            return frames;
        }

        [Fact]
        public void OrderSaveRequestRoundTripsAsAnEqualTypedFrame()
        {
            // Built the way App.SendOrder fills it (a subset of its 53 values is enough to tell
            // the field positions apart; the rest stay "").
            var rt = new RTOrderSaveDataRequest
            {
                OrderId = "0", ClientOrderId = "137067630", MarketOrderId = "0", OrderDate = "12/14/26",
                MarketId = "BEJ", BoardId = "RG", BuySell = "B", OrderType = "LO", OrderExpire = "0",
                ExpireTime = "2026-12-14", StockId = "BBCA", StockType = "RG", Scriptless = "1",
                LotInShare = "100", ClientId = "C001", InvestorType = "D", CurrencyId = "IDR",
                OrderPrice = "9,025", OrderLot = "1,250", OrderStatus = "o", EntryBy = "USER1",
                EntryTerminal = "10.1.1.1|PC-1^", SaveStatus = "O", UserId = "USER1",
                NewClientId = "C001*", TotalCounterSplit = "0", OldLot = "1250",
                ComplianceID = "CMP-Ü1", ExecInst = "VP:T+2"
            };

            var framing = new RemoteTradingFraming();
            // Assert.Single requires the one encoded frame to yield exactly one decoded frame, and
            // IsType requires the decoded frame to have the request's own type.
            var frame = Assert.IsType<RTOrderSaveDataRequest>(Assert.Single(Feed(framing, framing.CreateFrame(rt))));

            Assert.Equal(RTProtocol.OrderSave.ToString(), frame.PacketType);
            // Comparing the whole field list also checks field positions, so a value shifted into
            // a neighbouring slot fails here even where the named checks below pass.
            Assert.Equal(rt.Fields, frame.Fields);
            Assert.Equal("9,025", frame.OrderPrice);
            Assert.Equal("C001*", frame.NewClientId);
            Assert.Equal("CMP-Ü1", frame.ComplianceID);
            Assert.Equal("VP:T+2", frame.ExecInst);
        }

        [Fact]
        public void PipesAndCarriageReturnsInAFieldAreKept()
        {
            // The message holds carriage returns and a pipe, so splitting on either character
            // would cut it into several values.
            string notice = "[999]\rUSER1\r10.1.1.9|PC-9^\r0\rYou already login with same user ID on another terminal";
            var framing = new RemoteTradingFraming();
            var frames = Feed(framing,
                framing.CreateFrame(new RTMessage { Message = notice }),
                framing.CreateFrame(new RTLogOnData { UserId = "USER1", TerminalId = "10.1.1.1|PC-1^|V1.0|14-Dec-2026 09:00:00" }, 0));

            Assert.Equal(notice, Assert.IsType<RTMessage>(frames[0]).Message);
            Assert.Equal("10.1.1.1|PC-1^|V1.0|14-Dec-2026 09:00:00", Assert.IsType<RTLogOnData>(frames[1]).TerminalId);
        }

        [Fact]
        public void FrameCutShortByANewPrefixIsDroppedAndTheNextIsReadWhole()
        {
            var framing = new RemoteTradingFraming();
            byte[] first = framing.CreateFrame(new RTStockData { StockID = "ASII", StockName = "Astra International" });
            // Cut inside the stock name, so the next prefix arrives in the middle of a field.
            byte[] cut = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(first).Substring(0, 20));

            // The truncated frame comes first, so the parser meets the second frame's prefix while
            // the first is still open.
            var frames = Feed(framing, cut, framing.CreateFrame(new RTLogOnDenied { UserId = "U2", Reason = "Invalid password" }));

            var denied = Assert.IsType<RTLogOnDenied>(Assert.Single(frames));
            Assert.Equal("U2", denied.UserId);
            Assert.Equal("Invalid password", denied.Reason);
            // Exactly two fields shows that nothing from the cut frame was merged into the frame
            // read after it.
            Assert.Equal(2, denied.Fields.Count);
        }

        [Fact]
        public void MiLogOnAndTradeReplyRoundTrip()
        {
            var framing = new MIFraming();
            var frames = Feed(framing,
                framing.CreateFrame(new MIDataLogOn { UserId = "USER1", TerminalId = "10.1.1.1|PC-1^" }),
                framing.CreateFrame(new MITradeData { ClientID = "C001", StockID = "BBCA", BuySell = "B", TradePrice = "9025", TradeLot = "10", MarketOrderID = "880001" }),
                framing.CreateFrame(new MIListEnd { ListType = MIProtocol.TradeData.ToString(), Total = "1" }));

            // Three frames in sending order show that consecutive MI frames are each delimited and
            // none is lost or merged.
            Assert.Equal(3, frames.Count);
            var logOn = Assert.IsType<MIDataLogOn>(frames[0]);
            Assert.Equal("10.1.1.1|PC-1^", logOn.TerminalId);
            var trade = Assert.IsType<MITradeData>(frames[1]);
            Assert.Equal("BBCA", trade.StockID);
            Assert.Equal("9025", trade.TradePrice);
            Assert.Equal("880001", trade.MarketOrderID);
            Assert.Equal("1", Assert.IsType<MIListEnd>(frames[2]).Total);
        }
    }
}
