/*
 * Event data for a live-trade subscription frame. The constructor casts the data to keep a typed
 * copy of the reference beside the base one, and the setter replaces only this typed reference.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    public class SubsLiveTradeEventArgs : NewFrameEventArgs
    {

        public SubsLiveTradeEventArgs(IFramingData subscribtionData)
            :
            base(subscribtionData)
        {
            this._slt = (SubsLiveTradeFrameData)subscribtionData;
        }

        private SubsLiveTradeFrameData _slt;

        public SubsLiveTradeFrameData SubsLiveTradeData
        {
            get
            {
                return this._slt;
            }
            set
            {
                this._slt = value;
            }
        }
    }
}
