/*
 * Parses the body of a type-5 IQP frame one character at a time, after the parent framing has
 * consumed the "IQP|5|" header, and also builds such frames for sending. A full body reads
 * Status|Code|Type, followed by any number of "|Price;Lot;NumberOfOrders" levels and then '\r'; a
 * body with no '|' before '\r' is taken instead as a request whose text is the stock code.
 * ProcessStream walks a state enum, appends characters into the shared BestQuoteOrderBookFrameData
 * and adds a level at each '|' after the type. At the end it raises OnNewFrame with a clone and
 * returns false so the parent stops forwarding. InitStateMachine must run before ResetStateMachine
 * or ProcessStream, since it creates the two data objects that reset clears.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace TALRANIA.ProtocolFraming.IqpFraming
{
    /// <summary>
    /// A class specifying an IQP framing.
    /// </summary>
    public class IqpFramingBestQuoteOrderBook : FramingStuffs,
                     IFraming
    {
        #region IMPLEMENTATION

        #region Metadata

        // States
        private enum eReceiveBestQuoteOrderBook
        {
            rsBestQuoteOrderBookStatus,
            rsBestQuoteOrderBookCode,
            rsBestQuoteOrderBookType,
            rsBestQuoteOrderBookPrice,
	        rsBestQuoteOrderBookLot,
            rsBestQuoteOrderBookNumberOfOrders
        }

        /// <summary>
        /// Field currently being filled; ResetStateMachine puts it back on Status at the start of
        /// each frame.
        /// </summary>
        private eReceiveBestQuoteOrderBook _bestquoteorderbook_state;

        /// <summary>
        /// Frame under construction; it is reused across frames and cleared by ResetStateMachine,
        /// so events carry clones rather than this object.
        /// </summary>
        private BestQuoteOrderBookFrameData _BestQuoteOrderBookData;

        /// <summary>
        /// Request data, filled only when '\r' ends the frame while Status is still being read.
        /// </summary>
        private RequestBestQuoteOrderBookFrameData _ReqBestQuoteOrderBookData;

        /// <summary>
        /// Number of levels added in the current frame, so DataCount - 1 is the index of the level
        /// being filled; it is incremented together with each Add.
        /// </summary>
        private int DataCount;

        #endregion

        #region events

        /// <summary>
        /// Event fires when a new frame is received.
        /// </summary>
        public event EventHandler<NewFrameEventArgs> OnNewFrame;

        #endregion

        #region FramingData Getter/Setter
        /// <summary>
        /// Exposes the object being parsed, not a copy; the setter casts, so a value of another
        /// IFramingData type throws InvalidCastException.
        /// </summary>
        public IFramingData FramingData
        {
            get
            {
                return _BestQuoteOrderBookData;
            }
            set
            {
                _BestQuoteOrderBookData = (BestQuoteOrderBookFrameData)value;
            }
        }
        #endregion

        #region IFraming implementation


        /// <summary>
        /// Intializes the underlying state machine.
        /// </summary>
        public void InitStateMachine()
        {
            _BestQuoteOrderBookData = new BestQuoteOrderBookFrameData();
            _ReqBestQuoteOrderBookData = new RequestBestQuoteOrderBookFrameData();
        }

        /// <summary>
        /// Resets the state machine.
        /// </summary>
        public void ResetStateMachine()
        {
            // The parent calls this when a type-5 header is detected; without it, characters would
            // be appended to the previous frame's text.
            _bestquoteorderbook_state = eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookStatus;
            _BestQuoteOrderBookData.Clear();
            _ReqBestQuoteOrderBookData.Clear();
            DataCount = 0;
        }

        /// <summary>
        /// Interpret BestQuoteOrderBook frame
        /// </summary>
        /// <param name="dataByte"></param>
        public bool ProcessStream(char dataByte)
        {
            // '\r' ends a frame only in these four states. In any other state the partial frame
            // is dropped with no event.
            if (dataByte == '\r')
            {
                // Example: "S|C\r" ends while Code is being read, so it is dropped and the parent
                // goes idle.
                if (_bestquoteorderbook_state == eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookNumberOfOrders ||
                    _bestquoteorderbook_state == eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookStatus ||
                    _bestquoteorderbook_state == eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookType ||
                    _bestquoteorderbook_state == eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookPrice)
                {
                    //it was the end of data frame
                }
                else
                    return false;
            }
          
            // Each case appends the character to the current field, advances on a separator, or on
            // '\r' raises the event and returns false; '|' separates fields and levels, and ';'
            // separates values within a level.
            switch (_bestquoteorderbook_state)
            {
                  case eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookStatus:
                    if (dataByte == '|')
                     _bestquoteorderbook_state = eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookCode;
                    else if (dataByte == '\r')
                    {   //stock code

                        // Example: body "ABC\r" never reaches '|', so "ABC" sits in Status and is
                        // moved to StockCode, and a RequestBestQuoteOrderBookEventArgs is raised
                        // instead of an order book.
                        _ReqBestQuoteOrderBookData.StockCode = _BestQuoteOrderBookData.Status;
                        if (OnNewFrame != null) OnNewFrame(this, new RequestBestQuoteOrderBookEventArgs(_ReqBestQuoteOrderBookData.Clone()));
                        return false;
                    }
                     else                     
                        _BestQuoteOrderBookData.Status += dataByte.ToString();                            
                    break;

                case eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookCode:
                    if (dataByte == '|')
                        _bestquoteorderbook_state = eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookType;
                    else
                        _BestQuoteOrderBookData.Code += dataByte.ToString();
                    break;

                case eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookType:
                    if (dataByte == '|')
                    { //price          
                        // The first '|' after the type opens level 1: DataCount becomes 1 and the
                        // new unit sits at index 0.
                        ++DataCount;
                        _bestquoteorderbook_state = eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookPrice;
                        _BestQuoteOrderBookData.BestQuoteOrderBookData.Add(new OrderBookUnitData());
                    }
                    else if(dataByte == '\r')
                    {
                        // A frame that ends right after the type carries no levels.
                        if (OnNewFrame != null) OnNewFrame(this, new BestQuoteOrderBookEventArgs(_BestQuoteOrderBookData.Clone()));
                        return false;
                    }
                    else
                        _BestQuoteOrderBookData.OrderBookType += dataByte.ToString();
                    break;

                case eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookPrice:
                    // Only ';' leaves the Price state, so a '|' here becomes part of the price
                    // text.
                    if (dataByte == ';')
                        _bestquoteorderbook_state = eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookLot;
                    else if (dataByte == '\r')
                    {
                        if (OnNewFrame != null) OnNewFrame(this, new BestQuoteOrderBookEventArgs(_BestQuoteOrderBookData.Clone()));
                        return false;
                    }
                     else                     
                        _BestQuoteOrderBookData.BestQuoteOrderBookData[DataCount - 1].Price += dataByte.ToString();                            
                    break;
                
                case eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookLot:
                    if (dataByte == ';')
                        _bestquoteorderbook_state = eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookNumberOfOrders;
                    else if (dataByte == '\r')
                    {
                        if (OnNewFrame != null) OnNewFrame(this, new BestQuoteOrderBookEventArgs(_BestQuoteOrderBookData.Clone()));
                        return false;
                    }
                     else                     
                        _BestQuoteOrderBookData.BestQuoteOrderBookData[DataCount - 1].Lot += dataByte.ToString();                            
                    break;

                case eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookNumberOfOrders:
                    if (dataByte == '\r')
                    {
                        if (OnNewFrame != null) OnNewFrame(this, new BestQuoteOrderBookEventArgs(_BestQuoteOrderBookData.Clone()));
                        return false;
                    }
                    // Each further '|' opens another level. Example: "S|C|T|10;5;2|11;3;1\r" gives
                    // two levels, (10, 5, 2) at index 0 and (11, 3, 1) at index 1.
                    if (dataByte == '|')
                    {//price
                        ++DataCount;
                        _bestquoteorderbook_state = eReceiveBestQuoteOrderBook.rsBestQuoteOrderBookPrice;
                        _BestQuoteOrderBookData.BestQuoteOrderBookData.Add(new OrderBookUnitData());
                    }
                     else                     
                        _BestQuoteOrderBookData.BestQuoteOrderBookData[DataCount - 1].NumberOfOrders += dataByte.ToString();                            
                    break;

                default:
                    if (dataByte == '\r' || dataByte == '\n')
                    { //Frame is checked
                        if (OnNewFrame != null) OnNewFrame(this, new BestQuoteOrderBookEventArgs(_BestQuoteOrderBookData.Clone()));
                        return false;
                    }
                    // else do nothing for general data, keep state
                    return true;

            } //switch
            return true;

        }

        /// <summary>
        /// Frame construction
        /// </summary>
        /// <param name="frameData"></param>
        /// <returns></returns>
        public string CreateFrame(IFramingData frameData)
        {
            // Example: Status "S", Code "C", Type "T" and one level 10, 5, 2 give
            // "IQP|5|S|C|T|10;5;2\r\n"; a request with stock code "ABC" gives "IQP|5|ABC\r\n".
            String tmpstr = "IQP|5|";

            if (frameData is BestQuoteOrderBookFrameData)
            {
                BestQuoteOrderBookFrameData data = (BestQuoteOrderBookFrameData)frameData;

                tmpstr += data.Status + "|";

                tmpstr += data.Code + "|";

                tmpstr += data.OrderBookType;

                // Every level is preceded by '|', so with no levels the frame ends right after the
                // type.
                for (int i = 0; i < data.BestQuoteOrderBookData.Count; i++)
                {
                    tmpstr += "|";
                    tmpstr += data.BestQuoteOrderBookData[i].Price + ";";
                    tmpstr += data.BestQuoteOrderBookData[i].Lot + ";";
                    tmpstr += data.BestQuoteOrderBookData[i].NumberOfOrders;
                }
            }
            else if (frameData is RequestBestQuoteOrderBookFrameData)
            {
                RequestBestQuoteOrderBookFrameData data = (RequestBestQuoteOrderBookFrameData)frameData;

                tmpstr += data.StockCode;

            }

            // Any other IFramingData type, or null, yields just "IQP|5|\r\n".
            tmpstr += "\r\n";

            return tmpstr;
        }

        public byte[] CreateFrame(IFramingData frameData, int dummy)
        {
            // Same frame text, returned as its UTF-8 bytes.
            return Encoding.UTF8.GetBytes(CreateFrame(frameData));
        }

        // The framing object does not have child framings.
        public Collection<IFraming> ChildFramings
        {
            get
            {
                // Callers get null rather than an empty collection.
                return null;
            }
        }
        #endregion
        #endregion
    } // class IqpFramingBestQuoteOrderBook : FramingStuffs

    
}
