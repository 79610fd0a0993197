using TALRANIA.Net.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The best-quote order book of one stock with its quote line. Used by ComboLayout, OrderMatrix
    /// and the WS06 workspaces, which pick the stock through GetData.
    /// </summary>
    public partial class OrderBookLayout : UserControl
    {
        /// <summary>The stock shown, without its board.</summary>
        private string lastStock = "";
        private string lastBoard = "RG";
        /// <summary>
        /// The code the book and quote were asked for: the stock, with the board appended when it
        /// is not "RG" ("AALI" on "TN" is "AALITN"), as App.RequestStockQuote builds it. The
        /// OrderBook and Quote rows carry this code.
        /// </summary>
        private string lastCode = "";
        /// <summary>True while the quote interest in lastCode is held.</summary>
        private bool requested = false;

        public OrderBookLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WS06 and ComboLayout call this before the control is loaded, so the request goes out at
        /// once and Loaded shows whatever has arrived by then.
        /// </summary>
        public void GetData(string stock, string board)
        {
            stock = (stock ?? "").Trim().ToUpper();
            if (String.IsNullOrEmpty(board)) board = "RG";
            if (stock == "") return;

            string code = board == "RG" ? stock : stock + board;
            // Each request below counts one interest, so the one held is dropped first, also for
            // the same code.
            if (requested)
                App.IqpInfoComm.DeinterestingOnQuote(lastCode);

            lastStock = stock;
            lastBoard = board;
            lastCode = code;
            cboStock.Text = stock;
            S21DSet.StockRow row = App.DSetTALRANIA.Stock.FindByStockID(stock);
            tbStockName.Text = row != null ? row.StockName : "";

            // Asked again even for the same code: ComboLayout calls this on each board and stock
            // change and each time its book tab is shown, and each request brings a fresh book.
            App.RequestOrderbook(code);
            requested = true;

            ShowQuote();
            ShowBook();
        }

        /// <summary>
        /// WS06 saves this code with its layout and passes it back to GetData on the next start.
        /// </summary>
        public string GetLastStock()
        {
            return lastStock;
        }

        /// <summary>
        /// For hosts that have their own stock combo and name (ComboLayout, OrderMatrix).
        /// </summary>
        public void HideComboBox()
        {
            pnlStock.Visibility = Visibility.Collapsed;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;

            cboStock.ItemsSource = App.DSetTALRANIA.Stock;
            cboStock.DisplayMemberPath = "StockID";
            cboStock.Text = lastStock;

            App.DSetTALRANIA.OnBestQuoteOrderBook += DSetTALRANIA_OnBestQuoteOrderBook;
            App.DSetTALRANIA.OnQuoteDataChanged += DSetTALRANIA_OnQuoteDataChanged;

            // Loaded again after an Unloaded (a ComboLayout tab shown again, for one): the interest
            // was dropped then, so it is asked for again.
            if (!requested && lastCode != "")
            {
                App.RequestOrderbook(lastCode);
                requested = true;
            }
            ShowQuote();
            ShowBook();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;
            App.DSetTALRANIA.OnBestQuoteOrderBook -= DSetTALRANIA_OnBestQuoteOrderBook;
            App.DSetTALRANIA.OnQuoteDataChanged -= DSetTALRANIA_OnQuoteDataChanged;
            if (requested)
                App.IqpInfoComm.DeinterestingOnQuote(lastCode);
            requested = false;
        }

        private void DSetTALRANIA_OnBestQuoteOrderBook(object sender, QuoteDataEventArgs e)
        {
            if (e.CodeList.Contains(lastCode))
                ShowBook();
        }

        private void DSetTALRANIA_OnQuoteDataChanged(object sender, QuoteDataEventArgs e)
        {
            if (e.CodeList.Contains(lastCode))
            {
                ShowQuote();
                // The price colours of the book follow the previous close, which comes with the
                // quote.
                ShowBook();
            }
        }

        /// <summary>
        /// Lime above the previous close, red below, yellow at it; white while the close is unknown.
        /// </summary>
        private static string PriceColor(double price, double close)
        {
            if (close <= 0) return "White";
            if (price > close) return "Lime";
            if (price < close) return "Red";
            return "Yellow";
        }

        private void ShowQuote()
        {
            S21DSet.QuoteRow quote = App.DSetTALRANIA.Quote.FindByCode(lastCode);
            if (quote == null)
            {
                tbLast.Text = tbChange.Text = tbPrev.Text = "";
                tbOpen.Text = tbHigh.Text = tbLow.Text = "";
                tbVolume.Text = tbValue.Text = tbFrequency.Text = "";
                return;
            }

            double close = quote.ClosePrice;
            string color = PriceColor(quote.LastPrice, close);
            tbLast.Text = quote.LastPrice.ToString("N0");
            tbLast.Foreground = (Brush)new BrushConverter().ConvertFrom(color);
            tbChange.Text = quote.Change.ToString("N0") + " (" + quote.PercentChange.ToString("N2") + "%)";
            tbChange.Foreground = tbLast.Foreground;
            tbPrev.Text = close.ToString("N0");
            tbOpen.Text = quote.OpenPrice.ToString("N0");
            tbHigh.Text = quote.HighPrice.ToString("N0");
            tbLow.Text = quote.LowPrice.ToString("N0");

            // Volume arrives in shares and is shown in lots, as the book's lots are.
            double lotSize = App.GetStockLotSize(lastStock);
            tbVolume.Text = (lotSize > 0 ? Math.Floor(quote.TradableVolume / lotSize) : quote.TradableVolume).ToString("N0");
            tbValue.Text = quote.TradableValue.ToString("N0");
            tbFrequency.Text = quote.TotalFrequency.ToString("N0");
        }

        /// <summary>
        /// Pairs bid level n with offer level n on one grid row; the shorter side leaves its cells
        /// empty.
        /// </summary>
        private void ShowBook()
        {
            List<S21DSet.OrderBookRow> bids = App.DSetTALRANIA.OrderBook
                .Where(r => r.Code == lastCode && r.Side == "B").OrderBy(r => r.Level).ToList();
            List<S21DSet.OrderBookRow> offers = App.DSetTALRANIA.OrderBook
                .Where(r => r.Code == lastCode && r.Side == "O").OrderBy(r => r.Level).ToList();
            double close = App.GetClosePrice(lastCode);

            List<BookLevel> levels = new List<BookLevel>();
            for (int i = 0; i < Math.Max(bids.Count, offers.Count); i++)
            {
                BookLevel level = new BookLevel();
                if (i < bids.Count)
                {
                    level.Bid = bids[i].Price;
                    level.BidLot = bids[i].Lot.ToString("N0");
                    level.BidOrders = bids[i].NumberOfOrders.ToString("N0");
                    level.BidColor = PriceColor(bids[i].Price, close);
                }
                if (i < offers.Count)
                {
                    level.Offer = offers[i].Price;
                    level.OfferLot = offers[i].Lot.ToString("N0");
                    level.OfferOrders = offers[i].NumberOfOrders.ToString("N0");
                    level.OfferColor = PriceColor(offers[i].Price, close);
                }
                levels.Add(level);
            }
            theGrid.ItemsSource = levels;
        }

        /// <summary>
        /// The price of the clicked cell: Tag "B" is the bid column, "S" the offer column. 0 for an
        /// empty cell.
        /// </summary>
        private static double ClickedPrice(object sender, out string side)
        {
            FrameworkElement element = (FrameworkElement)sender;
            side = (string)element.Tag;
            BookLevel level = element.DataContext as BookLevel;
            // A menu item normally shares the row of the price its menu was opened on; if not, the
            // row is taken from the menu's target.
            if (level == null && element is MenuItem item && item.Parent is ContextMenu menu && menu.PlacementTarget is FrameworkElement target)
                level = target.DataContext as BookLevel;
            if (level == null) return 0;
            return side == "B" ? level.Bid : level.Offer;
        }

        /// <summary>
        /// The login window is created first, so Application.MainWindow need not be the main
        /// window; it is looked up among the open windows.
        /// </summary>
        private static MainWindow FindMainWindow()
        {
            return Application.Current.Windows.OfType<MainWindow>().FirstOrDefault();
        }

        /// <summary>
        /// Hands the stock and price on: through App.StockID and App.Price to the next order screen
        /// that opens, and straight to the quick order mini.
        /// </summary>
        private void Price_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            double price = ClickedPrice(sender, out string side);
            if (price <= 0 || lastStock == "") return;

            App.StockID = lastStock;
            App.Price = price.ToString("N0");
            MainWindow main = FindMainWindow();
            if (main != null)
                main.OpenQuickOrderMini(lastStock, price.ToString("N0"));
        }

        private void OrderTracking_Click(object sender, RoutedEventArgs e)
        {
            double price = ClickedPrice(sender, out string side);
            if (price <= 0 || lastStock == "") return;
            MainWindow main = FindMainWindow();
            if (main != null)
                main.OrderTrack(lastStock, side, price.ToString("N0"));
        }

        private void TimeTradeByPrice_Click(object sender, RoutedEventArgs e)
        {
            double price = ClickedPrice(sender, out string side);
            if (price <= 0 || lastStock == "") return;
            MainWindow main = FindMainWindow();
            if (main != null)
                main.TimeNTradeByPrice(lastStock, price.ToString("N0"));
        }

        private void cboStock_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                GetData(cboStock.Text, lastBoard);
        }

        private void cboStock_DropDownClosed(object sender, EventArgs e)
        {
            if (cboStock.Text.ToUpper() != lastStock)
                GetData(cboStock.Text, lastBoard);
        }

        /// <summary>
        /// One row of the grid: bid level n and offer level n. A price of 0 means the side has no
        /// level n, and its cells stay empty.
        /// </summary>
        public class BookLevel
        {
            public double Bid { get; set; }
            public string BidPrice => Bid > 0 ? Bid.ToString("N0") : "";
            public string BidLot { get; set; } = "";
            public string BidOrders { get; set; } = "";
            public string BidColor { get; set; } = "White";
            public double Offer { get; set; }
            public string OfferPrice => Offer > 0 ? Offer.ToString("N0") : "";
            public string OfferLot { get; set; } = "";
            public string OfferOrders { get; set; } = "";
            public string OfferColor { get; set; } = "White";
        }
    }
}
