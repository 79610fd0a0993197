/*
 * Event data for a quote subscription frame. The constructor casts the data to SubsQuoteFrameData
 * and throws InvalidCastException for any other type.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    public class SubsQuoteEventArgs : NewFrameEventArgs
    {

        public SubsQuoteEventArgs(IFramingData sqdata)
            :
            base(sqdata)
        {
            this._sq = (SubsQuoteFrameData)sqdata;
        }

        private SubsQuoteFrameData _sq;

        public SubsQuoteFrameData SubsQuoteData
        {
            get
            {
                return this._sq;
            }
            set
            {
                this._sq = value;
            }
        }
    }
}
