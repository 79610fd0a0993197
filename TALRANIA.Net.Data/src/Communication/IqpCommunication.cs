using System.Collections.Generic;
using System.Text;
using TALRANIA.ProtocolFraming.IqpFraming;
using SocketChannel = TALRANIA.ProtocolFraming.SocketChannel;

namespace TALRANIA.Net.Communication
{
    /// <summary>
    /// The IQP market-data channel. It counts the quote interests of each code and the live-trade
    /// interests, so that a feed stops only when its last holder drops it and
    /// ResendAllInterestingInfo can send them all again after a reconnect, and queues the quote,
    /// trade, top-20, order book and control frames received on DataQueue.
    /// </summary>
    public class IqpCommunication : ChannelCommunication
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, int> _quoteInterests = new Dictionary<string, int>();
        private int _liveTradeInterests;

        public IqpCommunication()
            : base(SocketChannel.Iqp)
        {
            IQPlusFraming.OnControlFrame += (s, e) => DataQueue?.EnqueueControl(e.ControlMessage);
            IQPlusFraming.OnQuoteFrame += (s, e) => DataQueue?.EnqueueQuote(e.QuoteData);
            IQPlusFraming.OnTradeFrame += (s, e) => DataQueue?.EnqueueTrade(e.TradeData);
            IQPlusFraming.OnTop20Frame += (s, e) => DataQueue?.EnqueueTop20(e.Top20Data);
            IQPlusFraming.OnBestQuoteOrderBookFrame += (s, e) => DataQueue?.EnqueueBestQuoteOrderBook(e.BestQuoteOrderBookData);
        }

        /// <summary>The IQP framing: it reads this channel, and the app builds its requests with it.</summary>
        public IqpProtocolFraming IQPlusFraming { get; } = new IqpProtocolFraming();

        protected override void Process(char c) => IQPlusFraming.ProcessStream(c);

        protected override void ResetFraming() => IQPlusFraming.ResetStateMachine();

        private void Send(IFramingData frame)
        {
            ClientSocket.SendDataIqp(Encoding.UTF8.GetBytes(IQPlusFraming.CreateFrame(frame)));
        }

        /// <summary>Asks for the quotes of a code and counts the interest.</summary>
        public void InterestingOnQuote(string code)
        {
            lock (_lock)
            {
                _quoteInterests.TryGetValue(code, out int count);
                _quoteInterests[code] = count + 1;
            }
            Send(new SubsQuoteFrameData { QuoteId = code, Status = "1" });
        }

        /// <summary>Drops one interest in a code; its quotes stop when no interest is left.</summary>
        public void DeinterestingOnQuote(string code)
        {
            lock (_lock)
            {
                if (_quoteInterests.TryGetValue(code, out int count) && count > 1)
                {
                    _quoteInterests[code] = count - 1;
                    return;
                }
                _quoteInterests.Remove(code);
            }
            Send(new SubsQuoteFrameData { QuoteId = code, Status = "0" });
        }

        public void InterestingOnLiveTrade()
        {
            lock (_lock)
                _liveTradeInterests++;
            Send(new SubsLiveTradeFrameData { Status = "1" });
        }

        /// <summary>
        /// Drops one live-trade interest; live trade stops when none is left. Calling it again
        /// does no harm.
        /// </summary>
        public void DeinterestingOnLiveTrade()
        {
            lock (_lock)
            {
                if (_liveTradeInterests > 1)
                {
                    _liveTradeInterests--;
                    return;
                }
                _liveTradeInterests = 0;
            }
            Send(new SubsLiveTradeFrameData { Status = "0" });
        }

        /// <summary>Sends every kept interest again, each code once, as after a reconnect.</summary>
        public void ResendAllInterestingInfo()
        {
            List<string> codes;
            bool liveTrade;
            lock (_lock)
            {
                codes = new List<string>(_quoteInterests.Keys);
                liveTrade = _liveTradeInterests > 0;
            }
            foreach (string code in codes)
                Send(new SubsQuoteFrameData { QuoteId = code, Status = "1" });
            if (liveTrade)
                Send(new SubsLiveTradeFrameData { Status = "1" });
        }
    }
}
