/*
 * Keeps running per-broker trade totals for one stock and shows them as formatted rows in a grid.
 * Each trade frame is counted twice, once for its buyer broker's buy side and once for its seller
 * broker's sell side. The brokers dictionary holds the numbers and the DataTable holds the display
 * strings; both are keyed by broker code, so Reset must clear both together.
 */
using System.Collections.Generic;
using System.Data;
using TALRANIA.ProtocolFraming.IqpFraming;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Stock broker summary: one stock's trades totalled by broker (Intraday.TradeSummary), the
    /// buyer broker of each trade on the buy side and the seller broker on the sell side, biggest
    /// net buyer first. It reads the IQP trade frames that OnOneDataLiveTrade delivers while the
    /// control is loaded; the feed sends no earlier trades, so the totals start when the stock is
    /// chosen.
    /// </summary>
    public partial class StockBrokerSumLayout : StockComboLayout
    {
        private readonly Dictionary<string, Intraday.TradeSummary> brokers = new Dictionary<string, Intraday.TradeSummary>();
        private readonly DataTable dt = new DataTable();

        public StockBrokerSumLayout()
        {
            InitializeComponent();
            dt.Columns.Add("Broker", typeof(string));
            // A numeric sort column is needed because the shown columns are "N0" strings, and
            // sorting those would put "9,000" above "10,000".
            dt.Columns.Add("NetValueSort", typeof(double));
            foreach (string column in new[] { "BuyLot", "BuyValue", "BuyAverage", "SellLot", "SellValue", "SellAverage", "NetLot", "NetValue", "NetColor" })
                dt.Columns.Add(column, typeof(string));
            // Rows.Find in Show needs this primary key; without it Find throws.
            dt.PrimaryKey = new[] { dt.Columns["Broker"] };
            dt.DefaultView.Sort = "NetValueSort DESC";
            theGrid.ItemsSource = dt.DefaultView;
            SetUp(pnlStock, cboStock, tbStockName);
        }

        /// <summary>
        /// Clearing the dictionary and the rows together keeps them in step, so a newly chosen
        /// stock starts from zero.
        /// </summary>
        protected override void Reset()
        {
            brokers.Clear();
            dt.Rows.Clear();
        }

        protected override void OneTrade(TradeFrameData frame, double lotSize)
        {
            double price = App.doubletryparse(frame.TradeData.Price);
            double shares = App.doubletryparse(frame.TradeData.Volume);
            double lots = MarketScreens.Lots(shares, lotSize);

            // When the buyer and seller are the same broker, both sides go to the same summary and
            // its net is unchanged. For example, 1,000 shares at 9,000 add 9,000,000 to BuyValue.
            Intraday.TradeSummary buyer = Summary(frame.TradeData.Buyer);
            buyer.BuyFrequency++;
            buyer.BuyVolume += shares;
            buyer.BuyLot += lots;
            buyer.BuyValue += price * shares;
            Show(buyer);

            Intraday.TradeSummary seller = Summary(frame.TradeData.Seller);
            seller.SellFrequency++;
            seller.SellVolume += shares;
            seller.SellLot += lots;
            seller.SellValue += price * shares;
            Show(seller);
        }

        private Intraday.TradeSummary Summary(string broker)
        {
            // A null broker maps to "", so all such trades share one row and the dictionary never
            // gets a null key.
            broker = broker ?? "";
            if (!brokers.TryGetValue(broker, out Intraday.TradeSummary summary))
            {
                summary = new Intraday.TradeSummary { BrokerCode = broker, SecurityCode = Code };
                brokers.Add(broker, summary);
            }
            return summary;
        }

        private void Show(Intraday.TradeSummary summary)
        {
            // The average is value per share, so 18,000,000 over 2,000 shares gives 9,000. A side
            // with no volume shows 0 rather than NaN.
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
            // The net lot is worked out here and is not stored on the summary.
            row["NetLot"] = (summary.BuyLot - summary.SellLot).ToString("N0");
            row["NetValue"] = summary.NetValue.ToString("N0");
            row["NetColor"] = MarketScreens.ChangeColor(summary.NetValue);
        }
    }
}
