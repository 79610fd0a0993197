// A stand-in for the broker's server that the TALRANIA client dials, used for development and
// tests; it is not the real server. This file holds the shared market state of one run: the seed
// plus every order, trade, holding and cash change made since the server started.
using System.Globalization;
using TALRANIA.ProtocolFraming.IqpFraming;
using TALRANIA.ProtocolFraming.RemoteTrading;

namespace BrokerServer
{
    /// <summary>An order of this run. Open ("O") until it is matched ("M") or withdrawn ("W"); "R" if refused.</summary>
    internal class Order
    {
        public int OrderId { get; set; }
        public string ClientOrderId { get; set; } = "";
        public string MarketOrderId { get; set; } = "";
        public string BoardId { get; set; } = "";
        public string MarketId { get; set; } = "";
        public string BuySell { get; set; } = "";
        public string StockId { get; set; } = "";
        public string ClientId { get; set; } = "";
        public decimal Price { get; set; }
        public int Lots { get; set; }
        public int LotSize { get; set; }
        public int DoneLots { get; set; }
        public string Status { get; set; } = "O";
        public string EntryTime { get; set; } = "";
        public string MatchTime { get; set; } = "";
        public string OrderExpire { get; set; } = "";
        public string ExpireTime { get; set; } = "";
        public string LotInShare { get; set; } = "";
        public string InvestorType { get; set; } = "";
        public string BasketOrder { get; set; } = "N";
        public string LastUpdate { get; set; } = "";

        public bool IsBuy => BuySell == "B";
        public bool IsOpen => Status == "O";
        public long Volume => (long)Lots * LotSize;
        public int OutstandingLots => IsOpen ? Lots - DoneLots : 0;
        public long OutstandingVolume => (long)OutstandingLots * LotSize;

        /// <summary>Writes this order into an order row (RTOrderData or RTOrderChanged).</summary>
        public T Fill<T>(T row) where T : RTOrderData
        {
            row.OrderID = Num.Text(OrderId);
            row.ClientOrderID = ClientOrderId;
            row.MarketOrderID = MarketOrderId;
            row.JATSID = MarketOrderId;
            row.BoardID = BoardId;
            row.MarketID = MarketId;
            row.BuySell = BuySell;
            row.StockID = StockId;
            row.ClientID = ClientId;
            row.OrderPrice = Num.Text(Price);
            row.OrderLot = Num.Text(Lots);
            row.OrderVolume = Num.Text(Volume);
            row.DoneLot = Num.Text(DoneLots);
            row.DoneVolume = Num.Text((long)DoneLots * LotSize);
            row.OutstandingLot = Num.Text(OutstandingLots);
            row.OutstandingVolume = Num.Text(OutstandingVolume);
            row.Amount = Num.Text(Price * Volume);
            row.OrderStatus = Status;
            row.EntryTime = EntryTime;
            row.MatchTime = MatchTime;
            row.Note = "";
            row.OrderExpire = OrderExpire;
            row.ExpireTime = ExpireTime;
            row.LotInShare = LotInShare;
            row.InvestorType = InvestorType;
            row.BasketOrder = BasketOrder;
            row.LastUpdate = LastUpdate;
            return row;
        }
    }

    /// <summary>A trade of this run: one of our orders matched in full against another broker.</summary>
    internal class Trade
    {
        public int TradeNumber { get; set; }
        public DateTime Time { get; set; }
        public string ClientId { get; set; } = "";
        public string StockId { get; set; } = "";
        public string BuySell { get; set; } = "";
        public decimal Price { get; set; }
        public int Lots { get; set; }
        public long Shares { get; set; }
        public string OrderTime { get; set; } = "";
        public string OrderId { get; set; } = "";
        public string MarketOrderId { get; set; } = "";
        public string CounterpartBroker { get; set; } = "";
        public decimal Amount { get; set; }
        /// <summary>"D" or "F", from the client's nationality.</summary>
        public string InvestorType { get; set; } = "D";
    }

    /// <summary>Numbers as plain invariant text, without thousands separators.</summary>
    internal static class Num
    {
        public static string Text(decimal value) => value.ToString("0.####", CultureInfo.InvariantCulture);
        public static string Text(long value) => value.ToString(CultureInfo.InvariantCulture);
        public static string Pct(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);
        public static string Ratio(decimal value) => value.ToString("0.0000", CultureInfo.InvariantCulture);

