/*
 * Builds back-office messages of packet type 2 with sequence "0". The copying constructor keeps
 * the source's Instruct and fields, while the default one has none.
 */
using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// RTBO heartbeat
    /// </summary>
    public class BODataHeartbeat : BackOfficeData
    {
        public BODataHeartbeat(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(2, CultureInfo.InvariantCulture);
        }
        public BODataHeartbeat()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(2, CultureInfo.InvariantCulture);
        }
    }
}
