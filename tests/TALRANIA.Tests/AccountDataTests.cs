using System.Collections.Generic;
using System.Linq;
using TALRANIA.Net.Data;
using TALRANIA.ProtocolFraming.RemoteTrading;
using Xunit;

namespace TALRANIA.Tests
{
    public class AccountDataTests
    {
        [Fact]
        public void StockListDownloadsPageByPageUntilProgressReachesTotal()
        {
            // Each handler call counts one block; the Pump below also requires at least one, so
            // the wait cannot end before any reply has been handled.
            using var client = new ClientHarness();
            int blocks = 0;
            // As Login.xaml.cs does: each block asks for the next one from ProgressSendStock.
            client.DSet.OnAllStockBlock += (s, e) =>
            {
                blocks++;
                // Asks for the next block only while Progress is behind Total, so the chain stops
                // by itself after the last block.
                if (client.DSet.ProgressSendStock < client.DSet.TotalSendStock)
                    client.RTradeComm.RequestAllStock(-10, client.DSet.ProgressSendStock.ToString(), "300");
            };

            // Until the first list end the counters differ, so StockLoader.IsHasAllStock is false.
            Assert.NotEqual(client.DSet.TotalSendStock, client.DSet.ProgressSendStock);
            client.RTradeComm.RequestAllStock(-10, client.DSet.ProgressSendStock.ToString(), "300");
            // The first request starts at the current ProgressSendStock; the handler sends the
            // rest.
            client.Pump(() => blocks > 0 && client.DSet.ProgressSendStock == client.DSet.TotalSendStock, "all stock blocks");

            // Stock.Count equal to TotalSendStock shows that no block was lost or stored twice.
            Assert.Equal(client.DSet.TotalSendStock, client.DSet.Stock.Count);
            var bbca = client.DSet.Stock.FindByStockID("BBCA");
            Assert.Equal(100, bbca.LotSize);
            Assert.Equal(100, client.DSet.getLotSize("BBCA"));
            Assert.Equal(9000, client.DSet.GetClosePrice("BBCA"));
            // Special notations are read from Remarks2 for the rows that come from the server too.
            var noted = client.DSet.Stock.First(r => r.Notifikasi != "");
            // The detail is the Remarks2 text with each '|' turned into a space and the ends
            // trimmed.
            Assert.Equal(Remarks2.GetNotasiKhususRemark(noted.Notifikasi).Replace('|', ' ').Trim(), noted.NotifikasiDetail);
            // A stock without a notation carries an empty string, not null.
            Assert.Equal("", bbca.Notifikasi);

            // The login window caches the list (Stock.WriteXml) and the next start reads it back
            // (StockLoader.LoadStockLocal).
            string file = System.IO.Path.GetTempFileName();
            // The file is deleted before the asserts, so a failing assert leaves no temp file
            // behind; the round trip must keep the row count, LotSize and VersionRevision.
            client.DSet.Stock.WriteXml(file);
            var cached = new S21DSet();
            cached.Stock.ReadXml(file);
            System.IO.File.Delete(file);
            Assert.Equal(client.DSet.Stock.Count, cached.Stock.Count);
            Assert.Equal(100, cached.Stock.FindByStockID("BBCA").LotSize);
            Assert.Equal(bbca.VersionRevision, cached.Stock.FindByStockID("BBCA").VersionRevision);
        }

