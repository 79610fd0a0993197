using System.Windows;
using System.Windows.Input;
using TALRANIA.ProtocolFraming.IqpFraming;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Time and trade at one price: the live trades of one stock done at that price, newest first,
    /// from the IQP trade frames that OnOneDataLiveTrade delivers while the control is loaded.
    /// Its host may call Request before the control is loaded; a layout restored by WS06 gets no
    /// Request, so the stock and price can also be typed in.
    /// </summary>
    public partial class Time_n_TradeByPriceLayout : StockTradeLayout
    {
        private readonly TradeItems trades = new TradeItems();
        private double price;

        public Time_n_TradeByPriceLayout()
        {
            InitializeComponent();
            theGrid.ItemsSource = trades;
            SetUp(cboStock, tbStockName);
        }

        /// <summary>Every request starts the list again, even for the same stock and price.</summary>
        public void Request(string stock, string price)
        {
            this.price = App.doubletryparse(price);
            ShowCode(MarketScreens.FeedCode(stock));
            txtPrice.Text = this.price > 0 ? this.price.ToString("N0") : "";
        }

        protected override void Reset()
        {
            trades.Clear();
        }

        /// <summary>Without a price above 0 no trade is shown.</summary>
        protected override void OneTrade(TradeFrameData frame, double lotSize)
        {
            if (price > 0 && App.doubletryparse(frame.TradeData.Price) == price)
                trades.AddNewest(frame, lotSize);
        }

        protected override void BatchDone()
        {
            trades.DropOldest();
        }

        private void btnShow_Click(object sender, RoutedEventArgs e)
        {
            Request(cboStock.Text, txtPrice.Text);
        }

        private void Input_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                Request(cboStock.Text, txtPrice.Text);
        }
    }
}
