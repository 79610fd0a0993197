/*
 * Demultiplexes an incoming IQP character stream into eleven child framings and routes outgoing
 * frame data to the child that builds it. Every character first goes through detectHeader, which
 * recognises "IQP|n|" for n from 0 to 10. When a header completes, ProcessStream switches
 * _rcv_state to that child and resets it, then forwards later characters to the child until it
 * returns false, which puts the parser back to idle. InitStateMachine wires each child's
 * OnNewFrame to a handler here; the handler re-raises the frame as a typed event with this object
 * as sender, and for the first six children also on OnNewFrame. CreateFrame picks the child from
 * the runtime type of the data.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.IqpFraming
{
    /// <summary>
    /// Overall IQP framing class. This class manages the states and such of IQP communication.
    /// </summary>
    public class IqpProtocolFraming : FramingStuffs,
                                      IFraming
    {

        #region IMPLEMENTATION

        #region Metadata

        // States
        private enum eReceiveState
        {
            /// <summary>
            /// rsIdle is both the "no child active" receive state and detectHeader's result for "no
            /// complete header yet"; as the first member it is also the default value of both state
            /// fields before any reset.
            /// </summary>
            rsIdle,
            /// <summary>
            /// The next three track how much of "IQP" has matched, and rsRcvType collects the
            /// frame-type digits after "IQP|".
            /// </summary>
            rsHeaderI,
            rsHeaderQ,
            rsHeaderP,
            rsRcvType,
            /// <summary>
            /// One state per child framing, in frame-type order 0 to 10, matching the cases in
            /// detectHeader.
            /// </summary>
            rsRcvControl,
            rsRcvQuote,
            rsRcvTrade,
            rsRcvOrder,
            rsRcvTop20,
            rsRcvBestQuoteOrderBook,
            rsRcvSubsOrderBook,
            rsRcvSubsQuote,
            rsRcvSubsTop20,
            rsRcvSubsLiveTrade,
            rsRcvSubsLiveOrder
        }

        /// <summary>
        /// Child currently fed by ProcessStream.
        /// </summary>
        private eReceiveState _rcv_state;
        /// <summary>
        /// Progress of the header matcher, advanced on every character independently of _rcv_state.
        /// </summary>
        private eReceiveState _rcv_state_header;

        /// <summary>
        /// Digits of the frame type read between "IQP|" and the next '|'; reset to empty when
        /// "IQP|" completes.
        /// </summary>
        private string rcv_type;

        /// <summary>
        /// An array of IQP framings.
        /// </summary>
        IFraming[] _childframes;

        // Frames
        private IqpFramingControl _ControlFraming;
        /// <summary>
        /// Typed references to the children, used for dispatch; the same objects are also held in
        /// _childframes.
        /// </summary>
        private IqpFramingQuote _QuoteFraming;
        private IqpFramingTrade _TradeFraming;
        private IqpFramingOrder _OrderFraming;
        private IqpFramingTop20 _Top20Framing;
        private IqpFramingBestQuoteOrderBook _BestQuoteOrderBookFraming;
        private IqpFramingSubsOrderBook _SubsOrderBook;
        private IqpFramingSubsQuote _SubsQuote;
        private IqpFramingSubsTop20 _SubsTop20;
        private IqpFramingSubsLiveTrade _SubsLiveTrade;
        private IqpFramingSubsLiveOrder _SubsLiveOrder;

        #endregion

        #region events

        /// <summary>
        /// Event fires when a new control frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<ControlEventArgs> OnControlFrame;

        /// <summary>
        /// Re-raises the child's frame with this object as sender, first on the typed event and
        /// then on OnNewFrame.
        /// </summary>
        private void _ControlFraming_OnNewFrame(object sender, NewFrameEventArgs e)
        {
            ControlEventArgs ev = e as ControlEventArgs;
            // Fire events
            if (OnControlFrame != null) OnControlFrame(this, ev);
            if (OnNewFrame != null) OnNewFrame(this, ev);
        }

        /// <summary>
        /// Event fires when a new quote frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<QuoteEventArgs> OnQuoteFrame;

        /// <summary>
        /// Event fires when a new subscribtion frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<SubscribtionEventArgs> OnQuoteSubscribtionFrame;

        /// <summary>
        /// The quote child raises either quote or subscription args. The typed event follows the
        /// runtime type, and OnNewFrame always gets the args as received.
        /// </summary>
        private void _QuoteFraming_OnNewFrame(object sender, NewFrameEventArgs e)
        {
            // Fire events
            if (e is QuoteEventArgs)
            {
                if (OnQuoteFrame != null) OnQuoteFrame(this, e as QuoteEventArgs);
            }
            else if (e is SubscribtionEventArgs)
            {
                if (OnQuoteSubscribtionFrame != null) OnQuoteSubscribtionFrame(this, e as SubscribtionEventArgs);
            }
            if (OnNewFrame != null) OnNewFrame(this, e);
        }

        /// <summary>
        /// Event fires when a new Trade frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<TradeEventArgs> OnTradeFrame;

        private void _TradeFraming_OnNewFrame(object sender, NewFrameEventArgs e)
        {
            TradeEventArgs ev = e as TradeEventArgs;
            // Fire events
            if (OnTradeFrame != null) OnTradeFrame(this, ev);
            if (OnNewFrame != null) OnNewFrame(this, ev);
        }

        /// <summary>
        /// Event fires when a new Order frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<OrderEventArgs> OnOrderFrame;

        private void _OrderFraming_OnNewFrame(object sender, NewFrameEventArgs e)
        {
            OrderEventArgs ev = e as OrderEventArgs;
            // Fire events
            if (OnOrderFrame != null) OnOrderFrame(this, ev);
            if (OnNewFrame != null) OnNewFrame(this, ev);
        }

        /// <summary>
        /// Event fires when a new Top20 frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<Top20EventArgs> OnTop20Frame;

        /// <summary>
        /// Event fires when a Top20 request frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<RequestTop20EventArgs> OnRequestTop20Frame;

        /// <summary>
        /// Works like the quote handler: Top20 data and Top20 request args go to separate typed
        /// events, and OnNewFrame gets every args object.
        /// </summary>
        private void _Top20Framing_OnNewFrame(object sender, NewFrameEventArgs e)
        {
            // Fire events
            if (e is Top20EventArgs)
            {
                if (OnTop20Frame != null) OnTop20Frame(this, e as Top20EventArgs);
            }
            else if (e is RequestTop20EventArgs)
            {
                if (OnRequestTop20Frame != null) OnRequestTop20Frame(this, e as RequestTop20EventArgs);
            }
            if (OnNewFrame != null) OnNewFrame(this, e);
        }

        /// <summary>
        /// Event fires when a new BestQuoteOrderBook frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<BestQuoteOrderBookEventArgs> OnBestQuoteOrderBookFrame;

        /// <summary>
        /// Event fires when a BestQuoteOrderBook request frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<RequestBestQuoteOrderBookEventArgs> OnRequestBestQuoteOrderBook;

        /// <summary>
        /// Order book frames and stock-code requests from the type-5 child are split the same way;
        /// the request case is the one that child raises when '\r' arrives before any '|'.
        /// </summary>
        private void _BestQuoteOrderBookFraming_OnNewFrame(object sender, NewFrameEventArgs e)
        {
            // Fire events
            if (e is BestQuoteOrderBookEventArgs)
            {
                if (OnBestQuoteOrderBookFrame != null) OnBestQuoteOrderBookFrame(this, e as BestQuoteOrderBookEventArgs);
            }
            else if (e is RequestBestQuoteOrderBookEventArgs)
            {
                if (OnRequestBestQuoteOrderBook != null) OnRequestBestQuoteOrderBook(this, e as RequestBestQuoteOrderBookEventArgs);
            }
            if (OnNewFrame != null) OnNewFrame(this, e);
        }

        /// <summary>
        /// Event fires when a new SubsOrderBook frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<SubsOrderBookEventArgs> OnSubsOrderBook;

        /// <summary>
        /// The subscription handlers raise only their typed event, so these frames do not reach
        /// OnNewFrame.
        /// </summary>
        private void _SubsOrderBook_OnNewFrame(object sender, NewFrameEventArgs e)
        {
            // Fire events
            if (OnSubsOrderBook != null) OnSubsOrderBook(this, e as SubsOrderBookEventArgs);
        }

        /// <summary>
        /// Event fires when a new SubsQuote frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<SubsQuoteEventArgs> OnSubsQuote;

        /// <summary>
        /// Same pattern for subscription quotes: typed event only.
        /// </summary>
        private void _SubsQuote_OnNewFrame(object sender, NewFrameEventArgs e)
        {
            // Fire events
            if (OnSubsQuote != null) OnSubsQuote(this, e as SubsQuoteEventArgs);
        }

        /// <summary>
        /// Event fires when a new SubsTop20 frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<SubsTop20EventArgs> OnSubsTop20;

        private void _SubsTop20_OnNewFrame(object sender, NewFrameEventArgs e)
        {
            // Fire events
            if (OnSubsTop20 != null) OnSubsTop20(this, e as SubsTop20EventArgs);
        }

        /// <summary>
        /// Event fires when a new SubsLiveTrade frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<SubsLiveTradeEventArgs> OnSubsLiveTrade;

        private void _SubsLiveTrade_OnNewFrame(object sender, NewFrameEventArgs e)
        {
            // Fire events
            if (OnSubsLiveTrade != null) OnSubsLiveTrade(this, e as SubsLiveTradeEventArgs);
        }

        /// <summary>
        /// Event fires when a new SubsLiveOrder frame is received by the framing mechanism.
        /// </summary>
        public event EventHandler<SubsLiveOrderEventArgs> OnSubsLiveOrder;

        private void _SubsLiveOrder_OnNewFrame(object sender, NewFrameEventArgs e)
        {
            // Fire events
            if (OnSubsLiveOrder != null) OnSubsLiveOrder(this, e as SubsLiveOrderEventArgs);
        }

        /// <summary>
        /// Event fires when a new frame is received.
        /// </summary>
        public event EventHandler<NewFrameEventArgs> OnNewFrame;

        #endregion

        #region Constructor

        /// <summary>
        /// Class constructor.
        /// </summary>
        public IqpProtocolFraming()
        {
            // Builds and wires all children; both state fields already hold rsIdle, the enum
            // default, so no reset is needed here.
            InitStateMachine();
        }

        #endregion

        #region FramingData Getter/Setter

        /// <summary>
        /// This framing keeps no frame data of its own: the getter returns null and the setter
        /// discards the value.
        /// </summary>
        public IFramingData FramingData
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        #endregion

        #region IFraming implementation

        /// <summary>
        /// Advances the header matcher by one character and returns the receive state of the child
        /// to switch to once "IQP|n|" completes, or rsIdle otherwise. It is called for every
        /// character, including those inside a frame a child is reading.
        /// </summary>
        private eReceiveState detectHeader(char dataByte)
        {
            switch (_rcv_state_header)
            {                        
                case eReceiveState.rsIdle:      
                    // In rsIdle every character except 'I' is skipped.
                    if (dataByte == 'I') _rcv_state_header = eReceiveState.rsHeaderI;
                    break;

                case eReceiveState.rsHeaderI:
                    // A repeated 'I' keeps the match at one character, so "IIQP|" still matches.
                    if (dataByte == 'Q') _rcv_state_header = eReceiveState.rsHeaderQ;
                    else if (dataByte == 'I') _rcv_state_header = eReceiveState.rsHeaderI;
                    else _rcv_state_header = eReceiveState.rsIdle;
                    break;

                case eReceiveState.rsHeaderQ:
                    // Any 'I' that breaks the match restarts it as the first header character, so
                    // "IQIQP|" still matches.
                    if (dataByte == 'P') _rcv_state_header = eReceiveState.rsHeaderP;
                    else if (dataByte == 'I') _rcv_state_header = eReceiveState.rsHeaderI;
                    else _rcv_state_header = eReceiveState.rsIdle;
                    break;

                case eReceiveState.rsHeaderP:
                    if (dataByte == '|')
                    {
                        _rcv_state_header = eReceiveState.rsRcvType;
                        // The type digits start empty for each header.
                        rcv_type = "";
                    }
                    else if (dataByte == 'I') _rcv_state_header = eReceiveState.rsHeaderI;
                    else _rcv_state_header = eReceiveState.rsIdle;
                    break;

                case eReceiveState.rsRcvType:

                    try
                    {
                        if (dataByte == '|')
                        {
                            // Cleared before the conversion, so an exception below also leaves the
                            // matcher idle.
                            _rcv_state_header = eReceiveState.rsIdle;

                            // Examples: "5" and "05" both give 5; an empty string, as in "IQP||",
                            // throws FormatException, and a digit run beyond Int32 throws
                            // OverflowException, and both are caught below so the header is
                            // dropped.
                            Int32 frameType = Convert.ToInt32(rcv_type, CultureInfo.InvariantCulture);

                            switch (frameType)
                            {
                                case 0:
                                    return eReceiveState.rsRcvControl;
                                case 1:
                                    return eReceiveState.rsRcvQuote;
                                case 2:
                                    return eReceiveState.rsRcvTrade;
                                case 3:
                                    return eReceiveState.rsRcvOrder;
                                case 4:
                                    return eReceiveState.rsRcvTop20;
                                case 5:
                                    return eReceiveState.rsRcvBestQuoteOrderBook;
                                case 6:
                                    return eReceiveState.rsRcvSubsOrderBook;
                                case 7:
                                    return eReceiveState.rsRcvSubsQuote;
                                case 8:
                                    return eReceiveState.rsRcvSubsTop20;
                                case 9:
                                    return eReceiveState.rsRcvSubsLiveTrade;
                                case 10:
                                    return eReceiveState.rsRcvSubsLiveOrder;
                                // Numbers above 10 are treated as unknown and the header is
                                // dropped.
                                default:
                                    return eReceiveState.rsIdle;
                            }
                        }
                        else if (dataByte >= '0' && dataByte <= '9')
                            rcv_type += dataByte.ToString();
                        else if (dataByte == 'I') _rcv_state_header = eReceiveState.rsHeaderI;
                        else _rcv_state_header = eReceiveState.rsIdle;

                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                    catch
                    {
                        // Do nothing
                    }
                    break;
            } // switch


            return eReceiveState.rsIdle;
        }

        /// <summary>
        /// Interpret character received in stream
        /// </summary>
        /// <param name="dataByte"></param>
        public bool ProcessStream(char dataByte)
        {
            try
            {
                // Header detection runs before and alongside the active child, so the characters
                // of a new header are still forwarded to the active child until the closing '|'
                // switches children.
                eReceiveState head_state = detectHeader(dataByte);
                if (head_state != eReceiveState.rsIdle)
                {
                    // A completed header always takes over, even if a child is mid-frame; that
                    // child's partial frame is abandoned without an event, and the new child is
                    // reset so it starts from its first field.
                    _rcv_state = head_state;
                    switch (_rcv_state)
                    {
                        case eReceiveState.rsRcvControl:
                            _ControlFraming.ResetStateMachine();
                            break;
                        case eReceiveState.rsRcvQuote:
                            _QuoteFraming.ResetStateMachine();
                            break;
                        case eReceiveState.rsRcvTrade:
                            _TradeFraming.ResetStateMachine();
                            break;
                        case eReceiveState.rsRcvOrder:
                            _OrderFraming.ResetStateMachine();
                            break;
                        case eReceiveState.rsRcvTop20:
                            _Top20Framing.ResetStateMachine();
                            break;
                        case eReceiveState.rsRcvBestQuoteOrderBook:
                            _BestQuoteOrderBookFraming.ResetStateMachine();
                            break;
                        case eReceiveState.rsRcvSubsOrderBook:
                            _SubsOrderBook.ResetStateMachine();
                            break;
                        case eReceiveState.rsRcvSubsQuote:
                            _SubsQuote.ResetStateMachine();
                            break;
                        case eReceiveState.rsRcvSubsTop20:
                            _SubsTop20.ResetStateMachine();
                            break;
                        case eReceiveState.rsRcvSubsLiveTrade:
                            _SubsLiveTrade.ResetStateMachine();
                            break;
                        case eReceiveState.rsRcvSubsLiveOrder:
                            _SubsLiveOrder.ResetStateMachine();
                            break;

                    }
                    // The closing '|' of the header is consumed here and not forwarded.
                    return true;
                }

                // A child returns false when it has finished or dropped its frame, so later
                // characters, such as the '\n' after '\r', reach only header detection until the
                // next header.
                switch (_rcv_state)
                {
                    case eReceiveState.rsIdle:
                        break;

                    case eReceiveState.rsRcvControl:
                        if (!_ControlFraming.ProcessStream(dataByte)) _rcv_state = eReceiveState.rsIdle;
                        break;

                    case eReceiveState.rsRcvQuote:
                        if (!_QuoteFraming.ProcessStream(dataByte)) _rcv_state = eReceiveState.rsIdle;
                        break;

                    case eReceiveState.rsRcvTrade:
                        if (!_TradeFraming.ProcessStream(dataByte)) _rcv_state = eReceiveState.rsIdle;
                        break;

                    case eReceiveState.rsRcvOrder:
                        if (!_OrderFraming.ProcessStream(dataByte)) _rcv_state = eReceiveState.rsIdle;
                        break;

                    case eReceiveState.rsRcvTop20:
                        if (!_Top20Framing.ProcessStream(dataByte)) _rcv_state = eReceiveState.rsIdle;
                        break;

                    case eReceiveState.rsRcvBestQuoteOrderBook:
                        if (!_BestQuoteOrderBookFraming.ProcessStream(dataByte)) _rcv_state = eReceiveState.rsIdle;
                        break;

                    case eReceiveState.rsRcvSubsOrderBook:
                        if (!_SubsOrderBook.ProcessStream(dataByte)) _rcv_state = eReceiveState.rsIdle;
                        break;

                    case eReceiveState.rsRcvSubsQuote:
                        if (!_SubsQuote.ProcessStream(dataByte)) _rcv_state = eReceiveState.rsIdle;
                        break;

                    case eReceiveState.rsRcvSubsTop20:
                        if (!_SubsTop20.ProcessStream(dataByte)) _rcv_state = eReceiveState.rsIdle;
                        break;

                    case eReceiveState.rsRcvSubsLiveTrade:
                        if (!_SubsLiveTrade.ProcessStream(dataByte)) _rcv_state = eReceiveState.rsIdle;
                        break;                                            

                    case eReceiveState.rsRcvSubsLiveOrder:
                        if (!_SubsLiveOrder.ProcessStream(dataByte)) _rcv_state = eReceiveState.rsIdle;
                        break;    

                    default:
                        _rcv_state = eReceiveState.rsIdle;
                        break;
                } //switch
            }
            catch (NullReferenceException)
            {
                // Both matchers and the first six children are reset, the character is dropped,
                // and the method still returns true.
                ResetStateMachine();
                // Simply ignore the exception.
            }
            catch (Exception)
            {
                // Any other exception resets the same way and is then rethrown to the caller.
                ResetStateMachine();
                throw;
            }
            // Always true: this framing never ends a frame itself, unlike its children.
            return true;
        }

        /// <summary>
        /// State machine initialization
        /// </summary>
        public void InitStateMachine()
        {
            // Control Frame event
            _ControlFraming = new IqpFramingControl();
            // The handler is attached before the child's own InitStateMachine runs; each of the
            // eleven children is built the same way.
            _ControlFraming.OnNewFrame += new EventHandler<NewFrameEventArgs>(_ControlFraming_OnNewFrame);
            _ControlFraming.InitStateMachine();

            // Quote Frame event
            _QuoteFraming = new IqpFramingQuote();
            _QuoteFraming.OnNewFrame += new EventHandler<NewFrameEventArgs>(_QuoteFraming_OnNewFrame);
            _QuoteFraming.InitStateMachine();

            // Trade Frame event
            _TradeFraming = new IqpFramingTrade();
            _TradeFraming.OnNewFrame += new EventHandler<NewFrameEventArgs>(_TradeFraming_OnNewFrame);
            _TradeFraming.InitStateMachine();

            // Order Frame event
            _OrderFraming = new IqpFramingOrder();
            _OrderFraming.OnNewFrame += new EventHandler<NewFrameEventArgs>(_OrderFraming_OnNewFrame);
            _OrderFraming.InitStateMachine();

            // Top20 Frame event
            _Top20Framing = new IqpFramingTop20();
            _Top20Framing.OnNewFrame += new EventHandler<NewFrameEventArgs>(_Top20Framing_OnNewFrame);
            _Top20Framing.InitStateMachine();

            // BestQuoteOrderBook Frame event
            _BestQuoteOrderBookFraming = new IqpFramingBestQuoteOrderBook();
            _BestQuoteOrderBookFraming.OnNewFrame += new EventHandler<NewFrameEventArgs>(_BestQuoteOrderBookFraming_OnNewFrame);
            _BestQuoteOrderBookFraming.InitStateMachine();

            // SubsOrderBook Frame event
            _SubsOrderBook = new IqpFramingSubsOrderBook();
            _SubsOrderBook.OnNewFrame += new EventHandler<NewFrameEventArgs>(_SubsOrderBook_OnNewFrame);
            _SubsOrderBook.InitStateMachine();
            
            // SubsQuote Frame event
            _SubsQuote = new IqpFramingSubsQuote();
            _SubsQuote.OnNewFrame += new EventHandler<NewFrameEventArgs>(_SubsQuote_OnNewFrame);  
            _SubsQuote.InitStateMachine();      
      
            // SubsTop20 Frame event
            _SubsTop20 = new IqpFramingSubsTop20();
            _SubsTop20.OnNewFrame += new EventHandler<NewFrameEventArgs>(_SubsTop20_OnNewFrame);
            _SubsTop20.InitStateMachine();

            // SubsLiveTrade Frame event
            _SubsLiveTrade = new IqpFramingSubsLiveTrade();
            _SubsLiveTrade.OnNewFrame += new EventHandler<NewFrameEventArgs>(_SubsLiveTrade_OnNewFrame);
            _SubsLiveTrade.InitStateMachine();

            // SubsLiveOrder Frame event
            _SubsLiveOrder = new IqpFramingSubsLiveOrder();
            _SubsLiveOrder.OnNewFrame += new EventHandler<NewFrameEventArgs>(_SubsLiveOrder_OnNewFrame);
            _SubsLiveOrder.InitStateMachine();

            // Add child framings
            _childframes = new IFraming[11];
            _childframes[0] = _ControlFraming;
            _childframes[1] = _QuoteFraming;
            _childframes[2] = _TradeFraming;
            _childframes[3] = _OrderFraming;
            _childframes[4] = _Top20Framing;
            _childframes[5] = _BestQuoteOrderBookFraming;
            _childframes[6] = _SubsOrderBook;
            _childframes[7] = _SubsQuote;
            _childframes[8] = _SubsTop20;
            _childframes[9] = _SubsLiveTrade;
            _childframes[10] = _SubsLiveOrder;            
        }

        /// <summary>
        /// Resets the state machine.
        /// </summary>
        public void ResetStateMachine()
        {
            // Both the active child and any partly matched header are dropped.
            _rcv_state = eReceiveState.rsIdle;
            _rcv_state_header = eReceiveState.rsIdle;

            // Only slots 0 to 5, control through best-quote order book, are reset here.
            for (int i = 0; i < 6; i++)
            {
                // The subscription children in slots 6 to 10 are reset only when ProcessStream
                // detects their header.
                _childframes[i].ResetStateMachine();
            }
        }

        /// <summary>
        /// Frame construction
        /// </summary>
        /// <param name="frameData"></param>
        /// <returns></returns>
        public string CreateFrame(IFramingData frameData)
        {
            // Dispatch is by runtime type; each data and request pair goes to the same child, and
            // the quote child also builds subscription frames.
            if (frameData is BestQuoteOrderBookFrameData)
            {
                return _BestQuoteOrderBookFraming.CreateFrame(frameData);
            }
            else if (frameData is RequestBestQuoteOrderBookFrameData)
            {
                return _BestQuoteOrderBookFraming.CreateFrame(frameData);
            }
            else if (frameData is ControlFrameData)
            {
                return _ControlFraming.CreateFrame(frameData);
            }
            else if (frameData is OrderFrameData)
            {
                return _OrderFraming.CreateFrame(frameData);
            }
            else if (frameData is QuoteFrameData)
            {
                return _QuoteFraming.CreateFrame(frameData);
            }
            else if (frameData is SubscribtionFrameData)
            {
                return _QuoteFraming.CreateFrame(frameData);
            }
            else if (frameData is Top20FrameData)
            {
                return _Top20Framing.CreateFrame(frameData);
            }
            else if (frameData is RequestTop20FrameData)
            {
                return _Top20Framing.CreateFrame(frameData);
            }
            else if (frameData is TradeFrameData)
            {
                return _TradeFraming.CreateFrame(frameData);
            }
            else if (frameData is SubsOrderBookFrameData)
            {
                // Each subscription data type maps to its own child, frame types 6 to 10.
                return _SubsOrderBook.CreateFrame(frameData);
            }
            else if (frameData is SubsQuoteFrameData)
            {
                return _SubsQuote.CreateFrame(frameData);
            }
            else if (frameData is SubsTop20FrameData)
            {
                return _SubsTop20.CreateFrame(frameData);
            }
            else if (frameData is SubsLiveTradeFrameData)
            {
                return _SubsLiveTrade.CreateFrame(frameData);
            }
            else if (frameData is SubsLiveOrderFrameData)
            {
                return _SubsLiveOrder.CreateFrame(frameData);
            }

            // Null or an unlisted data type yields an empty string, so the byte overload then
            // returns an empty array.
            return "";
        }

        public byte[] CreateFrame(IFramingData frameData, int dummy)
        {
            // Same frame text as UTF-8 bytes; the int argument only selects this overload.
            return Encoding.UTF8.GetBytes(CreateFrame(frameData));
        }

        // The child framings of this framing object.
        public Collection<IFraming> ChildFramings
        {
            get
            {
                // The collection wraps _childframes itself rather than a copy, and lists the
                // children in frame-type order.
                return new Collection<IFraming>(_childframes);
            }
        }
        #endregion
        #endregion
    } // class IqpProtocolFraming : FramingStuffs
}
