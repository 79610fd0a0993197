/*
 * Event data for an order-book subscription frame. The base receives the data, and this class
 * keeps a typed reference, so passing data of any other type throws InvalidCastException.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    public class SubsOrderBookEventArgs : NewFrameEventArgs
    {

        public SubsOrderBookEventArgs(IFramingData sobdata)
            :
            base(sobdata)
        {
            this._sob = (SubsOrderBookFrameData)sobdata;
        }

        private SubsOrderBookFrameData _sob;

        public SubsOrderBookFrameData SubsOrderBookData
        {
            get
            {
                return this._sob;
            }
            set
            {
                this._sob = value;
            }
        }
    }
}
