using System.Globalization;

namespace TALRANIA.ProtocolFraming.Administrator
{
    /// <summary>
    /// Set Log On Password Reply Administrator Request
    /// </summary>
    public class AdminSetLogOnPasswordReply: AdminData
    {

        #region Constructors

        /// <summary>
        /// A new instance of an 'Set Log On Password Reply' request
        /// </summary>
        public AdminSetLogOnPasswordReply()
            : base(2, AdminDataType.SetLogOnPasswordReply)
        {}

        /// <summary>
        /// Override of the AdminData constructor, used for creating an instance
        /// of this class if we already know the type of request received
        /// </summary>
        /// <param name="source">An instance of AdminData</param>
        public AdminSetLogOnPasswordReply(AdminData source)
            : base(source)
        {
            // This overrides the type code copied from the source, so a generic message received
            // under any type is relabelled as a set log on password reply. The invariant culture
            // fixes the digit format.
            PacketType = ((int)(AdminDataType.SetLogOnPasswordReply )).ToString(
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
        /// Gets or sets the string value of the result of changing the password
        /// 0 successful
        /// 1 Unsuccessful
        /// </summary>
        public string Result
        {
            // This is kept as raw text, so the summary's codes "0" and "1" are compared as
            // strings, not numbers.
            get { return Fields[1]; }
            set { Fields[1] = value; }
        }
        #endregion
    }
}
