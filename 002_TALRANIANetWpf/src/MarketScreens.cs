using System;
using System.Data;
using System.Text;
using TALRANIA.Net.Data;
using TALRANIA.ProtocolFraming.IqpFraming;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// What the market screens share: the stock quote table they show, the top-20 request, the
    /// trade helpers of the time-and-trade screens and the filter escaping of the search boxes.
    /// </summary>
    internal static class MarketScreens
    {
        /// <summary>
        /// A table of stock quotes as text, keyed by Code, for a grid: each screen adds the codes it
        /// shows and Refresh rewrites them from Quote when OnQuoteDataChanged names them.
        /// </summary>
        public static DataTable NewStockQuoteTable()
        {
            DataTable dt = new DataTable();
            foreach (string column in new[] { "Code", "Name", "Prev", "Last", "Change", "Percent", "Open", "High", "Low",
                "Bid", "BidLot", "Offer", "OfferLot", "Volume", "Value", "Freq", "PriceColor" })
                dt.Columns.Add(column, typeof(string));
            dt.PrimaryKey = new[] { dt.Columns["Code"] };
            return dt;
        }

        /// <summary>Adds a code (once) and fills it from what Stock and Quote already hold.</summary>
        public static void AddStock(DataTable dt, string code)
        {
            if (dt.Rows.Find(code) != null) return;
            DataRow row = dt.NewRow();
            row["Code"] = code;
            dt.Rows.Add(row);
            FillStock(row);
        }

        /// <summary>Rewrites the rows of the codes a quote batch changed.</summary>
        public static void Refresh(DataTable dt, QuoteDataEventArgs e)
        {
            if (e == null || e.CodeList == null) return;
            foreach (string code in e.CodeList)
            {
                DataRow row = dt.Rows.Find(code);
                if (row != null) FillStock(row);
            }
        }

        private static void FillStock(DataRow row)
        {
            string code = (string)row["Code"];
            S21DSet.StockRow stock = App.DSetTALRANIA.Stock.FindByStockID(code);
            S21DSet.QuoteRow quote = App.DSetTALRANIA.Quote.FindByCode(code);

            row["Name"] = stock != null ? stock.StockName : quote?.Name ?? "";
            row["Prev"] = App.GetClosePrice(code).ToString("N0");
            if (quote == null) return;

            // Volume arrives in shares and is shown in lots; best bid and offer volumes are lots.
            double lotSize = App.GetStockLotSize(code);
            row["Last"] = quote.LastPrice.ToString("N0");
            row["Change"] = quote.Change.ToString("N0");
            row["Percent"] = quote.PercentChange.ToString("N2");
            row["Open"] = quote.OpenPrice.ToString("N0");
            row["High"] = quote.HighPrice.ToString("N0");
            row["Low"] = quote.LowPrice.ToString("N0");
            row["Bid"] = quote.BestBid.ToString("N0");
            row["BidLot"] = quote.BestBidVolume.ToString("N0");
            row["Offer"] = quote.BestOffer.ToString("N0");
            row["OfferLot"] = quote.BestOfferVolume.ToString("N0");
            row["Volume"] = (lotSize > 0 ? quote.TradableVolume / lotSize : quote.TradableVolume).ToString("N0");
            row["Value"] = quote.TradableValue.ToString("N0");
            row["Freq"] = quote.TotalFrequency.ToString("N0");
            row["PriceColor"] = ChangeColor(quote.Change);
        }

        /// <summary>The colours LivetradeLayout uses: Lime up, Red down, Yellow unchanged.</summary>
        public static string ChangeColor(double change)
        {
            if (change > 0) return "Lime";
            if (change < 0) return "Red";
            return "Yellow";
        }

        /// <summary>Asks the IQP feed for one top-20 ranking; it answers with a Top20 frame (OnTop20Data).</summary>
        public static void RequestTop20(EnumTop20Type type)
        {
            if (App.IqpInfoComm == null || App.AllComm == null) return;
            RequestTop20FrameData request = new RequestTop20FrameData { Top20Type = type };
            App.AllComm.SendDataIqp(Encoding.UTF8.GetBytes(App.IqpInfoComm.IQPlusFraming.CreateFrame(request)));
        }

        /// <summary>
        /// The code the feed uses for a stock chosen in a combo: a rights code ("-R") trades on
        /// TN, so "ABCD-R" becomes "ABCD-RTN", the rule ComboLayout applies for its tabs.
        /// </summary>
        public static string FeedCode(string stock)
        {
            stock = (stock ?? "").Trim().ToUpper();
            if (stock.Contains("-R") && !stock.EndsWith("TN")) stock += "TN";
            return stock;
        }

        /// <summary>Shares in one lot of a feed code, looking up "ABCD-R" for "ABCD-RTN"; 0 when unknown.</summary>
        public static double LotSize(string code)
        {
            double lotSize = App.GetStockLotSize(code);
            if (lotSize <= 0 && code.Contains("-R") && code.EndsWith("TN"))
                lotSize = App.GetStockLotSize(code.Substring(0, code.Length - 2));
            return lotSize;
        }

        /// <summary>Shares in lots; shares as they are when the lot size is unknown.</summary>
        public static double Lots(double shares, double lotSize)
        {
            return lotSize > 0 ? shares / lotSize : shares;
        }

        /// <summary>"093015" becomes "09:30:15"; shorter text is returned unchanged.</summary>
        public static string ParseTime(string source)
        {
            if (source == null || source.Length < 6) return source ?? "";
            return source.Substring(0, 2) + ":" + source.Substring(2, 2) + ":" + source.Substring(4, 2);
        }

        /// <summary>A trade frame of the given feed code (the feed sends codes upper case).</summary>
        public static bool IsCode(TradeFrameData frame, string code)
        {
            return !string.IsNullOrEmpty(code) && string.Equals(frame.Code, code, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Text typed in a search box made safe inside a DataView LIKE pattern, as
        /// LivetradeLayout.EscapeFilterValue does: brackets, '*' and '%' are bracketed and a quote
        /// is doubled.
        /// </summary>
        public static string EscapeLike(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value ?? "")
            {
                if (c == '[' || c == ']' || c == '*' || c == '%') sb.Append('[').Append(c).Append(']');
                else if (c == '\'') sb.Append("''");
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }

    /// <summary>One live trade as the time-and-trade grids show it.</summary>
    internal class TradeItem
    {
        public string Time { get; set; }
        public string Price { get; set; }
        public string Lot { get; set; }
        public string BuyerType { get; set; }
        public string Buyer { get; set; }
        public string Seller { get; set; }
        public string SellerType { get; set; }
        public string Change { get; set; }
        public string PriceColor { get; set; }

        public static TradeItem From(TradeFrameData frame, double lotSize)
        {
            double change = App.doubletryparse(frame.TradeData.Change);
            return new TradeItem
            {
                Time = MarketScreens.ParseTime(frame.TradeData.Time),
                Price = App.doubletryparse(frame.TradeData.Price).ToString("N0"),
                Lot = MarketScreens.Lots(App.doubletryparse(frame.TradeData.Volume), lotSize).ToString("N0"),
                BuyerType = frame.TradeData.BuyerType,
                Buyer = frame.TradeData.Buyer,
                Seller = frame.TradeData.Seller,
                SellerType = frame.TradeData.SellerType,
                Change = change.ToString("N0"),
                PriceColor = MarketScreens.ChangeColor(change)
            };
        }
    }
}
