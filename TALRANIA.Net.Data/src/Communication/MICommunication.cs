/*
 * Handles the MI channel. Received characters go into one MIFraming, and each frame it completes
 * is queued on DataQueue as MIData. The trade list request is framed by that same instance.
 */
using TALRANIA.ProtocolFraming.MIFrame;
using TALRANIA.ProtocolFraming;

namespace TALRANIA.Net.Communication
{
    /// <summary>
    /// The market-information channel: the trade list request, and every MI frame received queued
    /// on DataQueue.
    /// </summary>
    public class MICommunication : ChannelCommunication
    {
        private readonly MIFraming _framing = new MIFraming();

        public MICommunication()
            : base(SocketChannel.MI)
        {
            // Frames completed while DataQueue is null are dropped.
            _framing.OnNewFrame += (sender, e) => DataQueue?.EnqueueMI((MIData)e.Data);
        }

        protected override void Process(char c) => _framing.ProcessStream(c);

        protected override void ResetFraming() => _framing.ResetStateMachine();

        public void RequestAllRTTradeData(string userId, string userType, string clientId, string withoutCPFirm)
        {
            var request = new MIAllTradeRequest { UserId = userId, UserType = userType, ClientId = clientId, WithoutCPFirm = withoutCPFirm };
            // ClientSocket is set by Initialize, so this must run after it.
            ClientSocket.SendDataMI(_framing.CreateFrame(request));
        }
    }
}
