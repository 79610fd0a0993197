using TALRANIA.ProtocolFraming.IqpFraming;
using TALRANIA.ProtocolFraming.MIFrame;
using TALRANIA.ProtocolFraming.RemoteTrading;

namespace TALRANIA.Net.Common
{
    /// <summary>
    /// Where the communicators put the frames they parse. They call it from the socket's thread;
    /// the implementation (S21DSet) queues the frames and handles them later on its own thread.
    /// </summary>
    public interface IS21NetQueueData
    {
        void EnqueueRT(RTData frame);
        void EnqueueMI(MIData frame);
        void EnqueueControl(ControlFrameData frame);
        void EnqueueQuote(QuoteFrameData frame);
        void EnqueueTrade(TradeFrameData frame);
        void EnqueueTop20(Top20FrameData frame);
        void EnqueueBestQuoteOrderBook(BestQuoteOrderBookFrameData frame);
    }
}
