/*
 * Unit tests of IqpProtocolFraming with no socket. Text is pushed one character at a time into
 * ProcessStream, and each message kind raises its own typed event. CreateFrame output is checked
 * as exact text and fed back to show the parser reads it. Messages here are "IQP|", a kind number
 * and '|'-separated parts ending in CRLF, with ';' separating values inside a part.
 */
using System.Collections.Generic;
using System.Linq;
using TALRANIA.ProtocolFraming.IqpFraming;
using Xunit;

namespace TALRANIA.Tests
{
    public class IqpFramingTests
    {
        /// <summary>
        /// One ProcessStream call per character, so the parser sees frames split at every possible
        /// point.
        /// </summary>
        private static void Feed(IqpProtocolFraming framing, string text)
        {
            foreach (char c in text)
                framing.ProcessStream(c);
        }

        [Fact]
        public void StreamOfEveryMessageKindRaisesTheMatchingTypedEvents()
        {
            var framing = new IqpProtocolFraming();
            var controls = new List<ControlFrameData>();
            var quotes = new List<QuoteFrameData>();
            var trades = new List<TradeFrameData>();
            var top20s = new List<Top20FrameData>();
            var books = new List<BestQuoteOrderBookFrameData>();
            framing.OnControlFrame += (s, e) => controls.Add(e.ControlMessage);
            framing.OnQuoteFrame += (s, e) => quotes.Add(e.QuoteData);
            framing.OnTradeFrame += (s, e) => trades.Add(e.TradeData);
            framing.OnTop20Frame += (s, e) => top20s.Add(e.Top20Data);
            framing.OnBestQuoteOrderBookFrame += (s, e) => books.Add(e.BestQuoteOrderBookData);

            // Kind 4 with "F", "1" and twenty names S1 to S20 joined by '|', ending in CRLF.
            string top20 = "IQP|4|F|1|" + string.Join("|", Enumerable.Range(1, 20).Select(i => "S" + i)) + "\r\n";
            // Kinds 0, 1, 2, 4 and 5 appear. The quote pairs field id 0 with BBCA, 24 with 9000
            // and 39 with 9025, read back as stock code, bid and offer. In the trade part, the
            // asserts take time from the second ';' value, price from the fifth, volume from the
            // sixth, buyer from the seventh, seller from the ninth and average from the twelfth.
            Feed(framing,
                "IQP|0|SESSION1\r\n" +
                "IQP|1|0|0;BBCA|24;9000|39;9025\r\n" +
                "IQP|2|0|BBCA|20261214;093000;17;M;9025;500;YP;D;CC;F;25;9010\r\n" +
                top20 +
                "IQP|5|0|BBCA|B|9000;12;3|8975;4;1\r\n" +
                framing.CreateFrame(new BestQuoteOrderBookFrameData { Status = "0", Code = "TLKM", OrderBookType = "S" }));

            Assert.Equal("SESSION1", Assert.Single(controls).Data);
            var quote = Assert.Single(quotes);
            Assert.Equal("BBCA", quote.Code);
            Assert.Equal("9000", quote.FullQuoteData[(int)EnumQuoteFieldIdCode.ET_COL_BID_PRICE]);
            Assert.Equal("9025", quote.FullQuoteData[(int)EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE]);
            var trade = Assert.Single(trades);
            Assert.Equal("BBCA", trade.Code);
            Assert.Equal("093000", trade.TradeData.Time);
            Assert.Equal("9025", trade.TradeData.Price);
            Assert.Equal("500", trade.TradeData.Volume);
            Assert.Equal("YP", trade.TradeData.Buyer);
            Assert.Equal("CC", trade.TradeData.Seller);
            Assert.Equal("9010", trade.TradeData.AveragePrice);
            var t20 = Assert.Single(top20s);
            Assert.Equal("F", t20.Top20Type);
            Assert.Equal("S1", t20.Top1);
            Assert.Equal("S20", t20.Top20);
            // Two books: BBCA from the hand-written line, whose levels "9000;12;3" and "8975;4;1"
            // read as price, lot and order count, and TLKM from CreateFrame with no levels.
            Assert.Equal(2, books.Count);
            var book = books[0];
            Assert.Equal("BBCA", book.Code);
            Assert.Equal("B", book.OrderBookType);
            Assert.Equal(2, book.BestQuoteOrderBookData.Count);
            Assert.Equal("8975", book.BestQuoteOrderBookData[1].Price);
            Assert.Equal("4", book.BestQuoteOrderBookData[1].Lot);
            Assert.Equal("1", book.BestQuoteOrderBookData[1].NumberOfOrders);
            // An empty book, as CreateFrame writes it, ends right after its type.
            Assert.Equal("TLKM", books[1].Code);
            Assert.Empty(books[1].BestQuoteOrderBookData);
        }

