/*
 * Integration tests of the market data path: index and stock quotes, live trades, order books, top
 * 20 lists and portfolio revaluation, each on a fresh ClientHarness. Subscribe registers interest
 * with IqpInfoComm, then sends a field subscription on the Iqp channel. Values the server returns
 * reach DSet tables and events once Pump drains the queues. Expected numbers such as 9025, 9050
 * and the COMPOSITE values are those the test server supplies.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TALRANIA.Net.Data;
using TALRANIA.ProtocolFraming.IqpFraming;
using Xunit;

namespace TALRANIA.Tests
{
    public class MarketDataTests
    {
        /// <summary>As App.RequestIndexQuote / RequestStockQuote: the interest, then the field subscription.</summary>
        private static void Subscribe(ClientHarness client, string code, params EnumQuoteFieldIdCode[] fields)
        {
            client.IqpInfoComm.InterestingOnQuote(code);
            var sub = new SubscribtionFrameData();
            sub.Clear();
            sub.SubscribeStock(code);
            // The stock code field is always subscribed first, then the caller's fields, so id 0
            // leads the frame's field list.
            sub.SubscribeField(EnumQuoteFieldIdCode.ET_COL_STOCK_CODE);
            foreach (var field in fields)
                sub.SubscribeField(field);
            // CreateFrame returns a string, which is sent as UTF-8 bytes on the Iqp channel.
            client.AllComm.SendDataIqp(Encoding.UTF8.GetBytes(client.IqpInfoComm.IQPlusFraming.CreateFrame(sub)));
        }

        [Fact]
        public void IndexQuoteFillsTheCompositeRowAndNamesItInCodeList()
        {
            using var client = new ClientHarness();
            var changed = new List<string>();
            client.DSet.OnQuoteDataChanged += (s, e) => changed.AddRange(e.CodeList);

            // The last, change and previous-close fields land in the row as LastIndex, IndexChange
            // and CloseIndex. The change checked is 7302.64 - 7285.41 = 17.23 to two places.
            Subscribe(client, "COMPOSITE", EnumQuoteFieldIdCode.ET_COL_LAST, EnumQuoteFieldIdCode.ET_COL_CHANGE, EnumQuoteFieldIdCode.ET_COL_CLOSE_PREV_PRICE);
            client.Pump(() => changed.Contains("COMPOSITE"), "the COMPOSITE quote");

            var row = client.DSet.Quote.FindByCode("COMPOSITE");
            Assert.Equal(7302.64, row.LastIndex, 2);
            Assert.Equal(7285.41, row.CloseIndex, 2);
            Assert.Equal(7302.64 - 7285.41, row.IndexChange, 2);
            Assert.True(row.TradableValue > 0);
            Assert.False(string.IsNullOrEmpty(client.DSet.Session));
        }

        [Fact]
        public void StockQuoteGivesBestBidAndOffer()
        {
            using var client = new ClientHarness();
            Subscribe(client, "BBCA", EnumQuoteFieldIdCode.ET_COL_BID_PRICE, EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE, EnumQuoteFieldIdCode.ET_COL_LOT_SIZE);
            // Waits until the best offer is positive, then reads bid 9025, offer 9050, lot size
            // 100 and close 9000 from the same quote.
            client.Pump(() => client.DSet.GetQuoteBestOffer("BBCA") > 0, "the BBCA quote");

            Assert.Equal(9025, client.DSet.GetQuoteBestBid("BBCA"));
            Assert.Equal(9050, client.DSet.GetQuoteBestOffer("BBCA"));
            Assert.Equal(100, client.DSet.getLotSize("BBCA"));
            Assert.Equal(9000, client.DSet.GetClosePrice("BBCA"));
        }

        [Fact]
        public void MatchedOrderArrivesAsLiveTradeAndQuotesStopWhenTheLastHolderOfTheCodeDrops()
        {
            using var client = new ClientHarness();
            client.LogOn();
            client.LoadStocksAndClients();
            var trades = new List<TradeFrameData>();
            var changed = new List<string>();
            // Take(FrameCount) keeps only as many trades as the event reports.
            client.DSet.OnOneDataLiveTrade += (s, e) => trades.AddRange(e.FrameData.Take(e.FrameCount));
            client.DSet.OnQuoteDataChanged += (s, e) => changed.AddRange(e.CodeList);
            client.IqpInfoComm.InterestingOnLiveTrade();
            // Two screens show BBCA (an order book and an order window, say).
            Subscribe(client, "BBCA", EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE);
            // BBCA is subscribed twice to hold two interests, so one DeinterestingOnQuote still
            // leaves one holder.
            Subscribe(client, "BBCA", EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE);
            Subscribe(client, "TLKM", EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE);
            client.Pump(() => changed.Contains("BBCA") && changed.Contains("TLKM"), "both quotes");

            // One of them drops BBCA: the other still gets its quotes.
            client.IqpInfoComm.DeinterestingOnQuote("BBCA");
            // A buy of 3 lots at 9050 with BBCA's lot size of 100 gives a trade volume of 300.
            client.SendOrder("C001", "B", "BBCA", 9050, 3);
            client.Pump(() => trades.Count == 1, "the live trade");
            Assert.Equal("BBCA", trades[0].Code);
            // doubletryparse turns the trade's text price and volume into numbers for comparison.
            Assert.Equal(9050, client.DSet.doubletryparse(trades[0].TradeData.Price));
            Assert.Equal(300, client.DSet.doubletryparse(trades[0].TradeData.Volume));
            client.Pump(() => client.DSet.Quote.FindByCode("BBCA").LastPrice == 9050, "the BBCA quote after the trade");

            // The other drops it too: no BBCA quote any more.
            client.IqpInfoComm.DeinterestingOnQuote("BBCA");
            // Cleared after the second drop so only later quote changes count. The TLKM trade must
            // still produce a TLKM change while BBCA produces none.
            changed.Clear();
            client.SendOrder("C001", "B", "BBCA", 9050, 1);
            client.SendOrder("C001", "B", "TLKM", 99999, 1);
            // trades reaches 3: the earlier one plus these two. Live trades for BBCA keep coming
            // because InterestingOnLiveTrade is separate from quote interest.
            client.Pump(() => trades.Count == 3 && changed.Contains("TLKM"), "two more trades and the TLKM quote");
            Assert.DoesNotContain("BBCA", changed);
        }

        [Fact]
        public void BestQuoteOrderBookAndTop20FillTheirTables()
        {
            using var client = new ClientHarness();
            var books = new List<string>();
            Top20DataEventArgs top20 = null;
            client.DSet.OnBestQuoteOrderBook += (s, e) => books.AddRange(e.CodeList);
            client.DSet.OnTop20Data += (s, e) => top20 = e;
            var prot = client.IqpInfoComm.IQPlusFraming;

            // Both requests go out as raw frames without any InterestingOnQuote. The wait needs
            // the BBCA book code, at least one offer row and the top 20 event.
            client.AllComm.SendDataIqp(Encoding.UTF8.GetBytes(prot.CreateFrame(new RequestBestQuoteOrderBookFrameData { StockCode = "BBCA" })));
            client.AllComm.SendDataIqp(Encoding.UTF8.GetBytes(prot.CreateFrame(new RequestTop20FrameData { Top20Type = EnumTop20Type.Top20FrequecyRG })));
            client.Pump(() => books.Contains("BBCA") && client.DSet.OrderBook.Any(r => r.Side == "O") && top20 != null, "the book and the top 20");

            // Rows are split by Side "B" and "O" and sorted by Level, so index 0 is the best
            // level: bid 9025 and offer 9050. The next level has a lower bid and a higher offer.
            var bids = client.DSet.OrderBook.Where(r => r.Code == "BBCA" && r.Side == "B").OrderBy(r => r.Level).ToList();
            var offers = client.DSet.OrderBook.Where(r => r.Code == "BBCA" && r.Side == "O").OrderBy(r => r.Level).ToList();
            Assert.Equal(9025, bids[0].Price);
            Assert.Equal(9050, offers[0].Price);
            Assert.True(bids[1].Price < bids[0].Price && offers[1].Price > offers[0].Price);
            Assert.Equal("F", top20.Top20Type);
            // Every row of the event lands in DSet.Top20, ranked from 1, with the first row's
            // value not below the second's.
            Assert.Equal(top20.Top20DataRows.Length, client.DSet.Top20.Count);
            Assert.Equal(1, top20.Top20DataRows[0].Rank);
            Assert.True(top20.Top20DataRows[0].Value >= top20.Top20DataRows[1].Value);
        }

        [Fact]
        public void NewLastPriceRevaluesTheHoldingsOfThatStock()
        {
            using var client = new ClientHarness();
            client.LogOn();
            client.LoadStocksAndClients();
            bool detail = false, updated = false;
            client.DSet.OnClientPortfolioDetailData += (s, e) => detail = true;
            client.DSet.OnUpdateClientStock += (s, e) => updated = true;
            client.RTradeComm.RequestClientPortfolioDetail(System.DateTime.Now, "C001");
            client.Pump(() => detail, "the portfolio detail");
            // C001 holds 5000 BBCA shares valued at the 9025 market price: 5000 × 9025 =
            // 45,125,000.
            var held = client.DSet.Client_Stock.Single(r => r.StockID == "BBCA");
            Assert.Equal(5000 * 9025, held.MarketVal);

            Subscribe(client, "BBCA", EnumQuoteFieldIdCode.ET_COL_CLOSE_PRICE);
            // An order for another client, C002, makes the trade that moves BBCA to 9050. C001's
            // holding is then revalued to 5000 × 9050 = 45,250,000, and unrealized to 5000 × (9050
            // − 8750) = 1,500,000.
            client.SendOrder("C002", "B", "BBCA", 9050, 1);
            client.Pump(() => updated, "OnUpdateClientStock");

            Assert.Equal(9050, held.MarketPrice);
            Assert.Equal(5000 * 9050, held.MarketVal);
            Assert.Equal(5000 * (9050 - 8750), held.Unrealized);
        }
    }
}
