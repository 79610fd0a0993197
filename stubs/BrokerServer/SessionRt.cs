// A stand-in for the broker's server that the TALRANIA client dials, used for development and
// tests; it is not the real server. This file answers the remote-trading (RT) channel: log on,
// master data lists, orders and the client's account figures.
using System.Globalization;
using TALRANIA.ProtocolFraming;
using TALRANIA.ProtocolFraming.RemoteTrading;

namespace BrokerServer
{
    internal partial class Session
    {
        private string _rtUser;
        private string _rtTerminal;
        private string _rtPassword;

        private void OnRtFrame(object sender, NewFrameEventArgs e)
        {
            var request = (RTData)e.Data;
            Handle(() =>
            {
                Log("RT " + Describe(request));
                bool open = request is RTLogOnData || request is RTCheckConnectData
                    || request is RTAllStockRequest || request is RTAllBoardRequest
                    || request is RTChangePasswordRequest r && Market.FindUser(r.UserId)?.Expired == true;
                if (_rtUser == null && !open)
                {
                    SendRtMessage("You are not logged on to this server.");
                    return;
                }
                HandleRt(request);
            });
        }

        /// <summary>One log line: the request and its key fields, never a password or PIN.</summary>
        private static string Describe(RTData request)
        {
            switch (request)
            {
                case RTLogOnData r:
                    return "LogOn user=" + r.UserId + " terminal=" + r.TerminalId + " channel=" + r.TradingChannel + " version=" + r.Version;
                case RTLogOnPin r:
                    return "LogOnPin user=" + r.UserId;
                case RTChangePasswordRequest r:
                    return "ChangePassword user=" + r.UserId;
                case RTChangePinRequest r:
                    return "ChangePin user=" + r.UserId;
                case RTOrderSaveDataRequest r:
                    return "OrderSave order=" + r.OrderId + " save=" + r.SaveStatus + " " + r.BuySell + " " + r.StockId
                        + " client=" + r.ClientId + " price=" + r.OrderPrice + " lot=" + r.OrderLot + " clientOrder=" + r.ClientOrderId;
                case RTOrderWithdrawData r:
                    return "OrderWithdraw order=" + r.OrderId;
                case RTAllStockRequest r:
                    return "AllStockRequest version=" + r.Version + " offset=" + r.Offset + " count=" + r.Count;
                case RTTradeLimitRequest r:
                    return "TradeLimitRequest client=" + r.ClientId + " stock=" + r.StockId;
                case RTStockBalanceRequest r:
                    return "StockBalanceRequest client=" + r.ClientId + " stock=" + r.StockId;
                case RTClientPositionPortfolioRequest r:
                    return "ClientPositionPortfolioRequest client=" + r.ClientId;
                case RTClientPortfolioDetailRequest r:
                    return "ClientPortfolioDetailRequest client=" + r.ClientId;
                case RTCurrentRatioRequest r:
                    return "CurrentRatioRequest client=" + r.ClientID;
                case RTPotentialRatioRequest r:
                    return "PotentialRatioRequest client=" + r.ClientID + " withdraw=" + r.Withdraw;
            }
            string name = request.GetType().Name;
            return name == nameof(RTData) ? "packet " + request.PacketType : name.Substring(2);
        }

