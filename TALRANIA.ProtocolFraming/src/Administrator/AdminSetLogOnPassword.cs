using System.Globalization;

namespace TALRANIA.ProtocolFraming.Administrator {
    /// <summary>
    /// Set Log On Password Administrator Request
    /// </summary>
    public class AdminSetLogOnPassword:AdminData {

        #region Constructors

        /// <summary>
        /// A new instance of an 'Set Log On Password' request
        /// </summary>
        public AdminSetLogOnPassword()
            : base(4, AdminDataType.SetLogOnPassword) {}

        /// <summary>
        /// Override of the AdminData constructor, used for creating an instance
        /// of this class if we already know the type of request received
        /// </summary>
        /// <param name="source">An instance of AdminData</param>
        public AdminSetLogOnPassword(AdminData source)
            : base(source) {
            // This is set after base(source) copies the fields, so the received type code is
            // replaced with SetLogOnPassword. Formatting with the invariant culture keeps it as
            // plain digits whatever the thread culture.
            PacketType =
                ((int)(AdminDataType.SetLogOnPassword)).ToString(
                    CultureInfo.InvariantCulture);
        }
        #endregion

        #region Instance Properties

        /// <summary>
        /// Gets or sets the string value of the User ID sent by the client.
        /// <remarks>The User Id is a number in the range 000-99</remarks>
        /// </summary>
        public string UserId {
            get { return Fields[0]; }
            set { Fields[0] = value; }
        }

        /// <summary>
        /// Gets or sets the string value of the current log on password
        /// </summary>
        public string Password {
            // The current password sits at index 1 and the new one at index 2. Swapping these
            // indexes would send the old password as the new one.
            get { return Fields[1]; }
            set { Fields[1] = value; }
        }

        /// <summary>
        /// Gets or sets the string value of the new log on password
        /// </summary>
        public string NewPassword {
            get { return Fields[2]; }
            set { Fields[2] = value; }
        }

        /// <summary>
        /// Gets or sets the Terminal Id string of the administrator sending
        /// the request.
        /// </summary>
        public string TerminalId {
            get { return Fields[3]; }
            set { Fields[3] = value; }
        }
        #endregion
    }
}
