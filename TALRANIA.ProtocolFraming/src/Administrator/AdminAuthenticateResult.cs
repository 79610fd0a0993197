using System.Globalization;

namespace TALRANIA.ProtocolFraming.Administrator
{
    /// <summary>
    /// Authenticate Result Administrator Request
    /// </summary>
    public class AdminAuthenticateResult: AdminData
    {
        #region Constructors

        /// <summary>
        /// A new instance of an 'Authenticate Result' request
        /// </summary>
        public AdminAuthenticateResult()
            : base(2, AdminDataType.AuthenticateReply)
        {}

        /// <summary>
        /// Override of the AdminData constructor, used for creating an instance
        /// of this class if we already know the type of request received
        /// </summary>
        /// <param name="source">An instance of AdminData</param>
        public AdminAuthenticateResult(AdminData source)
            : base(source)
        {
            // This is written after the base copy, so it wins over the source's type code; the
            // code stamped is AuthenticateReply. The invariant culture keeps the digits culture
            // independent.
            PacketType = ((int)(AdminDataType.AuthenticateReply)).ToString(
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
        /// Gets or sets the string value of the authentication result
        /// </summary>
        public string Result
        {
            // This is the raw text at position 1. No values are checked here, so whatever the
            // sender wrote passes through.
            get { return Fields[1]; }
            set { Fields[1] = value; }
        }
        #endregion
    }
}
