/*
 * Builds back-office messages of packet type 3 with sequence number "0". The copying constructor
 * keeps the source's Instruct and fields, while the default one starts with none.
 */
using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// RTBO báo trạng thái trở nên disconnect
    /// </summary>
    public class BODataDisconnected : BackOfficeData
    {
        public BODataDisconnected(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(3, CultureInfo.InvariantCulture);
        }
        public BODataDisconnected()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(3, CultureInfo.InvariantCulture);
        }
    }
}
