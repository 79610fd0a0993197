/*
 * Builds back-office messages of packet type 6 with sequence "0". The copying constructor keeps
 * the source's Instruct and fields, while the default one has none.
 */
using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// RTBO thông báo giữ kết nối RT
    /// </summary>
    public class BODataRTConnected : BackOfficeData
    {
        public BODataRTConnected(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(6, CultureInfo.InvariantCulture);
        }
        public BODataRTConnected()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(6, CultureInfo.InvariantCulture);
        }
    }
}
