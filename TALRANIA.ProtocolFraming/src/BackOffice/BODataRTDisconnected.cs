/*
 * Builds back-office messages of packet type 8 with sequence number "0". The copying constructor
 * keeps the source's Instruct and fields, while the default one starts with none.
 */
using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// Trạng thái RTBO ngắt kết nối RT
    /// </summary>
    public class BODataRTDisconnected : BackOfficeData
    {
        public BODataRTDisconnected(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(8, CultureInfo.InvariantCulture);
        }
        public BODataRTDisconnected()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(8, CultureInfo.InvariantCulture);
        }
    }
}
