/*
 * Frames a two-field IQP message, an id and then a status. CreateFrame writes "IQP|8|id|status"
 * and CRLF, and ProcessStream is a two-state parser that splits the incoming characters at the
 * first '|'. InitStateMachine creates the data object and must come before the other calls.
 * ResetStateMachine returns the parser to the id state and empties both fields between frames.
 */
using System;
using System.Text;

namespace TALRANIA.ProtocolFraming.IqpFraming
{
    #region State machine and frame
    class IqpFramingSubsTop20 :  FramingStuffs, IFraming
    {
        #region private members

        /// <summary>
        /// Parse position: the id is read until the first '|', then the status until a CR or LF.
        /// </summary>
        private enum eReceiveSubsTop20State
        {
            rsSubsOrderBookId,
            rsSubsOrderBookStatus,
        };
        private SubsTop20FrameData _st20_data;
        private SubsTop20EventArgs _st20_ea;
        /// <summary>
        /// InitStateMachine never sets this, so until the first reset it holds the enum default,
        /// rsSubsOrderBookId.
        /// </summary>
        private eReceiveSubsTop20State _st20_state;
        #endregion
        public System.Collections.ObjectModel.Collection<IqpFraming.IFraming> ChildFramings
        {
            get { return null; }
        }

        public string CreateFrame(IqpFraming.IFramingData FrameData)
        {
            SubsTop20FrameData st20 = (SubsTop20FrameData)FrameData;
            string frame = "IQP|8";
            frame += "|";
            frame += st20.Top20Id;
            frame += "|";
            frame += st20.Status;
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
                return this._st20_data;
            }
            set
            {
                this._st20_data = (SubsTop20FrameData)value;
            }
        }

        public void InitStateMachine()
        {
            this._st20_data = new SubsTop20FrameData();
            this._st20_ea = new SubsTop20EventArgs(this._st20_data);
        }

        public event EventHandler<NewFrameEventArgs> OnNewFrame;

        /// <summary>
        /// Example: "7|1\r" gives Top20Id "7" and Status "1" and raises the event on the CR. Any
        /// later '|' goes into Status as plain text.
        /// </summary>
        public bool ProcessStream(char c)
        {
            switch (_st20_state)
            {
                case eReceiveSubsTop20State.rsSubsOrderBookId:
                    if (c == '|')
                    {
                        _st20_state = eReceiveSubsTop20State.rsSubsOrderBookStatus;
                    }
                    else
                    {
                        if ((c == '\r') || (c == '\n'))
                        {
                            // A line end that comes before any '|' ends the frame without raising
                            // the event.
                            return false;
                        }
                        _st20_data.Top20Id += c.ToString();
                    }
                    break;

                case eReceiveSubsTop20State.rsSubsOrderBookStatus:
                    if ((c == '\r') || (c == '\n'))
                    {
                        this._st20_ea.SubsTop20Data = this._st20_data;
                        // Clone makes a new data object, so the handler's copy is not affected by
                        // the Clear in ResetStateMachine.
                        OnNewFrame?.Invoke(this, new SubsTop20EventArgs(_st20_data.Clone()));
                        return false;
                    }
                    _st20_data.Status += c.ToString();
                    break;

                default:
                    // Only reached for a value outside the two defined states.
                    return false;
            }
            return true;
        }

        public void ResetStateMachine()
        {
            this._st20_state = eReceiveSubsTop20State.rsSubsOrderBookId;
            this._st20_data.Clear();
        }
    }
    #endregion
}
