/*
 * Frames the IQP "4" message in two forms: a full Top20 frame with a type, a status and twenty
 * entries, and a request frame that carries only the type. ProcessStream walks a 22-state parser,
 * one state per '|'-separated field, and fills a Top20FrameData as it goes. It raises
 * Top20EventArgs after the twentieth entry, or RequestTop20EventArgs when the line ends while the
 * parser is still in the type field. CreateFrame writes either form from the matching data class.
 * InitStateMachine creates both data objects and must run before the other members, and
 * ResetStateMachine must run between frames, because the state and the field text persist across
 * calls.
 */
using System;
using System.Text;

namespace TALRANIA.ProtocolFraming.IqpFraming
{
    public class IqpFramingTop20 : FramingStuffs, IFraming
    {
        #region private memebers

        /// <summary>
        /// Receive buffer for full frames. FramingData reads and replaces only this one.
        /// </summary>
        private Top20FrameData _Top20Data;
        /// <summary>
        /// Receive buffer for the type-only request form. It is filled only when the type field
        /// ends in a CR.
        /// </summary>
        private RequestTop20FrameData _ReqTop20Data;

        /// <summary>
        /// The fields in frame order: type, status, then Top1 to Top20. Each '|' moves the parser
        /// one state on, and only the last state waits for a CR instead.
        /// </summary>
        private enum eReceiveTop20State
        {
            rsTop20Type,
            rsTop20Status,
            rsTop20Top1,
            rsTop20Top2,
            rsTop20Top3,
            rsTop20Top4,
            rsTop20Top5,
            rsTop20Top6,
            rsTop20Top7,
            rsTop20Top8,
            rsTop20Top9,
            rsTop20Top10,
            rsTop20Top11,
            rsTop20Top12,
            rsTop20Top13,
            rsTop20Top14,
            rsTop20Top15,
            rsTop20Top16,
            rsTop20Top17,
            rsTop20Top18,
            rsTop20Top19,
            rsTop20Top20,
        };
        /// <summary>
        /// InitStateMachine does not set this, so it holds rsTop20Type, the enum default, until
        /// ResetStateMachine sets it again.
        /// </summary>
        private eReceiveTop20State _top20_state;
        #endregion

        public event EventHandler<NewFrameEventArgs> OnNewFrame;

        public IFramingData FramingData
        {
            get
            {
                return this._Top20Data;
            }
            set
            {
                this._Top20Data = (Top20FrameData)value;
            }
        }

        public void InitStateMachine()
        {
            // Both buffers are created only here and are only emptied afterwards, so calling
            // ProcessStream or ResetStateMachine first would throw NullReferenceException.
            this._Top20Data = new Top20FrameData();
            this._ReqTop20Data = new RequestTop20FrameData();
        }

        public void ResetStateMachine()
        {
            this._top20_state = eReceiveTop20State.rsTop20Type;
            this._Top20Data.Clear();
            this._ReqTop20Data.Clear();
        }

