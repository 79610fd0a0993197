using System;

namespace TALRANIA.ProtocolFraming
{
    /// <summary>
    /// Holds information about a new frame event.
    /// </summary>
    public class NewFrameEventArgs : EventArgs
    {
        /// <summary>
        /// Framing data of the frame.
        /// </summary>
        private IFramingData _Data;

        /// <summary>
        /// Initializes a new NewFrameEventArgs instance..
        /// </summary>
        /// <param name="data">Framing data of the frame.</param>
        public NewFrameEventArgs(IFramingData data)
        {
            // Stored as given, without a null check, so Data may be null.
            _Data = data;
        }
        /// <summary>
        /// Gets or sets the framing data of the frame.
        /// </summary>
        public IFramingData Data
        {
            get { return _Data; }
            // Any handler can replace the data, and later handlers given this same instance see
            // the replacement.
            set { _Data = value; }
        }
    }
}