        [Fact]
        public void OrderIsAcknowledgedOpenedThenMatchedIntoATrade()
        {
            using var client = new ClientHarness();
            // Log on first: a request sent before log on is answered only with "You are not logged
            // on to this server." (see ConnectionTests).
            client.LogOn();
            client.LoadStocksAndClients();
            var saved = new List<RTOrderSaveEventArgs>();
            var changes = new List<S21DSet.RTOrderChangedEventArgs>();
            bool tradeList = false;
            client.DSet.OnOrderSaveData += (s, e) => saved.Add(e);
            client.DSet.OnRTOrderChangedData += (s, e) => changes.Add(e);
            client.DSet.OnMIAllTradeList += (s, e) => tradeList = true;

            // Below the best offer (9,050): it stays open.
            var rt = client.SendOrder("C001", "B", "BBCA", 9000, 10);
            // AddDataOrder adds the row locally with OrderID 0 before any reply; OrderVolume is
            // lots times lot size, 10 × 100 = 1000.
            var row = client.DSet.Order.Single();
            Assert.Equal(0, row.OrderID);
            Assert.Equal(9000, row.OrderPrice);
            Assert.Equal(10, row.OrderLot);
            Assert.Equal(1000, row.OrderVolume);
            // The open reply fills OrderID from the saved event and sets the status to "O" on the
            // same row.
            client.Pump(() => changes.Count == 1, "the open order");
            Assert.Equal("B", saved.Single().BuySell);
            Assert.Equal("O", changes[0].Status);
            Assert.Equal(saved[0].OrderID, row.OrderID.ToString());
            Assert.Equal("O", row.OrderStatus);
            Assert.Equal(rt.ClientOrderId, row.ClientOrderID);

            // At the best offer: it matches.
            client.SendOrder("C001", "B", "BBCA", 9050, 2);
            client.Pump(() => changes.Any(c => c.Status == "M"), "the match");
            var matched = changes.Single(c => c.Status == "M");
            Assert.Equal("BBCA", matched.Stock);
            Assert.Equal(2, client.DSet.Order.Count);

            // Logged on to RT only, as the login window does: the MI trade list is answered all the same.
            client.MInfoComm.RequestAllRTTradeData(client.DSet.LoginData.UserId, "4", "", "0");
            client.Pump(() => tradeList, "the trade list");
            // Only the 2-lot order matched, so exactly one trade row exists, and it is linked to
            // the matched order by OrderID.
            var trade = client.DSet.RT_Trade.Single();
            Assert.Equal("C001", trade.ClientID);
            Assert.Equal(9050, trade.TradePrice);
            Assert.Equal(2, trade.TradeLot);
            Assert.Equal(matched.OrderID, trade.OrderID);
        }

        [Fact]
        public void AmendAndWithdrawChangeTheOrderRow()
        {
            using var client = new ClientHarness();
            client.LogOn();
            client.LoadStocksAndClients();
            var changes = new List<S21DSet.RTOrderChangedEventArgs>();
            client.DSet.OnRTOrderChangedData += (s, e) => changes.Add(e);
            client.SendOrder("C001", "S", "ASII", 5300, 5);
            client.Pump(() => changes.Count == 1, "the open order");
            var row = client.DSet.Order.Single();

            // As App.SendAmendOrder: the same OrderId, SaveStatus "A", the new price and lots.
            var amend = new RTOrderSaveDataRequest
            {
                OrderId = row.OrderID.ToString(), ClientOrderId = "77", MarketOrderId = row.MarketOrderID, BoardId = "RG",
                MarketId = "BEJ", BuySell = "S", OrderType = "LO", StockId = "ASII", ClientId = "C001", LotInShare = row.LotInShare,
                OrderPrice = "5,250", OrderLot = "3", OrderStatus = row.OrderStatus, SaveStatus = "A", UserId = client.DSet.LoginData.UserId
            };
            // The row is marked "A" while the amend is pending; the server's reply sets it back to
            // "O".
            row.OrderStatus = "A";
            client.AllComm.SendDataRT(new RemoteTradingFraming().CreateFrame(amend));
            // AddDataOrder with SaveStatus "A" updates the existing row at once, reading "5,250"
            // with its group separator as 5250.
            client.DSet.AddDataOrder(amend);
            Assert.Equal(5250, row.OrderPrice);
            // Two changes: the first open and the amended order.
            client.Pump(() => changes.Count == 2, "the amended order");
            Assert.Equal("O", row.OrderStatus);
            Assert.Equal(3, row.OrderLot);

            // As App.SendWithdrawOrder.
            client.AllComm.SendDataRT(new RemoteTradingFraming().CreateFrame(new RTOrderWithdrawData
            {
                OrderId = row.OrderID.ToString(), Status = row.OrderStatus, UserId = client.DSet.LoginData.UserId, TerminalId = client.DSet.LoginData.TerminalId
            }));
            client.Pump(() => changes.Count == 3, "the withdrawal");
            Assert.Equal("W", changes[2].Status);
            // After the withdrawal the row stays in the table with status "W"; it is not removed.
            Assert.Equal("W", client.DSet.Order.Single().OrderStatus);
        }

