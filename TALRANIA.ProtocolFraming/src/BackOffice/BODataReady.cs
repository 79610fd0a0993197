/*
 * Builds a back-office message of packet type 1 whose two fields hold a user id (index 0) and a
 * computer name (index 1).
 */
using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// RTBO đã sẵn sàng để truyền tin nhắn
    /// </summary>
    public class BODataReady : BackOfficeData
    {
        public BODataReady(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(1, CultureInfo.InvariantCulture);
        }
        public BODataReady()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(1, CultureInfo.InvariantCulture);
            // Two empty slots so UserId and ComputerName can be set straight away. The copying
            // constructor adds none and relies on the source's fields.
            for (int i = 0; i < 2; i++) 
                Fields.Add("");
        }

        public string UserId
        {
            get { return Fields[0]; }
            set { Fields[0] = value; }
        }

        public string ComputerName
        {
            get { return Fields[1]; }
            set { Fields[1] = value; }
        }
    }
}
