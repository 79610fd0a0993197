using System.Globalization;

namespace TALRANIA.ProtocolFraming.Administrator
{
    /// <summary>
    /// SetAuthentication Reply Administrator data.
    /// </summary>
    public class AdminSetAuthenticationReply: AdminData
    {
        #region Constructors

        /// <summary>
        /// A new instance of an 'SetAuthentication Reply' data
        /// </summary>
        public AdminSetAuthenticationReply()
            : base(2, AdminDataType.SetAuthenticationCodeReply)
        {}

        /// <summary>
        /// Override of the AdminData constructor, used for creating an instance
        /// of this class if we already know the type of request received
        /// </summary>
        /// <param name="source">An instance of AdminData</param>
        public AdminSetAuthenticationReply(AdminData source)
            : base(source)
        {
            // This runs after the base copy, so the source's type code is replaced with
            // SetAuthenticationCodeReply. The invariant culture keeps the number format
            // independent of the current culture.
            PacketType = ((int)(AdminDataType.SetAuthenticationCodeReply)).
                ToString(
                CultureInfo.InvariantCulture);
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
        /// Gets or sets the result
        /// </summary>
        public string Result
        {
            // This is raw text at position 1, after the user id. No meaning is given to its values
            // here, so any text passes through unchanged.
            get { return Fields[1]; }
            set { Fields[1] = value; }
        }
        #endregion
    }
}
