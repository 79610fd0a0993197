using System.Collections.Generic;
using TALRANIA.ProtocolFraming.BackOffice;

namespace TALRANIA.ProtocolFraming.RemoteTrading
{
    /// <summary>
    /// Base of every remote-trading frame: a BackOfficeData whose fields follow the layout that
    /// RTProtocol gives its packet type.
    /// </summary>
    public class RTData : StxFrameData
    {
        public RTData(int packetType)
            : base(packetType, RTProtocol.FieldsOf(packetType).Length)
        {
        }

        /// <summary>Copies a received frame; the typed subclasses wrap it this way.</summary>
        public RTData(BackOfficeData source)
            : base(source)
        {
        }

        protected override IList<string> FieldNames => RTProtocol.FieldsOf(PacketType);
    }

    /// <summary>
    /// Writes RT frames ("RT" prefix) and reads them back: OnNewFrame carries the typed copy of
    /// each frame (RTLogOnAccepted, RTOrderData, ...).
    /// </summary>
    public class RemoteTradingFraming : StxFraming
    {
        public RemoteTradingFraming()
            : base("RT")
        {
        }

        public byte[] CreateFrame(RTData data)
        {
            return Write(data);
        }

        /// <summary>The same bytes; dummy only selects this overload.</summary>
        public byte[] CreateFrame(RTData data, int dummy)
        {
            return Write(data);
        }

        protected override BackOfficeData Retype(BackOfficeData frame)
        {
            return RTProtocol.Retype(frame);
        }
    }
}
