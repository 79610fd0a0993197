/*
 * Event data that passes a trade frame to OnNewFrame handlers. The constructor casts, so any
 * IFramingData other than TradeFrameData throws InvalidCastException.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    /// <summary>
    /// Dinh nghia struct cho trade du lieu
    /// </summary>
    public class TradeEventArgs : NewFrameEventArgs
    {
        private TradeFrameData _trade;

        public TradeEventArgs(IFramingData data)
            : base(data)
        {
            _trade = (TradeFrameData)data;
        }

        public TradeFrameData TradeData
        {
            get { return _trade; }
            set { _trade = value; }
        }
	}
}
