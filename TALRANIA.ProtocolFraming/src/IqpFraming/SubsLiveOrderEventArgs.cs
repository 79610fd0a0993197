/*
 * Event data for a live-order subscription frame. The constructor passes the data to
 * NewFrameEventArgs and also keeps a typed reference, so data of any other type throws
 * InvalidCastException.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    public class SubsLiveOrderEventArgs : NewFrameEventArgs
    {

        public SubsLiveOrderEventArgs(IFramingData subscribtionData)
            :
            base(subscribtionData)
        {
            this._slo = (SubsLiveOrderFrameData)subscribtionData;
        }

        private SubsLiveOrderFrameData _slo;

        public SubsLiveOrderFrameData SubsLiveOrderData
        {
            get
            {
                return this._slo;
            }
            set
            {
                this._slo = value;
            }
        }
    }
}
