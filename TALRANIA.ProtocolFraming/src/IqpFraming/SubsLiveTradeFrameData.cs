/*
 * Holds the single status field of a live-trade subscription frame. IqpFramingSubsLiveTrade
 * appends to it while parsing and writes it after the Header prefix.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    // Frame data
    public class SubsLiveTradeFrameData : IFramingData
    {
        public const string Header = "IQP|9";
        private string _Status;

        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
            }
        }

        public SubsLiveTradeFrameData() : base()
        {
            this.Status = "";
        }

        public void Clear()
        {
            Status = "";
        }

        /// <summary>
        /// Returns a new instance with the same Status, so later appends or a Clear on this object
        /// leave the copy unchanged.
        /// </summary>
        public SubsLiveTradeFrameData Clone()
        {
            SubsLiveTradeFrameData target = new SubsLiveTradeFrameData();
            target.Status = Status;
            return target;
        }
    }
}
