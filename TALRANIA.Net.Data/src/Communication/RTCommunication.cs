/*
 * Handles the RT channel. Received characters go into one RemoteTradingFraming, whose completed
 * frames are queued on DataQueue as RTData. Every request method builds an RT request and frames
 * it with that same instance. Numeric arguments are sent as their decimal text.
 */
using System;
using TALRANIA.ProtocolFraming.RemoteTrading;
using TALRANIA.ProtocolFraming;

namespace TALRANIA.Net.Communication
{
    /// <summary>
    /// The remote-trading channel: sends the app's RT requests and queues every RT frame received
    /// on DataQueue.
    /// </summary>
    public class RTCommunication : ChannelCommunication
    {
        private readonly RemoteTradingFraming _framing = new RemoteTradingFraming();

        public RTCommunication()
            : base(SocketChannel.RT)
        {
            // Frames completed while DataQueue is null are dropped, not kept for later.
            _framing.OnNewFrame += (sender, e) => DataQueue?.EnqueueRT((RTData)e.Data);
        }

        protected override void Process(char c) => _framing.ProcessStream(c);

        protected override void ResetFraming() => _framing.ResetStateMachine();

        /// <summary>
        /// Every request goes through here. ClientSocket is set by Initialize, so no request may be
        /// sent before it has run.
        /// </summary>
        private void Send(RTData request)
        {
            ClientSocket.SendDataRT(_framing.CreateFrame(request));
        }

        public void RequestAllBoard() => Send(new RTAllBoardRequest());

        /// <summary>
        /// The flag goes out as its decimal text, so 1 is sent as "1".
        /// </summary>
        public void RequestAllBroker(int flag) => Send(new RTAllBrokerRequest { Flag = flag.ToString() });

        public void RequestAllClient(string userId) => Send(new RTAllClientRequest { UserId = userId });

        /// <summary>statusUser: 1 controller, 2 dealer, 3 sales, 4 client.</summary>
        public void RequestAllOrder(string userId, int statusUser) =>
            Send(new RTAllOrderRequest { UserId = userId, StatusUser = statusUser.ToString() });

        /// <summary>One page of the stock list: count stocks from offset progress.</summary>
        public void RequestAllStock(int version, string progress, string count) =>
            Send(new RTAllStockRequest { Version = version.ToString(), Offset = progress, Count = count });

        /// <summary>
        /// The date goes out as month, day and two-digit year. No culture is given, so the '/'
        /// becomes the current culture's date separator.
        /// </summary>
        public void RequestClientPortfolioDetail(DateTime date, string clientId) =>
            Send(new RTClientPortfolioDetailRequest { Date = date.ToString("MM/dd/yy"), ClientId = clientId });

        /// <summary>
        /// Every argument, the date included, is put into the request as the text given, with no
        /// checks or formatting here.
        /// </summary>
        public void RequestClientPositionPortfolio(string date, string userId, string sales, string dealer, string controller,
            string option1, string option2, string clientId, string officeId) =>
            Send(new RTClientPositionPortfolioRequest
            {
                Date = date, UserId = userId, Sales = sales, Dealer = dealer, Controller = controller,
                Option1 = option1, Option2 = option2, ClientId = clientId, OfficeId = officeId
            });

        /// <summary>
        /// This request and the price-fraksi request below carry no arguments.
        /// </summary>
        public void RequestInitBrokerInterface() => Send(new RTInitBrokerInterfaceRequest());

        public void RequestPriceFraksiData() => Send(new RTPriceFraksiRequest());

        /// <summary>
        /// The board argument goes into the request's BoardId field; the trade limit request does
        /// the same.
        /// </summary>
        public void RequestStockBalanceClient(string clientId, string stockId, string board) =>
            Send(new RTStockBalanceRequest { ClientId = clientId, StockId = stockId, BoardId = board });

        public void RequestTradeLimitClient(string clientId, string liquidity, string stockId, string board) =>
            Send(new RTTradeLimitRequest { ClientId = clientId, Liquidity = liquidity, StockId = stockId, BoardId = board });

        /// <summary>
        /// Old and new values are put into the request as given; nothing here compares or checks
        /// them, and the same holds for the PIN change.
        /// </summary>
        public void RequestChangePassword(string userId, string oldPassword, string newPassword) =>
            Send(new RTChangePasswordRequest { UserId = userId, OldPassword = oldPassword, NewPassword = newPassword });

        public void RequestChangePin(string userId, string oldPin, string newPin) =>
            Send(new RTChangePinRequest { UserId = userId, OldPin = oldPin, NewPin = newPin });
    }
}
