/*
 * Holds the status string for frames marked by the IQP|10 header. Construction and Clear both
 * leave it as an empty string rather than null, and Clone gives a separate instance with the same
 * value.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    public class SubsLiveOrderFrameData : IFramingData
    {
        private string _Status;
        public  const string Header = "IQP|10";

        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        
        public SubsLiveOrderFrameData()
        {
            Status = "";
        }

        /// <summary>
        /// Resets the status to an empty string.
        /// </summary>
        public void Clear()
        {
            Status = "";
        }

        public SubsLiveOrderFrameData Clone()
        {
            var clone = new SubsLiveOrderFrameData();
            // Strings are immutable, so sharing the reference here is enough.
            clone.Status = Status; 

            return clone;
        }

    }
}
