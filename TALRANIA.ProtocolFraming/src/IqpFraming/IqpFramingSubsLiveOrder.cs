/*
 * Frames a one-field IQP status message. CreateFrame writes "IQP|10|", the status and CRLF, and
 * ProcessStream rebuilds the status one character at a time. InitStateMachine must run first,
 * because it creates the data object that ProcessStream, ResetStateMachine and FramingData use.
 */
using System;
using System.Text;

namespace TALRANIA.ProtocolFraming.IqpFraming
{
    #region State machine and frame
    class IqpFramingSubsLiveOrder :  FramingStuffs, IFraming
    {
        #region private members

        private SubsLiveOrderFrameData _slo_data;
        private SubsLiveOrderEventArgs _slo_ea;
        #endregion

        public System.Collections.ObjectModel.Collection<IqpFraming.IFraming> ChildFramings
        {
            get { return null; }
        }

        /// <summary>
        /// A Status of "A" yields "IQP|10|A\r\n". A null Status adds nothing, because string
        /// concatenation treats null as empty.
        /// </summary>
        public string CreateFrame(IqpFraming.IFramingData frameData)
        {
            SubsLiveOrderFrameData slo = (SubsLiveOrderFrameData)frameData;
            string frame = "IQP|10";
            frame += "|";
            frame += slo.Status;
            frame += "\r\n";
            return frame;
        }

        public byte[] CreateFrame(IqpFraming.IFramingData frameData,
            int dummy)
        {
            return System.Text.Encoding.UTF8.GetBytes(CreateFrame(frameData));
        }

        public IqpFraming.IFramingData FramingData
        {
            get
            {
                return this._slo_data;
            }
            set
            {
                this._slo_data = (SubsLiveOrderFrameData)value;
            }
        }

        public void InitStateMachine()
        {
            this._slo_data = new SubsLiveOrderFrameData();
            this._slo_ea = new SubsLiveOrderEventArgs(_slo_data);
        }

        public event EventHandler<NewFrameEventArgs> OnNewFrame;

        /// <summary>
        /// Returns true while collecting and false once a CR or LF closes the frame. Every other
        /// character is appended to Status, '|' included.
        /// </summary>
        public bool ProcessStream(char c)
        {
            //<CR><LF>
            if ((c == '\r') || (c == '\n'))
            {
                this._slo_ea.SubsLiveOrderData = this._slo_data;
                // The handler gets a new args object built from Clone, not the live buffer that
                // later characters and resets keep changing.
                OnNewFrame?.Invoke(this, new SubsLiveOrderEventArgs(_slo_data.Clone()));
                return false;
            }
            this._slo_data.Status += c.ToString();
            return true;
        }

        /// <summary>
        /// ProcessStream only appends, so without a reset between frames the next status would be
        /// joined onto the previous one.
        /// </summary>
        public void ResetStateMachine()
        {
            this._slo_data.Clear();
        }
    }
    #endregion
}
