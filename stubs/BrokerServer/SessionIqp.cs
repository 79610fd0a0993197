// A stand-in for the broker's server that the TALRANIA client dials, used for development and
// tests; it is not the real server. This file answers the IQP market-data channel: quote
// interests, live trade, the best-quote order book and top-20 rankings.
using TALRANIA.ProtocolFraming.IqpFraming;

namespace BrokerServer
{
    internal partial class Session
    {
        // Quote interests: each code as the client asked for it, with the field ids it subscribed.
        private readonly Dictionary<string, HashSet<EnumQuoteFieldIdCode>> _quoteInterests =
            new Dictionary<string, HashSet<EnumQuoteFieldIdCode>>(StringComparer.OrdinalIgnoreCase);

        // The codes this connection asked the best-quote order book of.
        private readonly HashSet<string> _bookInterests = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>True while the client wants every trade as an IQP trade frame.</summary>
        public bool LiveTrade { get; private set; }

        /// <summary>The trading session name last sent in a control frame; null before the first.</summary>
        public string SentSessionName { get; private set; }

        /// <summary>The codes this connection watches that name the stock (with or without a board).</summary>
        public List<string> InterestsIn(Stock stock)
        {
            return _quoteInterests.Keys.Where(code => Market.ResolveStock(code) == stock).ToList();
        }

        /// <summary>
        /// Sends the new session name, once this connection has had the first one, then the index
        /// quotes it watches again, so that the index strip shows the new name.
        /// </summary>
        public void UpdateTradingSession(string name)
        {
            if (SentSessionName == null || SentSessionName == name)
                return;
            SendControl(name);
            foreach (string code in _quoteInterests.Keys.Where(c => Market.FindIndex(c) != null).ToList())
                SendQuote(Market.Quote(code));
        }

        private void SendControl(string name)
        {
            SentSessionName = name;
            SendIqp(_iqp.CreateFrame(new ControlFrameData { Data = name }));
        }

        /// <summary>A quote frame, preceded by the session name on the connection's first one.</summary>
        public void SendQuote(QuoteFrameData quote)
        {
            if (SentSessionName == null)
                SendControl(Market.CurrentSessionName(DateTime.Now));
            SendIqp(_iqp.CreateFrame(quote));
        }

        public void SendTrade(TradeFrameData trade)
        {
            SendIqp(_iqp.CreateFrame(trade));
        }

        private void OnQuoteSubscription(object sender, SubscribtionEventArgs e)
        {
            SubscribtionFrameData data = e.SubscribtionData;
            Handle(() =>
            {
                Log("IQP Subscribe " + string.Join(";", data.StockId) + " fields=" + data.FieldId.Count);
                foreach (string code in data.StockId)
                {
                    QuoteFrameData quote = Market.Quote(code);
                    if (quote == null)
                    {
                        Log("IQP no quote for unknown code " + code);
                        continue;
                    }
                    if (!_quoteInterests.TryGetValue(code, out HashSet<EnumQuoteFieldIdCode> fields))
                    {
                        fields = new HashSet<EnumQuoteFieldIdCode>();
                        _quoteInterests[code] = fields;
                    }
                    fields.UnionWith(data.FieldId);
                    SendQuote(quote);
                }
            });
        }

        private void OnSubsQuote(object sender, SubsQuoteEventArgs e)
        {
            SubsQuoteFrameData data = e.SubsQuoteData;
            Handle(() =>
            {
                Log("IQP SubsQuote " + data.QuoteId + " status=" + data.Status);
                if (data.Status == "0")
                {
                    _quoteInterests.Remove(data.QuoteId);
                    return;
                }
                if (data.Status != "1")
                    return;
                QuoteFrameData quote = Market.Quote(data.QuoteId);
                if (quote == null)
                {
                    Log("IQP no quote for unknown code " + data.QuoteId);
                    return;
                }
                if (!_quoteInterests.ContainsKey(data.QuoteId))
                    _quoteInterests[data.QuoteId] = new HashSet<EnumQuoteFieldIdCode>();
                SendQuote(quote);
            });
        }

        private void OnSubsLiveTrade(object sender, SubsLiveTradeEventArgs e)
        {
            string status = e.SubsLiveTradeData.Status;
            Handle(() =>
            {
                Log("IQP SubsLiveTrade status=" + status);
                if (status == "1")
                    LiveTrade = true;
                else if (status == "0")
                    LiveTrade = false;
            });
        }

        private void OnRequestBestQuoteOrderBook(object sender, RequestBestQuoteOrderBookEventArgs e)
        {
            string code = e.RequestData.StockCode;
            Handle(() =>
            {
                Log("IQP BestQuoteOrderBook " + code);
                Stock stock = Market.ResolveStock(code);
                if (stock == null)
                {
                    Log("IQP no order book for unknown stock " + code);
                    return;
                }
                _bookInterests.Add(code);
                SendBook(stock, code);
            });
        }

        /// <summary>The stock's book again, under each code this connection asked it by.</summary>
        public void SendBooks(Stock stock)
        {
            foreach (string code in _bookInterests.Where(c => Market.ResolveStock(c) == stock).ToList())
                SendBook(stock, code);
        }

        private void SendBook(Stock stock, string code)
        {
            SendIqp(_iqp.CreateFrame(Market.Book(stock, code, true)));
            SendIqp(_iqp.CreateFrame(Market.Book(stock, code, false)));
        }

        private void OnRequestTop20(object sender, RequestTop20EventArgs e)
        {
            char type = (char)e.RequestType.Top20Type;
            Handle(() =>
            {
                Log("IQP Top20 type=" + type);
                Top20FrameData top = Market.Top20(e.RequestType.Top20Type);
                if (top == null)
                    Log("IQP no top-20 ranking of type " + type);
                else
                    SendIqp(_iqp.CreateFrame(top));
            });
        }
    }
}
