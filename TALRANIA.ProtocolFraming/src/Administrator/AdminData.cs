using System.Globalization;
using TALRANIA.ProtocolFraming.BackOffice;

namespace TALRANIA.ProtocolFraming.Administrator
{
    /// <summary>
    /// Packet type numbers of the administrator frames.
    /// </summary>
    public enum AdminDataType
    {
        LogOn = 1,
        AuthenticateReply = 2,
        GetAuthenticationCodeReply = 3,
        SetAuthenticationCode = 4,
        SetAuthenticationCodeReply = 5,
        SetLogOnPassword = 6,
        SetLogOnPasswordReply = 7
    }

    /// <summary>
    /// Base of the administrator frames: a BackOfficeData, so BackOfficeFraming reads and writes
    /// it.
    /// </summary>
    public class AdminData : BackOfficeData
    {
        /// <summary>
        /// Makes fieldCount empty fields, so the typed properties can be read at once, and stamps
        /// the packet type.
        /// </summary>
        public AdminData(int fieldCount, AdminDataType type)
        {
            SequenceNumber = "0";
            PacketType = ((int)type).ToString(CultureInfo.InvariantCulture);
            for (int i = 0; i < fieldCount; i++)
                AddField("");
        }

        /// <summary>
        /// Copies every field of a received frame; the typed subclass then sets its packet type.
        /// </summary>
        public AdminData(BackOfficeData source)
            : base(source)
        {
        }
    }
}