        /// <summary>Reads "9,025", "9025" or "9025.5" (the client sends N0 text).</summary>
        public static bool TryParse(string text, out decimal value)
        {
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
        }
    }

    /// <summary>
    /// The market of one run. Not thread-safe: every caller holds the server's lock.
    /// </summary>
    internal class Market
    {
        private readonly SeedData _seed;
        private readonly List<Order> _orders = new List<Order>();
        private readonly List<Trade> _trades = new List<Trade>();
        private int _nextOrderId = 1001;
        private long _nextMarketOrderId = 880001;
        private int _nextTradeNumber = 1;

        public Market(SeedData seed)
        {
            _seed = seed;
        }

        public SeedData Seed => _seed;
        public IReadOnlyList<Order> Orders => _orders;
        public IReadOnlyList<Trade> Trades => _trades;

        public string CurrentSessionName(DateTime now)
        {
            foreach (TradingSession session in _seed.Sessions)
            {
                if (session.Holds(now.TimeOfDay))
                    return session.Name;
            }
            return "Closed";
        }

        public Stock FindStock(string id)
        {
            return _seed.Stocks.FirstOrDefault(s => string.Equals(s.Id, id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A quote code: the stock id itself, or the id with a board suffix ("BBCATN").</summary>
        public Stock ResolveStock(string code)
        {
            Stock stock = FindStock(code);
            if (stock != null || string.IsNullOrEmpty(code))
                return stock;
            foreach (string board in _seed.Boards)
            {
                if (code.Length > board.Length && code.EndsWith(board, StringComparison.OrdinalIgnoreCase))
                {
                    stock = FindStock(code.Substring(0, code.Length - board.Length));
                    if (stock != null)
                        return stock;
                }
            }
            return null;
        }

        public MarketIndex FindIndex(string code)
        {
            return _seed.Indices.FirstOrDefault(i => string.Equals(i.Code, code, StringComparison.OrdinalIgnoreCase));
        }

        public Client FindClient(string id)
        {
            return _seed.Clients.FirstOrDefault(c => string.Equals(c.Id, id, StringComparison.OrdinalIgnoreCase));
        }

        public SeedUser FindUser(string id)
        {
            return _seed.Users.FirstOrDefault(u => string.Equals(u.Id, id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The clients a user trades for: a seed user's own, every client for any other user.</summary>
        public List<Client> ClientsOf(string userId)
        {
            SeedUser user = FindUser(userId);
            return user == null ? _seed.Clients : _seed.Clients.Where(c => user.Clients.Contains(c.Id, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        public Order FindOrder(string id)
        {
            if (!int.TryParse(id, NumberStyles.None, CultureInfo.InvariantCulture, out int orderId))
                return null;
            return _orders.FirstOrDefault(o => o.OrderId == orderId);
        }

        public Order AddOrder(RTOrderSaveDataRequest request, Client client, Stock stock, decimal price, int lots, DateTime now)
        {
            var order = new Order
            {
                OrderId = _nextOrderId++,
                ClientOrderId = request.ClientOrderId,
                MarketOrderId = Num.Text(_nextMarketOrderId++),
                BoardId = string.IsNullOrEmpty(request.BoardId) ? "RG" : request.BoardId,
                MarketId = request.MarketId,
                BuySell = request.BuySell,
                StockId = stock.Id,
                ClientId = client.Id,
                Price = price,
                Lots = lots,
                LotSize = stock.LotSize,
                Status = "O",
                EntryTime = now.ToString("HH:mm:ss", CultureInfo.InvariantCulture),
                OrderExpire = request.OrderExpire,
                ExpireTime = request.ExpireTime,
                LotInShare = request.LotInShare,
                InvestorType = string.IsNullOrEmpty(request.InvestorType) ? client.Nationality : request.InvestorType,
                BasketOrder = request.BasketOrder == "1" ? "Y" : "N",
                LastUpdate = now.ToString("HH:mm:ss", CultureInfo.InvariantCulture)
            };
            _orders.Add(order);
            return order;
        }

        /// <summary>A new order refused: rejected ("R") under an order id of its own, as it was sent, and kept in the order list when keep is set.</summary>
        public Order AddRejected(RTOrderSaveDataRequest request, DateTime now, bool keep)
        {
            Num.TryParse(request.OrderPrice, out decimal price);
            Num.TryParse(request.OrderLot, out decimal lots);
            var order = new Order
            {
                OrderId = _nextOrderId++,
                ClientOrderId = request.ClientOrderId,
                BoardId = request.BoardId,
                MarketId = request.MarketId,
                BuySell = request.BuySell,
                StockId = request.StockId,
                ClientId = request.ClientId,
                Price = price,
                Lots = (int)Math.Min(Math.Max(decimal.Truncate(lots), 0), int.MaxValue),
                LotSize = FindStock(request.StockId)?.LotSize ?? 0,
                Status = "R",
                EntryTime = now.ToString("HH:mm:ss", CultureInfo.InvariantCulture),
                LastUpdate = now.ToString("HH:mm:ss", CultureInfo.InvariantCulture)
            };
            if (keep)
                _orders.Add(order);
            return order;
        }

        /// <summary>
        /// Matches an open order in full when it reaches the seed's best opposite price (a buy at
        /// or above the best offer, a sell at or below the best bid), at that best price. Returns
        /// the trade, or null when the order stays open.
        /// </summary>
        public Trade TryMatch(Order order, DateTime now)
        {
            Stock stock = FindStock(order.StockId);
            Client client = FindClient(order.ClientId);
            List<decimal[]> opposite = order.IsBuy ? stock.Offers : stock.Bids;
            if (!order.IsOpen || opposite.Count == 0)
                return null;
            decimal best = opposite[0][0];
            if (order.IsBuy ? order.Price < best : order.Price > best)
                return null;

            long shares = order.Volume;
            decimal amount = best * shares;
            var others = _seed.Brokers.Where(b => b.Id != _seed.HouseBroker).ToList();
            int number = _nextTradeNumber++;
            var trade = new Trade
            {
                TradeNumber = number,
                Time = now,
                ClientId = client.Id,
                StockId = stock.Id,
                BuySell = order.BuySell,
                Price = best,
                Lots = order.Lots,
                Shares = shares,
                OrderTime = order.EntryTime,
                OrderId = Num.Text(order.OrderId),
                MarketOrderId = order.MarketOrderId,
                CounterpartBroker = others.Count > 0 ? others[(number - 1) % others.Count].Id : _seed.HouseBroker,
                Amount = amount,
                InvestorType = client.Nationality == "F" ? "F" : "D"
            };
            _trades.Add(trade);

            order.Status = "M";
            order.DoneLots = order.Lots;
            order.MatchTime = now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            order.LastUpdate = order.MatchTime;

            ApplyToClient(client, trade);
            ApplyToStock(stock, trade);
            return trade;
        }

        private static void ApplyToClient(Client client, Trade trade)
        {
            Holding holding = client.Holdings.FirstOrDefault(h => h.Stock == trade.StockId);
            if (holding == null)
            {
                holding = new Holding { Stock = trade.StockId };
                client.Holdings.Add(holding);
            }
            if (trade.BuySell == "B")
            {
                decimal cost = holding.Shares > 0 ? holding.Shares * holding.AvgPrice : 0;
                long shares = Math.Max(holding.Shares, 0) + trade.Shares;
                holding.AvgPrice = Math.Round((cost + trade.Amount) / shares, 4);
                holding.Shares = holding.Shares + trade.Shares;
                client.TodayBuy += trade.Amount;
            }
            else
            {
                holding.Shares -= trade.Shares;
                client.TodaySell += trade.Amount;
            }
        }

        private static void ApplyToStock(Stock stock, Trade trade)
        {
            stock.Last = trade.Price;
            stock.Volume += trade.Shares;
            stock.Value += trade.Amount;
            stock.Frequency += 1;
            if (stock.Open == 0)
                stock.Open = trade.Price;
            if (trade.Price > stock.High)
                stock.High = trade.Price;
            if (stock.Low == 0 || trade.Price < stock.Low)
                stock.Low = trade.Price;
            if (trade.InvestorType == "F")
            {
                if (trade.BuySell == "B")
                    stock.ForeignBuy += trade.Shares;
                else
                    stock.ForeignSell += trade.Shares;
            }
            stock.LastTradeTime = trade.Time.ToString("HHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>The quote of a stock or index code, every known field; null for an unknown code.</summary>
        public QuoteFrameData Quote(string code)
        {
            var quote = new QuoteFrameData();
            quote.Code = code;
            quote.QuoteData.Add(new QuoteUnitData("0", code));
            Stock stock = ResolveStock(code);
            if (stock != null)
            {
                decimal change = stock.Last - stock.PrevClose;
                Add(quote, EnumQuoteFieldIdCode.ET_COL_STOCK_NAME, stock.Name);
                Add(quote, EnumQuoteFieldIdCode.ET_COL_OPENING_PRICE, Num.Text(stock.Open));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_HIGH_PRICE, Num.Text(stock.High));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_LOW_PRICE, Num.Text(stock.Low));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_CLOSE_PRICE, Num.Text(stock.Last));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_PREVIOUS, Num.Text(stock.PrevClose));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_CHANGE, Num.Text(change));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_PERCENT_CHANGE, Num.Pct(Percent(change, stock.PrevClose)));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_VALUE, Num.Text(stock.Value));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_VOLUME, Num.Text(stock.Volume));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_FREQUENCY, Num.Text(stock.Frequency));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_BID_PRICE, Level(stock.Bids, 0));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_BID_VOLUME, Level(stock.Bids, 1));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE, Level(stock.Offers, 0));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_OFFER_VOLUME, Level(stock.Offers, 1));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_LOT_SIZE, Num.Text(stock.LotSize));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_LAST_TRADE_TIME, stock.LastTradeTime);
                Add(quote, EnumQuoteFieldIdCode.ET_COL_FOREIGN_BUY_VOLUME, Num.Text(stock.ForeignBuy));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_FOREIGN_SELL_VOLUME, Num.Text(stock.ForeignSell));
                return quote;
            }
            MarketIndex index = FindIndex(code);
            if (index != null)
            {
                decimal change = index.Last - index.PrevClose;
                Add(quote, EnumQuoteFieldIdCode.ET_COL_STOCK_NAME, index.Name);
                Add(quote, EnumQuoteFieldIdCode.ET_COL_OPEN, Num.Text(index.Open));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_HIGH, Num.Text(index.High));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_LOW, Num.Text(index.Low));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_LAST, Num.Text(index.Last));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_CLOSE_PREV_PRICE, Num.Text(index.PrevClose));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_CHANGE, Num.Text(change));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_PERCENT_CHANGE, Num.Pct(Percent(change, index.PrevClose)));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_VALUE, Num.Text(index.Value));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_VOLUME, Num.Text(index.Volume));
                Add(quote, EnumQuoteFieldIdCode.ET_COL_FREQUENCY, Num.Text(index.Frequency));
                return quote;
            }
            return null;
        }

        private static void Add(QuoteFrameData quote, EnumQuoteFieldIdCode field, string value)
        {
            quote.QuoteData.Add(new QuoteUnitData(((int)field).ToString(CultureInfo.InvariantCulture), value ?? ""));
        }

        private static string Level(List<decimal[]> levels, int column)
        {
            return levels.Count > 0 ? Num.Text(levels[0][column]) : "0";
        }

        internal static decimal Percent(decimal change, decimal previous)
        {
            return previous == 0 ? 0 : Math.Round(change / previous * 100, 2);
        }

        /// <summary>The IQP live-trade frame of a trade: our house broker on the client's side.</summary>
        public TradeFrameData TradeFrame(Trade trade)
        {
            Stock stock = FindStock(trade.StockId);
            bool buy = trade.BuySell == "B";
            var frame = new TradeFrameData();
            frame.Status = "0";
            frame.Code = trade.StockId;
            frame.TradeData.Date = trade.Time.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            frame.TradeData.Time = trade.Time.ToString("HHmmss", CultureInfo.InvariantCulture);
            frame.TradeData.TradeNumber = Num.Text(trade.TradeNumber);
            frame.TradeData.TradeCommand = "M";
            frame.TradeData.Price = Num.Text(trade.Price);
            frame.TradeData.Volume = Num.Text(trade.Shares);
            frame.TradeData.Buyer = buy ? _seed.HouseBroker : trade.CounterpartBroker;
            frame.TradeData.BuyerType = buy ? trade.InvestorType : "D";
            frame.TradeData.Seller = buy ? trade.CounterpartBroker : _seed.HouseBroker;
            frame.TradeData.SellerType = buy ? "D" : trade.InvestorType;
            frame.TradeData.Change = Num.Text(trade.Price - stock.PrevClose);
            frame.TradeData.AveragePrice = Num.Text(stock.Volume == 0 ? 0 : Math.Round(stock.Value / stock.Volume, 2));
            return frame;
        }

        /// <summary>
        /// One side of the best-quote order book: the seed levels merged with this run's open
        /// orders at their price, best first, at most 10 levels.
        /// </summary>
        public BestQuoteOrderBookFrameData Book(Stock stock, string code, bool bids)
        {
            var levels = new Dictionary<decimal, decimal[]>();
            foreach (decimal[] level in bids ? stock.Bids : stock.Offers)
                levels[level[0]] = new[] { level[0], level[1], level[2] };
            foreach (Order order in _orders.Where(o => o.IsOpen && o.StockId == stock.Id && o.IsBuy == bids))
            {
                if (!levels.TryGetValue(order.Price, out decimal[] level))
                {
                    level = new[] { order.Price, 0m, 0m };
                    levels[order.Price] = level;
                }
                level[1] += order.OutstandingLots;
                level[2] += 1;
            }
            var sorted = bids ? levels.Values.OrderByDescending(l => l[0]) : levels.Values.OrderBy(l => l[0]);

            var frame = new BestQuoteOrderBookFrameData();
            frame.Status = "0";
            frame.Code = code;
            frame.OrderBookType = bids ? "B" : "O";
            foreach (decimal[] level in sorted.Take(10))
            {
                frame.BestQuoteOrderBookData.Add(new OrderBookUnitData
                {
                    Price = Num.Text(level[0]),
                    Lot = Num.Text(level[1]),
                    NumberOfOrders = Num.Text(level[2])
                });
            }
            return frame;
        }

        /// <summary>
        /// A top-20 ranking: F frequency, V volume, A value, G gainers and L losers by percent
        /// change, B brokers by the value they traded today (the seed's earlier trades and this
        /// run's). Null for another type.
        /// </summary>
        public Top20FrameData Top20(EnumTop20Type type)
        {
            List<KeyValuePair<string, string>> rows;
            switch (type)
            {
                case EnumTop20Type.Top20FrequecyRG:
                    rows = Rank(_seed.Stocks, s => s.Frequency, v => Num.Text(v));
                    break;
                case EnumTop20Type.Top20VolumeRG:
                    rows = Rank(_seed.Stocks, s => s.Volume, v => Num.Text(v));
                    break;
                case EnumTop20Type.Top20ValueRG:
                    rows = Rank(_seed.Stocks, s => s.Value, v => Num.Text(v));
                    break;
                case EnumTop20Type.Top20GainerRG:
                    rows = Rank(_seed.Stocks.Where(s => Change(s) > 0), Change, v => Num.Pct(v));
                    break;
                case EnumTop20Type.Top20LoserRG:
                    rows = Rank(_seed.Stocks.Where(s => Change(s) < 0), s => -Change(s), v => Num.Pct(-v));
                    break;
                case EnumTop20Type.Top20BrokerRG:
                    rows = BrokerValues().OrderByDescending(p => p.Value)
                        .Select(p => new KeyValuePair<string, string>(p.Key, Num.Text(p.Value))).ToList();
                    break;
                default:
                    return null;
            }

            var frame = new Top20FrameData();
            frame.Top20Type = ((char)type).ToString();
            frame.Top20Status = "0";
            string[] tops = new string[20];
            for (int i = 0; i < tops.Length; i++)
                tops[i] = i < rows.Count ? rows[i].Key + ";" + rows[i].Value : "";
            frame.Top1 = tops[0]; frame.Top2 = tops[1]; frame.Top3 = tops[2]; frame.Top4 = tops[3];
            frame.Top5 = tops[4]; frame.Top6 = tops[5]; frame.Top7 = tops[6]; frame.Top8 = tops[7];
            frame.Top9 = tops[8]; frame.Top10 = tops[9]; frame.Top11 = tops[10]; frame.Top12 = tops[11];
            frame.Top13 = tops[12]; frame.Top14 = tops[13]; frame.Top15 = tops[14]; frame.Top16 = tops[15];
            frame.Top17 = tops[16]; frame.Top18 = tops[17]; frame.Top19 = tops[18]; frame.Top20 = tops[19];
            return frame;
        }

        private static List<KeyValuePair<string, string>> Rank(IEnumerable<Stock> stocks, Func<Stock, decimal> key, Func<decimal, string> text)
        {
            return stocks.OrderByDescending(key).ThenBy(s => s.Id, StringComparer.Ordinal).Take(20)
                .Select(s => new KeyValuePair<string, string>(s.Id, text(key(s)))).ToList();
        }

        internal static decimal Change(Stock stock)
        {
            return Percent(stock.Last - stock.PrevClose, stock.PrevClose);
        }

        private Dictionary<string, decimal> BrokerValues()
        {
            var values = new Dictionary<string, decimal>();
            foreach (EarlierTrade trade in _seed.Trades)
            {
                decimal amount = trade.Price * trade.Lots * (FindStock(trade.Stock)?.LotSize ?? 0);
                foreach (string broker in new[] { trade.Buyer, trade.Seller })
                {
                    values.TryGetValue(broker, out decimal value);
                    values[broker] = value + amount;
                }
            }
            foreach (Trade trade in _trades)
            {
                foreach (string broker in new[] { _seed.HouseBroker, trade.CounterpartBroker })
                {
                    values.TryGetValue(broker, out decimal value);
                    values[broker] = value + trade.Amount;
                }
            }
            return values;
        }

        /// <summary>Seed limit + today's sells - today's buys - what open buy orders still need.</summary>
        public decimal TradeLimit(Client client)
        {
            decimal openBuys = _orders.Where(o => o.IsOpen && o.IsBuy && o.ClientId == client.Id)
                .Sum(o => o.Price * o.OutstandingVolume);
            return client.TradeLimit + client.TodaySell - client.TodayBuy - openBuys;
        }

        /// <summary>Shares held minus the shares of open sell orders.</summary>
        public long StockBalance(Client client, Stock stock)
        {
            long held = client.Holdings.Where(h => h.Stock == stock.Id).Sum(h => h.Shares);
            long selling = _orders.Where(o => o.IsOpen && !o.IsBuy && o.ClientId == client.Id && o.StockId == stock.Id)
                .Sum(o => o.OutstandingVolume);
            return held - selling;
        }

        /// <summary>One portfolio row per holding with shares, valued at the current last price.</summary>
        public List<RTPortfolioDetailData> PortfolioDetails(Client client)
        {
            var rows = new List<RTPortfolioDetailData>();
            foreach (Holding holding in client.Holdings.Where(h => h.Shares > 0))
            {
                Stock stock = FindStock(holding.Stock);
                if (stock == null)
                    continue;
                decimal liquidity = stock.LiquidityValue;
                decimal marketValue = holding.Shares * stock.Last;
                decimal stockValue = holding.Shares * holding.AvgPrice;
                decimal unrealized = marketValue - stockValue;
                rows.Add(new RTPortfolioDetailData
                {
                    ClientID = client.Id,
                    StockID = stock.Id,
                    NetBalance = Num.Text(holding.Shares),
                    AvgPrice = Num.Text(holding.AvgPrice),
                    MarketPrice = Num.Text(stock.Last),
                    LastPrice = Num.Text(stock.Last),
                    MarketVal = Num.Text(marketValue),
                    StockVal = Num.Text(stockValue),
                    Unrealized = Num.Text(unrealized),
                    UnrealizedPct = Num.Pct(stockValue == 0 ? 0 : unrealized / stockValue * 100),
                    Liquidity = stock.Liquidity,
                    Haircut = Num.Text((1 - liquidity) * 100),
                    LqValue = Num.Text(marketValue * liquidity)
                });
            }
            return rows;
        }

        /// <summary>
        /// Debt over liquid value: debt = buys + interest - sells - (deposit - withdraw) - AC; 0
        /// without debt, 0.9999 with debt but nothing liquid.
        /// </summary>
        public decimal Ratio(Client client, decimal withdraw)
        {
            decimal debt = client.TodayBuy + client.Interest - client.TodaySell - (client.Deposit - withdraw) - client.Ac;
            decimal liquid = 0;
            foreach (Holding holding in client.Holdings.Where(h => h.Shares > 0))
            {
                Stock stock = FindStock(holding.Stock);
                if (stock != null)
                    liquid += holding.Shares * stock.Last * stock.LiquidityValue;
            }
            if (debt <= 0)
                return 0;
            return liquid == 0 ? 0.9999m : debt / liquid;
        }
    }
}
