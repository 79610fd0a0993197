using System;
using System.IO;

namespace TALRANIA.ProtocolFraming
{
    /// <summary>
    /// The four channels that share the one connection.
    /// </summary>
    public enum SocketChannel : byte
    {
        RT = (byte)'R',
        MI = (byte)'M',
        Iqp = (byte)'I',
        Arm = (byte)'A'
    }

    /// <summary>
    /// The socket's wire form, the same both ways: every send is one chunk of a channel byte, the
    /// payload length as 4 bytes big-endian, then the payload. A channel's payloads, joined in
    /// order, are that channel's own byte stream.
    /// </summary>
    public static class ChannelFrame
    {
        public static byte[] Encode(SocketChannel channel, byte[] payload)
        {
            var chunk = new byte[5 + payload.Length];
            chunk[0] = (byte)channel;
            chunk[1] = (byte)(payload.Length >> 24);
            chunk[2] = (byte)(payload.Length >> 16);
            chunk[3] = (byte)(payload.Length >> 8);
            chunk[4] = (byte)payload.Length;
            Buffer.BlockCopy(payload, 0, chunk, 5, payload.Length);
            return chunk;
        }

        /// <summary>
        /// Reads chunks until the stream ends, handing each to onChunk. Returns when the stream is
        /// closed; a chunk cut off by the close is dropped.
        /// </summary>
        public static void ReadAll(Stream stream, Action<SocketChannel, byte[]> onChunk)
        {
            var header = new byte[5];
            while (ReadExactly(stream, header))
            {
                int length = (header[1] << 24) | (header[2] << 16) | (header[3] << 8) | header[4];
                var payload = new byte[length];
                if (!ReadExactly(stream, payload))
                    return;
                onChunk((SocketChannel)header[0], payload);
            }
        }

        private static bool ReadExactly(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                    return false;
                read += n;
            }
            return true;
        }
    }
}