        private void HandleRt(RTData request)
        {
            switch (request)
            {
                case RTLogOnData r:
                    LogOn(r);
                    break;
                case RTLogOnPin r:
                    LogOnPin(r);
                    break;
                case RTCheckConnectData:
                    SendRt(new RTCheckConnectStatus { Status = "1" });
                    break;
                case RTAllBoardRequest:
                    SendList(Market.Seed.Boards.Select(b => new RTBoardData { BoardID = b }), RTProtocol.BoardData);
                    break;
                case RTAllStockRequest r:
                    SendStocks(r);
                    break;
                case RTAllBrokerRequest:
                    SendList(Market.Seed.Brokers.Select(b => new RTBrokerData { BrokerID = b.Id, BrokerName = b.Name }), RTProtocol.BrokerData);
                    break;
                case RTPriceFraksiRequest:
                    SendList(Market.Seed.PriceFraksi.OrderBy(f => f.PriceFrom).Select(f => new RTPriceFraksiData
                    {
                        PriceFrom = Num.Text(f.PriceFrom),
                        Fraksi = Num.Text(f.Fraksi)
                    }), RTProtocol.PriceFraksiData);
                    break;
                case RTInitBrokerInterfaceRequest:
                    SendRt(new RTBrokerInterfaceData { DefaultMaxOrderLot = Market.Seed.DefaultMaxOrderLot });
                    break;
                case RTAllClientRequest:
                    SendList(Market.ClientsOf(_rtUser).Select(ClientRow), RTProtocol.ClientData);
                    break;
                case RTAllOrderRequest:
                    SendList(Market.Orders.Where(o => OwnClient(o.ClientId) != null).Select(o => o.Fill(new RTOrderData())), RTProtocol.OrderData);
                    break;
                case RTOrderSaveDataRequest r:
                    SaveOrder(r);
                    break;
                case RTOrderWithdrawData r:
                    WithdrawOrder(r);
                    break;
                case RTTradeLimitRequest r:
                    WithClient(r.ClientId, c => SendRt(new RTTradeLimitData { ClientID = c.Id, TradeLimit = Num.Text(Market.TradeLimit(c)) }));
                    break;
                case RTStockBalanceRequest r:
                    WithClient(r.ClientId, c => SendStockBalance(c, r.StockId));
                    break;
                case RTClientPositionPortfolioRequest r:
                    WithClient(r.ClientId, c => SendRt(Position(c)));
                    break;
                case RTClientPortfolioDetailRequest r:
                    WithClient(r.ClientId, c => SendList(Market.PortfolioDetails(c), RTProtocol.PortfolioDetailData));
                    break;
                case RTCurrentRatioRequest r:
                    WithClient(r.ClientID, c => SendRt(new RTCurrentRatioData { ClientID = c.Id, ClientRatio = Num.Ratio(Market.Ratio(c, 0)) }));
                    break;
                case RTPotentialRatioRequest r:
                    WithClient(r.ClientID, c =>
                    {
                        Num.TryParse(r.Withdraw, out decimal withdraw);
                        SendRt(new RTPotentialRatioData { ClientID = c.Id, Withdraw = r.Withdraw, PotentialRatio = Num.Ratio(Market.Ratio(c, withdraw)) });
                    });
                    break;
                case RTChangePasswordRequest r:
                    ChangePassword(r);
                    break;
                case RTChangePinRequest r:
                    ChangePin(r);
                    break;
                default:
                    SendRtMessage("Unsupported request " + request.PacketType);
                    break;
            }
        }

        /// <summary>A seed user's password is checked (and refused while expired); any other user id needs a non-empty one.</summary>
        private void LogOn(RTLogOnData request)
        {
            SeedUser seedUser = Market.FindUser(request.UserId);
            if (string.IsNullOrEmpty(request.UserId) || string.IsNullOrEmpty(request.Password) || seedUser != null && request.Password != seedUser.Password)
            {
                SendRt(new RTLogOnDenied { UserId = request.UserId, Reason = "Invalid user ID or password" });
                return;
            }
            if (seedUser != null && seedUser.Expired)
            {
                SendRt(new RTLogOnDenied { UserId = request.UserId, Reason = "Your password has expired: change it, then log on with the new one" });
                return;
            }
            _server.TellDuplicateLogOn(this, request.UserId, request.TerminalId);
            _rtUser = request.UserId;
            _rtTerminal = request.TerminalId;
            _rtPassword = request.Password;
            SendRt(new RTLogOnAccepted { UserId = request.UserId, Reason = "Login success" });

            var user = new RTUserData { UserID = request.UserId };
            foreach (string right in RTProtocol.FieldsOf(Num.Text(RTProtocol.UserData)).Where(f => f != "UserID"))
                user[right] = Market.Seed.UserRights.TryGetValue(right, out string value) ? value : "0";
            SendRt(user);
        }

        private void LogOnPin(RTLogOnPin request)
        {
            if (!string.IsNullOrEmpty(request.PIN) && string.Equals(request.UserId, _rtUser, StringComparison.OrdinalIgnoreCase))
            {
                _server.Pins[_rtUser] = request.PIN;
                SendRt(new RTLogOnPinAccepted { UserId = request.UserId, Reason = "PIN accepted" });
            }
            else
            {
                SendRt(new RTLogOnPinDenied { UserId = request.UserId, Reason = "Invalid PIN" });
            }
        }

        /// <summary>A seed user's new password (an expired one's before log on) holds for its next log ons.</summary>
        private void ChangePassword(RTChangePasswordRequest request)
        {
            SeedUser seedUser = Market.FindUser(_rtUser ?? request.UserId);
            if (request.OldPassword == (seedUser?.Password ?? _rtPassword) && !string.IsNullOrEmpty(request.NewPassword))
            {
                if (seedUser != null)
                {
                    seedUser.Password = request.NewPassword;
                    seedUser.Expired = false;
                }
                _rtPassword = request.NewPassword;
                SendRtMessage("Change Password SUCCESS");
            }
            else
            {
                SendRtMessage("Change Password FAILED: old password does not match");
            }
        }