        /// <summary>
        /// Returns true while more of the frame is expected and false once the frame has ended,
        /// whether or not an event was raised. Example: "A|0|" followed by twenty entries separated
        /// by '|' and then a CR fills Top20Type "A", Top20Status "0" and Top1 to Top20, then raises
        /// Top20EventArgs. "A" followed by a CR raises RequestTop20EventArgs instead.
        /// </summary>
        public bool ProcessStream(char dataByte)
        {
            //Handle <CR><LF> and ensure after Top20 received not proceed into X5
            if (dataByte == '\r')
            {
                // In the type state and the last-entry state the CR falls through to the switch,
                // which turns it into an event. In the status state and the Top1 to Top19 states
                // the frame ends early with no event.
                if ((_top20_state == eReceiveTop20State.rsTop20Top20) ||
                    (_top20_state == eReceiveTop20State.rsTop20Type))
                {
                    //Do not do any thing
                }
                else
                    return false;
            }

            switch (_top20_state)
            {
                case eReceiveTop20State.rsTop20Type:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Status;
                    else
                    {
                        // A CR while still in the type field marks the request form. The enum
                        // value is cast from the first character of the collected type, so at
                        // least one character must come before the CR or indexing [0] throws.
                        if (dataByte == '\r')
                        {
                            // 58/59 specs Top20 type update at Top20FrameData
                            _ReqTop20Data.Top20Type =
                                (EnumTop20Type)(_Top20Data.Top20Type[0]);

                            // Raises the request with the result of Clone rather than the buffer
                            // itself.
                            OnNewFrame?.Invoke(this, new RequestTop20EventArgs(_ReqTop20Data.Clone()));
                            return false;
                        }
                        _Top20Data.Top20Type += dataByte.ToString();
                    }
                    break;
                // The status field, like each entry after it, collects characters until its
                // closing '|'.
                case eReceiveTop20State.rsTop20Status:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top1;
                    else _Top20Data.Top20Status += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top1:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top2;
                    else _Top20Data.Top1 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top2:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top3;
                    else _Top20Data.Top2 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top3:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top4;
                    else _Top20Data.Top3 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top4:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top5;
                    else _Top20Data.Top4 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top5:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top6;
                    else _Top20Data.Top5 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top6:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top7;
                    else _Top20Data.Top6 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top7:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top8;
                    else _Top20Data.Top7 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top8:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top9;
                    else _Top20Data.Top8 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top9:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top10;
                    else _Top20Data.Top9 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top10:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top11;
                    else _Top20Data.Top10 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top11:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top12;
                    else _Top20Data.Top11 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top12:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top13;
                    else _Top20Data.Top12 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top13:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top14;
                    else _Top20Data.Top13 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top14:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top15;
                    else _Top20Data.Top14 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top15:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top16;
                    else _Top20Data.Top15 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top16:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top17;
                    else _Top20Data.Top16 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top17:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top18;
                    else _Top20Data.Top17 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top18:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top19;
                    else _Top20Data.Top18 += dataByte.ToString();
                    break;
                case eReceiveTop20State.rsTop20Top19:
                    if (dataByte == '|') _top20_state = eReceiveTop20State.rsTop20Top20;
                    else _Top20Data.Top19 += dataByte.ToString();
                    break;
                // Only this field ends at a CR. A further '|' here is appended to Top20 as plain
                // text.
                case eReceiveTop20State.rsTop20Top20:
                    if (dataByte == '\r')
                    {
                        OnNewFrame?.Invoke(this, new Top20EventArgs(_Top20Data.Clone()));
                        return false;
                    }
                    _Top20Data.Top20 += dataByte.ToString();
                    break;
                default:
                    // Only reached for a value outside the defined states.
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The runtime type of the data picks the form, and any other type yields just "\r\n".
        /// Example: type "A", status "0" and a FullTop20 holding "X" and "Y" give
        /// "IQP|4|A|0|X|Y\r\n".
        /// </summary>
        public string CreateFrame(IFramingData frameData)
        {
            string frame = "";

            // Frame with Top20 value
            if (frameData is Top20FrameData)
            {
                Top20FrameData iframeData = (Top20FrameData)frameData;
                frame = "IQP|4|";
                frame += iframeData.Top20Type + "|";
                frame += iframeData.Top20Status;
                // One '|' is written before each FullTop20 item, so the number of entries on the
                // wire follows FullTop20.Count, not a fixed twenty.
                for (int i = 0; i < iframeData.FullTop20.Count; i++)
                {
                    frame += "|";
                    frame += iframeData.FullTop20[i];
                }
            }

            //For _ReqTop20Data
            else if (frameData is RequestTop20FrameData)
            {
                RequestTop20FrameData iframeData = (RequestTop20FrameData)frameData;
                frame = "IQP|4|";
                // The request type is written as a single character, the reverse of the cast
                // ProcessStream applies to the first type character.
                frame += ((char)iframeData.Top20Type).ToString();
            }
            frame += "\r\n";
            return frame;
        }

        /// <summary>
        /// Builds the same frame as the string overload, encoded as UTF-8. The int only selects
        /// this overload.
        /// </summary>
        public byte[] CreateFrame(IFramingData frameData, int dummy) =>
            System.Text.Encoding.UTF8.GetBytes(CreateFrame(frameData));

        /// <summary>
        /// There are no nested framings. This returns null, not an empty collection, so callers
        /// must check for null before iterating.
        /// </summary>
        public System.Collections.ObjectModel.Collection<IFraming> ChildFramings
        {
            get { return null; }
        }
    }
}
