using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TALRANIA.Net.Data;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Stock broker summary: one stock's trades totalled by broker (Intraday.TradeSummary), the
    /// buyer broker of each trade on the buy side and the seller broker on the sell side, biggest
    /// net buyer first. It reads the IQP trade frames that OnOneDataLiveTrade delivers while the
    /// control is loaded; the feed sends no earlier trades, so the totals start when the stock is
    /// chosen.
    /// </summary>
    public partial class StockBrokerSumLayout : UserControl
    {
        private readonly Dictionary<string, Intraday.TradeSummary> brokers = new Dictionary<string, Intraday.TradeSummary>();
        private readonly DataTable dt = new DataTable();
        private string code = "";
        private bool listening;
        private bool settingCombo;

        public StockBrokerSumLayout()
        {
            InitializeComponent();
            dt.Columns.Add("Broker", typeof(string));
            dt.Columns.Add("NetValueSort", typeof(double));
            foreach (string column in new[] { "BuyLot", "BuyValue", "BuyAverage", "SellLot", "SellValue", "SellAverage", "NetLot", "NetValue", "NetColor" })
                dt.Columns.Add(column, typeof(string));
            dt.PrimaryKey = new[] { dt.Columns["Broker"] };
            dt.DefaultView.Sort = "NetValueSort DESC";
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
            brokers.Clear();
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
                double lots = MarketScreens.Lots(shares, lotSize);

                Intraday.TradeSummary buyer = Summary(e.FrameData[i].TradeData.Buyer);
                buyer.BuyFrequency++;
                buyer.BuyVolume += shares;
                buyer.BuyLot += lots;
                buyer.BuyValue += price * shares;
                Show(buyer);

                Intraday.TradeSummary seller = Summary(e.FrameData[i].TradeData.Seller);
                seller.SellFrequency++;
                seller.SellVolume += shares;
                seller.SellLot += lots;
                seller.SellValue += price * shares;
                Show(seller);
            }
        }

        private Intraday.TradeSummary Summary(string broker)
        {
            broker = broker ?? "";
            if (!brokers.TryGetValue(broker, out Intraday.TradeSummary summary))
            {
                summary = new Intraday.TradeSummary { BrokerCode = broker, SecurityCode = code };
                brokers.Add(broker, summary);
            }
            return summary;
        }

        private void Show(Intraday.TradeSummary summary)
        {
            summary.BuyAverage = summary.BuyVolume > 0 ? summary.BuyValue / summary.BuyVolume : 0;
            summary.SellAverage = summary.SellVolume > 0 ? summary.SellValue / summary.SellVolume : 0;
            summary.NetVolume = summary.BuyVolume - summary.SellVolume;
            summary.NetValue = summary.BuyValue - summary.SellValue;

            DataRow row = dt.Rows.Find(summary.BrokerCode);
            if (row == null)
            {
                row = dt.NewRow();
                row["Broker"] = summary.BrokerCode;
                dt.Rows.Add(row);
            }
            row["NetValueSort"] = summary.NetValue;
            row["BuyLot"] = summary.BuyLot.ToString("N0");
            row["BuyValue"] = summary.BuyValue.ToString("N0");
            row["BuyAverage"] = summary.BuyAverage.ToString("N2");
            row["SellLot"] = summary.SellLot.ToString("N0");
            row["SellValue"] = summary.SellValue.ToString("N0");
            row["SellAverage"] = summary.SellAverage.ToString("N2");
            row["NetLot"] = (summary.BuyLot - summary.SellLot).ToString("N0");
            row["NetValue"] = summary.NetValue.ToString("N0");
            row["NetColor"] = MarketScreens.ChangeColor(summary.NetValue);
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
