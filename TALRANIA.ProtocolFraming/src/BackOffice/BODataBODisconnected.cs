/*
 * Builds back-office messages of packet type 9 with sequence number "0". The copying constructor
 * keeps the source's Instruct and fields, and the default one starts with no fields.
 */
using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// Trạng thái RTBO ngắt kết nối BO
    /// </summary>
    public class BODataBODisconnected : BackOfficeData
    {
        public BODataBODisconnected(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(9, CultureInfo.InvariantCulture);
        }
        public BODataBODisconnected()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(9, CultureInfo.InvariantCulture);
        }
    }
}
