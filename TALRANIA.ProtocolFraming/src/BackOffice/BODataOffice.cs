/*
 * Gives a back-office message of packet type 15 named access to thirteen positional string fields,
 * from Instruction at index 0 to UserId at index 12. The parameterless constructor pads the list
 * with empty strings so every property is usable at once. Properties read and write through
 * Fields, which wraps the base's list, so assigned values are what the byte framer writes out in
 * index order.
 */
using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// Cấu trúc bảng OFFICES
    /// </summary>
    public class BODataOffice : BackOfficeData
    {
        /// <summary>
        /// Keeps the source's Instruct and fields, then forces sequence "0" and type 15. The fields
        /// are not padded, so the source must carry at least thirteen for every property to work.
        /// </summary>
        public BODataOffice(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(15, CultureInfo.InvariantCulture);
        }
        public BODataOffice()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(15, CultureInfo.InvariantCulture);
            // Thirteen empty slots, matching the indexes 0 through 12 used below.
            for (int i = 0; i < 13; i++)
                Fields.Add("");
        }

        public string Instruction
        {
            get { return Fields[0]; }
            set { Fields[0] = value; }
        }

        public string OfficeId
        {
            get { return Fields[1]; }
            set { Fields[1] = value; }
        }

        public string OfficeName
        {
            get { return Fields[2]; }
            set { Fields[2] = value; }
        }

        public string Address
        {
            get { return Fields[3]; }
            set { Fields[3] = value; }
        }

        public string City
        {
            get { return Fields[4]; }
            set { Fields[4] = value; }
        }

        public string Country
        {
            get { return Fields[5]; }
            set { Fields[5] = value; }
        }

        public string Zip
        {
            get { return Fields[6]; }
            set { Fields[6] = value; }
        }

        public string Phone
        {
            get { return Fields[7]; }
            set { Fields[7] = value; }
        }

        public string Fax
        {
            get { return Fields[8]; }
            set { Fields[8] = value; }
        }

        public string Email
        {
            get { return Fields[9]; }
            set { Fields[9] = value; }
        }

        public string Manager
        {
            get { return Fields[10]; }
            set { Fields[10] = value; }
        }

        public string PaymentInstruction
        {
            get { return Fields[11]; }
            set { Fields[11] = value; }
        }

        public string UserId
        {
            get { return Fields[12]; }
            set { Fields[12] = value; }
        }
    }
}
