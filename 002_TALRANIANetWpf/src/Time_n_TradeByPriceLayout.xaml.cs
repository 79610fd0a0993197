using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TALRANIA.Net.Data;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Time and trade at one price: the live trades of one stock done at that price, newest first,
    /// from the IQP trade frames that OnOneDataLiveTrade delivers while the control is loaded.
    /// Its host may call Request before the control is loaded; a layout restored by WS06 gets no
    /// Request, so the stock and price can also be typed in.
    /// </summary>
    public partial class Time_n_TradeByPriceLayout : UserControl
    {
        // The oldest trades are dropped past this many rows, so a busy stock does not grow the list for ever.
        private const int MaxRows = 1000;
        private readonly ObservableCollection<TradeItem> trades = new ObservableCollection<TradeItem>();
        private string code = "";
        private double price;
        private bool listening;

        public Time_n_TradeByPriceLayout()
        {
            InitializeComponent();
            theGrid.ItemsSource = trades;
        }

        public void Request(string stock, string price)
        {
            code = MarketScreens.FeedCode(stock);
            this.price = App.doubletryparse(price);
            trades.Clear();

            cboStock.Text = code;
            txtPrice.Text = this.price > 0 ? this.price.ToString("N0") : "";
            S21DSet.StockRow row = App.DSetTALRANIA?.Stock.FindByStockID(code);
            tbStockName.Text = row != null ? row.StockName : "";
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (listening || App.DSetTALRANIA == null) return;
            listening = true;
            if (cboStock.ItemsSource == null)
            {
                cboStock.ItemsSource = App.DSetTALRANIA.Stock;
                cboStock.DisplayMemberPath = "StockID";
                cboStock.Text = code;
            }
            App.DSetTALRANIA.OnOneDataLiveTrade += DSetTALRANIA_OnOneDataLiveTrade;
            App.InterestingLivetrade();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!listening) return;
            listening = false;
            App.DeinterestingLivetrade();
            App.DSetTALRANIA.OnOneDataLiveTrade -= DSetTALRANIA_OnOneDataLiveTrade;
        }

        private void DSetTALRANIA_OnOneDataLiveTrade(object sender, S21DSet.LiveTradeEventArgs e)
        {
            if (e == null || code == "" || price <= 0) return;
            double lotSize = MarketScreens.LotSize(code);
            // A batch is oldest first, so each trade goes on top of the one before it.
            for (int i = 0; i < e.FrameCount; i++)
            {
                if (MarketScreens.IsCode(e.FrameData[i], code) && App.doubletryparse(e.FrameData[i].TradeData.Price) == price)
                    trades.Insert(0, TradeItem.From(e.FrameData[i], lotSize));
            }
            while (trades.Count > MaxRows)
                trades.RemoveAt(trades.Count - 1);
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
