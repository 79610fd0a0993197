/*
 * Lists today's trades from RT_Trade, newest first, filtered by stock, side and client, with buy
 * and sell totals below. Loading binds the client box, subscribes to the trade-list and
 * order-change events, shows what is already held and asks for the list. Unloading undoes both
 * subscriptions and the App.TradeList count. Filter edits, list replies and Refresh all end in
 * Filter, which rebuilds the grid list and the totals from the whole table.
 */
using TALRANIA.Net.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Today's trades (RT_Trade, filled by the MI trade list), with filters and buy/sell totals in
    /// the way OrderListLayaout shows the orders. Hosted by the TradeList window and WS06.
    /// </summary>
    public partial class TradeListLayout : UserControl
    {
        public TradeListLayout()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;

            // The count goes up here and down in UserControl_Unloaded, each only when
            // App.DSetTALRANIA exists, so the two stay paired.
            App.TradeList++;
            cboClient.ItemsSource = App.DSetTALRANIA.Client;
            cboClient.DisplayMemberPath = "ClientID";
            cboClient.SelectedIndex = 0;

            App.DSetTALRANIA.OnMIAllTradeList += DSetTALRANIA_OnMIAllTradeList;
            App.DSetTALRANIA.OnRTOrderChangedData += DSetTALRANIA_OnRTOrderChangedData;
            // Shows what is held at once; the list replaces it when the reply arrives.
            Filter();
            App.RequestAllRTTradeData("0");
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;

            App.DSetTALRANIA.OnMIAllTradeList -= DSetTALRANIA_OnMIAllTradeList;
            App.DSetTALRANIA.OnRTOrderChangedData -= DSetTALRANIA_OnRTOrderChangedData;
            App.TradeList--;
        }

        private void DSetTALRANIA_OnMIAllTradeList(object sender, EventArgs e)
        {
            Filter();
        }

        /// <summary>A matched order made a trade: the list is asked for again.</summary>
        private void DSetTALRANIA_OnRTOrderChangedData(object sender, S21DSet.RTOrderChangedEventArgs e)
        {
            if (e.Status == "M")
                App.RequestAllRTTradeData("0");
        }

        /// <summary>
        /// Keeps the rows that match every active filter; as in OrderListLayaout, the stock, side
        /// and client filters are substring tests. Newest trades first.
        /// </summary>
        private void Filter()
        {
            // Change handlers can fire while InitializeComponent is still creating controls,
            // before theGrid is set; this guard skips those early calls.
            if (theGrid == null || App.DSetTALRANIA == null) return;

            string stock = tb_FilterStockID.Text.ToUpper();
            string buySell = tb_FilterBuySell.Text.ToUpper();
            string client = "";
            // An empty client string switches the client test off. That happens when All Client is
            // ticked or no client is picked.
            if (chkAllClient.IsChecked == false && cboClient.SelectedIndex >= 0)
                client = cboClient.Text;

            List<S21DSet.RT_TradeRow> rows = new List<S21DSet.RT_TradeRow>();
            foreach (S21DSet.RT_TradeRow row in App.DSetTALRANIA.RT_Trade)
            {
                // The tests are substring matches against upper-cased typed text. Typing "bb"
                // keeps the stocks "BBCA" and "ABBX", and client "C1" also keeps "C10".
                if (stock != "" && !row.StockID.Contains(stock)) continue;
                if (buySell != "" && !row.BuySell.Contains(buySell)) continue;
                if (client != "" && !row.ClientID.Contains(client)) continue;
                rows.Add(row);
            }
            rows = rows.OrderByDescending(r => r.TradeTime).ToList();

            // A new list is assigned each time, so the grid shows a snapshot. Later RT_Trade
            // changes appear only after the next Filter.
            theGrid.ItemsSource = rows;
            CalculateTotal(rows);
        }

        private void CalculateTotal(List<S21DSet.RT_TradeRow> rows)
        {
            double buyLot = 0;
            double buyAmount = 0;
            double sellLot = 0;
            double sellAmount = 0;
            foreach (S21DSet.RT_TradeRow row in rows)
            {
                // Only an exact "B" or "S" is counted, while the filter matches by substring. A
                // row with any other BuySell still shows but adds to neither side. Example: buy
                // rows of 10 lots / 1,000,000 and 5 lots / 500,000 give 15 and 1,500,000.
                if (row.BuySell == "B")
                {
                    buyLot += row.TradeLot;
                    buyAmount += row.Amount;
                }
                else if (row.BuySell == "S")
                {
                    sellLot += row.TradeLot;
                    sellAmount += row.Amount;
                }
            }
            tbBuyLot.Text = buyLot.ToString("N0");
            tbBuyAmount.Text = buyAmount.ToString("N0");
            tbSellLot.Text = sellLot.ToString("N0");
            tbSellAmount.Text = sellAmount.ToString("N0");
        }

        private void Filter_TextChanged(object sender, TextChangedEventArgs e)
        {
            Filter();
        }

        private void cboClient_DropDownClosed(object sender, EventArgs e)
        {
            Filter();
        }

        private void chkAllClient_Checked(object sender, RoutedEventArgs e)
        {
            if (cboClient == null) return;
            // The client box is usable only while All Client is unticked. The null guard covers
            // the event firing during InitializeComponent.
            cboClient.IsEnabled = chkAllClient.IsChecked == false;
            Filter();
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Filter is not called here, so the grid refreshes only through the handlers that
            // these changes raise.
            tb_FilterStockID.Text = "";
            tb_FilterBuySell.Text = "";
            chkAllClient.IsChecked = true;
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            App.RequestAllRTTradeData("0");
        }
    }
}
