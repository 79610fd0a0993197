using System;

namespace TALRANIA.Net.Data
{
    /// <summary>
    /// Both the user ID and the trade limit stay as strings, so any parsing or range check on the
    /// limit falls to the handler.
    /// </summary>
    public class UserTradeLimitDataEventArgs : EventArgs
    {
        private string _userID;
        private string _tradeLimit;

        public UserTradeLimitDataEventArgs(string userID, string tradeLimit)
        {
            _userID = userID;
            _tradeLimit = tradeLimit;
        }

        public string UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }
        public string TradeLimit
        {
            get { return _tradeLimit; }
            set { _tradeLimit = value; }
        }
    }

    public class TradeLimitSellDataEventArgs : EventArgs
    {             
        /// <summary>
        /// The sell limit parameter is stored in a property named TradeLimit, so handlers read the
        /// sell limit from TradeLimit.
        /// </summary>
        public TradeLimitSellDataEventArgs(string clientID, double sellLimit)
        {
            ClientID = clientID;
            TradeLimit = sellLimit;
        }

        public string ClientID { get; set; }
        public double TradeLimit { get; set; }
    }

    /// <summary>
    /// Arguments for a Top20 event.
    /// </summary>
    public class Top20DataEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Top20DataEventArgs"/> class.
        /// </summary>
        /// <param name="top20Type">Type of the top20.</param>
        /// <param name="top20Rows">The top20 rows.</param>
        public Top20DataEventArgs(String top20Type, S21DSet.Top20Row[] top20Rows)
        {
            // The rows array is kept by reference, so changes made by the raiser after the event
            // are visible to handlers.
            Top20Type = top20Type;
            Top20DataRows = top20Rows;
        }

        /// <summary>
        /// Gets or sets the type of the top20.
        /// </summary>
        /// <value>The type of the top20.</value>
        public String Top20Type { get; set; }

        /// <summary>
        /// Gets or sets the array containing the TOP 20 Data rows.
        /// </summary>
        /// <value>The top20 data rows.</value>
        public S21DSet.Top20Row[] Top20DataRows { get; set; }
    }

    /// <summary>
    /// Progress values arrive as strings, so a consumer must parse CurrentRecord and TotalRecord
    /// before computing a percentage. An empty or non-numeric value will fail to parse rather than
    /// read as zero.
    /// </summary>
    public class StockDataEventArgs : EventArgs
    {
        public StockDataEventArgs(String current, String total)
        {
            CurrentRecord = current;
            TotalRecord = total;
        }
        public String CurrentRecord { get; set; }
        public String TotalRecord { get; set; }
    }
    struct StockEntity
    {
        public string StockId;
        public string Board;
        /// <summary>
        /// The symbol parameter is stored in StockId. As a struct, StockEntity is copied on
        /// assignment, so changing a copy leaves the original untouched.
        /// </summary>
        public StockEntity(string symbol, string board)
        {
            StockId = symbol;
            Board = board;
        }
    };
}