        private void ChangePin(RTChangePinRequest request)
        {
            if (_server.Pins.TryGetValue(_rtUser, out string pin) && request.OldPin == pin && !string.IsNullOrEmpty(request.NewPin))
            {
                _server.Pins[_rtUser] = request.NewPin;
                SendRtMessage("Change PIN SUCCESS");
            }
            else
            {
                SendRtMessage("Change PIN FAILED: old PIN does not match");
            }
        }

        /// <summary>Rows, then the list end naming the row packet type.</summary>
        private void SendList(IEnumerable<RTData> rows, int listType)
        {
            int total = 0;
            foreach (RTData row in rows)
            {
                SendRt(row);
                total++;
            }
            SendRt(new RTListEnd { ListType = Num.Text(listType), Total = Num.Text(total), Progress = Num.Text(total) });
        }

        /// <summary>One page of the stock list: rows [Offset, Offset + Count) in seed order.</summary>
        private void SendStocks(RTAllStockRequest request)
        {
            if (!int.TryParse(request.Offset, NumberStyles.Integer, CultureInfo.InvariantCulture, out int offset))
                offset = 0;
            if (!int.TryParse(request.Count, NumberStyles.Integer, CultureInfo.InvariantCulture, out int count))
                count = 300;
            List<Stock> stocks = Market.Seed.Stocks;
            offset = Math.Min(Math.Max(offset, 0), stocks.Count);
            count = Math.Min(Math.Max(count, 0), stocks.Count - offset);
            foreach (Stock stock in stocks.Skip(offset).Take(count))
            {
                SendRt(new RTStockData
                {
                    StockID = stock.Id,
                    StockName = stock.Name,
                    ClosePrice = Num.Text(stock.PrevClose),
                    LotSize = Num.Text(stock.LotSize),
                    Liquidity = stock.Liquidity,
                    Margin = stock.Margin,
                    SuspendBuy = stock.SuspendBuy,
                    SuspendSell = stock.SuspendSell,
                    VersionRevision = Num.Text(stock.VersionRevision),
                    Remarks2 = stock.Remarks2,
                    SectorID = stock.SectorId
                });
            }
            SendRt(new RTListEnd
            {
                ListType = Num.Text(RTProtocol.StockData),
                Total = Num.Text(stocks.Count),
                Progress = Num.Text(offset + count)
            });
        }

        private static RTData ClientRow(Client client)
        {
            return new RTClientData
            {
                ClientID = client.Id,
                ClientName = client.Name,
                ClientCategory = client.Category,
                Nationality = client.Nationality,
                OfficeID = client.OfficeId,
                SalesPersonID = client.SalesId,
                DealerID = client.DealerId,
                ControllerID = client.ControllerId,
                ComplianceID = client.ComplianceId,
                CashMargin = client.CashMargin
            };
        }

        /// <summary>
        /// Sends another live connection of this user, logged on from another terminal, the
        /// duplicate-login message App reads: split on CR, the user id in field 1, the new
        /// terminal in field 2, the time in field 3 and the text in field 4.
        /// </summary>
        public void TellDuplicateLogOn(string userId, string terminalId)
        {
            if (Dead || !string.Equals(_rtUser, userId, StringComparison.OrdinalIgnoreCase) || _rtTerminal == terminalId)
                return;
            Log("duplicate log on of " + userId + " from " + terminalId);
            SendRtMessage("[999]\r" + userId + "\r" + terminalId + "\r" + DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture)
                + "\rYou already login with same user ID on another terminal");
        }

        /// <summary>A client the logged-on user trades for (Market.ClientsOf); null for any other.</summary>
        private Client OwnClient(string clientId)
        {
            return Market.ClientsOf(_rtUser).FirstOrDefault(c => string.Equals(c.Id, clientId, StringComparison.OrdinalIgnoreCase));
        }

        private void WithClient(string clientId, Action<Client> action)
        {
            Client client = OwnClient(clientId);
            if (client == null)
                SendRtMessage("Unknown client " + clientId);
            else
                action(client);
        }

        private void SendStockBalance(Client client, string stockId)
        {
            Stock stock = Market.FindStock(stockId);
            if (stock == null)
            {
                SendRtMessage("Unknown stock " + stockId);
                return;
            }
            SendRt(new RTStockBalanceData { ClientID = client.Id, StockID = stock.Id, Balance = Num.Text(Market.StockBalance(client, stock)) });
        }

