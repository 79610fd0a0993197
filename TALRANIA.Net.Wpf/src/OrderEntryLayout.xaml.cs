using TALRANIA.Net.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The order entry of the Buy and Sell windows (OrderBuy, OrderSell): client, stock, board,
    /// price, lots, expiry and split, checked by QuickOrderLayout.CheckOrder's rules and sent
    /// through App.SendOrder (RG), SendOrderTN (TN) or SendOrderAdv / SendOrderNG (NG). BuySell,
    /// "B" or "S", is set by the window.
    /// </summary>
    public partial class OrderEntryLayout : UserControl
    {
        /// <summary>"B" for the Buy window, "S" for the Sell window.</summary>
        public string BuySell { get; set; } = "B";

        private bool IsBuy => BuySell == "B";
        /// <summary>False until Loaded, so the combo boxes' first selection in XAML does nothing.</summary>
        private bool ready = false;
        private string ClientCategory = "";
        private string lastStockID = "";
        /// <summary>The code the quote was asked for: the stock, with the board appended unless "RG".</summary>
        private string lastQuoteCode = "";
        private double lotSize = 0;

        public OrderEntryLayout()
        {
            InitializeComponent();
        }

        private string Board => (string)((ComboBoxItem)cboBoard.SelectedItem).Content;
        private string Expiry => (string)((ComboBoxItem)cboExpiry.SelectedItem).Tag;
        private string SplitMode => (string)((ComboBoxItem)cboSplit.SelectedItem).Tag;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;

            if (!IsBuy)
            {
                tbTitle.Text = "SELL";
                tbTitle.Foreground = (Brush)new BrushConverter().ConvertFrom("#14cb00");
                tbLimitLabel.Text = "Balance (lot)";
                btnSend.Content = "Sell";
                btnSend.Background = (Brush)new BrushConverter().ConvertFrom("#2E7D32");
            }

            if (IsBuy)
                App.DSetTALRANIA.OnTradeLimitLastData += DSetTALRANIA_OnTradeLimitLastData;
            else
                App.DSetTALRANIA.OnStockBalanceLastData += DSetTALRANIA_OnStockBalanceLastData;
            App.DSetTALRANIA.OnQuoteDataChanged += DSetTALRANIA_OnQuoteDataChanged;
            ready = true;

            // Both combos hold their table's ids in table order, so SelectedIndex indexes the table
            // (as in QuickOrderLayout).
            cboClient.Items.Clear();
            for (int a = 0; a < App.DSetTALRANIA.Client.Count; a++)
                cboClient.Items.Add(App.DSetTALRANIA.Client[a].ClientID);
            cboStock.Items.Clear();
            for (int a = 0; a < App.DSetTALRANIA.Stock.Count; a++)
                cboStock.Items.Add(App.DSetTALRANIA.Stock[a].StockID);

            if (cboClient.Items.Count > 0)
                cboClient.SelectedIndex = 0;

            // App.StockID and App.Price are a one-shot hand-off (from the order book, for one):
            // used here and cleared, so the next window opens without them.
            if (App.StockID != "" && cboStock.Items.Contains(App.StockID))
                cboStock.SelectedItem = App.StockID;
            App.StockID = "";
            if (App.Price != "")
            {
                txtPrice.Text = App.Price;
                App.Price = "";
                txtLot.Focus();
            }
            else
                cboStock.Focus();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;
            App.DSetTALRANIA.OnTradeLimitLastData -= DSetTALRANIA_OnTradeLimitLastData;
            App.DSetTALRANIA.OnStockBalanceLastData -= DSetTALRANIA_OnStockBalanceLastData;
            App.DSetTALRANIA.OnQuoteDataChanged -= DSetTALRANIA_OnQuoteDataChanged;
            if (lastQuoteCode != "")
                App.IqpInfoComm.DeinterestingOnQuote(lastQuoteCode);
            lastQuoteCode = "";
            ready = false;
        }

        private void DSetTALRANIA_OnTradeLimitLastData(object sender, TradeLimitDataEventArgs e)
        {
            if (e.ClientID.ToUpper() != cboClient.Text.ToUpper()) return;
            tbLimit.Text = App.doubletryparse(e.TradeLimit).ToString("N0");
        }

        private void DSetTALRANIA_OnStockBalanceLastData(object sender, StockBalanceDataEventArgs e)
        {
            if (e.ClientID != cboClient.Text || e.StockID != lastStockID) return;
            // The balance arrives in shares and is shown, and checked, in whole lots: 2,550
            // shares at 100 a lot are 25 lots.
            if (lotSize > 0)
                tbLimit.Text = Math.Floor(App.doubletryparse(e.Balance) / lotSize).ToString("N0");
        }

        private void DSetTALRANIA_OnQuoteDataChanged(object sender, QuoteDataEventArgs e)
        {
            if (e.CodeList.Contains(lastQuoteCode))
                ShowBest();
        }

        /// <summary>
        /// Shows the best bid and offer and, while the price is still "0", fills it as QuickOrderLayout
        /// does, so a typed price is never overwritten: a buy takes the best offer, a sell the best bid.
        /// </summary>
        private void ShowBest()
        {
            double bid = App.DSetTALRANIA.GetQuoteBestBid(lastQuoteCode);
            double offer = App.DSetTALRANIA.GetQuoteBestOffer(lastQuoteCode);
            tbBest.Text = "Bid " + bid.ToString("N0") + "  Offer " + offer.ToString("N0");

            double best = IsBuy ? offer : bid;
            if (App.doubletryparse(txtPrice.Text) == 0 && best > 0)
                txtPrice.Text = best.ToString("N0");
        }

        private void cboClient_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!ready || cboClient.SelectedIndex < 0) return;
            S21DSet.ClientRow client = App.DSetTALRANIA.Client[cboClient.SelectedIndex];
            ClientCategory = client.ClientCategory;
            tbClientName.Text = client.ClientName;
            RequestClientData(client.ClientID);
        }

        private void cboStock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!ready || cboStock.SelectedIndex < 0) return;
            S21DSet.StockRow stock = App.DSetTALRANIA.Stock[cboStock.SelectedIndex];
            // Warned as QuickOrderLayout warns; CheckOrder refuses the order.
            if (App.CekSuspendStock(IsBuy ? stock.SuspendBuy : stock.SuspendSell))
                ShowMessage("", "Stock Already Suspend!!!");

            lastStockID = stock.StockID;
            lotSize = App.GetStockLotSize(stock.StockID);
            tbStockName.Text = stock.StockName;
            txtPrice.Text = "0";
            RequestClientData(cboClient.Text);
            RequestQuote();
        }

        private void cboBoard_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!ready) return;
            // Expiry and split apply to RG and TN; the NG orders are day orders sent whole.
            bool ng = Board == "NG";
            pnlNG.Visibility = ng ? Visibility.Visible : Visibility.Collapsed;
            cboExpiry.IsEnabled = !ng;
            cboSplit.IsEnabled = !ng;
            RequestClientData(cboClient.Text);
            RequestQuote();
        }

        /// <summary>
        /// Limit (buy) or balance (sell) of the client for the stock on the board. It is zeroed
        /// first, so values of the previous client or stock never pass the checks.
        /// </summary>
        private void RequestClientData(string clientID)
        {
            tbLimit.Text = "0";
            if (!IsBuy)
                App.RequestStockBalance(clientID, lastStockID, Board);
            else if (lastStockID == "")
                App.RequestTradeLimit(clientID); // App's default stock, until one is chosen
            else
                App.RequestTradeLimit(clientID, lastStockID, Board);
        }

        /// <summary>
        /// Subscribes the quote of the stock on the board (App.RequestStockQuote appends a board
        /// other than "RG" to the code) and drops the previous one.
        /// </summary>
        private void RequestQuote()
        {
            if (lastStockID == "") return;
            string code = Board == "RG" ? lastStockID : lastStockID + Board;
            if (code == lastQuoteCode) return;
            if (lastQuoteCode != "")
                App.IqpInfoComm.DeinterestingOnQuote(lastQuoteCode);
            lastQuoteCode = code;
            App.RequestStockQuote(lastStockID, Board);
            ShowBest();
        }

        private void cboExpiry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!ready) return;
            txtDays.IsEnabled = Expiry == "6";
            ShowExpireDate();
        }

        private void txtDays_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!ready) return;
            ShowExpireDate();
        }

        /// <summary>
        /// A date order lives the given number of days, today counting as the first (App.Calculatedate).
        /// </summary>
        private void ShowExpireDate()
        {
            tbExpireDate.Text = Expiry == "6" ? App.GetExpireTime("6", txtDays.Text) : "";
        }

        private void cboSplit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!ready) return;
            txtSplit.IsEnabled = SplitMode != "M";
        }

        private void chkAdvertisement_Checked(object sender, RoutedEventArgs e)
        {
            // An advertisement has no counterparty to confirm or settle with.
            bool deal = chkAdvertisement.IsChecked != true;
            chkAutoConfirm.IsEnabled = deal;
            chkFop.IsEnabled = deal;
            cboSettle.IsEnabled = deal;
        }

        private void txtPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!ready) return;
            double amount = App.doubletryparse(txtPrice.Text) * App.doubletryparse(txtLot.Text) * lotSize;
            tbAmount.Text = amount.ToString("N0");
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        private void txtLot_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                btnSend_Click(sender, new RoutedEventArgs());
            }
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            if (CheckOrder())
                Window.GetWindow(this)?.Close();
        }

        /// <summary>
        /// The lots of each order: the chosen split (App.GetSplitNormal or GetSplitRandom into the
        /// given number of orders), each part cut again at App.MaxLotPerOrder (App.GetSplitMaxLot,
        /// the only split of "Max Lot" and of QuickOrderLayout). Null when the split is not valid.
        /// </summary>
        private List<double> SplitLot(double lot)
        {
            double[] parts = { lot };
            if (SplitMode != "M")
            {
                double count = App.doubletryparse(txtSplit.Text);
                if (count < 1 || count != Math.Floor(count) || count > lot)
                    return null;
                parts = SplitMode == "N" ? App.GetSplitNormal(lot, (int)count) : App.GetSplitRandom(lot, (int)count);
            }

            List<double> lots = new List<double>();
            foreach (double part in parts)
            {
                // GetSplitNormal rounds the equal parts, so the last one can go below 0 (11 lots
                // in 7 gives six 2s and -1).
                if (part < 0)
                    return null;
                foreach (double piece in App.GetSplitMaxLot(part))
                {
                    if (piece > 0)
                        lots.Add(piece);
                }
            }
            return lots;
        }

        /// <summary>
        /// QuickOrderLayout.CheckOrder's checks and messages, in its order, then the split, the
        /// confirmation and the orders. Returns true once the orders are handed to App.
        /// </summary>
        private bool CheckOrder()
        {
            string header = IsBuy ? "Buy" : "Sell";
            double price = App.doubletryparse(txtPrice.Text);
            double lot = App.doubletryparse(txtLot.Text);
            double limit = IsBuy ? App.doubletryparse(tbLimit.Text) : 0;
            double balance = IsBuy ? 0 : App.doubletryparse(tbLimit.Text);
            if (!CheckEntry(header, IsBuy, lastStockID, price, lot, lotSize, ClientCategory, limit, balance))
                return false;

            string board = Board;
            if (board != "NG" && Expiry == "6" && App.doubletryparse(txtDays.Text) < 1)
            {
                ShowMessage(header, "Expiry Not Valid!!!");
                return false;
            }
            List<double> lots = board == "NG" ? new List<double> { lot } : SplitLot(lot);
            if (lots == null)
            {
                ShowMessage(header, "Split Not Valid!!!");
                return false;
            }

            if (!Confirmed(BuySell, lastStockID, price, lot, cboClient.Text))
                return false;

            string client = cboClient.Text;
            string thePrice = price.ToString("N0");
            if (board == "NG")
            {
                if (chkAdvertisement.IsChecked == true)
                    App.SendOrderAdv(client, BuySell, lastStockID, thePrice, lot.ToString(), limit.ToString(), balance.ToString());
                else
                    // A negotiated deal is sent in shares.
                    App.SendOrderNG(client, BuySell, lastStockID, thePrice, (lot * lotSize).ToString(),
                        chkAutoConfirm.IsChecked, chkFop.IsChecked, (string)((ComboBoxItem)cboSettle.SelectedItem).Content,
                        limit.ToString(), balance.ToString());
                return true;
            }

            foreach (double piece in lots)
            {
                if (board == "TN")
                    App.SendOrderTN(client, BuySell, lastStockID, thePrice, piece.ToString(), limit.ToString(), balance.ToString(),
                        Expiry, txtDays.Text, lots.Count.ToString(), false, "00:00:00");
                else
                    App.SendOrder(client, BuySell, lastStockID, thePrice, piece.ToString(), limit.ToString(), balance.ToString(),
                        Expiry, txtDays.Text, lots.Count.ToString(), false, "00:00:00");
            }
            return true;
        }

        /// <summary>
        /// QuickOrderLayout.CheckOrder's checks and messages, in its order, that OrderEntryLayout and
        /// QuickOrderMiniLayout share: whole lots and a price above 0, the stock, its suspension for
        /// the side, then for a buy the margin stocks, the limit and the amount (price x lots x lot
        /// size) against it, and for a sell the sell suspension, the balance and the lots against it
        /// (both in lots). Shows the first that fails under the header and returns false.
        /// </summary>
        internal static bool CheckEntry(string header, bool isBuy, string stockID, double price, double lot,
            double lotSize, string clientCategory, double limit, double balance)
        {
            if (lot <= 0 || price <= 0 || lot != Math.Floor(lot))
            {
                App.Message(header, "Enty Not Valid!!!", false);
                return false;
            }

            S21DSet.StockRow stock = App.DSetTALRANIA.Stock.FindByStockID(stockID);
            if (stock == null)
            {
                App.Message(header, "Security Not Valid!!!", false);
                return false;
            }
            if (App.CekSuspendStock(isBuy ? stock.SuspendBuy : stock.SuspendSell))
            {
                App.Message(header, "Stock Already Suspend!!!", false);
                return false;
            }

            if (isBuy)
            {
                if (clientCategory == "MARGIN" && !App.CekMargin(stock.Margin))
                {
                    App.Message(header, "This account is for margin stocks only", false);
                    return false;
                }
                if (limit <= 0)
                {
                    App.Message(header, "Client no limit", false);
                    return false;
                }
                if (price * lot * lotSize > limit)
                {
                    App.Message(header, "Over Limit, Order Canceled!", false);
                    return false;
                }
            }
            else
            {
                if (App.CekSuspendStock(stock.SuspendSell))
                {
                    App.Message(header, "Stock Already Suspend!!!", false);
                    return false;
                }
                if (balance <= 0)
                {
                    App.Message(header, "Client no balance", false);
                    return false;
                }
                if (lot > balance)
                {
                    App.Message(header, "Short sell, Order Canceled!", false);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Asks for confirmation when App.IsConfirmOrder: ConfirmOrder shows the whole order once
        /// (before any split); cancelling sends nothing. True when the order may go.
        /// </summary>
        internal static bool Confirmed(string buySell, string stockID, double price, double lot, string client)
        {
            if (!App.IsConfirmOrder) return true;
            ConfirmOrder conOrder = new ConfirmOrder();
            conOrder.SetMessage(buySell, stockID, price.ToString("N0"), lot.ToString("N0"), client);
            return conOrder.ShowDialog() != false;
        }

        private void ShowMessage(string theHeader, string theMessage)
        {
            App.Message(theHeader, theMessage, false);
        }
    }
}
