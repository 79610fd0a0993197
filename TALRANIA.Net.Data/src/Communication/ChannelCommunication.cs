using System.Text;
using TALRANIA.Net.Common;
using TALRANIA.ProtocolFraming;
using TALRANIA.SecureMultiSocket;

namespace TALRANIA.Net.Communication
{
    /// <summary>
    /// What the three communicators share: one channel of the socket, its bytes decoded as UTF-8
    /// and read character by character by the channel's framing, which is started afresh on every
    /// connect.
    /// </summary>
    public abstract class ChannelCommunication
    {
        private readonly SocketChannel _channel;
        private Decoder _decoder = Encoding.UTF8.GetDecoder();

        protected ChannelCommunication(SocketChannel channel)
        {
            _channel = channel;
        }

        public SecureClientSocket ClientSocket { get; private set; }

        /// <summary>Where the parsed frames go; the app sets its S21DSet.</summary>
        public IS21NetQueueData DataQueue { get; set; }

        public void Initialize(SecureClientSocket socket)
        {
            ClientSocket = socket;
            socket.OnConnected += ClientSocket_OnConnected;
            socket.Receive(_channel, Receive);
        }

        public void Dispose()
        {
            if (ClientSocket == null)
                return;
            ClientSocket.OnConnected -= ClientSocket_OnConnected;
            ClientSocket.Receive(_channel, null);
        }

        /// <summary>Reads one character of the channel.</summary>
        protected abstract void Process(char c);

        /// <summary>Drops whatever the framing had half read.</summary>
        protected abstract void ResetFraming();

        private void ClientSocket_OnConnected(object sender, ConnectedEventArgs e)
        {
            _decoder = Encoding.UTF8.GetDecoder();
            ResetFraming();
        }

        private void Receive(byte[] data)
        {
            var chars = new char[_decoder.GetCharCount(data, 0, data.Length)];
            _decoder.GetChars(data, 0, data.Length, chars, 0);
            foreach (char c in chars)
                Process(c);
        }
    }
}
