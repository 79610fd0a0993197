/*
 * Reads and writes pipe- and semicolon-delimited trade lines. ProcessStream appends each character
 * to the current state's field in a TradeFrameData and moves on at that field's delimiter. The
 * delimiter is '|' after the status and code, and ';' after the date and the ten values that
 * follow. A '\r' or ';' while reading the average price completes the frame and raises OnNewFrame
 * with a clone. CreateFrame builds the same line with an "IQP|2" prefix and a "\r\n" ending, but
 * the parsing states start at the status field and have none for that prefix.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using TALRANIA.ProtocolFraming;

namespace TALRANIA.ProtocolFraming.IqpFraming
{
    public class IqpFramingTrade : FramingStuffs, IFraming
    {

		//This is the internal structure that keeps a copy of the data frame being
		//processed through the state machine as the data bytes are arriving
		private TradeFrameData _TradeData;
        //Event arguments holding the current data frame.
        private TradeEventArgs _TradeEArgs;
        //The state we are currently at within the state machine
		private EnumReceiveTradeState _trade_state;


        #region CLASS EVENT
        public event EventHandler<NewFrameEventArgs> OnNewFrame;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// The setter casts, so anything but a TradeFrameData throws InvalidCastException; the
        /// parser then fills the assigned object.
        /// </summary>
        public IFramingData FramingData
        {
            get { return _TradeData; }
            set { _TradeData = (TradeFrameData)value; }
        }
        #endregion

        #region PRIVATE ENUMS
        /// <summary>
        /// Declared in wire order. Each state names the field that characters are appended to until
        /// its delimiter arrives.
        /// </summary>
        private enum EnumReceiveTradeState
			{ 
				TradeStatus,
				TradeCode,
				TradeDate,
				TradeTime,
				TradeNumber,
				TradeCommand,
				TradePrice,
				TradeVolume,
				TradeBuyer,
				TradeBuyerType,
				TradeSeller,
				TradeSellerType,
            TradeChange,
            TradeAveragePrice
		};
        #endregion

        #region PRIVATE ENUMS
        private enum EnumTradeCommand
        {
            Matched,
            Withdrawn
        };
        #endregion

        #region FRAME FUNCTIONS
        public void InitStateMachine()
        {
            // Must run before ResetStateMachine or ProcessStream, which use _TradeData. Its string
            // fields stay null until the first Clear, though += on a null string still yields just
            // the appended character.
            _TradeData = new TradeFrameData();
            _TradeEArgs = new TradeEventArgs(_TradeData);
        }

        public void ResetStateMachine()
        {
            // Restarts at the status field and empties every field so appends begin from "".
            _trade_state = EnumReceiveTradeState.TradeStatus;
            _TradeData.Clear();
        }

        public bool ProcessStream(char dataByte)
        {			
		// A '\r' is skipped without being stored in every state except the last, where it ends the
		// frame.
		if (dataByte.Equals ('\r') && (_trade_state != EnumReceiveTradeState.TradeAveragePrice))
			return false;
		switch (_trade_state) 
		     {	
			case EnumReceiveTradeState.TradeStatus:
				if (dataByte.Equals ('|'))
					_trade_state = EnumReceiveTradeState.TradeCode; 
				else _TradeData.Status += dataByte;
					// Each field state returns true while a frame is in progress, whether the
					// character was stored or was the delimiter.
					return true;			
			case EnumReceiveTradeState.TradeCode:
				if (dataByte.Equals ('|'))
				  _trade_state = EnumReceiveTradeState.TradeDate;
				else _TradeData.Code += dataByte;
				    return true;			
			case EnumReceiveTradeState.TradeDate:
				if (dataByte.Equals (';'))
				   _trade_state = EnumReceiveTradeState.TradeTime;
				else _TradeData.TradeData.Date += dataByte;
				    return true;			
			case EnumReceiveTradeState.TradeTime:
				if (dataByte.Equals (';'))
				        _trade_state = EnumReceiveTradeState.TradeNumber;
				else  _TradeData.TradeData.Time += dataByte;
				     return true;
				
			case EnumReceiveTradeState.TradeNumber:
				if (dataByte.Equals (';'))
				         _trade_state = EnumReceiveTradeState.TradeCommand;
				else _TradeData.TradeData.TradeNumber += dataByte;
				      return true;			
			case EnumReceiveTradeState.TradeCommand:
				if (dataByte.Equals (';'))
				         _trade_state = EnumReceiveTradeState.TradePrice;
				else  _TradeData.TradeData.TradeCommand += dataByte;
				        return true;			
			case EnumReceiveTradeState.TradePrice:
				if (dataByte.Equals (';'))
				        _trade_state = EnumReceiveTradeState.TradeVolume; 
				else  _TradeData.TradeData.Price += dataByte;
				        return true;
			case EnumReceiveTradeState.TradeVolume:
                if (dataByte.Equals(';'))
                    _trade_state = EnumReceiveTradeState.TradeBuyer; 
				else  _TradeData.TradeData.Volume += dataByte;
				        return true;			
			case EnumReceiveTradeState.TradeBuyer:
				if (dataByte.Equals (';'))
				          _trade_state = EnumReceiveTradeState.TradeBuyerType; 
				else _TradeData.TradeData.Buyer += dataByte;
				        return true;			
			case EnumReceiveTradeState.TradeBuyerType:
				if (dataByte.Equals (';'))
				        _trade_state = EnumReceiveTradeState.TradeSeller; 
				else _TradeData.TradeData.BuyerType += dataByte;
				        return true;			
			case EnumReceiveTradeState.TradeSeller:
				 
				if (dataByte.Equals (';'))
				          _trade_state = EnumReceiveTradeState.TradeSellerType; 
				else _TradeData.TradeData.Seller += dataByte;
				        return true;			
			case EnumReceiveTradeState.TradeSellerType:
				if (dataByte.Equals (';'))
				        _trade_state = EnumReceiveTradeState.TradeChange; 
				else _TradeData.TradeData.SellerType += dataByte;
				        return true;			
			case EnumReceiveTradeState.TradeChange:
				if (dataByte.Equals (';'))
				        _trade_state = EnumReceiveTradeState.TradeAveragePrice;
				else _TradeData.TradeData.Change += dataByte;
				        return true;
            case EnumReceiveTradeState.TradeAveragePrice:
                // The handler gets a TradeEventArgs around a clone, so a later ResetStateMachine
                // clearing _TradeData leaves it intact. The state stays at TradeAveragePrice and
                // the data is not cleared, so the caller must reset before the next frame.
                // Otherwise following characters, such as the '\n' that CreateFrame puts after
                // '\r', are added to AveragePrice.
                if (dataByte.Equals('\r'))
                {
                    _TradeEArgs.TradeData = _TradeData;
                    if (OnNewFrame != null)
                        OnNewFrame(this, new TradeEventArgs(_TradeData.Clone()));
                    return false;
                }
                // ';' completes the frame the same way as '\r' and also returns false.
                if (dataByte.Equals(';'))
                {
                    _TradeEArgs.TradeData = _TradeData;
                    if (OnNewFrame != null)
                        OnNewFrame(this, new TradeEventArgs(_TradeData.Clone()));
                    return false;
                }
                _TradeData.TradeData.AveragePrice += dataByte;
				  return true;			
			}
		// Only reached for a state value outside the enum.
		return false;		
        }

        public string CreateFrame(IFramingData frameData)
        {
            string framestr;
            var data = (TradeFrameData)frameData;
            // The cast throws InvalidCastException for other IFramingData types. Example: Status
            // "1", Code "ABC" and all trade values empty give "IQP|2|1|ABC|" followed by eleven
            // ';' and "\r\n". The prefix equals TradeFrameData.Header.
            framestr = "IQP|2";
            framestr += "|" + data.Status ;
            framestr += '|' + data.Code ;
            framestr += '|' + data.TradeData.Date;
            framestr += ';' + data.TradeData.Time ;
            framestr += ';' + data.TradeData.TradeNumber ;
            framestr += ';' + data.TradeData.TradeCommand ;
            framestr += ';' + data.TradeData.Price ;
            framestr += ';' + data.TradeData.Volume ;
            framestr += ';' + data.TradeData.Buyer ;
            framestr += ';' + data.TradeData.BuyerType ;
            framestr += ';' + data.TradeData.Seller ;
            framestr += ';' + data.TradeData.SellerType ;
            framestr += ';' + data.TradeData.Change ;
            framestr += ';' + data.TradeData.AveragePrice ;
            framestr += "\r\n";

            return framestr;
        }

        public byte[] CreateFrame(IFramingData frameData, int dummy)
        {
            // The same text as CreateFrame(frameData), encoded as UTF-8; the int argument is not
            // used.
            return Encoding.UTF8.GetBytes(CreateFrame(frameData));
        }


        #endregion

        #region CHILD FRAMINGS
        public Collection<IFraming> ChildFramings
        {
            // No nested framers.
            get { return null; }
        }
        #endregion
    }
}
