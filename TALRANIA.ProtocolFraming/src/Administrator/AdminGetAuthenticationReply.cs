using System.Globalization;

namespace TALRANIA.ProtocolFraming.Administrator
{
    /// <summary>
    /// Get Authentication Reply Administrator Data
    /// </summary>
    public class AdminGetAuthenticationReply: AdminData
    {
        #region Constructors

        /// <summary>
        /// A new instance of an 'Get Authentication Reply' data
        /// </summary>
        public AdminGetAuthenticationReply()
            : base(2, AdminDataType.GetAuthenticationCodeReply)
        {}

        /// <summary>
        /// Override of the AdminData constructor, used for creating an instance
        /// of this class if we already know the type that we are dealing with.
        /// </summary>
        /// <param name="source">An instance of AdminData</param>
        public AdminGetAuthenticationReply(AdminData source)
            : base(source)
        {
            // This replaces the source's type code after the base copy with
            // GetAuthenticationCodeReply. It is formatted with the invariant culture so it never
            // depends on the thread culture.
            PacketType = ((int)(AdminDataType.GetAuthenticationCodeReply)).
                ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region Instance Properties

        /// <summary>
        /// Gets or sets the string value of the User ID sent by the client.
        /// <remarks>The User Id is a number in the range 000-99</remarks>
        /// </summary>
        public string UserId
        {
            get { return Fields[0]; }
            set { Fields[0] = value; }
        }

        /// <summary>
        /// Gets or sets the authentication code
        /// </summary>
        public string AuthCode
        {
            // The code travels at index 1, after the user id. It is stored and returned as text
            // with no length or format check.
            get { return Fields[1]; }
            set { Fields[1] = value; }
        }
        #endregion
    }
}