        [Fact]
        public void AccountRepliesCarryTheClientsFiguresAndFillTheirTables()
        {
            using var client = new ClientHarness();
            client.LogOn();
            client.LoadStocksAndClients();
            TradeLimitDataEventArgs limit = null;
            StockBalanceDataEventArgs balance = null;
            // Starts at -1 so that a deposit of 0 still counts as seen.
            double depositSeenInHandler = -1;
            bool detail = false;
            client.DSet.OnTradeLimitLastData += (s, e) => limit = e;
            client.DSet.OnStockBalanceLastData += (s, e) => balance = e;
            // Reads Client_Cash inside the handler, so the table must already be filled when
            // OnClientPositionPortfolioData is raised.
            client.DSet.OnClientPositionPortfolioData += (s, e) => depositSeenInHandler = client.DSet.Client_Cash.FindByClientID(e.ClientID).Deposit;
            client.DSet.OnClientPortfolioDetailData += (s, e) => detail = true;

            client.RTradeComm.RequestTradeLimitClient("C001", "0.7", "BBCA", "RG");
            client.RTradeComm.RequestStockBalanceClient("C001", "BBCA", "RG");
            client.RTradeComm.RequestClientPositionPortfolio("12/14/26", "USER1", "0", "0", "0", "0", "0", "C001", "JKT01");
            client.RTradeComm.RequestClientPortfolioDetail(System.DateTime.Now, "C001");
            client.Pump(() => limit != null && balance != null && depositSeenInHandler >= 0 && detail, "the account replies");

            Assert.Equal("C001", limit.ClientID);
            // TradeLimit arrives as text and is parsed with doubletryparse.
            Assert.Equal(250000000, client.DSet.doubletryparse(limit.TradeLimit));
            Assert.Equal("BBCA", balance.StockID);
            Assert.Equal("5000", balance.Balance);
            Assert.Equal(150000000, depositSeenInHandler);
            // The replies also fill Client_Stock: net 5000, average price 8750.
            var held = client.DSet.Client_Stock.Single(r => r.StockID == "BBCA");
            Assert.Equal(5000, held.NetBalance);
            Assert.Equal(8750, held.AvgPrice);
        }

        [Fact]
        public void PrintAndBidAmountFiltersReturnTheRightRows()
        {
            using var client = new ClientHarness();
            client.LogOn();
            client.LoadStocksAndClients();
            int matches = 0, open = 0;
            bool tradeList = false;
            // Every order first reports "O", so three orders give open == 3; TLKM at 99999 and
            // BBCA at 9050 also report "M".
            client.DSet.OnRTOrderChangedData += (s, e) => { if (e.Status == "M") matches++; else if (e.Status == "O") open++; };
            client.DSet.OnMIAllTradeList += (s, e) => tradeList = true;
            client.SendOrder("C002", "B", "TLKM", 99999, 1);
            client.SendOrder("C001", "B", "BBCA", 9050, 1);
            client.SendOrder("C001", "B", "BBCA", 8000, 4);
            client.Pump(() => matches == 2 && open == 3, "two matches and one open order");
            client.MInfoComm.RequestAllRTTradeData(client.DSet.LoginData.UserId, "4", "", "0");
            client.Pump(() => tradeList, "the trade list");

            // Print.printTradeList and printAllOrder.
            var trades = (S21DSet.RT_TradeRow[])client.DSet.RT_Trade.Select("MarketOrderID>0", "ClientID,StockID ASC");
            Assert.Equal(new[] { "C001", "C002" }, trades.Select(t => t.ClientID));
            // Filtering on one trade's MarketOrderID must find only that trade, so IDs differ
            // between trades.
            var byMarketId = (S21DSet.RT_TradeRow[])client.DSet.RT_Trade.Select("MarketOrderID = " + trades[1].MarketOrderID);
            Assert.Equal("TLKM", byMarketId.Single().StockID);
            // All three orders were acknowledged, so OrderID>0 keeps every row.
            var orders = (S21DSet.OrderRow[])client.DSet.Order.Select("OrderID>0", "ClientID,StockID ASC");
            Assert.Equal(new[] { "C001", "C001", "C002" }, orders.Select(o => o.ClientID));
            // App.getBidAmount's filter, and the open buy it sums.
            var bbca = (S21DSet.OrderRow[])client.DSet.Order.Select("ClientID = 'C001' and StockID = 'BBCA'");
            Assert.Equal(2, bbca.Length);
            // The open BBCA buy of 4 lots at a lot size of 100 leaves 400 outstanding.
            Assert.Equal(400, bbca.Single(o => o.OrderStatus == "O").OutstandingVolume);
        }
    
