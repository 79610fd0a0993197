using System.Globalization;

namespace TALRANIA.ProtocolFraming.Administrator
{
    /// <summary>
    /// Administrator LogOn Request
    /// </summary>
    public class AdminLogOn : AdminData
    {
        #region Constructors

        /// <summary>
        /// A new instance of an 'Log On' request
        /// </summary>
        public AdminLogOn()
            : base(3, AdminDataType.LogOn)
        {}

        /// <summary>
        /// Override of the AdminData constructor, used for creating an instance
        /// of this class if we already know the type of request received
        /// </summary>
        /// <param name="source">An instance of AdminData</param>
        public AdminLogOn(AdminData source)
            : base(source)
        {
            // This runs after the base copy, so it overwrites whatever type code the source
            // carried. The invariant culture keeps the code as plain digits under any regional
            // setting.
            PacketType = ((int)(AdminDataType.LogOn)).ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region Instance Properties

        /// <summary>
        /// Gets or sets the string value of the User ID sent by the client.
        /// <remarks>The User Id is a number in the range 000-99</remarks>
        /// </summary>
        public string UserId
        {
            // Indexes 0 to 2 cover the three fields counted in the parameterless constructor. Keep
            // these indexes in step with the message's field order.
            get { return Fields[0]; }
            set { Fields[0] = value; }
        }

        /// <summary>
        /// Gets or sets the string value of the password.
        /// </summary>
        public string Password
        {
            get { return Fields[1]; }
            set { Fields[1] = value; }
        }

        /// <summary>
        /// Gets or sets the terminal id of the administrator sending the log on
        /// request.
        /// </summary>
        public string TerminalId
        {
            get { return Fields[2]; }
            set { Fields[2] = value; }
        }
        #endregion
    }
}
