using TALRANIA.Net.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// A small buy/sell panel for one stock at one price, opened from a price in the order book
    /// (MainWindow.OpenQuickOrderMini). Hosted by OrderQuickMini and by WS06, which both close it
    /// when App.FormName becomes "QuickOrderMini".
    /// </summary>
    public partial class QuickOrderMiniLayout : UserControl
    {
        private string stockID = "";
        private string price = "0";
        private string ClientCategory = "";
        private double lotSize = 0;

        public QuickOrderMiniLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both hosts call this before the panel is loaded; Loaded then asks for the client's limit
        /// and balance of this stock.
        /// </summary>
        public void SetData(string code, string price)
        {
            stockID = (code ?? "").Trim().ToUpper();
            this.price = String.IsNullOrEmpty(price) ? "0" : price;
            lotSize = App.GetStockLotSize(stockID);
            if (IsLoaded)
                RequestClientData();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            App.QOrderMini++;
            App.DSetTALRANIA.OnTradeLimitLastData += DSetTALRANIA_OnTradeLimitLastData;
            App.DSetTALRANIA.OnStockBalanceLastData += DSetTALRANIA_OnStockBalanceLastData;

            // Items in Client table order, so SelectedIndex indexes the table (as in
            // QuickOrderLayout).
            cboClient.Items.Clear();
            for (int a = 0; a < App.DSetTALRANIA.Client.Count; a++)
                cboClient.Items.Add(App.DSetTALRANIA.Client[a].ClientID);
            if (cboClient.Items.Count > 0)
                cboClient.SelectedIndex = 0;

            txtLot.Focus();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            App.DSetTALRANIA.OnTradeLimitLastData -= DSetTALRANIA_OnTradeLimitLastData;
            App.DSetTALRANIA.OnStockBalanceLastData -= DSetTALRANIA_OnStockBalanceLastData;
            App.QOrderMini--;
        }

        private void cboClient_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboClient.SelectedIndex < 0) return;
            RequestClientData();
        }

        /// <summary>
        /// Buy or sell is chosen only at the button, so both the limit and the balance are asked for.
        /// They are zeroed first, so the previous client's values never pass the checks.
        /// </summary>
        private void RequestClientData()
        {
            if (cboClient.SelectedIndex < 0) return;
            S21DSet.ClientRow client = App.DSetTALRANIA.Client[cboClient.SelectedIndex];
            ClientCategory = client.ClientCategory;
            txtLimit.Text = "0";
            txtBalance.Text = "0";
            App.RequestTradeLimit(client.ClientID, stockID, "RG");
            App.RequestStockBalance(client.ClientID, stockID, "RG");
        }

        private void DSetTALRANIA_OnTradeLimitLastData(object sender, TradeLimitDataEventArgs e)
        {
            if (e.ClientID.ToUpper() != cboClient.Text.ToUpper()) return;
            txtLimit.Text = App.doubletryparse(e.TradeLimit).ToString("N0");
        }

        private void DSetTALRANIA_OnStockBalanceLastData(object sender, StockBalanceDataEventArgs e)
        {
            if (e.ClientID != cboClient.Text || e.StockID != stockID) return;
            // The balance arrives in shares and is shown, and checked, in whole lots.
            if (lotSize > 0)
                txtBalance.Text = Math.Floor(App.doubletryparse(e.Balance) / lotSize).ToString("N0");
        }

        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
            if (CheckOrder("B"))
                App.FormName = "QuickOrderMini";
        }

        private void btnSell_Click(object sender, RoutedEventArgs e)
        {
            if (CheckOrder("S"))
                App.FormName = "QuickOrderMini";
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            App.FormName = "QuickOrderMini";
        }

        /// <summary>
        /// QuickOrderLayout.CheckOrder's rules and messages for this stock and price, then the
        /// confirmation and the orders (split at App.MaxLotPerOrder). Returns true once sent.
        /// </summary>
        private bool CheckOrder(string buySell)
        {
            string header = buySell == "B" ? "Buy" : "Sell";
            double orderPrice = App.doubletryparse(price);
            double lot = App.doubletryparse(txtLot.Text);
            double limit = App.doubletryparse(txtLimit.Text);
            double balance = App.doubletryparse(txtBalance.Text);
            if (!OrderEntryLayout.CheckEntry(header, buySell == "B", stockID, orderPrice, lot, lotSize, ClientCategory, limit, balance))
                return false;

            if (!OrderEntryLayout.Confirmed(buySell, stockID, orderPrice, lot, cboClient.Text))
                return false;

            double[] pieces = App.GetSplitMaxLot(lot);
            foreach (double piece in pieces)
            {
                if (buySell == "B")
                    App.SendOrder(cboClient.Text, "B", stockID, price, piece.ToString(), limit.ToString(), "0", "0", "0", pieces.Length.ToString(), false, "00:00:00");
                else
                    App.SendOrder(cboClient.Text, "S", stockID, price, piece.ToString(), "0", balance.ToString(), "0", "0", pieces.Length.ToString(), false, "00:00:00");
            }
            return true;
        }

        private void txtLot_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            txtLot.SelectAll();
        }
    }
}
