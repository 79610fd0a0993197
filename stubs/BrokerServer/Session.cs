// A stand-in for the broker's server that the TALRANIA client dials, used for development and
// tests; it is not the real server. This file holds one client connection: reading its four
// channels, sending, and the MI and ARM channels. RT is in SessionRt.cs, IQP in SessionIqp.cs.
using System.Net.Sockets;
using System.Text;
using TALRANIA.ProtocolFraming;
using TALRANIA.ProtocolFraming.IqpFraming;
using TALRANIA.ProtocolFraming.MIFrame;
using TALRANIA.ProtocolFraming.RemoteTrading;

namespace BrokerServer
{
    /// <summary>
    /// One connection. Its reading thread parses each channel and handles every complete request
    /// under the server's lock; sends go through this connection's own send lock.
    /// </summary>
    internal partial class Session
    {
        private const char Stx = '\u0002';

        private readonly StandInServer _server;
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly object _sendLock = new object();
        private bool _dead;

        private readonly RemoteTradingFraming _rt = new RemoteTradingFraming();
        private readonly MIFraming _mi = new MIFraming();
        private readonly IqpProtocolFraming _iqp = new IqpProtocolFraming();
        private readonly Decoder _rtDecoder = Encoding.UTF8.GetDecoder();
        private readonly Decoder _miDecoder = Encoding.UTF8.GetDecoder();
        private readonly Decoder _iqpDecoder = Encoding.UTF8.GetDecoder();
        private readonly Decoder _armDecoder = Encoding.UTF8.GetDecoder();
        private readonly StringBuilder _arm = new StringBuilder();

        public Session(StandInServer server, TcpClient client, int id)
        {
            _server = server;
            _client = client;
            _client.NoDelay = true;
            // A client that stops reading must not hold the market lock for long.
            _client.SendTimeout = 5000;
            _stream = client.GetStream();
            Id = id;

            _rt.OnNewFrame += OnRtFrame;
            _mi.OnNewFrame += OnMiFrame;
            _iqp.OnQuoteSubscribtionFrame += OnQuoteSubscription;
            _iqp.OnSubsQuote += OnSubsQuote;
            _iqp.OnSubsLiveTrade += OnSubsLiveTrade;
            _iqp.OnRequestBestQuoteOrderBook += OnRequestBestQuoteOrderBook;
            _iqp.OnRequestTop20Frame += OnRequestTop20;
        }

        public int Id { get; }

        public bool Dead
        {
            get { lock (_sendLock) return _dead; }
        }

        private Market Market => _server.Market;

        /// <summary>Reads until the connection ends, then leaves the server's list.</summary>
        public void Run()
        {
            try
            {
                ChannelFrame.ReadAll(_stream, OnChunk);
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
            }
            finally
            {
                Close();
                _server.Remove(this);
                Log("disconnected");
            }
        }

        public void Close()
        {
            lock (_sendLock)
            {
                _dead = true;
                _client.Close();
            }
        }

        private void OnChunk(SocketChannel channel, byte[] payload)
        {
            switch (channel)
            {
                case SocketChannel.RT:
                    Feed(_rtDecoder, payload, c => _rt.ProcessStream(c));
                    break;
                case SocketChannel.MI:
                    Feed(_miDecoder, payload, c => _mi.ProcessStream(c));
                    break;
                case SocketChannel.Iqp:
                    Feed(_iqpDecoder, payload, c => _iqp.ProcessStream(c));
                    break;
                case SocketChannel.Arm:
                    Feed(_armDecoder, payload, c => { _arm.Append(c); return true; });
                    LogArm();
                    break;
                default:
                    Log("unknown channel byte " + (int)channel + ", " + payload.Length + " bytes dropped");
                    break;
            }
        }

        private void Feed(Decoder decoder, byte[] payload, Func<char, bool> process)
        {
            char[] chars = new char[decoder.GetCharCount(payload, 0, payload.Length)];
            int count = decoder.GetChars(payload, 0, payload.Length, chars, 0);
            for (int i = 0; i < count; i++)
            {
                try
                {
                    process(chars[i]);
                }
                catch (Exception ex)
                {
                    Log("bad input: " + ex.Message);
                }
            }
        }

