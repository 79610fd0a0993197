using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// Chứa thông tin sao chép transaction datasource của RT assembly
    /// </summary>
    public class BODataCopyTransaction : BackOfficeData
    {
        /// <summary>
        /// Sequence "0" and packet type "12". The copy constructor keeps the source fields. A new
        /// instance has no fields.
        /// </summary>
        public BODataCopyTransaction(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(12, CultureInfo.InvariantCulture);
        }
        public BODataCopyTransaction()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(12, CultureInfo.InvariantCulture);
        }
    }
}
