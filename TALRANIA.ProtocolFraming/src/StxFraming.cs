using System;
using System.IO;
using System.Text;
using TALRANIA.ProtocolFraming.BackOffice;

namespace TALRANIA.ProtocolFraming
{
    /// <summary>
    /// The RT and MI wire form, the layout BackOfficeFraming reads:
    /// prefix STX sequence STX packet-type STX (field STX)* ETX, in UTF-8. Fields may hold any
    /// character but STX and ETX, so '|' and '\r' pass through.
    /// A header (prefix STX digits STX digits STX) starts a new frame wherever it appears: a frame
    /// cut short by one is dropped, and the new frame is read whole.
    /// </summary>
    public abstract class StxFraming
    {
        private const char cSTX = '\u0002';
        private const char cETX = '\u0003';

        private readonly string _prefix;
        // The text since the last STX or ETX.
        private readonly StringBuilder _token = new StringBuilder();
        // The frame being read, null outside a frame.
        private BackOfficeData _frame;
        // Header matcher: 0 looking for the prefix, 1 reading the sequence, 2 the packet type.
        private int _header;
        private string _sequence;

        public event EventHandler<NewFrameEventArgs> OnNewFrame;

        protected StxFraming(string prefix)
        {
            _prefix = prefix;
        }

        /// <summary>A typed copy of a received frame, chosen by its packet type.</summary>
        protected abstract BackOfficeData Retype(BackOfficeData frame);

        public void ResetStateMachine()
        {
            _token.Clear();
            _frame = null;
            _header = 0;
        }

        /// <summary>
        /// Reads one character. Returns true while a frame is being read and false once it has
        /// ended (or outside a frame).
        /// </summary>
        public bool ProcessStream(char dataByte)
        {
            if (dataByte == cETX)
            {
                var frame = _frame;
                ResetStateMachine();
                if (frame != null)
                    OnNewFrame?.Invoke(this, new NewFrameEventArgs(Retype(frame)));
                return false;
            }
            if (dataByte != cSTX)
            {
                _token.Append(dataByte);
                return _frame != null;
            }

            string token = _token.ToString();
            _token.Clear();
            _frame?.AddField(token);
            MatchHeader(token);
            return _frame != null;
        }

        private void MatchHeader(string token)
        {
            bool digits = token.Length > 0;
            foreach (char c in token)
                digits &= c >= '0' && c <= '9';

            if (_header == 1 && digits)
            {
                _sequence = token;
                _header = 2;
            }
            else if (_header == 2 && digits)
            {
                _frame = new BackOfficeData { SequenceNumber = _sequence, PacketType = token };
                _header = 0;
            }
            else
                _header = token.EndsWith(_prefix, StringComparison.Ordinal) ? 1 : 0;
        }

        /// <summary>The frame as bytes, ready for the socket.</summary>
        protected byte[] Write(BackOfficeData data)
        {
            var ms = new MemoryStream();
            WriteText(ms, _prefix);
            WriteText(ms, data.SequenceNumber);
            WriteText(ms, data.PacketType);
            foreach (string field in data.Fields)
                WriteText(ms, field);
            ms.WriteByte((byte)cETX);
            return ms.ToArray();
        }

        private static void WriteText(MemoryStream ms, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
            ms.Write(bytes, 0, bytes.Length);
            ms.WriteByte((byte)cSTX);
        }
    }
}
