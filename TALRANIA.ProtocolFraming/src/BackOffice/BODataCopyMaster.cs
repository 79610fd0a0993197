using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// Chứa thông tin sao chép master datasource của RT assembly
    /// </summary>
    public class BODataCopyMaster : BackOfficeData
    {
        /// <summary>
        /// Sequence "0" and packet type "10". The copy constructor keeps the source fields. A new
        /// instance has no fields.
        /// </summary>
        public BODataCopyMaster(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(10, CultureInfo.InvariantCulture);
        }
        public BODataCopyMaster()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(10, CultureInfo.InvariantCulture);
        }
    }
}
