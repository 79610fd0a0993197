using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using TALRANIA.ProtocolFraming;

namespace TALRANIA.SecureMultiSocket
{
    public class ConnectedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// One TCP connection that carries the RT, MI, IQP and ARM channels (ChannelFrame). Connect
    /// dials in the background; OnConnected fires on that thread each time a connection is made,
    /// and each channel's received bytes go to the handlers given to Receive, on the reading
    /// thread. A connection that drops without Disconnect or Dispose is dialled again every
    /// RedialInterval until it connects.
    /// </summary>
    public class SecureClientSocket : IDisposable
    {
        private static readonly TimeSpan RedialInterval = TimeSpan.FromSeconds(2);
        private readonly object _lock = new object();
        private readonly Dictionary<SocketChannel, Action<byte[]>> _receivers = new Dictionary<SocketChannel, Action<byte[]>>();
        private TcpClient _client;
        private NetworkStream _stream;
        // Each Connect and Disconnect starts a new generation; a dial or reader of an older one
        // stops without touching the current connection.
        private int _generation;
        private bool _added;
        private bool _disposed;

        public event EventHandler<ConnectedEventArgs> OnConnected;

        /// <summary>
        /// uniqueId names this client; the two flags are kept as given (this plain TCP transport
        /// has no option they switch).
        /// </summary>
        public SecureClientSocket(long uniqueId, bool flag1, bool flag2)
        {
            UniqueId = uniqueId;
        }

        public long UniqueId { get; }

        public bool Connected
        {
            get { lock (_lock) return _stream != null; }
        }

        /// <summary>Makes the connection slot ready; Connect does nothing before it.</summary>
        public void AddSocket()
        {
            lock (_lock)
                _added = true;
        }

        /// <summary>
        /// Hands a channel's received bytes to handler. One handler a channel; a later call
        /// replaces it.
        /// </summary>
        public void Receive(SocketChannel channel, Action<byte[]> handler)
        {
            lock (_lock)
                _receivers[channel] = handler;
        }

        /// <summary>
        /// Drops any connection and dials host:port in the background. Also after Disconnect.
        /// </summary>
        public void Connect(string host, int port)
        {
            int generation;
            lock (_lock)
            {
                if (_disposed || !_added)
                    return;
                CloseLocked();
                generation = ++_generation;
            }
            var thread = new Thread(() => Dial(host, port, generation)) { IsBackground = true, Name = "SecureClientSocket" };
            thread.Start();
        }

        private void Dial(string host, int port, int generation)
        {
            bool dropped = false;
            while (true)
            {
                if (dropped)
                {
                    Thread.Sleep(RedialInterval);
                    lock (_lock)
                        if (generation != _generation)
                            return;
                }
                var client = new TcpClient();
                try
                {
                    client.Connect(host, port);
                }
                catch (SocketException)
                {
                    client.Close();
                    if (dropped)
                        continue;
                    return;
                }
                lock (_lock)
                {
                    if (generation != _generation)
                    {
                        client.Close();
                        return;
                    }
                    _client = client;
                    _stream = client.GetStream();
                }
                OnConnected?.Invoke(this, new ConnectedEventArgs());
                Read(client.GetStream(), generation);
                dropped = true;
            }
        }

        private void Read(NetworkStream stream, int generation)
        {
            try
            {
                ChannelFrame.ReadAll(stream, (channel, payload) =>
                {
                    Action<byte[]> handler;
                    lock (_lock)
                        _receivers.TryGetValue(channel, out handler);
                    handler?.Invoke(payload);
                });
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException)
            {
            }
            lock (_lock)
            {
                if (generation == _generation)
                    CloseLocked();
            }
        }

        /// <summary>Closes the connection; safe to call at any time and more than once.</summary>
        public void Disconnect()
        {
            lock (_lock)
            {
                _generation++;
                CloseLocked();
            }
        }

        public void Dispose()
        {
            lock (_lock)
                _disposed = true;
            Disconnect();
        }

        private void CloseLocked()
        {
            _stream = null;
            _client?.Close();
            _client = null;
        }

        public void SendDataRT(byte[] data) => Send(SocketChannel.RT, data);
        public void SendDataMI(byte[] data) => Send(SocketChannel.MI, data);
        public void SendDataIqp(byte[] data) => Send(SocketChannel.Iqp, data);
        public void SendDataArm(byte[] data) => Send(SocketChannel.Arm, data);

        /// <summary>
        /// Sends one chunk. While disconnected the bytes are dropped; the app sends its log on
        /// and interests again on the next OnConnected.
        /// </summary>
        private void Send(SocketChannel channel, byte[] data)
        {
            byte[] chunk = ChannelFrame.Encode(channel, data);
            lock (_lock)
            {
                if (_stream == null)
                    return;
                try
                {
                    _stream.Write(chunk, 0, chunk.Length);
                }
                catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException)
                {
                    CloseLocked();
                }
            }
        }
    }
}
