/*
 * Holds the id and status that IqpFramingSubsTop20 parses and writes after its Header prefix. The
 * constructor and Clear both set the fields to empty strings, so appends start from nothing.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    // Frame data
    public class SubsTop20FrameData : IFramingData
    {
        public const string Header = "IQP|8";
        private string _Status;
        private string _Top20Id;

        public string Top20Id
        {
            get
            {
                return _Top20Id;
            }
            set
            {
                _Top20Id = value;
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

        public SubsTop20FrameData() : base()
        {
            this.Top20Id = "";
            this.Status = "";
        }

        public void Clear()
        {
            Top20Id = "";
            Status = "";
        }

        /// <summary>
        /// Returns a new instance with both fields copied, which lets the framing raise an event
        /// and then clear its own buffer.
        /// </summary>
        public SubsTop20FrameData Clone()
        {
            SubsTop20FrameData target = new SubsTop20FrameData();
            target.Top20Id = Top20Id;
            target.Status = Status;
            return target;
        }
    }

}
