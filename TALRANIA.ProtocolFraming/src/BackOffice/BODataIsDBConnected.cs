using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// Yêu cầu, hỏi trả lời RTBO có kết nối tới lớp Database Engine hay không
    /// </summary>
    public class BODataIsDBConnected : BackOfficeData
    {
        /// <summary>
        /// Sequence "0" and packet type "5", used for both the question and the reply. The copy
        /// constructor keeps the source fields.
        /// </summary>
        public BODataIsDBConnected(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(5, CultureInfo.InvariantCulture);
        }
        public BODataIsDBConnected()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(5, CultureInfo.InvariantCulture);
        }
    }
}
