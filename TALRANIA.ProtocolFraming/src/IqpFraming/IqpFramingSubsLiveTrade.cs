/*
 * Frames a one-field IQP status message for live trades. CreateFrame writes "IQP|9|", the status
 * and CRLF, and ProcessStream rebuilds the status character by character. InitStateMachine must
 * run before the other members, because it creates the data object they all use.
 */
using System;
using System.Text;

namespace TALRANIA.ProtocolFraming.IqpFraming
{
    #region State machine and frame
    class IqpFramingSubsLiveTrade :  FramingStuffs, IFraming
    {
        #region private members

        private SubsLiveTradeFrameData _slt_data;
        private SubsLiveTradeEventArgs _slt_ea;
        #endregion

        public System.Collections.ObjectModel.Collection<IqpFraming.IFraming> ChildFramings
        {
            get { return null; }
        }

        /// <summary>
        /// A Status of "B" yields "IQP|9|B\r\n". The cast throws InvalidCastException for data of
        /// any other type.
        /// </summary>
        public string CreateFrame(IqpFraming.IFramingData FrameData)
        {
            SubsLiveTradeFrameData slt = (SubsLiveTradeFrameData)FrameData;
            string frame = "IQP|9";
            frame += "|";
            frame += slt.Status;
            frame += "\r\n";
            return frame;
        }

        public byte[] CreateFrame(IqpFraming.IFramingData FrameData,
            int dummy)
        {
            return System.Text.Encoding.UTF8.GetBytes(CreateFrame(FrameData));
        }

        public IqpFraming.IFramingData FramingData
        {
            get
            {
                return this._slt_data;
            }
            set
            {
                this._slt_data = (SubsLiveTradeFrameData)value;
            }
        }

        public void InitStateMachine()
        {
            this._slt_data = new SubsLiveTradeFrameData();
            this._slt_ea = new SubsLiveTradeEventArgs(_slt_data);
        }

        public event EventHandler<NewFrameEventArgs> OnNewFrame;

        /// <summary>
        /// Returns false at the first CR or LF and true otherwise. Every other character, '|'
        /// included, is appended to Status.
        /// </summary>
        public bool ProcessStream(char c)
        {
            //<CR><LF>
            if ((c == '\r') || (c == '\n'))
            {
                this._slt_ea.SubsLiveTradeData = this._slt_data;
                // Clone builds a new data object, so the handler's status stays intact when the
                // buffer is cleared for the next frame.
                OnNewFrame?.Invoke(this, new SubsLiveTradeEventArgs(_slt_data.Clone()));
                return false;
            }
            this._slt_data.Status += c.ToString();
            return true;
        }

        /// <summary>
        /// Needed between frames, because ProcessStream only appends to Status.
        /// </summary>
        public void ResetStateMachine()
        {
            this._slt_data.Clear();
        }
    }
    #endregion
}
