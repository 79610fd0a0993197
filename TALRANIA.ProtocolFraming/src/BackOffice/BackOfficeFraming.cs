/*
 * Turns a character stream into back-office messages, and messages back into bytes. ProcessStream
 * walks a state machine that waits for an "RT" or "BO" marker, so "RTBO" is accepted too. It then
 * collects the sequence number, packet type and fields, each closed by STX, until ETX ends the
 * frame and an event hands out a copy. CreateFrame(frameData, int) writes the same layout.
 * InitStateMachine must run before ResetStateMachine or ProcessStream, since both use the shared
 * _data object.
 */
using System;
using System.IO;
using System.Text;
using TALRANIA.ProtocolFraming;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// Hàm của lớp Frame
    /// </summary>
    public class BackOfficeFraming : BackOfficeCommonFraming, IFraming
    {
        #region PRIVATE ENUMS
        /// <summary>
        /// One state per marker letter seen so far, then one per frame section. Any section returns
        /// to stIdle on ETX.
        /// </summary>
        private enum eRTBOFramingState { stIdle, stR, stT, stB, stO, stSequenceNumber, stPacketType, stData };
        #endregion

        #region PRIVATE CONSTANTS
        // STX: Start of Text
        private const Byte cSTX = 0x02;
        // ETX: End of Text
        private const Byte cETX = 0x03;
        #endregion

		#region PRIVATE MEMBERS
        // Data frame cho hàm Frame
		private BackOfficeData _data;
        // Data raw lưu trữ thông tin trong 1 trường
		private string _dataraw;
        // trạng thái hiện tại của Frame
		private eRTBOFramingState rtbo_state;
		#endregion

		#region EVENTS
        // EventHandler cho việc báo tin nhắn mới được nhận
        public event EventHandler<NewFrameEventArgs> OnNewFrame;
        // EventHandler cho tin nhắn đặc biệt: client id được gán
        public event EventHandler<NewFrameEventArgs> OnSubsClientIdFrame;
		#endregion

		#region PROPERTIES
		/// <summary>
		/// Returns the message being assembled, not a copy. Assignments are ignored, so the framer
		/// always parses into its own object.
		/// </summary>
		public IFramingData FramingData 
		{
			get { return _data; }
			set { }
		}
		#endregion

		#region FRAME FUNCTIONS
        /// <summary>
        /// Khởi tạo đối tượng Framing
        /// </summary>
		public void InitStateMachine ()
		{
			// Creates the shared message object; until this runs, _data is null and
			// ResetStateMachine or ProcessStream throw NullReferenceException.
			_data = new BackOfficeData();
		}
		
		/// <summary>
		/// Đặt lại các biến trạng thái của đối tượng Framing
		/// </summary>
		public void ResetStateMachine ()
		{
			// Empties the partial message and goes back to waiting for a marker. _dataraw is not
			// touched here; it is reset when a packet type is closed.
			_data.Clear();
			rtbo_state = eRTBOFramingState.stIdle;
		}
		
		/// <summary>
		/// Xử lý cho frame RTBO
		/// </summary>
		/// <param name="dataByte">byte dữ liệu</param>
		/// <returns>luôn trả về false</returns>
		public bool ProcessStream (char dataByte)
		{
            // Takes one character per call. Example input: "RTBO" STX "0" STX "1" STX "u1" STX
            // "pc" STX ETX. R, T, B and O pass through stR, stT, stB and stO, then STX clears
            // _data. The result is sequence "0", type "1" and fields "u1" and "pc", and ETX raises
            // OnNewFrame.
            switch (rtbo_state)
            {
                case eRTBOFramingState.stIdle:
                    // Instruct restarts on every character seen while idle, so only the marker
                    // letters of the current attempt are kept.
                    _data.Instruct = "";
                    if (dataByte == 'R')
                    {
                        rtbo_state = eRTBOFramingState.stR;
                        _data.Instruct += dataByte;
                    }
                    else if (dataByte == 'B')
                    {
                        rtbo_state = eRTBOFramingState.stB;
                        _data.Instruct += dataByte;
                    }
                    break;
                case eRTBOFramingState.stR:
                    // A repeated 'R' keeps the state at stR, so "RRT" still counts as the marker;
                    // any other letter drops back to idle.
                    if (dataByte == 'T')
                    {
                        rtbo_state = eRTBOFramingState.stT;
                        _data.Instruct += dataByte;
                    }
                    else if (dataByte != 'R')
                    {
                        rtbo_state = eRTBOFramingState.stIdle;
                    }
                    break;
                case eRTBOFramingState.stT:
                    if (dataByte == cSTX)
                    {
                        // Clearing sets SequenceNumber and PacketType to "" so the += appends
                        // below start fresh. It also empties Instruct and any earlier fields, so
                        // emitted messages carry an empty Instruct.
                        _data.Clear();
                        rtbo_state = eRTBOFramingState.stSequenceNumber;
                    }
                    else if (dataByte == 'R')
                    {
                        rtbo_state = eRTBOFramingState.stR;
                        _data.Instruct += dataByte;
                    }
                    else if (dataByte == 'B')
                    {
                        rtbo_state = eRTBOFramingState.stB;
                        _data.Instruct += dataByte;
                    }
                    else
                        rtbo_state = eRTBOFramingState.stIdle;
                    break;

                case eRTBOFramingState.stB:
                    // After 'B', only 'O' continues the marker. 'R' restarts at stR, so "BRT" is
                    // accepted as an "RT" marker.
                    if (dataByte == 'O')
                    {
                        rtbo_state = eRTBOFramingState.stO;
                        _data.Instruct += dataByte;
                    }
                    else if (dataByte == 'R')
                    {
                        rtbo_state = eRTBOFramingState.stR;
                        _data.Instruct += dataByte;
                    }
                    else
                        rtbo_state = eRTBOFramingState.stIdle;
                    break;
                case eRTBOFramingState.stO:
                    if (dataByte == cSTX)
                    {
                        _data.Clear();
                        rtbo_state = eRTBOFramingState.stSequenceNumber;
                    }
                    else if (dataByte == 'R')
                    {
                        rtbo_state = eRTBOFramingState.stR;
                    }
                    else
                        rtbo_state = eRTBOFramingState.stIdle;
                    break;
                case eRTBOFramingState.stSequenceNumber:
                    // ETX before the packet type abandons the frame without an event; the partial
                    // data stays in _data until the next marker's STX clears it.
                    if (dataByte == cSTX)
                    {
                        rtbo_state = eRTBOFramingState.stPacketType;
                    }
                    else
                        if (dataByte == cETX)
                        {
                            rtbo_state = eRTBOFramingState.stIdle;
                        }
                        else
                            _data.SequenceNumber += dataByte;
                    break;
                case eRTBOFramingState.stPacketType:
                    if (dataByte == cSTX)
                    {
                        _dataraw = "";
                        rtbo_state = eRTBOFramingState.stData;
                    }
                    else
                        if (dataByte == cETX)
                        {
                            rtbo_state = eRTBOFramingState.stIdle;
                        }
                        else
                            _data.PacketType += dataByte;
                    break;
                case eRTBOFramingState.stData:
                    if (dataByte == cSTX)
                    {
                        // STX closes the current field, so an empty string between two STX becomes
                        // an empty field rather than being skipped.
                        _data.AddField(_dataraw);
                        _dataraw = "";
                    }
                    else
                        if (dataByte == cETX)
                        {
                            // Text after the last STX is dropped at ETX; CreateFrame(frameData,
                            // int) ends every field with STX, so its output loses nothing here.
                            // Packet type "0" goes to OnSubsClientIdFrame and any other type to
                            // OnNewFrame. Each handler gets a new BackOfficeData from the copying
                            // constructor, so later characters do not change it. With no
                            // subscriber the frame is discarded.
                            if (_data.PacketType == "0")
                            {
                                if (OnSubsClientIdFrame != null)
                                    this.OnSubsClientIdFrame(this, new NewFrameEventArgs(new BackOfficeData(_data)));
                            }
                            else
                            {
                                if (OnNewFrame != null)
                                    this.OnNewFrame(this, new NewFrameEventArgs(new BackOfficeData(_data)));
                            }
                            rtbo_state = eRTBOFramingState.stIdle;
                        }
                        else
                            _dataraw += dataByte;
                    break;
                default:
                    rtbo_state = eRTBOFramingState.stIdle;
                    break;
            }
			// The result is always false, whatever state was reached.
			return false;
		}
		
		/// <summary>
		/// Tạo frame dạng string
		/// </summary>
		/// <param name="frameData">data frame</param>
		/// <returns>string frame</returns>
		public string CreateFrame (IFramingData frameData)
		{
			// Only casts the argument, so a value that is not BackOfficeData throws
			// InvalidCastException, then returns an empty string. Byte output comes from the
			// overload below.
			var data = (BackOfficeData)frameData;            
            // Do nothing
            return "";
		}
		#endregion

		#region CHILD FRAMINGS

        public System.Collections.ObjectModel.Collection<IFraming> ChildFramings
		{
			get { return null; }
		}
		
		#endregion
	
        /// <summary>
        /// Tạo frame dạng byte[]
        /// </summary>
        /// <param name="frameData">dữ liệu frame</param>
        /// <param name="dummy">ko có nghĩa gì</param>
        /// <returns>byte[] biểu diễn bản tin</returns>
		public byte[] CreateFrame(IFramingData frameData, int dummy)
		{
			// The as-cast yields null for other types, which then fails at the first member access
			// below.
			var data = frameData as BackOfficeData;
			var ms = new MemoryStream();
			ms.Write(System.Text.Encoding.UTF8.GetBytes("RTBO"), 0, 4);
			ms.WriteByte(cSTX);
			ms.Write(System.Text.Encoding.UTF8.GetBytes(data.SequenceNumber), 0, data.SequenceNumber.Length);
			ms.WriteByte(cSTX);
			ms.Write(System.Text.Encoding.UTF8.GetBytes(data.PacketType), 0, data.PacketType.Length);
			ms.WriteByte(cSTX);
			
			// Every field is followed by STX, including the last, and one ETX closes the frame. A
			// BODataReady with UserId "u1" and ComputerName "pc" gives "RTBO" STX "0" STX "1" STX
			// "u1" STX "pc" STX ETX.
			for (int i = 0; i <= data.DataLength-1; i++)
			{
                var fieldBytes = System.Text.Encoding.UTF8.GetBytes(data.Fields[i]);
                ms.Write(fieldBytes, 0, fieldBytes.Length);
                ms.WriteByte(cSTX);
			}
			ms.WriteByte(cETX);
            var dataframebyte = new byte[ms.Length];
			ms.Seek(0, System.IO.SeekOrigin.Begin);
            ms.Read(dataframebyte, 0, (int)ms.Length);
			ms.Close();
            return dataframebyte;
        }

	}
}