        [Fact]
        public void HeaderInsideABodyDropsThatBodyAndStartsTheNewMessage()
        {
            var framing = new IqpProtocolFraming();
            var trades = new List<TradeFrameData>();
            framing.OnTradeFrame += (s, e) => trades.Add(e.TradeData);

            // The first trade stops mid-time with no CRLF. The next "IQP|" header discards it, so
            // only the TLKM trade is raised.
            Feed(framing, "IQP|2|0|ASII|20261214;0930" +
                          "IQP|2|0|TLKM|20261214;093100;5;M;3500;10;YP;D;CC;F;0;3500\r\n");

            var trade = Assert.Single(trades);
            Assert.Equal("TLKM", trade.Code);
            Assert.Equal("093100", trade.TradeData.Time);
        }

        [Fact]
        public void SubscriptionFrameNamesTheStockAndFieldIdsAndBookRequestNamesItsStock()
        {
            var framing = new IqpProtocolFraming();
            var sub = new SubscribtionFrameData();
            sub.Clear();
            sub.SubscribeStock("BBCA");
            sub.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_CODE);
            sub.SubscribeField(EnumQuoteFieldIdCode.ET_COL_BID_PRICE);
            sub.SubscribeField(EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE);

            // Kind 1, then 1, the stock, a field count of 3 and the ids joined by ';':
            // ET_COL_STOCK_CODE, BID_PRICE and OFFER_PRICE are 0, 24 and 39.
            Assert.Equal("IQP|1|1|BBCA|3|0;24;39\r\n", framing.CreateFrame(sub));

            // The receiving side reads the same frame back as a subscription.
            SubscribtionFrameData parsed = null;
            framing.OnQuoteSubscribtionFrame += (s, e) => parsed = e.SubscribtionData;
            // The quote line in the first test had 0 after kind 1. This frame has 1 there and is
            // raised as a subscription.
            Feed(framing, framing.CreateFrame(sub));
            Assert.Equal(new[] { "BBCA" }, parsed.StockId);
            Assert.Contains(EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE, parsed.FieldId);
            // An empty field list, or a trailing ';', adds no field.
            Feed(framing, "IQP|1|1|TLKM|0|\r\nIQP|1|1|ASII|1|24;\r\n");
            // parsed holds the last subscription, ASII with "24;". The trailing ';' adds nothing,
            // which leaves only the bid field.
            Assert.Equal(new[] { "ASII" }, parsed.StockId);
            Assert.Equal(new[] { EnumQuoteFieldIdCode.ET_COL_BID_PRICE }, parsed.FieldId);

            var request = new RequestBestQuoteOrderBookFrameData { StockCode = "TLKM" };
            // The book request is kind 5 with only the stock code, unlike the kind 5 book message,
            // which carries status, code, side and levels.
            Assert.Equal("IQP|5|TLKM\r\n", framing.CreateFrame(request));
            RequestBestQuoteOrderBookFrameData asked = null;
            framing.OnRequestBestQuoteOrderBook += (s, e) => asked = e.RequestData;
            Feed(framing, framing.CreateFrame(request));
            Assert.Equal("TLKM", asked.StockCode);
        }
    }
}
