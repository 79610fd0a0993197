/*
 * Holds the data the app's events pass to their handlers. Each class is an EventArgs whose
 * get-only properties are set once, by its constructor, so a handler cannot reassign them. The RT
 * log-on classes wrap the received frame objects as they are. The others hold strings or a list of
 * codes, and two carry no data at all, because the event itself is the news.
 */
using System;
using System.Collections.Generic;
using TALRANIA.ProtocolFraming.RemoteTrading;

namespace TALRANIA.Net.Data
{
    /// <summary>Codes whose Quote rows a batch of quote frames changed.</summary>
    public class QuoteDataEventArgs : EventArgs
    {
        public QuoteDataEventArgs(List<string> codeList)
        {
            // The list is stored by reference, not copied, so any later change the raiser makes to
            // it shows through CodeList.
            CodeList = codeList;
        }

        public List<string> CodeList { get; }
    }

    /// <summary>An order was accepted by the server.</summary>
    public class RTOrderSaveEventArgs : EventArgs
    {
        public RTOrderSaveEventArgs(string buySell, string orderID)
        {
            BuySell = buySell;
            OrderID = orderID;
        }

        public string BuySell { get; }
        public string OrderID { get; }
    }

    public class RTLogOnEventArgs : EventArgs
    {
        public RTLogOnEventArgs(RTLogOnAccepted data)
        {
            // The accepted log-on frame is passed on whole, so handlers read its fields directly
            // rather than through copies here.
            Data = data;
        }

        public RTLogOnAccepted Data { get; }
    }

    public class RTLogOnDeniedEventArgs : EventArgs
    {
        public RTLogOnDeniedEventArgs(RTLogOnDenied data)
        {
            Data = data;
        }

        public RTLogOnDenied Data { get; }
    }

    public class RTLogOnPinEventArgs : EventArgs
    {
        public RTLogOnPinEventArgs(RTLogOnPinAccepted data)
        {
            Data = data;
        }

        public RTLogOnPinAccepted Data { get; }
    }

    public class RTLogOnPinDeniedEventArgs : EventArgs
    {
        public RTLogOnPinDeniedEventArgs(RTLogOnPinDenied data)
        {
            Data = data;
        }

        public RTLogOnPinDenied Data { get; }
    }

    /// <summary>Server text from the RT or the MI channel.</summary>
    public class RTMessageEventArgs : EventArgs
    {
        public RTMessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    /// <summary>A connection check was answered.</summary>
    public class RTCheckConnectStatusEventArgs : EventArgs
    {
    }

    public class TradeLimitDataEventArgs : EventArgs
    {
        public TradeLimitDataEventArgs(string clientID, string tradeLimit)
        {
            ClientID = clientID;
            TradeLimit = tradeLimit;
        }

        /// <summary>
        /// TradeLimit stays as the text the frame carried. NumberText.Parse can read it, and it
        /// turns empty or unreadable text into 0.
        /// </summary>
        public string ClientID { get; }
        public string TradeLimit { get; }
    }

    /// <summary>A client's balance of one stock, in shares.</summary>
    public class StockBalanceDataEventArgs : EventArgs
    {
        public StockBalanceDataEventArgs(string clientID, string stockID, string balance)
        {
            ClientID = clientID;
            StockID = stockID;
            Balance = balance;
        }

        public string ClientID { get; }
        public string StockID { get; }
        /// <summary>
        /// Balance is text in shares. For example, "1,250" read with NumberText.Parse gives 1250,
        /// because group separators are allowed.
        /// </summary>
        public string Balance { get; }
    }

    /// <summary>The client's Client_Cash row has been updated.</summary>
    public class ClientPositionPorfolioDataEventArgs : EventArgs
    {
        public ClientPositionPorfolioDataEventArgs(string clientID)
        {
            ClientID = clientID;
        }

        public string ClientID { get; }
    }

    /// <summary>The Client_Stock rows of a portfolio-detail reply are in place.</summary>
    public class ClientPorfolioDetailDataEventArgs : EventArgs
    {
    }

    /// <summary>A client's ratio, as a fraction in text ("0.1234").</summary>
    public class CurrentRatioEventArgs : EventArgs
    {
        public CurrentRatioEventArgs(string clientID, string clientRatio)
        {
            ClientID = clientID;
            ClientRatio = clientRatio;
        }

        public string ClientID { get; }
        /// <summary>
        /// ClientRatio is a fraction, not a percentage. For example, "0.1234" stands for 12.34%.
        /// </summary>
        public string ClientRatio { get; }
    }
}
