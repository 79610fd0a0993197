/*
 * Holds the quote id and status strings for frames marked by the IQP|7 header. The constructor and
 * Clear both set the two fields to empty strings, so a fresh or reset instance starts out empty
 * rather than null. Clone copies both values into a new instance.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    public class SubsQuoteFrameData : IFramingData
    {

        public  const string Header = "IQP|7";

        private string _Status;

        private string _QuoteId;

        public string QuoteId
        {
            get { return _QuoteId; }
            set { _QuoteId = value; }
        }

        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public SubsQuoteFrameData()
        {
            QuoteId = "";
            Status = "";
        }

        /// <summary>
        /// Resets the quote id and status to empty strings.
        /// </summary>
        public void Clear()
        {
            QuoteId = "";
            Status = "";
        }

        /// <summary>
        /// Setting either property on the copy later leaves this instance unchanged.
        /// </summary>
        public SubsQuoteFrameData Clone()
        {
            var clone = new SubsQuoteFrameData();
            clone.QuoteId = QuoteId; 
            clone.Status = Status; 

            return clone;
        }

    }
}
