using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TALRANIA.Net.Data;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Time and trade: the live trades of one stock, newest first, from the IQP trade frames that
    /// OnOneDataLiveTrade delivers while the control is loaded. The feed sends no earlier trades,
    /// so the list starts when the stock is chosen.
    /// </summary>
    public partial class Time_n_TradeLayout : UserControl
    {
        // The oldest trades are dropped past this many rows, so a busy stock does not grow the list for ever.
        private const int MaxRows = 1000;
        private readonly ObservableCollection<TradeItem> trades = new ObservableCollection<TradeItem>();
        private string code = "";
        private bool listening;
        private bool settingCombo;

        public Time_n_TradeLayout()
        {
            InitializeComponent();
            theGrid.ItemsSource = trades;
        }

        /// <summary>
        /// Shows the trades of a stock. ComboLayout passes its code with the board already added
        /// ("ABCD-RTN" for a rights code) and calls again on every selection change that reaches
        /// its tabs, so the same code keeps the trades already collected.
        /// </summary>
        public void GetData(string stock)
        {
            stock = MarketScreens.FeedCode(stock);
            if (stock == code) return;
            code = stock;
            trades.Clear();

            settingCombo = true;
            cboStock.Text = stock;
            settingCombo = false;
            S21DSet.StockRow row = App.DSetTALRANIA?.Stock.FindByStockID(stock);
            tbStockName.Text = row != null ? row.StockName : "";
        }

        /// <summary>ComboLayout shows the stock itself, so the control's own combo is hidden there.</summary>
        public void HideComboBox()
        {
            pnlStock.Visibility = Visibility.Collapsed;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (listening || App.DSetTALRANIA == null) return;
            listening = true;
            if (cboStock.ItemsSource == null)
            {
                settingCombo = true;
                cboStock.ItemsSource = App.DSetTALRANIA.Stock;
                cboStock.DisplayMemberPath = "StockID";
                cboStock.Text = code;
                settingCombo = false;
            }
            App.DSetTALRANIA.OnOneDataLiveTrade += DSetTALRANIA_OnOneDataLiveTrade;
            App.InterestingLivetrade();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // A tab switch in ComboLayout unloads the control too; the trades collected stay.
            if (!listening) return;
            listening = false;
            App.DeinterestingLivetrade();
            App.DSetTALRANIA.OnOneDataLiveTrade -= DSetTALRANIA_OnOneDataLiveTrade;
        }

        private void DSetTALRANIA_OnOneDataLiveTrade(object sender, S21DSet.LiveTradeEventArgs e)
        {
            if (e == null || code == "") return;
            double lotSize = MarketScreens.LotSize(code);
            // A batch is oldest first, so each trade goes on top of the one before it.
            for (int i = 0; i < e.FrameCount; i++)
            {
                if (MarketScreens.IsCode(e.FrameData[i], code))
                    trades.Insert(0, TradeItem.From(e.FrameData[i], lotSize));
            }
            while (trades.Count > MaxRows)
                trades.RemoveAt(trades.Count - 1);
        }

        private void cboStock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Kept from bubbling up to a host's own selection handlers.
            e.Handled = true;
            if (settingCombo) return;
            if (cboStock.SelectedItem is DataRowView view)
                GetData((string)view["StockID"]);
        }

        private void cboStock_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                GetData(cboStock.Text);
        }
    }
}
