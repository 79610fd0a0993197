/*
 * Gives a back-office message of packet type 14 named access to fourteen positional string fields.
 * The parameterless constructor pads the field list to fourteen empty strings, so every property
 * index from 0 to 13 is valid. Each property reads or writes one slot through Fields, which wraps
 * the base's list. The values set here are therefore the ones CreateFrame(frameData, int)
 * serializes, in index order.
 */
using System;
using System.Globalization;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// Class chứa dữ liệu RT Assembly gửi lên server khi thêm, xóa, sửa 1 company
    /// </summary>
    public class BODataCompany : BackOfficeData
    {
        /// <summary>
        /// Copies Instruct and fields from a received message, then forces sequence "0" and type
        /// 14. No padding happens here, so if the source has fewer than fourteen fields, properties
        /// past its last index throw ArgumentOutOfRangeException.
        /// </summary>
        public BODataCompany(BackOfficeData source)
            : base(source)
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(14, CultureInfo.InvariantCulture);
        }
        public BODataCompany()
        {
            SequenceNumber = "0";
            PacketType = Convert.ToString(14, CultureInfo.InvariantCulture);
            // Fourteen slots, one per property: Instruction is slot 0 and UserId is slot 13, the
            // last field written on the wire.
            for (int i = 0; i < 14; i++)
                Fields.Add("");
        }

        public string Instruction
        {
            get { return Fields[0]; }
            set { Fields[0] = value; }
        }

        public string Id
        {
            get { return Fields[1]; }
            set { Fields[1] = value; }
        }

        public string Code
        {
            get { return Fields[2]; }
            set { Fields[2] = value; }
        }

        public string Name
        {
            get { return Fields[3]; }
            set { Fields[3] = value; }
        }

        public string Nickname
        {
            get { return Fields[4]; }
            set { Fields[4] = value; }
        }

        public string Address
        {
            get { return Fields[5]; }
            set { Fields[5] = value; }
        }

        public string Director
        {
            get { return Fields[6]; }
            set { Fields[6] = value; }
        }

        public string MaxLogOnEntry
        {
            get { return Fields[7]; }
            set { Fields[7] = value; }
        }

        public string PasswordCharacterType
        {
            get { return Fields[8]; }
            set { Fields[8] = value; }
        }

        /// <summary>
        /// The minimum password length, at field index 9.
        /// </summary>
        public string MinimumPasswordLengt
        {
            get { return Fields[9]; }
            set { Fields[9] = value; }
        }

        public string ChangePasswordAtFirstLogOn
        {
            get { return Fields[10]; }
            set { Fields[10] = value; }
        }

        public string PasswordExpiredDays
        {
            get { return Fields[11]; }
            set { Fields[11] = value; }
        }

        public string PasswordExpireLevel
        {
            get { return Fields[12]; }
            set { Fields[12] = value; }
        }

        public string UserId
        {
            get { return Fields[13]; }
            set { Fields[13] = value; }
        }

    }
}
