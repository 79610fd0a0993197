using System.Globalization;
    using System.Collections.ObjectModel;

namespace TALRANIA.ProtocolFraming.Administrator
{
    /// <summary>
    /// SetAuthentication Code Administrator data.
    /// </summary>
    public class AdminSetAuthentication: AdminData
    {
        #region Constructors

        /// <summary>
        /// A new instance of an 'SetAuthentication' data
        /// </summary>
        public AdminSetAuthentication()
            : base(2, AdminDataType.SetAuthenticationCode)
        {}

        /// <summary>
        /// Override of the AdminData constructor, used for creating an instance
        /// of this class if we already know the type of request received
        /// </summary>
        /// <param name="source">An instance of AdminData</param>
        public AdminSetAuthentication(AdminData source)
            : base(source)
        {
            PacketType = ((int)(AdminDataType.SetAuthenticationCode)).ToString(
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
        /// Gets or sets the authentication code
        /// </summary>
        public string AuthCode
        {
            get { return Fields[1]; }
            set { Fields[1] = value; }
        }

        /// <summary>
        /// Gets a collection of strings that are the case information.
        /// </summary>
        public Collection<string> CaseData
        {
            get
            {
                // Case data is every field after the user id and auth code. With 5 fields this
                // yields 3 strings from indexes 2 to 4, and with exactly 2 it is empty. With fewer
                // than 2, the negative array size throws OverflowException.
                string[] caseData = new string[Fields.Count - 2];
                for (int i = 0; i < caseData.Length; i++)
                {
                    caseData[i] = Fields[i + 2];
                }
                // Each read builds a fresh copy, so edits to the returned collection never reach
                // Fields. The fixed-size array behind it rejects Add and Remove.
                return new Collection<string>(caseData);
            }
        }
        #endregion
    }
}
