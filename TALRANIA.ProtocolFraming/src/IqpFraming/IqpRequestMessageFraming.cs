/*
 * Parses and builds line-based text frames whose headers begin "IQP|", with one framer class for
 * each message kind: control, order, quote with subscription, order-book subscribe and quote
 * subscribe. Each framer is fed one character at a time through ProcessStream and appends it to a
 * working frame-data object. It returns true while it wants more characters and false when the
 * frame ends or is abandoned. On a finished frame it raises OnNewFrame with a clone, so handlers
 * keep their copy while the working object is reused. InitStateMachine must run first, and
 * ResetStateMachine between frames, because state and buffers are cleared only there. CreateFrame
 * goes the other way, joining fields with '|' and ';' after the header and ending with "\r\n".
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.IqpFraming{
	#region Request BESTQORDBOOK
    /// <summary>
    /// Holds a single stock code; Clear sets it to an empty string rather than null.
    /// </summary>
    public class RequestBestQuoteOrderBookFrameData : IFramingData
    {
        private string _stock;

        public string StockCode
        {
             get { return _stock;}
             set { _stock = value;}
        }
                
        public void Clear()
        { _stock = ""; }

        /// <summary>
        /// Strings are immutable, so copying the reference gives a clone that later changes to this
        /// instance cannot affect.
        /// </summary>
        public RequestBestQuoteOrderBookFrameData Clone()
        {
            RequestBestQuoteOrderBookFrameData rqbqord = new RequestBestQuoteOrderBookFrameData();

            rqbqord._stock = this._stock;

            return rqbqord;
        }

    }

    /// <summary>
    /// Exposes the incoming frame data as BestQuoteOrderBookFrameData; the constructor's cast
    /// throws InvalidCastException for any other IFramingData type, while null passes through as
    /// null.
    /// </summary>
    public class BestQuoteOrderBookEventArgs : NewFrameEventArgs 
    {
        private BestQuoteOrderBookFrameData _bestqordbook;
   
        public BestQuoteOrderBookEventArgs(IFramingData data)
            : base(data)
        {
            _bestqordbook = (BestQuoteOrderBookFrameData) data;
        }
        
        public BestQuoteOrderBookFrameData BestQuoteOrderBookData
        {
            get
            { return _bestqordbook; }
            set
            { _bestqordbook = value; }
        }
    }

    /// <summary>
    /// Wraps request data the same way, casting in the constructor so a wrong data type fails when
    /// the args are built, not when a handler reads them.
    /// </summary>
    public class RequestBestQuoteOrderBookEventArgs : NewFrameEventArgs
    {
        private RequestBestQuoteOrderBookFrameData _requestdata;

        public RequestBestQuoteOrderBookEventArgs(IFramingData data)
            : base(data)
        {
            _requestdata = (RequestBestQuoteOrderBookFrameData)data;
        }

        public RequestBestQuoteOrderBookFrameData RequestData
        {
            get
            { return _requestdata; }
            set
            { _requestdata = value; }
        }
    }


	#endregion

	#region Control

    /// <summary>
    /// Treats everything up to the first '\r' or '|' as a single control payload; the parser does
    /// not read the "IQP|0" header that CreateFrame writes.
    /// </summary>
    public class IqpFramingControl : FramingStuffs, IFraming 
    {      
        public event EventHandler<NewFrameEventArgs> OnNewFrame;

        ControlFrameData _ControlData;
        /// <summary>
        /// Built once in InitStateMachine around the working data; events are raised with fresh
        /// args over a clone instead, so this instance only tracks the working object.
        /// </summary>
        ControlEventArgs _ControlEArgs;

        public IFramingData FramingData
        {
            get
            { return _ControlData; }
            set
            { _ControlData = (ControlFrameData)value; }
        }

        /// <summary>
        /// Must run before ResetStateMachine or ProcessStream, which both dereference _ControlData
        /// and would throw NullReferenceException while it is still null.
        /// </summary>
        public void InitStateMachine()
        {
            _ControlData = new ControlFrameData();
            _ControlEArgs = new ControlEventArgs(_ControlData);
        }

        /// <summary>
        /// Data is the only parser state this framer keeps, so clearing it is a full reset.
        /// </summary>
        public void ResetStateMachine()
        {
            _ControlData.Clear();
        }

        /// <summary>
        /// Both '\r' and '|' end the frame; every other character, '\n' included, is appended.
        /// Before the first reset Data is null, and += treats null as empty. Example: feeding
        /// "PING\r" gives Data "PING", raises the event on '\r' and returns false. The data is not
        /// cleared here, so without ResetStateMachine the next frame's characters are appended to
        /// "PING".
        /// </summary>
        public bool ProcessStream(char dataByte)
        {
            if (dataByte == '\r' || dataByte == '|')
            {
                _ControlEArgs.ControlMessage = _ControlData;
                if (OnNewFrame != null)
                    OnNewFrame(this, new ControlEventArgs(_ControlData.Clone()));
                return false;
            }

            else
            {                
                _ControlData.Data += dataByte.ToString();
                return true;
            }
        }        
               
        /// <summary>
        /// Writes header, '|', payload and CRLF; Data "PING" gives "IQP|0|PING\r\n". A null Data
        /// adds nothing, a null frameData throws NullReferenceException, and a non-control type
        /// fails the cast.
        /// </summary>
        public string CreateFrame(IFramingData frameData)
        {
            ControlFrameData ctrlframedata = (ControlFrameData)frameData ;
            string msg = ControlFrameData.Header;
            msg += "|";
            msg += ctrlframedata.Data;
            msg += "\r\n";

            return msg;
        }

        //Send bytes instead of string
        public byte[] CreateFrame(IFramingData frameData, int dummy)
        {
            // Returns the UTF-8 bytes of the string built by the one-argument overload.
            return System.Text.Encoding.UTF8.GetBytes(CreateFrame(frameData));
        }

        public Collection<IFraming> ChildFramings
        {
            // Returns null, not an empty collection, because this framer has no nested framers.
            get { return null; }
        }
    }

    /// <summary>
    /// Holds the control payload as one unparsed string.
    /// </summary>
    public class ControlFrameData: IFramingData 
    {
        public const string Header = "IQP|0";

        private string _Data;

        public string Data
        {
            get { return _Data; }
            set { _Data = value; }
        }
                
        public void Clear()
        {
            Data = "";
        }

        public ControlFrameData Clone()
        {
            ControlFrameData clone = new ControlFrameData();
            
            clone.Data = this.Data;
            
            return clone;
        }
    }

    public class ControlEventArgs : NewFrameEventArgs
    {
        private ControlFrameData _control;
                                                                                     
        public ControlEventArgs(IFramingData controlmsg)
            : base(controlmsg)
        { 
            _control = (ControlFrameData) controlmsg; 
        }
    
        public ControlFrameData ControlMessage
        {
            get
                { return _control; }
            set
                { _control = value; }
        }
    }

 	#endregion

	#region Order

    /// <summary>
    /// Parses an order frame shaped
    /// "Status|Code|Time;Command;Number;Price;Volume;Broker;Balance;Investor" ended by '\r', and
    /// writes the same layout after "IQP|3|".
    /// </summary>
    public class IqpFramingOrder : FramingStuffs, IFraming 
    {
        enum EnumOrderCommand { Bid, Offer, CancelBid, CancelOffer };
        /// <summary>
        /// States follow the field order on the wire; each delimiter moves the parser exactly one
        /// state forward.
        /// </summary>
        enum eReceiveOrderState { rsOrderStatus, rsOrderCode, rsOrderTime, rsOrderCommand, rsOrderNumber, rsOrderPrice, rsOrderVolume, rsOrderBroker, rsOrderBalance, rsOrderInvestor };
        /// <summary>
        /// An unset enum field starts at its first member, rsOrderStatus, so parsing starts at
        /// Status even before the first reset.
        /// </summary>
        private eReceiveOrderState _order_state;
        public event EventHandler<NewFrameEventArgs> OnNewFrame;        
        OrderFrameData _OrderData;

        public IFramingData FramingData
        {
            get
            { return _OrderData; }
            set
            { _OrderData = (OrderFrameData)value; }
        }

        /// <summary>
        /// Creates the working data only; the parse state is restored by ResetStateMachine.
        /// </summary>
        public void InitStateMachine()
        {           
            _OrderData = new OrderFrameData();
        }

        public void ResetStateMachine()
        {
            _order_state = eReceiveOrderState.rsOrderStatus;
            _OrderData.Clear();
        }

        /// <summary>
        /// A '\r' before the Investor field abandons the frame: it returns false with no event and
        /// leaves partial fields in place until the next reset. Status and Code end at '|', later
        /// fields at ';', and any other delimiter is kept as text. Example:
        /// "1|ABC|09:00;B;42;100;5;XY;0;INV\r" fills Status "1", Code "ABC", Time "09:00", Command
        /// "B", Number "42", Price "100", Volume "5", Broker "XY", Balance "0", Investor "INV",
        /// then raises the event.
        /// </summary>
        public bool ProcessStream(char dataByte) 
        {
            if (dataByte == '\r' && _order_state != eReceiveOrderState.rsOrderInvestor)
            {
                return false;
            }

            switch (_order_state)
            {
                case eReceiveOrderState.rsOrderStatus:
                    if (dataByte == '|')
                        _order_state = eReceiveOrderState.rsOrderCode;
                    else
                        _OrderData.Status += dataByte.ToString();
                    break;
                case eReceiveOrderState.rsOrderCode:
                    if (dataByte == '|')
                        _order_state = eReceiveOrderState.rsOrderTime;
                    else
                        _OrderData.Code += dataByte.ToString();
                    break;
                case eReceiveOrderState.rsOrderTime:
                    if (dataByte == ';')
                        _order_state = eReceiveOrderState.rsOrderCommand;
                    else
                        _OrderData.OrderData.Time += dataByte.ToString();
                    break;
                case eReceiveOrderState.rsOrderCommand:
                    if (dataByte == ';')
                        _order_state = eReceiveOrderState.rsOrderNumber;
                    else
                        _OrderData.OrderData.OrderCommand += dataByte.ToString();
                    break;
                case eReceiveOrderState.rsOrderNumber:
                    if (dataByte == ';')
                        _order_state = eReceiveOrderState.rsOrderPrice;
                    else
                        _OrderData.OrderData.OrderNumber += dataByte.ToString();
                    break;
                case eReceiveOrderState.rsOrderPrice:
                    if (dataByte == ';')
                        _order_state = eReceiveOrderState.rsOrderVolume;
                    else
                        _OrderData.OrderData.Price += dataByte.ToString();
                    break;
                case eReceiveOrderState.rsOrderVolume:
                    if (dataByte == ';')
                        _order_state = eReceiveOrderState.rsOrderBroker;
                    else
                        _OrderData.OrderData.Volume += dataByte.ToString();
                    break;
                case eReceiveOrderState.rsOrderBroker:
                    if (dataByte == ';')
                        _order_state = eReceiveOrderState.rsOrderBalance;
                    else
                        _OrderData.OrderData.Broker += dataByte.ToString();
                    break;
                case eReceiveOrderState.rsOrderBalance:
                    if (dataByte == ';')
                        _order_state = eReceiveOrderState.rsOrderInvestor;
                    else
                        _OrderData.OrderData.Balance += dataByte.ToString();
                    break;
                // Investor is the last field and ends only at '\r', so a ';' here becomes part of
                // its text.
                case eReceiveOrderState.rsOrderInvestor:
                    if (dataByte == '\r')
                    {
                        if (OnNewFrame!= null)
                            OnNewFrame(this, new OrderEventArgs(_OrderData.Clone()));
                        return false;
                    }
                    _OrderData.OrderData.Investor += dataByte.ToString();
                    break;
                default:
                    return false;
            }

            return true;
        }
                     
        /// <summary>
        /// Joins the fields in the order the parser reads them. The example above becomes
        /// "IQP|3|1|ABC|09:00;B;42;100;5;XY;0;INV\r\n", and null fields are written as empty text.
        /// </summary>
        public string CreateFrame(IFramingData frameData)
        {            
            OrderFrameData orderframedata = (OrderFrameData)frameData;            
            String frameToSend = OrderFrameData.Header;
            frameToSend += "|";             
            frameToSend = frameToSend + orderframedata.Status + "|";
            frameToSend = frameToSend + orderframedata.Code + "|";
            frameToSend = frameToSend + orderframedata.OrderData.Time + ";";

            frameToSend = frameToSend + orderframedata.OrderData.OrderCommand + ";";
            frameToSend = frameToSend + orderframedata.OrderData.OrderNumber + ";";
            frameToSend = frameToSend + orderframedata.OrderData.Price + ";";
            frameToSend = frameToSend + orderframedata.OrderData.Volume + ";";
            frameToSend = frameToSend + orderframedata.OrderData.Broker + ";";
            frameToSend = frameToSend + orderframedata.OrderData.Balance + ";";
            frameToSend += orderframedata.OrderData.Investor;

            frameToSend += "\r\n";

            return frameToSend;
        }

        public byte[] CreateFrame(IFramingData frameData, int dummy)
        {
            return System.Text.Encoding.UTF8.GetBytes(CreateFrame(frameData));
        }
        public Collection<IFraming> ChildFramings
        {
            get { return null; }
        }
    }
    
    /// <summary>
    /// Holds the eight order fields as raw strings; no field is parsed into a number or time.
    /// </summary>
    public class OrderUnitData
    {
        private string _Time;
        private string _OrderCommand;
        private string _OrderNumber;
        private string _Price;
        private string _Volume;
        private string _Broker;
        private string _Balance;
        private string _Investor;
        public string Time
        {
            get { return _Time; }
            set { _Time = value; }
        }
        
        public string OrderCommand
        {
            get { return _OrderCommand; }
            set { _OrderCommand = value; }
        }

        public string OrderNumber
        {
            get { return _OrderNumber; }
            set { _OrderNumber = value; }
        }

        public string Price
        {
            get { return _Price; }
            set { _Price = value; }
        }

        public string Volume
        {
            get { return _Volume; }
            set { _Volume = value; }
        }

        public string Broker
        {
            get { return _Broker; }
            set { _Broker = value; }
        }

        public string Balance
        {
            get { return _Balance; }
            set { _Balance = value; }
        }

        public string Investor
        {
            get { return _Investor; }
            set { _Investor = value; }
        }
        
        /// <summary>
        /// Copies each field from source, so a clone's subfields can change without touching the
        /// source; a null source throws NullReferenceException.
        /// </summary>
        public OrderUnitData(OrderUnitData source)
        {
            this.Time = source.Time;
            this.OrderCommand = source.OrderCommand;
            this.OrderNumber = source.OrderNumber;
            this.Price = source.Price;
            this.Volume = source.Volume;
            this.Broker = source.Broker;
            this.Balance = source.Balance;
            this.Investor = source.Investor;
        }
        public OrderUnitData() 
        {
        }
   }

   public class OrderFrameData : IFramingData
   {
        public const string Header = "IQP|3";

        private string _Status;
        private string _Code;

        public string Status
        {
             get { return _Status;}
             set { _Status = value;}
        }

        public string Code
        {
             get { return _Code;}
             set { _Code = value;}
        }

        /// <summary>
        /// Created with the object because Clear and ProcessStream write its subfields directly and
        /// need it to be non-null.
        /// </summary>
        private OrderUnitData _OrderData = new OrderUnitData();

        public OrderUnitData OrderData
        {
            get { return _OrderData; }
            set { _OrderData = value; }
        }

        /// <summary>
        /// Sets every field to an empty string and keeps the same OrderUnitData instance, so the
        /// parser's += starts from empty text.
        /// </summary>
        public void Clear()
        {
            this.Status = "";
            this.Code = "";
            this.OrderData.Time = "";
            this.OrderData.OrderCommand = "";
            this.OrderData.OrderNumber = "";
            this.OrderData.Price = "";
            this.OrderData.Volume = "";
            this.OrderData.Broker = "";
            this.OrderData.Balance = "";
            this.OrderData.Investor = "";
        }

        /// <summary>
        /// Builds a new OrderUnitData through the copying constructor instead of sharing the
        /// reference, so the clone stays fixed when the working object is cleared.
        /// </summary>
        public OrderFrameData Clone()
        {
            OrderFrameData Orderframedata = new OrderFrameData();

            Orderframedata.Status = this.Status;
            Orderframedata.Code = this.Code;
            Orderframedata.OrderData = new OrderUnitData(this.OrderData);

            return Orderframedata;
        }
    }

   /// <summary>
   /// Exposes the frame data as OrderFrameData, casting once in the constructor.
   /// </summary>
   public class OrderEventArgs : NewFrameEventArgs 
   {
       private OrderFrameData _order;

       public OrderEventArgs(IFramingData data)
           : base(data)
        {
            _order = (OrderFrameData) data;
        }
        
        public OrderFrameData OrderData
        {
              get { return _order; }
              set { _order = value;}
        }
    }

 	#endregion

	#region Quote
    /// <summary>
    /// Parses two message shapes told apart by the first token. "0|id;value|id;value..." or
    /// "id;value|..." fills a list of quote fields. Any other first token starts a subscription
    /// frame "count|s1;s2|count|f1;f2".
    /// </summary>
    public class IqpFramingQuote : FramingStuffs, IFraming
    {
        /// <summary>
        /// The rsQuote states parse quote field lists and the rsSubscribe states parse subscription
        /// lists; rsQuoteCode chooses between the two paths.
        /// </summary>
        enum eReceiveQuoteState { rsQuoteCode, rsQuoteCodeValue, rsQuoteFieldId, rsQuoteFieldValue, rsSubscribeStock, rsSubscribeFieldCount, rsSubscribeField };

        private eReceiveQuoteState _quote_state;
        public event EventHandler<NewFrameEventArgs> OnNewFrame;
        
        private string _first_field;
        /// <summary>
        /// _first_field is a shared token buffer: the leading token in rsQuoteCode, then the
        /// current stock, count or field id on the subscription path. _first_field_value holds the
        /// text after ';' in a leading "id;value" token.
        /// </summary>
        private string _first_field_value;
        
        QuoteFrameData _QuoteData;
        
        QuoteEventArgs _QuoteEArgs;

        SubscribtionFrameData _SubscribeData;
        
        /// <summary>
        /// Counts the quote entries added in this frame, so QuoteData[field_ctr - 1] is the entry
        /// being filled; it must match QuoteData.Count, which is why reset zeroes both.
        /// </summary>
        int field_ctr = 0;
               

        public IFramingData FramingData
        {
            get { return _QuoteData; }
            set { _QuoteData = (QuoteFrameData)value; }
        }

        /// <summary>
        /// Creates both working objects, since one framer may produce either a quote or a
        /// subscription frame.
        /// </summary>
        public void InitStateMachine()
        {
            _QuoteData = new QuoteFrameData();
            _QuoteEArgs = new QuoteEventArgs(_QuoteData);
            _SubscribeData = new SubscribtionFrameData();
        }

        /// <summary>
        /// Clears every buffer, the counter and the state; without it, a second frame would append
        /// to the previous frame's entries and tokens.
        /// </summary>
        public void ResetStateMachine()
        {
            _QuoteData.Clear();
            _quote_state = eReceiveQuoteState.rsQuoteCode;
            field_ctr = 0;
            _first_field = "";
            _first_field_value = "";
            _SubscribeData.Clear();
        }


        /// <summary>
        /// Picks the layout by runtime type and returns "" for any other type or null. A quote with
        /// entries (1,"100") and (2,"5") gives "IQP|1|0|1;100|2;5\r\n"; Code is written only as an
        /// entry whose id holds it. A subscription with stocks ABC and XYZ and fields whose integer
        /// values are 1 and 3 gives "IQP|1|2|ABC;XYZ|2|1;3\r\n".
        /// </summary>
        public string CreateFrame(IFramingData frameData)
        {

            if (frameData is QuoteFrameData)
            {
                QuoteFrameData qframedata = (QuoteFrameData)frameData;
                
                String frameToSend = QuoteFrameData.Header;
                frameToSend += "|";
                frameToSend += "0";

                for (int i = 0; i < qframedata.QuoteData.Count; i++)
                {
                    frameToSend += "|";
                    frameToSend += qframedata.QuoteData[i].FieldId;
                    frameToSend += ";";
                    frameToSend += qframedata.QuoteData[i].FieldValue;
                }
                

                frameToSend += "\r\n";
                return frameToSend;
            }

            else if (frameData is SubscribtionFrameData)
            {
                SubscribtionFrameData sframedata = (SubscribtionFrameData)frameData;
                
                String frameToSend = SubscribtionFrameData.Header;

                frameToSend += "|";
                // The count is written with the invariant culture, so digits do not change with
                // the machine's locale.
                frameToSend += sframedata.StockId.Count.ToString(CultureInfo.InvariantCulture);
                frameToSend += "|";

                for (int i = 0; i < sframedata.StockId.Count; i++)
                {
                    if (i != 0)
                        frameToSend += ";";

                    frameToSend += sframedata.StockId[i];

                }

                frameToSend += "|";
                frameToSend += sframedata.FieldId.Count.ToString(CultureInfo.InvariantCulture);
                frameToSend += "|";
                for (int i = 0; i < sframedata.FieldId.Count; i++)
                {
                    if (i != 0)
                        frameToSend += ";";
                    // Each field id is written as the integer value of the enum.
                    frameToSend += Convert.ToInt32(sframedata.FieldId[i], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                }

                frameToSend += "\r\n";
                return frameToSend;
            }

            else
                return "";

        }

        //Send bytes instead of string
        public byte[] CreateFrame(IFramingData frameData, int dummy)
        {
            return System.Text.Encoding.UTF8.GetBytes(CreateFrame(frameData));
        }

      
        /// <summary>
        /// A '\r' finishes a frame only while reading a quote field value or a subscription field;
        /// in any other state it abandons the frame with false and raises no event.
        /// </summary>
        public bool ProcessStream(char dataByte) 
        {
            if (dataByte == '\r')
            {
                if (_quote_state == eReceiveQuoteState.rsQuoteFieldValue || _quote_state == eReceiveQuoteState.rsSubscribeField)
                {

                }
                else
                    return false;
            }

            switch (_quote_state)
            {
                // Both ';' and '|' commit the current stock through SubscribeStock, which drops
                // duplicates and anything past the 20-stock cap; '|' also ends the stock list.
                case eReceiveQuoteState.rsSubscribeStock:
                    if (dataByte == ';')
                    {
                        _SubscribeData.SubscribeStock(_first_field);
                        _first_field = "";
                    }
                    else if (dataByte == '|')
                    {
                        _SubscribeData.SubscribeStock(_first_field);
                        _first_field = "";
                        _quote_state = eReceiveQuoteState.rsSubscribeFieldCount;
                    }
                    else
                    {
                        _first_field += dataByte.ToString();
                    }

                    break;

                // The field count is collected only to be discarded at '|'; the parser counts
                // nothing and takes whatever ids follow.
                case eReceiveQuoteState.rsSubscribeFieldCount:
                    if (dataByte == '|')
                    {
                        _quote_state = eReceiveQuoteState.rsSubscribeField;
                        _first_field = "";
                    }

                    else
                    {
                        _first_field += dataByte.ToString();
                    }

                    break;

                // Each field id must parse as an integer. Convert.ToInt32 throws on non-numeric
                // text. An empty id (an empty list, or a trailing ';') adds no field. The final
                // id is committed on '\r' before the event is raised.
                case eReceiveQuoteState.rsSubscribeField:

                    if (dataByte == '\r')
                    {
                        if (_first_field != "")
                            _SubscribeData.SubscribeField((EnumQuoteFieldIdCode)Convert.ToInt32(_first_field, CultureInfo.InvariantCulture));
                        _first_field = "";

                        // Raises the event with a clone so the handler's lists survive the next
                        // reset of _SubscribeData.
                        if (OnNewFrame!=null)
                            OnNewFrame(this, new SubscribtionEventArgs(_SubscribeData.Clone()));
                        return false;
                    }
                    else if (dataByte == ';')
                    {
                        if (_first_field != "")
                            _SubscribeData.SubscribeField((EnumQuoteFieldIdCode) Convert.ToInt32(_first_field, CultureInfo.InvariantCulture));
                        _first_field = "";
                    }
                    else
                    {
                        _first_field += dataByte.ToString();
                    }

                    break;


                // A leading "0|" goes straight to quote field ids and opens the first entry. A
                // leading "id;" goes to rsQuoteCodeValue. Any other token ending in '|' is taken
                // as the stock count and discarded, and the stock list follows. Example:
                // "0|3;100|4;200\r" yields entries (3,"100") and (4,"200").
                case eReceiveQuoteState.rsQuoteCode:
                    if (dataByte == '|')
                    {
                        if (_first_field == "0")
                        {
                            _quote_state = eReceiveQuoteState.rsQuoteFieldId;
                            field_ctr++;
                            _QuoteData.QuoteData.Add(new QuoteUnitData());
                        }
                        else
                        {
                            _quote_state = eReceiveQuoteState.rsSubscribeStock;
                            _first_field = "";
                        }

                     }
                    else if (dataByte == ';')
                    {
                        _quote_state = eReceiveQuoteState.rsQuoteCodeValue;
                    }
                    else
                        _first_field += dataByte.ToString();
                    
                    break;
                // Ends a leading "id;value" token at '|' and stores it as the first entry. An
                // empty id sets Code: ";ABC|1;10\r" gives Code "ABC" and the entries ("","ABC")
                // and ("1","10").
                case eReceiveQuoteState.rsQuoteCodeValue:
                    if (dataByte == '|')
                    {
                        _quote_state = eReceiveQuoteState.rsQuoteFieldId;
                        field_ctr++;
                        _QuoteData.QuoteData.Add(new QuoteUnitData());
                        _QuoteData.QuoteData[field_ctr - 1].FieldId = _first_field;
                        _QuoteData.QuoteData[field_ctr - 1].FieldValue = _first_field_value;

                        if (string.IsNullOrEmpty (_first_field))
                        {
                            _QuoteData.Code = _first_field_value;
                        }
                         
                     }
                    else                    
                        _first_field_value += dataByte.ToString();
                    
                    break;

                // Appends id characters to the current entry until ';' switches to its value.
                case eReceiveQuoteState.rsQuoteFieldId:
                    if (dataByte == ';')
                        _quote_state = eReceiveQuoteState.rsQuoteFieldValue;
                    else
                        _QuoteData.QuoteData[field_ctr - 1].FieldId += dataByte.ToString();
                    break;

                // A '|' closes the current entry, copies its value into Code when its id is "0",
                // and opens the next entry; a '\r' or '\n' ends the frame and raises the event
                // with a clone.
                case eReceiveQuoteState.rsQuoteFieldValue:
                    if (dataByte == '|')
                    {
                        _quote_state = eReceiveQuoteState.rsQuoteFieldId;
                        if (_QuoteData.QuoteData[field_ctr - 1].FieldId =="0")
                            _QuoteData.Code = _QuoteData.QuoteData[field_ctr - 1].FieldValue;
                        field_ctr++;
                        _QuoteData.QuoteData.Add(new QuoteUnitData());
                    }
                    else
                    {
                        if (dataByte == '\r' || dataByte == '\n')
                        {
                            _QuoteEArgs.QuoteData = _QuoteData;
                            if (OnNewFrame != null)
                                OnNewFrame(this, new QuoteEventArgs(_QuoteData.Clone()));
                            return false;
                        }

                        _QuoteData.QuoteData[field_ctr - 1].FieldValue += dataByte.ToString();
                    }
                    break;
                default:
                    return false;

            }

            return true;
        }

        public Collection<IFraming> ChildFramings
        {
            get { return null; }
        }
    }

    /// <summary>
    /// Holds the stock codes and quote field ids of a subscription, each list without duplicates
    /// and the stock list capped at ConstMaxListStock.
    /// </summary>
    public class SubscribtionFrameData : IFramingData 
    {
        public const string Header = "IQP|1";

        private List<string> _StockId = new List<string>();
  
        private List<EnumQuoteFieldIdCode> _FieldId = new List<EnumQuoteFieldIdCode>();

        /// <summary>
        /// The stock cap that SubscribeStock checks; the field list has no cap.
        /// </summary>
        private static int ConstMaxListStock = 20;
        
        public Collection<string> StockId
        {
            get { 
                // Each read wraps the private list in a new Collection without copying it, so it
                // shows the current entries.
                return new Collection<string>(_StockId); }
       }

        public Collection<EnumQuoteFieldIdCode> FieldId
        {
            get { return new Collection<EnumQuoteFieldIdCode>(_FieldId); }
        }
       
                
        public void Clear()
        { 
             _StockId.Clear();
             _FieldId.Clear();

        }

        /// <summary>
        /// Copies the entries into the clone's own lists; strings and enum values need no further
        /// copying.
        /// </summary>
        public SubscribtionFrameData Clone()
        {
            SubscribtionFrameData subsframedata = new SubscribtionFrameData();
            subsframedata._FieldId.AddRange(this._FieldId);
            subsframedata._StockId.AddRange(this._StockId);
            return subsframedata;
        }
            


        /// <summary>
        /// Refuses a duplicate code, a list that already holds 20 codes, or null, in that order,
        /// and returns false; for example adding to a full list of 20 returns false and leaves it
        /// unchanged.
        /// </summary>
        public bool SubscribeStock (string stockCode)
        {
            if ( _StockId.Contains(stockCode))
                return false;
            if (_StockId.Count >= ConstMaxListStock)
                return false;
            if (stockCode == null)
                return false;

            _StockId.Add(stockCode);
            return true;
        }

        /// <summary>
        /// Returns true whether or not the code was in the list.
        /// </summary>
        public bool UnsubscribeStock(string stockCode)
        {
            _StockId.Remove(stockCode);
            return true;
        }

        /// <summary>
        /// An index at or past Count returns false; a negative index reaches RemoveAt, which throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public bool UnsubscribeStock (int index)
        {
            if (index >= _StockId.Count)
                return false;

            _StockId.RemoveAt (index);
            return true;
        }

        public bool ClearStock ()
        {
            _StockId.Clear();
            return true;
        }

        /// <summary>
        /// Only duplicates are refused; there is no limit on the number of fields.
        /// </summary>
        public bool SubscribeField(EnumQuoteFieldIdCode fieldId)
        {
            if (_FieldId.Contains(fieldId))
                return false;
            _FieldId.Add(fieldId);
            return true;
        }

        public bool UnsubscribeField (EnumQuoteFieldIdCode fieldId)
        {
            _FieldId.Remove(fieldId);
            return true;
        }

        /// <summary>
        /// Same index rule as UnsubscribeStock(int): at or past Count returns false, negative
        /// throws.
        /// </summary>
        public bool UnsubscribeField(int indexId)
        {
            if (indexId >= _FieldId.Count)
                return false;

            _FieldId.RemoveAt (indexId);
            return true;
        }



    };

    /// <summary>
    /// Exposes the frame data as SubscribtionFrameData, casting in the constructor.
    /// </summary>
    public class SubscribtionEventArgs : NewFrameEventArgs
    {
        private SubscribtionFrameData _SubscribtionData;

        public SubscribtionFrameData SubscribtionData
        {
            get { return _SubscribtionData; }
            set { _SubscribtionData = value; }
        }

        public SubscribtionEventArgs(IFramingData data)
            : base(data)
        {
            _SubscribtionData = (SubscribtionFrameData)data;
        }
    }
    
    /// <summary>
    /// Holds a quote as its Code plus an ordered list of id/value entries, and can spread them into
    /// a 128-slot array indexed by field id.
    /// </summary>
    public class QuoteFrameData : IFramingData 
    {
        public const string Header = "IQP|1";
                
        private string _Code;

        private List<QuoteUnitData> _QuoteData = new List<QuoteUnitData>();

        /// <summary>
        /// Built once in the constructor over _QuoteData, so adding through QuoteData changes the
        /// private list and Clear empties what QuoteData shows.
        /// </summary>
        private System.Collections.ObjectModel.Collection<QuoteUnitData> _QuoteDataWrapper;

        /// <summary>
        /// Scratch buffer for FullQuoteData; slot n holds the value of field id n.
        /// </summary>
        private string[] _fullquotedata = new string[128];

        public string Code
        {
            get
            { return _Code; }
            set
            { _Code = value; }
        }

        public Collection<QuoteUnitData> QuoteData
        {
            get { return this._QuoteDataWrapper; }
        }

        public QuoteFrameData() 
        {
            _QuoteDataWrapper = new Collection<QuoteUnitData>(_QuoteData);
            Clear();
        }

        /// <summary>
        /// Rebuilds the array on every read: all slots set to "", slot 0 set to Code, then each
        /// entry's value placed at its numeric id. Ids outside 0..127 are skipped and later
        /// duplicates overwrite earlier ones. Example: Code "ABC" with entries (3,"100") and
        /// (130,"x") gives slot 0 "ABC", slot 3 "100" and "" elsewhere. A non-numeric id makes
        /// Convert.ToInt32 throw FormatException. The result is a copied list, so callers cannot
        /// change the buffer.
        /// </summary>
        public Collection<string> FullQuoteData
        {
            get
            {
                for (int i = 0; i < _fullquotedata.Length; i++)
                {
                    _fullquotedata[i] = "";
                }

                _fullquotedata[0] = this.Code;

                for (int i = 0; i < this.QuoteData.Count; i++)
                {
                    int theIndex = Convert.ToInt32(this.QuoteData[i].FieldId,CultureInfo.InvariantCulture);
                    if (theIndex < 0 || theIndex >= _fullquotedata.Length)
                        continue;
                    _fullquotedata[theIndex] = this.QuoteData[i].FieldValue;
                }

                return new Collection<string>(new List<string>(_fullquotedata));
            }
        }

        /// <summary>
        /// Empties the list in place so the wrapper built in the constructor stays valid.
        /// </summary>
        public void Clear()
        {
            Code = "";
            _QuoteData.Clear();
        }

        /// <summary>
        /// Builds a new QuoteUnitData from each entry so the clone's list holds its own entries,
        /// and copies the array buffer slot by slot.
        /// </summary>
        public QuoteFrameData Clone()
        {
            QuoteFrameData quoteframedata = new QuoteFrameData();
            
            quoteframedata.Code = this.Code;

            for (int i = 0; i< this.QuoteData.Count;i++)
            {
                quoteframedata.QuoteData.Add(new QuoteUnitData(this.QuoteData[i]));
            }

            for (int i = 0; i < _fullquotedata.Length; i++)
            {
                quoteframedata._fullquotedata[i] = this._fullquotedata[i];
            }

            return quoteframedata;
        }
    }

    /// <summary>
    /// Exposes the frame data as QuoteFrameData, casting in the constructor.
    /// </summary>
    public class QuoteEventArgs : NewFrameEventArgs
    {
        private QuoteFrameData _quote;

        public QuoteEventArgs(IFramingData qdata) : base(qdata)
        {
            _quote = (QuoteFrameData) qdata;
        }
        public QuoteFrameData QuoteData
        {
            get
            { return _quote; }
            set
            { _quote = value; }
        }
    }
 	#endregion

	#region Subscribe Order Book
    /// <summary>
    /// Parses "StockId|Status" ended by '\r' or '\n', and writes the same two fields after
    /// "IQP|6|".
    /// </summary>
    class IqpFramingSubsOrderBook : FramingStuffs, IFraming 
    { 
        enum EnumReceiveSubsOrderBookState { SubsOrderBookId, SubsOrderBookStatus};
        /// <summary>
        /// Starts in the id state; only ResetStateMachine returns it there after a frame.
        /// </summary>
        EnumReceiveSubsOrderBookState _sob_state = EnumReceiveSubsOrderBookState.SubsOrderBookId;
        SubsOrderBookFrameData _sob_data;
        SubsOrderBookEventArgs _sob_ea;

        public Collection<IFraming> ChildFramings
        {
            get { return null; }
        }

        /// <summary>
        /// A stock id "ABC" with status "1" gives "IQP|6|ABC|1\r\n".
        /// </summary>
        public string CreateFrame(IFramingData frameData)
        {
            SubsOrderBookFrameData subsOrderBookframedata = (SubsOrderBookFrameData)frameData;
            String frameToSend = "IQP|6";
            frameToSend += "|";
            frameToSend += subsOrderBookframedata.StockId;
            frameToSend += "|";
            frameToSend += subsOrderBookframedata.Status;
            frameToSend += "\r\n";

            return frameToSend;
        }

        //Send bytes instead of string
        public byte[] CreateFrame(IFramingData frameData, int dummy)
        {
            return System.Text.Encoding.UTF8.GetBytes(CreateFrame(frameData));
        }

        public IFramingData FramingData
        {
            get
            { return _sob_data; }
            set
            { _sob_data = (SubsOrderBookFrameData)value; }
        }

        public void InitStateMachine()
        {
            _sob_data = new SubsOrderBookFrameData();
            _sob_ea = new SubsOrderBookEventArgs(_sob_data);
        }
        
        public event EventHandler<NewFrameEventArgs> OnNewFrame;
       
        /// <summary>
        /// A line end while reading the id abandons the frame with no event; in the status state it
        /// raises the event with a clone. A second '|' in the status is kept as text. Example:
        /// "ABC|1\r" gives StockId "ABC" and Status "1".
        /// </summary>
        public bool ProcessStream(char dataByte)
        {
            switch (_sob_state)
            {
                case EnumReceiveSubsOrderBookState.SubsOrderBookId:
                    if (dataByte == '|')
                    {
                        _sob_state = EnumReceiveSubsOrderBookState.SubsOrderBookStatus;
                    }
                    else
                    {
                        if (dataByte == '\r' || dataByte == '\n')
                        {
                            return false;
                        }
                        _sob_data.StockId += dataByte.ToString();
                    }
                    break;
                case EnumReceiveSubsOrderBookState.SubsOrderBookStatus:
                    if (dataByte == '\r'|| dataByte == '\n')
                    {
                        // Only keeps the stored args pointing at the working data; handlers
                        // receive new args over a clone.
                        _sob_ea.SubsOrderBookData = _sob_data;
                        if (OnNewFrame != null)
                            OnNewFrame(this, new SubsOrderBookEventArgs(_sob_data.Clone()));
                            
                        return false;
                    }
                     _sob_data.Status += dataByte.ToString();
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Both the state and the data must be reset here, since finishing a frame changes neither.
        /// </summary>
        public void ResetStateMachine()
        {
            _sob_state = EnumReceiveSubsOrderBookState.SubsOrderBookId;
            _sob_data.Clear();
        }
    }
	#endregion

	#region Subscribe Quote
    /// <summary>
    /// Parses "QuoteId|Status" ended by '\r' or '\n', and writes the same two fields after
    /// "IQP|7|".
    /// </summary>
    class IqpFramingSubsQuote : FramingStuffs, IFraming
    {
        enum EnumReceiveSubsQuoteState 
        { 
            SubsQuoteId, 
            SubsQuoteStatus 
        };

        EnumReceiveSubsQuoteState _sq_state = EnumReceiveSubsQuoteState.SubsQuoteId;
        SubsQuoteFrameData _sq_data;
        SubsQuoteEventArgs _sq_ea;

        public Collection<IFraming> ChildFramings
        {
            get { return null; }
        }

        /// <summary>
        /// A quote id "ABC" with status "1" gives "IQP|7|ABC|1\r\n".
        /// </summary>
        public string CreateFrame(IFramingData frameData)
        {
            SubsQuoteFrameData subsquoteframedata = (SubsQuoteFrameData)frameData ;
            String frameToSend = "IQP|7";
            frameToSend += "|";
            frameToSend += subsquoteframedata.QuoteId;
            frameToSend += "|";
            frameToSend += subsquoteframedata.Status;
            frameToSend += "\r\n";

            return frameToSend;
        }

        //Send bytes instead of string
        public byte[] CreateFrame(IFramingData frameData, int dummy) 
        {
            return System.Text.Encoding.UTF8.GetBytes(CreateFrame(frameData));
        }

        public IFramingData FramingData
        {
            get
            { return _sq_data; }
            set
            { _sq_data = (SubsQuoteFrameData)value; }
        }

        public void InitStateMachine()
        {
            _sq_data = new SubsQuoteFrameData();
            _sq_ea = new SubsQuoteEventArgs(_sq_data);
        }

        public event EventHandler<NewFrameEventArgs> OnNewFrame;

        /// <summary>
        /// Follows the same rules as the order-book subscription parser: a line end in the id state
        /// abandons the frame, and a line end in the status state raises the event with a clone.
        /// </summary>
        public bool ProcessStream(char dataByte)
        {
            switch (_sq_state)
            {
                case EnumReceiveSubsQuoteState.SubsQuoteId:
                    if (dataByte == '|')
                    {
                        _sq_state = EnumReceiveSubsQuoteState.SubsQuoteStatus;
                    }
                    else
                    {
                        if (dataByte == '\r' || dataByte == '\n')
                        {
                            return false;
                        }
                        _sq_data.QuoteId += dataByte.ToString();
                    }
                    break;
                case EnumReceiveSubsQuoteState.SubsQuoteStatus:
                    if (dataByte == '\r' || dataByte == '\n')
                    {
                        _sq_ea.SubsQuoteData = _sq_data;
                        if (OnNewFrame != null)
                            OnNewFrame(this, new SubsQuoteEventArgs(_sq_data.Clone()));
                        return false;
                    }
                    _sq_data.Status += dataByte.ToString();
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Resets the state to the id field and clears the data; both stay as they are after a
        /// frame until this runs.
        /// </summary>
        public void ResetStateMachine()
        {
            _sq_state = EnumReceiveSubsQuoteState.SubsQuoteId;
            _sq_data.Clear();
        }
    }
	#endregion
}
