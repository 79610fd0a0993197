/*
 * Event data raised by IqpFramingSubsTop20. The constructor casts the data to SubsTop20FrameData,
 * and the setter replaces only this typed reference.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    public class SubsTop20EventArgs : NewFrameEventArgs
    {

        public SubsTop20EventArgs(IFramingData subsribtionData)
            :
            base(subsribtionData)
        {
            this._st20 = (SubsTop20FrameData)subsribtionData;
        }

        private SubsTop20FrameData _st20;

        public SubsTop20FrameData SubsTop20Data
        {
            get
            {
                return this._st20;
            }
            set
            {
                this._st20 = value;
            }
        }
    }
}