        /// <summary>Today's matched amounts settle at T+2: buys are payable, sells receivable.</summary>
        private static RTPositionPortfolioData Position(Client client)
        {
            return new RTPositionPortfolioData
            {
                ClientID = client.Id,
                APtoday = "0",
                APplus1 = "0",
                APplus2 = Num.Text(client.TodayBuy),
                ARtoday = "0",
                ARplus1 = "0",
                ARplus2 = Num.Text(client.TodaySell),
                Deposit = Num.Text(client.Deposit),
                AC = Num.Text(client.Ac),
                Sell = Num.Text(client.TodaySell),
                Buy = Num.Text(client.TodayBuy),
                Interest = Num.Text(client.Interest)
            };
        }

        private void SaveOrder(RTOrderSaveDataRequest request)
        {
            bool isNew = string.IsNullOrEmpty(request.OrderId) || request.OrderId == "0";
            bool amend = !isNew && (request.SaveStatus == "A" || request.SaveStatus == "a");
            Client client = OwnClient(request.ClientId);
            // A refused new order comes back as an order change with status "R", then the reason;
            // it stays in the order list only when the client is the user's own.
            void Refuse(string reason)
            {
                if (!amend)
                    SendRt(Market.AddRejected(request, DateTime.Now, client != null).Fill(new RTOrderChanged()));
                SendRtMessage(reason);
            }
            if (client == null)
            {
                Refuse("Order rejected: unknown client " + request.ClientId);
                return;
            }
            Stock stock = Market.FindStock(request.StockId);
            if (stock == null)
            {
                Refuse("Order rejected: unknown stock " + request.StockId);
                return;
            }
            if (!Num.TryParse(request.OrderPrice, out decimal price) || price <= 0)
            {
                Refuse("Order rejected: invalid price " + request.OrderPrice);
                return;
            }
            if (!Num.TryParse(request.OrderLot, out decimal lotValue) || lotValue <= 0 || lotValue != decimal.Truncate(lotValue) || lotValue > int.MaxValue)
            {
                Refuse("Order rejected: invalid lot " + request.OrderLot);
                return;
            }
            int lots = (int)lotValue;
            DateTime now = DateTime.Now;

            Order order;
            if (amend)
            {
                order = Market.FindOrder(request.OrderId);
                if (order == null || !order.IsOpen)
                {
                    SendRtMessage("Order " + request.OrderId + " cannot be amended");
                    return;
                }
                order.Price = price;
                order.Lots = lots;
                order.LastUpdate = now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            }
            else
            {
                if (request.BuySell != "B" && request.BuySell != "S")
                {
                    Refuse("Order rejected: unknown side " + request.BuySell);
                    return;
                }
                if ((request.BuySell == "B" ? stock.SuspendBuy : stock.SuspendSell) == "1")
                {
                    Refuse("Order rejected: " + stock.Id + " is suspended for " + (request.BuySell == "B" ? "buy" : "sell"));
                    return;
                }
                order = Market.AddOrder(request, client, stock, price, lots, now);
            }

            SendRt(new RTOrderSaveReply
            {
                ClientOrderID = string.IsNullOrEmpty(request.ClientOrderId) ? order.ClientOrderId : request.ClientOrderId,
                OrderID = Num.Text(order.OrderId),
                MarketOrderID = order.MarketOrderId,
                BuySell = order.BuySell,
                StockID = order.StockId,
                ClientID = order.ClientId,
                OrderStatus = order.Status
            });
            SendRt(order.Fill(new RTOrderChanged()));

            Trade trade = Market.TryMatch(order, now);
            if (trade != null)
            {
                Log("matched order " + order.OrderId + ": trade " + trade.TradeNumber + " " + trade.BuySell + " " + trade.StockId
                    + " " + Num.Text(trade.Lots) + " lots at " + Num.Text(trade.Price) + " with " + trade.CounterpartBroker);
                SendRt(order.Fill(new RTOrderChanged()));
                _server.PushTrade(trade);
            }
            _server.PushBook(Market.FindStock(order.StockId));
        }

        private void WithdrawOrder(RTOrderWithdrawData request)
        {
            Order order = Market.FindOrder(request.OrderId);
            if (order == null || !order.IsOpen)
            {
                SendRtMessage("Order " + request.OrderId + " cannot be withdrawn");
                return;
            }
            order.Status = "W";
            order.LastUpdate = DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            SendRt(order.Fill(new RTOrderChanged()));
            _server.PushBook(Market.FindStock(order.StockId));
        }
    }
}