        /// <summary>Runs one request under the server's lock; a failure is logged, not fatal.</summary>
        private void Handle(Action action)
        {
            lock (_server.Sync)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Log("error: " + ex);
                }
            }
        }

        private void Log(string text)
        {
            _server.Log(Id, text);
        }

        private void Send(SocketChannel channel, byte[] payload)
        {
            byte[] chunk = ChannelFrame.Encode(channel, payload);
            lock (_sendLock)
            {
                if (_dead)
                    return;
                try
                {
                    _stream.Write(chunk, 0, chunk.Length);
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    _dead = true;
                    _client.Close();
                }
            }
        }

        // The framings' CreateFrame keeps no state, so other threads may build frames here too.
        private void SendRt(RTData data)
        {
            Send(SocketChannel.RT, _rt.CreateFrame(data));
        }

        private void SendRtMessage(string message)
        {
            SendRt(new RTMessage { Message = message });
        }

        private void SendMi(MIData data)
        {
            Send(SocketChannel.MI, _mi.CreateFrame(data));
        }

        private void SendIqp(string frame)
        {
            Send(SocketChannel.Iqp, Encoding.UTF8.GetBytes(frame));
        }

        // ---- MI channel ----

        private void OnMiFrame(object sender, NewFrameEventArgs e)
        {
            Handle(() =>
            {
                switch (e.Data)
                {
                    case MIDataLogOn logOn:
                        Log("MI LogOn user=" + logOn.UserId + " terminal=" + logOn.TerminalId);
                        if (_rtUser != null && string.Equals(_rtUser, logOn.UserId, StringComparison.OrdinalIgnoreCase))
                        {
                            SendMi(new MILogOnReply { UserId = logOn.UserId, Status = "1", Reason = "MI login success" });
                        }
                        else
                        {
                            SendMi(new MILogOnReply { UserId = logOn.UserId, Status = "0", Reason = "MI log on refused: log on to RT first" });
                        }
                        break;
                    case MICheckConnectData check:
                        Log("MI CheckConnect user=" + check.UserId);
                        SendMi(new MICheckConnectStatus { Status = "1" });
                        break;
                    case MIAllTradeRequest request:
                        Log("MI AllTradeRequest user=" + request.UserId + " client=" + request.ClientId);
                        SendAllTrades();
                        break;
                    case MIData other:
                        Log("MI packet " + other.PacketType + " (not a request)");
                        SendMi(new MIMessage { Message = "Unsupported request " + other.PacketType });
                        break;
                }
            });
        }

        /// <summary>The trades of the user's own clients; MI counts as logged on once RT is, as the app's login window logs on to RT only.</summary>
        private void SendAllTrades()
        {
            if (_rtUser == null)
            {
                SendMi(new MIMessage { Message = "You are not logged on to this server." });
                return;
            }
            List<Trade> trades = Market.Trades.Where(t => OwnClient(t.ClientId) != null).ToList();
            foreach (Trade trade in trades)
            {
                SendMi(new MITradeData
                {
                    ClientID = trade.ClientId,
                    StockID = trade.StockId,
                    BuySell = trade.BuySell,
                    TradePrice = Num.Text(trade.Price),
                    TradeLot = Num.Text(trade.Lots),
                    OrderTime = trade.OrderTime,
                    TradeTime = trade.Time.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
                    OrderID = trade.OrderId,
                    MarketOrderID = trade.MarketOrderId,
                    CounterPartBrokerID = trade.CounterpartBroker,
                    Amount = Num.Text(trade.Amount)
                });
            }
            SendMi(new MIListEnd { ListType = Num.Text(MIProtocol.TradeData), Total = Num.Text(trades.Count) });
        }

        // ---- ARM channel: smart-order bots, logged only ----

        /// <summary>Logs each complete message (fields ended by STX, a new one at "CreateBot").</summary>
        private void LogArm()
        {
            string text = _arm.ToString();
            int end = text.LastIndexOf(Stx);
            if (end < 0)
                return;
            _arm.Remove(0, end + 1);
            var fields = new List<string>();
            foreach (string field in text.Substring(0, end).Split(Stx))
            {
                if (field == "CreateBot" && fields.Count > 0)
                {
                    Log("ARM " + string.Join(" | ", fields));
                    fields.Clear();
                }
                fields.Add(field);
            }
            Log("ARM " + string.Join(" | ", fields));
        }
    }
}
