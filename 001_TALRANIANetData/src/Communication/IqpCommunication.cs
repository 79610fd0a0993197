using System.Collections.Generic;
using System.Text;
using TALRANIA.ProtocolFraming.IqpFraming;
using SocketChannel = TALRANIA.ProtocolFraming.SocketChannel;

namespace TALRANIA.Net.Communication
{
    /// <summary>
    /// The IQP market-data channel. It keeps the quote and live-trade interests, so that
    /// ResendAllInterestingInfo can send them all again after a reconnect, and queues the quote,
    /// trade, top-20, order book and control frames received on DataQueue.
    /// </summary>
    public class IqpCommunication : ChannelCommunication
    {
        private readonly object _lock = new object();
        private readonly HashSet<string> _quoteInterests = new HashSet<string>();
        private bool _liveTradeInterest;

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

        /// <summary>Asks for the quotes of a code and keeps the interest.</summary>
        public void InterestingOnQuote(string code)
        {
            lock (_lock)
                _quoteInterests.Add(code);
            Send(new SubsQuoteFrameData { QuoteId = code, Status = "1" });
        }

        /// <summary>Stops the quotes of a code.</summary>
        public void DeinterestingOnQuote(string code)
        {
            lock (_lock)
                _quoteInterests.Remove(code);
            Send(new SubsQuoteFrameData { QuoteId = code, Status = "0" });
        }

        public void InterestingOnLiveTrade()
        {
            lock (_lock)
                _liveTradeInterest = true;
            Send(new SubsLiveTradeFrameData { Status = "1" });
        }

        /// <summary>Stops live trade; calling it again does no harm.</summary>
        public void DeinterestingOnLiveTrade()
        {
            lock (_lock)
                _liveTradeInterest = false;
            Send(new SubsLiveTradeFrameData { Status = "0" });
        }

        /// <summary>Sends every kept interest again, as after a reconnect.</summary>
        public void ResendAllInterestingInfo()
        {
            List<string> codes;
            bool liveTrade;
            lock (_lock)
            {
                codes = new List<string>(_quoteInterests);
                liveTrade = _liveTradeInterest;
            }
            foreach (string code in codes)
                Send(new SubsQuoteFrameData { QuoteId = code, Status = "1" });
            if (liveTrade)
                Send(new SubsLiveTradeFrameData { Status = "1" });
        }
    }
}
