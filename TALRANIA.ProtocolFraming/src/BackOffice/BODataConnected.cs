/*
 * Builds back-office messages of packet type 7 with sequence number "0". The copying constructor
 * keeps the source's Instruct and fields, while the default one starts with no fields.
 */
using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// RTBO báo trạng thái tiếp tục giữ kết nối
    /// </summary>
    public class BODataConnected : BackOfficeData
    {
        public BODataConnected(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(7, CultureInfo.InvariantCulture);
        }
        public BODataConnected()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(7, CultureInfo.InvariantCulture);
        }
    }
}
