/*
 * Shows the client's stock holdings in a grid bound to the shared App.DSetTALRANIA dataset, with
 * totals below it. Loading binds the grid and subscribes to two dataset events, and unloading
 * removes those subscriptions. Each event recomputes the totals. Clicking a cell stores a stock ID
 * in App.StockID.
 */
namespace TALRANIA.Net.Wpf
{
    using TALRANIA.Net.Data;
    using System;
    using System.Data;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;

    public partial class ClientStock : UserControl
    {
        public ClientStock()
        {
            InitializeComponent();
        }

        void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Handlers are removed here so the shared dataset stops calling this control after it
            // leaves the tree; a later reload then subscribes afresh without doubling the
            // handlers.
            if (App.DSetTALRANIA != null)
            {
                App.DSetTALRANIA.OnClientPortfolioDetailData -= this.DSetTALRANIA_OnClientPortfolioDetailData;
                App.DSetTALRANIA.OnUpdateClientStock -= this.DSetTALRANIA_OnUpdateClientStock;
            }
        }

        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA != null)
            {
                App.DSetTALRANIA.OnClientPortfolioDetailData += this.DSetTALRANIA_OnClientPortfolioDetailData;
                App.DSetTALRANIA.OnUpdateClientStock += this.DSetTALRANIA_OnUpdateClientStock;                
                // Set the data view source
                this.theGrid.ItemsSource = App.DSetTALRANIA.Client_Stock;
                ((DataTable)this.theGrid.ItemsSource).DefaultView.RowFilter = String.Format("NetBalance<>0");
                CalculateTotal();
            }
        }

        void DSetTALRANIA_OnUpdateClientStock(object sender, EventArgs e)
        {
            CalculateTotal();
        }

        void DSetTALRANIA_OnClientPortfolioDetailData(object sender, ClientPorfolioDetailDataEventArgs e)
        {
            CalculateTotal();
        }

        /// <summary>
        /// Sums every row of Client_Stock, not just the filtered view, so zero-balance rows still
        /// add their values. A result of zero leaves the gain/loss colour as it was before.
        /// </summary>
        private void CalculateTotal()
        {
            double MarketVal = 0;
            double StockVal = 0;
            double GainLoss = 0;
            double LqVal = 0;

            foreach (var row in App.DSetTALRANIA.Client_Stock)
            {
                MarketVal += row.MarketVal;
                StockVal += row.StockVal;
                GainLoss += row.Unrealized;
                LqVal += row.LqValue;
            }

            tbTotalMarketVal.Text = MarketVal.ToString("N0");
            tbTotalStockVal.Text = StockVal.ToString("N0");
            tbTotalGainLoss.Text = GainLoss.ToString("N0");
            tbTotalCollateralVal.Text = LqVal.ToString("N0");

            if (GainLoss > 0)
                tbTotalGainLoss.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("ForestGreen");
            else if (GainLoss < 0)
                tbTotalGainLoss.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("Red");
        }

        private void CellClick(object sender, MouseButtonEventArgs e)
        {
            var cell = sender as DataGridCell;
            if (cell == null) return;
            // Takes the text between the first and second colon of the cell's string form, so "X:
            // ABC" gives "ABC". Nothing is stored when there is no colon.
            var parts = cell.ToString().Split(':');
            if (parts.Length > 1)
                App.StockID = parts[1].Trim();
        }
    }
}
