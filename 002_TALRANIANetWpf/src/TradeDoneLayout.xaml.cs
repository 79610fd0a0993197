using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TALRANIA.Net.Data;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Trade done: one stock's trades totalled by price (Intraday.TotalTradeAtPrice), highest
    /// price first, from the IQP trade frames that OnOneDataLiveTrade delivers while the control is
    /// loaded. The feed sends no earlier trades, so the totals start when the stock is chosen.
    /// </summary>
    public partial class TradeDoneLayout : UserControl
    {
        private readonly Dictionary<double, Intraday.TotalTradeAtPrice> totals = new Dictionary<double, Intraday.TotalTradeAtPrice>();
        private readonly DataTable dt = new DataTable();
        private string code = "";
        private bool listening;
        private bool settingCombo;

        public TradeDoneLayout()
        {
            InitializeComponent();
            dt.Columns.Add("PriceValue", typeof(double));
            foreach (string column in new[] { "Price", "Freq", "Lot", "Value", "PriceColor" })
                dt.Columns.Add(column, typeof(string));
            dt.PrimaryKey = new[] { dt.Columns["PriceValue"] };
            dt.DefaultView.Sort = "PriceValue DESC";
            theGrid.ItemsSource = dt.DefaultView;
        }

        /// <summary>
        /// Shows the totals of a stock. ComboLayout passes its code with the board already added
        /// ("ABCD-RTN" for a rights code) and calls again on every selection change that reaches
        /// its tabs, so the same code keeps the totals already collected.
        /// </summary>
        public void GetData(string stock)
        {
            stock = MarketScreens.FeedCode(stock);
            if (stock == code) return;
            code = stock;
            totals.Clear();
            dt.Rows.Clear();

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
            // A tab switch in ComboLayout unloads the control too; the totals collected stay.
            if (!listening) return;
            listening = false;
            App.DeinterestingLivetrade();
            App.DSetTALRANIA.OnOneDataLiveTrade -= DSetTALRANIA_OnOneDataLiveTrade;
        }

        private void DSetTALRANIA_OnOneDataLiveTrade(object sender, S21DSet.LiveTradeEventArgs e)
        {
            if (e == null || code == "") return;
            double lotSize = MarketScreens.LotSize(code);
            for (int i = 0; i < e.FrameCount; i++)
            {
                if (!MarketScreens.IsCode(e.FrameData[i], code)) continue;
                double price = App.doubletryparse(e.FrameData[i].TradeData.Price);
                double shares = App.doubletryparse(e.FrameData[i].TradeData.Volume);

                if (!totals.TryGetValue(price, out Intraday.TotalTradeAtPrice total))
                {
                    total = new Intraday.TotalTradeAtPrice { Price = price };
                    totals.Add(price, total);
                }
                // The trade frame does not say which side was the aggressor, so a buy cannot be
                // told from a sell: every trade has one buyer and one seller and is counted once on
                // each side. Buy and sell totals are therefore equal (NetBS stays empty), and the
                // grid shows one side, which is the price's frequency, volume and value.
                total.BuyFrequency++;
                total.BuyVolume += shares;
                total.BuyValue += price * shares;
                total.SellFrequency++;
                total.SellVolume += shares;
                total.SellValue += price * shares;
                // The colour is the price against the previous close, which the trade's change gives.
                total.Color = MarketScreens.ChangeColor(App.doubletryparse(e.FrameData[i].TradeData.Change));
                Show(total, lotSize);
            }
        }

        private void Show(Intraday.TotalTradeAtPrice total, double lotSize)
        {
            DataRow row = dt.Rows.Find(total.Price);
            if (row == null)
            {
                row = dt.NewRow();
                row["PriceValue"] = total.Price;
                row["Price"] = total.Price.ToString("N0");
                dt.Rows.Add(row);
            }
            row["Freq"] = total.BuyFrequency.ToString("N0");
            row["Lot"] = MarketScreens.Lots(total.BuyVolume, lotSize).ToString("N0");
            row["Value"] = total.BuyValue.ToString("N0");
            row["PriceColor"] = total.Color;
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
