using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// Chứa thông tin sao chép giá đóng cửa toàn bộ datasource của RT assembly
    /// </summary>
    public class BODataCopyClosePrice : BackOfficeData
    {
        /// <summary>
        /// Sequence "0" and packet type "13". The copy constructor keeps the source fields. A new
        /// instance has no fields.
        /// </summary>
        public BODataCopyClosePrice(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(13, CultureInfo.InvariantCulture);
        }
        public BODataCopyClosePrice()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(13, CultureInfo.InvariantCulture);
        }
    }
}