        [Fact]
        public void LogOnFollowUpsFillRightsBoardsBrokersTickSizesAndBrokerSettings()
        {
            using var client = new ClientHarness();
            // Counted rather than flagged, so a repeated event breaks the == 1 check.
            int userEvents = 0, interfaceEvents = 0;
            client.DSet.OnRTInitUserData += (s, e) => userEvents++;
            client.DSet.OnRTInitBrokerInterface += (s, e) => interfaceEvents++;
            client.LogOn();

            // As App.AllComm_OnConnected and Login.xaml.cs's OnLoginData ask for them.
            client.RTradeComm.RequestAllBoard();
            client.RTradeComm.RequestPriceFraksiData();
            client.RTradeComm.RequestAllBroker(0);
            client.RTradeComm.RequestInitBrokerInterface();
            client.Pump(() => userEvents == 1 && interfaceEvents == 1 && client.DSet.Broker.Count > 0
                && client.DSet.PriceFraksi.Count > 0 && client.DSet.Board.Count == 3, "the follow-up replies");

            // Like '%USER1%' matches USER1 anywhere in UserID.
            var rights = (S21DSet.RTUserRow[])client.DSet.RTUser.Select("UserID Like '%USER1%'");
            Assert.Equal("1", rights.Single().OrderEntryBuy);
            Assert.Equal("50000", client.DSet.InitBrokerInterfaceData.DefaultMaxOrderLot);
            // App.FloorPriceFraksi walks the bands backwards, so Select must return them ascending.
            var bands = (S21DSet.PriceFraksiRow[])client.DSet.PriceFraksi.Select("PriceFrom >= 0");
            Assert.Equal(bands.OrderBy(b => b.PriceFrom).Select(b => b.PriceFrom), bands.Select(b => b.PriceFrom));
            Assert.Equal(new[] { "NG", "RG", "TN" }, client.DSet.Board.Select(b => b.BoardID).OrderBy(b => b));

            // ClearClientData empties the user rights but keeps the board reference data.
            client.DSet.ClearClientData();
            Assert.Equal(0, client.DSet.RTUser.Count);
            Assert.Equal(3, client.DSet.Board.Count);
        }

        [Fact]
        public void CurrentAndPotentialRatiosComeBackForTheClient()
        {
            using var client = new ClientHarness();
            client.LogOn();
            CurrentRatioEventArgs current = null, potential = null;
            client.DSet.OnCurrentRatio += (s, e) => current = e;
            client.DSet.OnPotentialRatio += (s, e) => potential = e;

            // As App.RequestCurrentRatio and RequestPotentialRatio send them.
            var framing = new RemoteTradingFraming();
            client.RTradeComm.ClientSocket.SendDataRT(framing.CreateFrame(new RTCurrentRatioRequest { ClientID = "C002" }));
            client.RTradeComm.ClientSocket.SendDataRT(framing.CreateFrame(new RTPotentialRatioRequest { ClientID = "C002", Withdraw = "80000000", Liquidity = "0" }));
            client.Pump(() => current != null && potential != null, "both ratios");

            Assert.Equal("C002", current.ClientID);
            Assert.Equal("C002", potential.ClientID);
            // Withdrawing the whole deposit can only raise the ratio.
            Assert.True(client.DSet.doubletryparse(potential.ClientRatio) > client.DSet.doubletryparse(current.ClientRatio));
        }
    }
}
