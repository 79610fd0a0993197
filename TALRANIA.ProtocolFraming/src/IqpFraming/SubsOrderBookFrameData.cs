/*
 * Holds the stock id and status of an order-book subscription frame, with Header as its "IQP|6"
 * prefix. Both fields start as empty strings, so characters can be appended to them directly.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    // Frame data
    public class SubsOrderBookFrameData : IFramingData
    {
        public const string Header = "IQP|6";
        private string _Status;
        private string _StockId;

        public string StockId
        {
            get
            {
                return _StockId;
            }
            set
            {
                _StockId = value;
            }
        }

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

        public SubsOrderBookFrameData() : base()
        {
            this.StockId = "";
            this.Status = "";
        }

        public void Clear()
        {
            StockId = "";
            Status = "";
        }

        /// <summary>
        /// Copies both fields into a new instance. Strings are immutable, so later changes to this
        /// object cannot alter the copy.
        /// </summary>
        public SubsOrderBookFrameData Clone()
        {
            SubsOrderBookFrameData target = new SubsOrderBookFrameData();
            target.StockId = StockId;
            target.Status = Status;
            return target;
        }
    }

}
