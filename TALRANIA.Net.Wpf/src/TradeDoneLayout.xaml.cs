using System.Collections.Generic;
using System.Data;
using TALRANIA.ProtocolFraming.IqpFraming;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Trade done: one stock's trades totalled by price (Intraday.TotalTradeAtPrice), highest
    /// price first, from the IQP trade frames that OnOneDataLiveTrade delivers while the control is
    /// loaded. The feed sends no earlier trades, so the totals start when the stock is chosen.
    /// </summary>
    public partial class TradeDoneLayout : StockComboLayout
    {
        private readonly Dictionary<double, Intraday.TotalTradeAtPrice> totals = new Dictionary<double, Intraday.TotalTradeAtPrice>();
        private readonly DataTable dt = new DataTable();

        public TradeDoneLayout()
        {
            InitializeComponent();
            dt.Columns.Add("PriceValue", typeof(double));
            foreach (string column in new[] { "Price", "Freq", "Lot", "Value", "PriceColor" })
                dt.Columns.Add(column, typeof(string));
            dt.PrimaryKey = new[] { dt.Columns["PriceValue"] };
            dt.DefaultView.Sort = "PriceValue DESC";
            theGrid.ItemsSource = dt.DefaultView;
            SetUp(pnlStock, cboStock, tbStockName);
        }

        protected override void Reset()
        {
            totals.Clear();
            dt.Rows.Clear();
        }

        protected override void OneTrade(TradeFrameData frame, double lotSize)
        {
            double price = App.doubletryparse(frame.TradeData.Price);
            double shares = App.doubletryparse(frame.TradeData.Volume);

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
            total.Color = MarketScreens.ChangeColor(App.doubletryparse(frame.TradeData.Change));
            Show(total, lotSize);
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
    }
}
