/*
 * Builds back-office messages of packet type 4 with sequence "0". The copying constructor keeps
 * the source's Instruct and fields, and the default one has none.
 */
using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// RTBO báo lỗi
    /// </summary>
    public class BODataError : BackOfficeData
    {
        public BODataError(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(4, CultureInfo.InvariantCulture);
        }
        public BODataError()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(4, CultureInfo.InvariantCulture);
        }
    }
}
