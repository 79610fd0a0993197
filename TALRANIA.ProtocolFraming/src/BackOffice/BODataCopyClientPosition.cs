using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// Chứa thông tin sao chép Position datasource của RT assembly
    /// </summary>
    public class BODataCopyClientPosition : BackOfficeData
    {
        /// <summary>
        /// Sequence "0" and packet type "11". The copy constructor keeps the source fields. A new
        /// instance has no fields.
        /// </summary>
        public BODataCopyClientPosition(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(11, CultureInfo.InvariantCulture);
        }
        public BODataCopyClientPosition()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(11, CultureInfo.InvariantCulture);
        }
    }
}
