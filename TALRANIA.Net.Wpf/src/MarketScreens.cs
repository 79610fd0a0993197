using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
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

    /// <summary>The live trades of a time-and-trade grid, newest first.</summary>
    internal sealed class TradeItems : ObservableCollection<TradeItem>
    {
        // The oldest trades are dropped past this many rows, so a busy stock does not grow the list for ever.
        private const int MaxRows = 1000;

        /// <summary>A batch is oldest first, so each trade goes on top of the one before it.</summary>
        public void AddNewest(TradeFrameData frame, double lotSize)
        {
            Insert(0, TradeItem.From(frame, lotSize));
        }

        /// <summary>Called once a batch is in: drops the oldest rows past MaxRows.</summary>
        public void DropOldest()
        {
            while (Count > MaxRows)
                RemoveAt(Count - 1);
        }
    }

    /// <summary>
    /// The base of the one-stock trade screens (Time_n_TradeLayout, TradeDoneLayout,
    /// StockBrokerSumLayout, Time_n_TradeByPriceLayout; the root element of their XAML): the stock
    /// combo and the live-trade subscription (Loaded and Unloaded are wired here). Each screen
    /// hands over its combo and name text block after InitializeComponent and overrides what a
    /// new code resets, what it does with one trade of the code and, if anything, what it does
    /// once a batch is in. The feed sends no earlier trades, so what a screen collects starts
    /// when the stock is chosen. Public, as the generated control classes are.
    /// </summary>
    public class StockTradeLayout : UserControl
    {
        private ComboBox cboStock;
        private TextBlock tbStockName;
        private bool listening;
        private bool settingCombo;

        public StockTradeLayout()
        {
            Loaded += UserControl_Loaded;
            Unloaded += UserControl_Unloaded;
        }

        protected void SetUp(ComboBox cboStock, TextBlock tbStockName)
        {
            this.cboStock = cboStock;
            this.tbStockName = tbStockName;
        }

        /// <summary>The feed code shown; "" until a stock is chosen.</summary>
        protected string Code { get; private set; } = "";

        /// <summary>Forgets what was collected for the previous code.</summary>
        protected virtual void Reset() { }

        /// <summary>One trade frame of the code, with the code's lot size (0 when unknown).</summary>
        protected virtual void OneTrade(TradeFrameData frame, double lotSize) { }

        /// <summary>Called after every batch of trades.</summary>
        protected virtual void BatchDone() { }

        /// <summary>
        /// Shows a stock. ComboLayout passes its code with the board already added ("ABCD-RTN"
        /// for a rights code) and calls again on every selection change that reaches its tabs,
        /// so the same code keeps what was already collected.
        /// </summary>
        protected void SelectStock(string stock)
        {
            stock = MarketScreens.FeedCode(stock);
            if (stock == Code) return;
            ShowCode(stock);
        }

        /// <summary>
        /// Makes a feed code the one shown, even when it already is: what was collected is reset
        /// and the combo and the name show the code.
        /// </summary>
        protected void ShowCode(string code)
        {
            Code = code;
            Reset();

            settingCombo = true;
            cboStock.Text = code;
            settingCombo = false;
            S21DSet.StockRow row = App.DSetTALRANIA?.Stock.FindByStockID(code);
            tbStockName.Text = row != null ? row.StockName : "";
        }

        /// <summary>
        /// Fills the combo from Stock once and listens to the live trades, through IqpInfoComm's
        /// counted interest: App.interestLivetrade, which WS06.OpenLivetrade reads, counts the
        /// Live Trade panes alone.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (listening || App.DSetTALRANIA == null) return;
            listening = true;
            if (cboStock.ItemsSource == null)
            {
                settingCombo = true;
                cboStock.ItemsSource = App.DSetTALRANIA.Stock;
                cboStock.DisplayMemberPath = "StockID";
                cboStock.Text = Code;
                settingCombo = false;
            }
            App.DSetTALRANIA.OnOneDataLiveTrade += DSetTALRANIA_OnOneDataLiveTrade;
            App.IqpInfoComm?.InterestingOnLiveTrade();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // A tab switch in ComboLayout unloads the control too; what was collected stays.
            if (!listening) return;
            listening = false;
            App.IqpInfoComm?.DeinterestingOnLiveTrade();
            App.DSetTALRANIA.OnOneDataLiveTrade -= DSetTALRANIA_OnOneDataLiveTrade;
        }

        private void DSetTALRANIA_OnOneDataLiveTrade(object sender, S21DSet.LiveTradeEventArgs e)
        {
            if (e == null || Code == "") return;
            double lotSize = MarketScreens.LotSize(Code);
            for (int i = 0; i < e.FrameCount; i++)
            {
                if (MarketScreens.IsCode(e.FrameData[i], Code))
                    OneTrade(e.FrameData[i], lotSize);
            }
            BatchDone();
        }

        /// <summary>A stock picked from the combo's list is shown.</summary>
        protected void cboStock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Kept from bubbling up to a host's own selection handlers.
            e.Handled = true;
            if (settingCombo) return;
            if (cboStock.SelectedItem is DataRowView view)
                SelectStock((string)view["StockID"]);
        }

        /// <summary>Return in the combo shows the typed stock.</summary>
        protected void cboStock_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                SelectStock(cboStock.Text);
        }
    }

    /// <summary>
    /// A StockTradeLayout with its own stock panel, which ComboLayout hides and drives through
    /// GetData (Time_n_TradeLayout, TradeDoneLayout, StockBrokerSumLayout; the root element of
    /// their XAML).
    /// </summary>
    public class StockComboLayout : StockTradeLayout
    {
        private Panel pnlStock;

        protected void SetUp(Panel pnlStock, ComboBox cboStock, TextBlock tbStockName)
        {
            this.pnlStock = pnlStock;
            SetUp(cboStock, tbStockName);
        }

        /// <summary>Shows a stock; the same code keeps what was already collected (SelectStock).</summary>
        public void GetData(string stock)
        {
            SelectStock(stock);
        }

        /// <summary>ComboLayout shows the stock itself, so the control's own combo is hidden there.</summary>
        public void HideComboBox()
        {
            pnlStock.Visibility = Visibility.Collapsed;
        }
    }
}
