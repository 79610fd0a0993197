/*
 * Runs a compact order-entry panel for one client. It places buys and sells, and it amends or
 * withdraws listed orders. Loading subscribes to App.DSetTALRANIA events and fills the client and
 * stock combos. Changing the client, stock or selected order sends requests, and the replies come
 * back through those events to refill the limit, balance, cash, ratio and price boxes. The four
 * mode buttons set flagOrder, which btnSend_Click reads to choose CheckOrder or the amend or
 * withdraw path. Unloading removes the subscriptions and calls App.DeinterestingIndexStock for the
 * last stock.
 */
using TALRANIA.Net.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Interaction logic for QuickOrderLayout.xaml
    /// </summary>
    public partial class QuickOrderLayout : UserControl
    {
        /// <summary>
        /// Width given to the selected mode button. It is set once in UserControl_Loaded from the
        /// control's ActualWidth minus 110.
        /// </summary>
        int lengthHeader = 0;
        int flagOrder = 0;//0=none,1=buy,2=sell,3=amend,4=withdraw
        /// <summary>
        /// Holds one entry per row of cboOrder, in the same order. InsertOrder clears and refills
        /// both together, so cboOrder.SelectedIndex indexes this list directly.
        /// </summary>
        List<AmendWithdraw> ListAmendWithdraw = new List<AmendWithdraw>();
        /// <summary>
        /// Taken from the selected client row in RequestAll. CheckOrder only looks at it when the
        /// value is "MARGIN".
        /// </summary>
        string ClientCategory = "";
        /// <summary>
        /// Stock whose quote was last requested. cboStock_SelectionChanged replaces it, and
        /// UserControl_Unloaded passes it to App.DeinterestingIndexStock.
        /// </summary>
        string lastStockID = "";
        /// <summary>
        /// Shares per lot for the current stock, from App.GetStockLotSize. It is 0 until a stock is
        /// chosen, and every lot-to-amount conversion multiplies or divides by it.
        /// </summary>
        double lotSize = 0;

        public QuickOrderLayout()
        {
            InitializeComponent();
        }

        private void AddHotKeys()
        {
            try
            {
                // Alt+A, Alt+O, Alt+I, Alt+M and Alt+X are each bound to btnSend_Click. Each one
                // sends in the current mode, so the key does not choose buy, sell, amend or
                // withdraw. Any exception while adding the bindings is caught and ignored.
                RoutedCommand cmd1 = new RoutedCommand();
                cmd1.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Alt));                
                CommandBindings.Add(new CommandBinding(cmd1, btnSend_Click));

                RoutedCommand cmd2 = new RoutedCommand();
                cmd2.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Alt));
                CommandBindings.Add(new CommandBinding(cmd2, btnSend_Click));

                RoutedCommand cmd3 = new RoutedCommand();
                cmd3.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Alt));
                CommandBindings.Add(new CommandBinding(cmd3, btnSend_Click));

                RoutedCommand cmd4 = new RoutedCommand();
                cmd4.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Alt));
                CommandBindings.Add(new CommandBinding(cmd4, btnSend_Click));

                RoutedCommand cmd5 = new RoutedCommand();
                cmd5.InputGestures.Add(new KeyGesture(Key.X, ModifierKeys.Alt));
                CommandBindings.Add(new CommandBinding(cmd5, btnSend_Click));
            }
            catch { }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Mirrors UserControl_Loaded. A new EventHandler built on the same method removes the
            // matching delegate added there. App.QOrder is decremented here to pair with the
            // increment at the end of loading.
            App.DeinterestingIndexStock(lastStockID);
            App.DSetTALRANIA.OnTradeLimitLastData -= new EventHandler<TradeLimitDataEventArgs>(DSetTALRANIA_OnTradeLimitLastData);
            App.DSetTALRANIA.OnStockBalanceLastData -= new EventHandler<StockBalanceDataEventArgs>(DSetTALRANIA_OnStockBalanceLastData);
            App.DSetTALRANIA.OnClientPositionPortfolioData -= new EventHandler<ClientPositionPorfolioDataEventArgs>(DSetTALRANIA_OnClientPositionPortfolioData);
            App.DSetTALRANIA.OnCurrentRatio -= new EventHandler<CurrentRatioEventArgs>(DSetTALRANIA_OnCurrentRatio);
            App.DSetTALRANIA.OnOrderSaveData -= new EventHandler<RTOrderSaveEventArgs>(DSetTALRANIA_OnOrderSaveData);
            App.DSetTALRANIA.OnQuoteDataChanged -= new EventHandler<QuoteDataEventArgs>(DSetTALRANIA_OnQuoteDataChanged);
            App.QOrder--;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            AddHotKeys();

            // Taken at load time, so the mode button widths follow the control's width when it
            // loads, not later resizes.
            lengthHeader = (int)this.ActualWidth - 110;
            App.DSetTALRANIA.OnTradeLimitLastData += new EventHandler<TradeLimitDataEventArgs>(DSetTALRANIA_OnTradeLimitLastData);
            App.DSetTALRANIA.OnStockBalanceLastData += new EventHandler<StockBalanceDataEventArgs>(DSetTALRANIA_OnStockBalanceLastData);
            App.DSetTALRANIA.OnClientPositionPortfolioData += new EventHandler<ClientPositionPorfolioDataEventArgs>(DSetTALRANIA_OnClientPositionPortfolioData);
            App.DSetTALRANIA.OnCurrentRatio += new EventHandler<CurrentRatioEventArgs>(DSetTALRANIA_OnCurrentRatio);
            App.DSetTALRANIA.OnOrderSaveData += new EventHandler<RTOrderSaveEventArgs>(DSetTALRANIA_OnOrderSaveData);
            App.DSetTALRANIA.OnQuoteDataChanged += new EventHandler<QuoteDataEventArgs>(DSetTALRANIA_OnQuoteDataChanged);
            // The combos are cleared first, so loading the control again keeps one item per row
            // and SelectedIndex still indexes the tables.
            cboClient.Items.Clear();
            cboStock.Items.Clear();
            // Client IDs are added in table order because RequestAll reads
            // App.DSetTALRANIA.Client[cboClient.SelectedIndex]. The first client is shown by
            // default.
            if (App.DSetTALRANIA.Client.Count > 0)
            {
                for (int a = 0; a < App.DSetTALRANIA.Client.Count; a++)
                    cboClient.Items.Add(App.DSetTALRANIA.Client[a].ClientID);

                cboClient.Text = App.DSetTALRANIA.Client[0].ClientID;
            }
            
            if (App.DSetTALRANIA.Stock.Count > 0)
            {
                for (int a = 0; a < App.DSetTALRANIA.Stock.Count; a++)
                {
                    cboStock.Items.Add(App.DSetTALRANIA.Stock[a].StockID);
                    
                    // App.StockID carries a stock handed in from elsewhere. It is cleared once
                    // matched, so it preselects a stock only once.
                    if (App.StockID != "" && App.StockID == App.DSetTALRANIA.Stock[a].StockID)
                    {
                        cboStock.Text = App.DSetTALRANIA.Stock[a].StockID;
                        App.StockID = "";
                    }
                }
            }

            // App.Price works the same way. A handed-in price fills txtPrice and moves focus to
            // txtLot, and it is then cleared. Without one, focus starts on the stock combo.
            if (App.Price != "")
            {
                txtPrice.Text = App.Price;                
                txtLot.Focus();
                App.Price= "";
            }
            else cboStock.Focus();
            
            // Loads orders only when none are cached, so the amend and withdraw lists have data to
            // show.
            if (App.DSetTALRANIA.Order.Count <= 0)
                App.RequestAllOrder();

            App.QOrder++;
        }

        /// <summary>
        /// Fills the price only while txtPrice reads exactly "0". cboStock_SelectionChanged and a
        /// successful send both set it to that, so a price the user typed is never overwritten.
        /// </summary>
        void DSetTALRANIA_OnQuoteDataChanged(object sender, QuoteDataEventArgs e)
        {
            if (txtPrice.Text != "0") return;

            // Reacts only when this quote update includes the current stock. A sell takes the best
            // bid and a buy takes the best offer. Amend, withdraw and no mode leave the price
            // alone.
            if (e.CodeList.Contains(lastStockID))
            {
                if(flagOrder == 2)
                    txtPrice.Text = App.DSetTALRANIA.GetQuoteBestBid(lastStockID).ToString("N0");
                else if(flagOrder == 1)
                    txtPrice.Text = App.DSetTALRANIA.GetQuoteBestOffer(lastStockID).ToString("N0");
            }
        }
                
        private void DSetTALRANIA_OnOrderSaveData(object sender, RTOrderSaveEventArgs e)
        {
            // Any saved order rebuilds the amend and withdraw list, so the combo tracks the latest
            // order table.
            InsertOrder();
        }

        void DSetTALRANIA_OnCurrentRatio(object sender, CurrentRatioEventArgs e)
        {
            // Ignores ratios for other clients. The value is scaled to a percentage, so a ratio
            // that parses to 0.1234 shows as 12.34%.
            if (e.ClientID == cboClient.Text)
            {
                Double tempRatio = App.doubletryparse(e.ClientRatio) * 100;
                txtRatio.Text = tempRatio.ToString("N2") + "%";
            }
        }

        void DSetTALRANIA_OnClientPositionPortfolioData(object sender, ClientPositionPorfolioDataEventArgs e)
        {
            // The event's own data is not read. Cash is recomputed from the Client_Cash row of the
            // client in the combo. For example, a deposit of 1,000,000, AC of 200,000, sells of
            // 300,000 and buys of 500,000 give 1,000,000.
            S21DSet.Client_CashRow tempRow = App.DSetTALRANIA.Client_Cash.FindByClientID(cboClient.Text);
            if (tempRow != null)
            {
                txtNetCash.Text = (tempRow.Deposit + tempRow.AC + tempRow.Sell - tempRow.Buy).ToString("N0");
            }
        }

        void DSetTALRANIA_OnStockBalanceLastData(object sender, StockBalanceDataEventArgs e)
        {
            // Updates only when both the client and the stock match the combos. This client
            // comparison is case-sensitive, unlike the trade limit handler's.
            if (e == null) return;
            if (e.ClientID != cboClient.Text) return;
            if (e.StockID != cboStock.Text) return;

            // Converts the share balance to whole lots. For example, 2,550 shares with a lot size
            // of 100 give 25 lots. When amending, the selected order's lots are added, so an order
            // of 10 lots gives 35 lots that can be resold.
            double bal = App.doubletryparse(e.Balance);
            if(flagOrder==3 && cboOrder.SelectedIndex >= 0)
                txtBalance.Text = (Math.Floor(bal / lotSize) + ListAmendWithdraw[cboOrder.SelectedIndex].Lot).ToString("N0");
            else
                txtBalance.Text = Math.Floor(bal / lotSize).ToString("N0");
        }

        void DSetTALRANIA_OnTradeLimitLastData(object sender, TradeLimitDataEventArgs e)
        {
            // Compares client IDs in upper case, so a difference in letter case still matches.
            if (e.ClientID.ToUpper() != cboClient.Text.ToUpper()) return;
            // When amending, the selected order's amount is added to the limit, in the same way as
            // the balance above. With no order selected, nothing is added.
            if (flagOrder == 3 && cboOrder.SelectedIndex >= 0)
                txtLimit.Text = (App.doubletryparse(e.TradeLimit) + ListAmendWithdraw[cboOrder.SelectedIndex].Amount).ToString("N0");
            else
                txtLimit.Text = App.doubletryparse(e.TradeLimit).ToString("N0");
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // The mode keys call the click handlers directly, so the same "already in this mode"
            // guard applies. The other keys move focus, and F7 and F8 also select the field's
            // text.
            if (e.Key == Key.F2)
            {
                btnBuy_Click(sender, new RoutedEventArgs());
            }
            else if (e.Key == Key.F4)
            {
                btnSell_Click(sender, new RoutedEventArgs());
            }
            else if (e.Key == Key.F5)
            {
                cboStock.Focus();
            }
            else if (e.Key == Key.F6)
            {
                cboClient.Focus();
            }
            else if (e.Key == Key.F7)
            {
                txtPrice.Focus();
                txtPrice.SelectAll();
            }
            else if (e.Key == Key.F8)
            {
                txtLot.Focus();
                txtLot.SelectAll();
            }
        }

        /// <summary>
        /// Returns all four mode buttons to their narrow one-letter form and re-enables the entry
        /// boxes. Each mode handler then widens only its own button, so exactly one button looks
        /// selected.
        /// </summary>
        void Reset()
        {
            btnBuy.Content = "B";
            btnBuy.Width = 30;
            btnSell.Content = "S";
            btnSell.Width = 30;
            btnAmend.Content = "A";
            btnAmend.Width = 30;
            btnWithdraw.Content = "W";
            btnWithdraw.Width = 30;
            txtPrice.IsEnabled = true;
            txtLot.IsEnabled = true;
            txtAmount.IsEnabled = true;
        }

        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
            // Pressing Buy again while already buying returns early, which keeps the entered
            // fields and layout as they are. The Send button's caption copies the mode name.
            if (flagOrder == 1) return;
            flagOrder = 1;
            Reset();            
            tbStockOrder.Text = "Stock";
            cboStock.Visibility = Visibility.Visible;
            cboOrder.Visibility = Visibility.Hidden;
            btnBuy.Width = lengthHeader;
            btnBuy.Content = "Buy";
            btnSend.Content = "" + btnBuy.Content;
        }

        private void btnSell_Click(object sender, RoutedEventArgs e)
        {
            // Same as btnBuy_Click for selling. Sell mode also changes which best price the quote
            // handler uses.
            if (flagOrder == 2) return;
            flagOrder = 2;
            Reset();  
            tbStockOrder.Text = "Stock";
            cboStock.Visibility = Visibility.Visible;
            cboOrder.Visibility = Visibility.Hidden;
            btnSell.Width = lengthHeader;
            btnSell.Content = "Sell";
            btnSend.Content = "" + btnSell.Content;
        }

        private void btnAmend_Click(object sender, RoutedEventArgs e)
        {
            // Amend mode swaps the stock combo for the order combo and calls InsertOrder. That
            // sets SelectedIndex to 0, and the first order's values then fill the fields through
            // cboOrder_SelectionChanged.
            if (flagOrder == 3) return;
            flagOrder = 3;
            Reset();            
            tbStockOrder.Text = "Order"; 
            cboStock.Visibility = Visibility.Hidden;
            cboOrder.Visibility = Visibility.Visible;
            btnAmend.Width = lengthHeader;
            btnAmend.Content = "Amend";
            btnSend.Content = "" + btnAmend.Content;
            InsertOrder();
        }

        private void btnWithdraw_Click(object sender, RoutedEventArgs e)
        {
            // Withdraw mode disables price, lot and amount after Reset has enabled them, because a
            // withdrawal sends only the order ID.
            if (flagOrder == 4) return;
            flagOrder = 4;
            Reset();
            tbStockOrder.Text = "Order";
            cboStock.Visibility = Visibility.Hidden;
            cboOrder.Visibility = Visibility.Visible;
            btnWithdraw.Width = lengthHeader;
            btnWithdraw.Content = "Withdraw";            
            btnSend.Content = ""+btnWithdraw.Content;
            txtPrice.IsEnabled = false;
            txtLot.IsEnabled = false;
            txtAmount.IsEnabled = false;
            InsertOrder();
        }

        /// <summary>
        /// Only the listed status codes make an order appear in the amend and withdraw list. The
        /// match is case-sensitive, so any other code, including null, returns false.
        /// </summary>
        private bool IsAmendOrder(string Status)
        {
            switch(Status)
            {
                case "o":
                case "O":
                case "P":
                case "b":
                case "B":
                    return true;
            }
            return false;
        }

        private void InsertOrder()
        {
            // The list is rebuilt only when the Order table has rows. When the table is empty
            // nothing is cleared, so the count check below sees whatever list the previous call
            // built.
            if (App.DSetTALRANIA.Order.Count > 0)
            {
                // Clearing the combo moves its selection to -1. cboOrder_SelectionChanged returns
                // early on that, so the fields keep their values until the new selection is made.
                cboOrder.Items.Clear();
                ListAmendWithdraw.Clear();
                for (int a = 0; a < App.DSetTALRANIA.Order.Count; a++)
                {
                    if (!IsAmendOrder(App.DSetTALRANIA.Order[a].OrderStatus)) continue;
                    
                    string orderID = App.DSetTALRANIA.Order[a].OrderID.ToString();
                    string bs = App.DSetTALRANIA.Order[a].BuySell == "B" ? "Buy" : "Sell" ;                    
                    string board = App.DSetTALRANIA.Order[a].BoardID;
                    string stock = App.DSetTALRANIA.Order[a].StockID;
                    string price = App.DSetTALRANIA.Order[a].OrderPrice.ToString("N0");
                    string lot = App.DSetTALRANIA.Order[a].OrderLot.ToString("N0");
                    AmendWithdraw temp = new AmendWithdraw();
                    temp.OrderID = orderID;
                    temp.BuySell = App.DSetTALRANIA.Order[a].BuySell;
                    temp.Board = board;
                    temp.Stock = stock;
                    temp.Price = App.DSetTALRANIA.Order[a].OrderPrice;
                    temp.Lot = App.DSetTALRANIA.Order[a].OrderLot;
                    // The amount uses OrderVolume times OrderPrice, while the displayed and stored
                    // lot comes from OrderLot. The limit handler adds this amount when amending.
                    temp.Amount = App.DSetTALRANIA.Order[a].OrderVolume* App.DSetTALRANIA.Order[a].OrderPrice;
                    ListAmendWithdraw.Add(temp);
                    cboOrder.Items.Add("Order#" + orderID + " "+ bs + " " + board + ":" + stock + "@" + price + " Lot:" + lot);
                }
                // Selecting the first entry raises cboOrder_SelectionChanged, which loads that
                // order into the fields and requests fresh limit and balance data.
                cboOrder.SelectedIndex = 0;
            }

            // With no amendable orders, the entry boxes are blanked so nothing from an earlier
            // order remains.
            if (ListAmendWithdraw.Count == 0)
            {
                txtPrice.Text = "";
                txtLot.Text = "";
                txtAmount.Text = "";
            }
        }

        private bool CheckOrder()
        {
            bool iRet = false;
            string tempOrderType = "Buy";
            if (flagOrder == 2) tempOrderType = "Sell";
            // Lot and price are checked before anything else. A zero in either stops the order
            // before the stock lookup.
            if (App.doubletryparse(txtLot.Text) == 0 || App.doubletryparse(txtPrice.Text) == 0)
            {
                ShowMessage(tempOrderType, "Enty Not Valid!!!");
                return iRet;
            }

            S21DSet.StockRow tempStock = App.DSetTALRANIA.Stock.FindByStockID(cboStock.Text);
            if (tempStock != null)
            {
                // Checks run in this order: a non-zero entry, an existing stock, side-specific
                // limit or balance checks, splitting, then confirmation. Any failure shows a
                // message and sends nothing. A sell is checked against the sell suspension.
                if (App.CekSuspendStock(flagOrder == 2 ? tempStock.SuspendSell : tempStock.SuspendBuy))
                {
                    ShowMessage(tempOrderType, "Stock Already Suspend!!!");
                    return iRet;
                }
            }
            else
            {
                ShowMessage(tempOrderType, "Security Not Valid!!!");
                return iRet;
            }

            // These are read back from the display boxes. The balance is therefore in lots, as
            // written by the stock balance handler, and compares directly with the lot entry.
            double clientLimit = App.doubletryparse(txtLimit.Text);
            double amount = App.doubletryparse(txtAmount.Text);
            double balance = App.doubletryparse(txtBalance.Text);
            double lot = App.doubletryparse(txtLot.Text);

            if (flagOrder == 1)
            {
                if (tempStock != null)
                {
                    if (App.CekSuspendStock(tempStock.SuspendBuy))
                    {
                        ShowMessage(tempOrderType, "Stock Already Suspend!!!");
                        return iRet;
                    }
                }

                // A MARGIN client may buy only stocks that App.CekMargin accepts for the stock's
                // Margin value.
                if (ClientCategory == "MARGIN")
                {
                    if (!App.CekMargin(tempStock.Margin))
                    {
                        ShowMessage(tempOrderType, "This account is for margin stocks only");
                        return iRet;
                    }
                }
                // A limit of 0, or below, stops the buy before the amount is compared with it.
                if (clientLimit <= 0)
                {
                    ShowMessage(tempOrderType, "Client no limit");
                    return iRet;
                }
                if (amount > clientLimit)
                {
                    ShowMessage(tempOrderType, "Over Limit, Order Canceled!");
                    return iRet;
                }
            }
            if (flagOrder == 2)
            {
                if (tempStock != null)
                {
                    if (App.CekSuspendStock(tempStock.SuspendSell))
                    {
                        ShowMessage(tempOrderType, "Stock Already Suspend!!!");
                        return iRet;
                    }
                }
                // A sale needs a positive balance, and the lots sold may not exceed it.
                if (balance <= 0)
                {
                    ShowMessage(tempOrderType, "Client no balance");
                    return iRet;
                }
                if (lot > balance)
                {
                    ShowMessage(tempOrderType, "Short sell, Order Canceled!");
                    return iRet;
                }
            }
            
            // Splits the lots into pieces of at most App.MaxLotPerOrder. For example, with a
            // maximum of 500, 1,250 lots gives 1,250 / 500 = 2.5, which rounds up to 3 pieces:
            // 500, 500 and 250. An exact 1,000 lots gives 2 pieces of 500.
            int pieceCount = 1;
            double[] arrayLot = { App.doubletryparse(txtLot.Text) };
            double tempLot = App.doubletryparse(txtLot.Text);

            if (tempLot > App.MaxLotPerOrder)
            {
                double tempCalcLot = tempLot / App.MaxLotPerOrder;
                pieceCount = (int)Math.Floor(tempCalcLot);
                if (tempCalcLot > pieceCount) pieceCount++;
                arrayLot = new double[pieceCount];

                for (int a = 0; a < pieceCount; a++)
                {
                    if (tempLot > App.MaxLotPerOrder)
                    {
                        arrayLot[a] = App.MaxLotPerOrder;
                        tempLot -= App.MaxLotPerOrder;
                    }
                    else
                    {
                        arrayLot[a] = tempLot;
                        tempLot = 0;
                    }
                }
            }

            // Confirmation is asked once for the whole order, with the total lot entry, not once
            // per piece. Cancelling returns false, so btnSend_Click keeps the fields.
            if (App.IsConfirmOrder)
            {
                ConfirmOrder conOrder = new ConfirmOrder();
                if (flagOrder == 1) conOrder.SetMessage("B",cboStock.Text, txtPrice.Text, txtLot.Text, cboClient.Text);
                else if (flagOrder == 2) conOrder.SetMessage("S",cboStock.Text, txtPrice.Text, txtLot.Text, cboClient.Text);
                if (conOrder.ShowDialog() == false) return iRet;
            }

            for (int a = 0; a < arrayLot.Length; a++)
            {
                if (arrayLot[a] > 0)
                {
                    // Every piece carries the piece count in pieceCount. A buy passes the limit and
                    // a sell passes the balance.
                    if (flagOrder == 1)
                        App.SendOrder(cboClient.Text, "B", cboStock.Text, txtPrice.Text, arrayLot[a].ToString(), txtLimit.Text, "0", "0", "0", pieceCount.ToString(), false, "00:00:00");
                    else if (flagOrder == 2)
                        App.SendOrder(cboClient.Text, "S", cboStock.Text, txtPrice.Text, arrayLot[a].ToString(), "0", txtBalance.Text, "0", "0", pieceCount.ToString(), false, "00:00:00");
                }
            }
            // Returns true once the pieces have been passed to App.SendOrder. No result from those
            // calls is checked here.
            return true;
        }

        private void ShowMessage(string theHeader, string theMessage)
        {
            // Every validation message goes through this, passing false as App.Message's third
            // argument.
            App.Message(theHeader, theMessage, false);
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // Buy and sell go through CheckOrder. On success the fields are zeroed, which lets the
            // quote handler refill the price. RequestAll then refreshes the limit and balance
            // after the send.
            if (flagOrder == 1 || flagOrder == 2)
            {
                if (CheckOrder())
                {
                    txtPrice.Text = "0";
                    txtLot.Text = "0";
                    txtAmount.Text = "0";
                    RequestAll();
                }
            }
            else if (flagOrder == 3)
            {
                // Amend needs a selected order. An unchanged price and lot is rejected, and each
                // side is checked as a new order would be. The balance already includes the
                // order's own lots from the stock balance handler, and the limit includes its
                // amount.
                if (cboOrder.SelectedIndex < 0) return;
                AmendWithdraw temp = ListAmendWithdraw[cboOrder.SelectedIndex];
                double tempPrice = temp.Price;
                double newPrice = App.doubletryparse(txtPrice.Text);
                double tempLot = temp.Lot;
                double newLot = App.doubletryparse(txtLot.Text);

                if (tempPrice == newPrice && tempLot == newLot)
                {
                    ShowMessage("Amend", "No changes in order price or quantity");
                    return;
                }
                else
                {
                    if (temp.BuySell == "B")
                    {
                        double clientLimit = App.doubletryparse(txtLimit.Text);
                        double amount = App.doubletryparse(txtAmount.Text);
                        if (clientLimit <= 0)
                        {
                            ShowMessage("Amend", "Client no limit");
                            return;
                        }
                        if (amount > clientLimit)
                        {
                            ShowMessage("Amend", "Over Limit, Order Canceled!");
                            return;
                        }
                    }
                    else if (temp.BuySell == "S")
                    {
                        double balance = App.doubletryparse(txtBalance.Text);
                        double lot = App.doubletryparse(txtLot.Text);
                        if (balance <= 0)
                        {
                            ShowMessage("Amend", "Client no balance");
                            return;
                        }
                        if (lot > balance)
                        {
                            ShowMessage("Amend", "Short sell, Order Canceled!");
                            return;
                        }
                    }

                    // The confirmation code passed is "AB" or "AS", depending on the order's side,
                    // not the current mode.
                    if (App.IsConfirmOrder)
                    {
                        ConfirmOrder conOrder = new ConfirmOrder();
                        if (temp.BuySell == "B")
                            conOrder.SetMessage("AB", temp.Stock, txtPrice.Text, txtLot.Text, cboClient.Text);
                        else if (temp.BuySell == "S")
                            conOrder.SetMessage("AS", temp.Stock, txtPrice.Text, txtLot.Text, cboClient.Text);
                        if (conOrder.ShowDialog() == false) return;
                    }

                    // The new price, lot, limit and balance are sent as displayed text. The list
                    // is then rebuilt, and its first entry is selected.
                    App.SendAmendOrder(temp.OrderID, txtPrice.Text, txtLot.Text, txtLimit.Text, txtBalance.Text, 0);
                    InsertOrder();
                }
            }
            else if (flagOrder == 4)
            {
                // Withdraw needs only a selected order and, when enabled, a confirmation. The list
                // is then rebuilt in the same way as after an amend.
                if (cboOrder.SelectedIndex < 0) return;
                AmendWithdraw temp = ListAmendWithdraw[cboOrder.SelectedIndex];
                if (App.IsConfirmOrder)
                {
                    ConfirmOrder conOrder = new ConfirmOrder();
                    conOrder.SetMessage("WD", temp.Stock, txtPrice.Text, txtLot.Text, cboClient.Text);
                    if (conOrder.ShowDialog() == false) return;
                }
                App.SendWithdrawOrder(ListAmendWithdraw[cboOrder.SelectedIndex].OrderID);
                InsertOrder();
            }
        }

        private void ShowRatio()
        {
            // Shows the client's ratio before and after the amount in txtAmount. A single value
            // appears when the amount changes nothing, otherwise "current -> new". Unlike the
            // ratio handler, there is no percent sign.
            double AmountTemp = App.doubletryparse(txtAmount.Text);
            double currRatio = App.GetCurrentRatio(cboClient.Text, 2, 0);
            double tempRatio = App.GetCurrentRatio(cboClient.Text, 2, AmountTemp);
            if (currRatio == tempRatio)
                txtRatio.Text = currRatio.ToString("N2");
            else
                txtRatio.Text = currRatio.ToString("N2") + " -> " + tempRatio.ToString("N2");
        }

        /// <summary>
        /// Amount = price × lot × lotSize. For example, 1,500 × 10 × 100 = 1,500,000. A zero or
        /// negative value in the focused field resets that field and the amount to "0" and stops
        /// there.
        /// </summary>
        private void CountAmount()
        {
            double Price = App.doubletryparse(txtPrice.Text);
            if (txtPrice.IsFocused)
            {
                if (Price <= 0)
                {
                    txtPrice.Text = txtAmount.Text = "0";
                    return;
                }
            }

            double Lot = App.doubletryparse(txtLot.Text);
            if (txtLot.IsFocused)
            {
                if (Lot <= 0)
                {
                    txtLot.Text = "0";
                    txtAmount.Text = "0";
                    return;
                }
            }

            txtAmount.Text = (Price * Lot*lotSize).ToString("N0");
            ShowRatio();
        }

        private void RequestAll()
        {
            // Takes the client row by combo index, which relies on the combo following table
            // order. Limit and balance show "0" until their replies arrive through the event
            // handlers. Requests use the board "RG".
            S21DSet.ClientRow tempClient = App.DSetTALRANIA.Client[cboClient.SelectedIndex];
            if (tempClient != null)
            {
                ClientCategory = tempClient.ClientCategory;
                txtLimit.Text = "0";
                txtBalance.Text = "0";
                App.RequestClientCash(tempClient.ClientID);
                App.RequestTradeLimit(tempClient.ClientID, cboStock.Text, "RG");
                App.RequestStockBalance(tempClient.ClientID, cboStock.Text, "RG");
                App.RequestClientPortfolioDetail(tempClient.ClientID);
            }

        }

        private void cboClient_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the -1 selection that clearing or deselecting produces.
            if (cboClient.SelectedIndex < 0) return;
            RequestAll();
        }

        private void cboStock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboStock.SelectedIndex < 0) return;
            S21DSet.StockRow tempStock = App.DSetTALRANIA.Stock[cboStock.SelectedIndex];
            if (tempStock == null) return;
            // A suspended stock is refused with a message. lotSize, the quote subscription and the
            // fields then stay on the previous stock. Sell mode checks the sell suspension, and
            // every other mode checks the buy suspension.
            if (App.CekSuspendStock(flagOrder == 2 ? tempStock.SuspendSell : tempStock.SuspendBuy))
            {
                ShowMessage("", "Stock Already Suspend!!!");
                return;
            }

            
            lotSize = App.GetStockLotSize(tempStock.StockID);            
            cboStock.Text = tempStock.StockID;
            txtLiquidity.Text = App.GetLiquidity(tempStock.StockID);
            // Zeroing the price lets the quote handler fill it with the best bid or offer once the
            // new quote arrives.
            txtPrice.Text = "0";
            txtLimit.Text = "0";
            txtBalance.Text = "0";
            App.RequestTradeLimit(cboClient.Text, tempStock.StockID, "RG");
            App.RequestStockBalance(cboClient.Text, tempStock.StockID, "RG");
                
            // The previous stock's quote is released before lastStockID moves to the new stock and
            // its quote is requested.
            App.DeinterestingIndexStock(lastStockID);
            lastStockID = tempStock.StockID;
            App.RequestStockQuote(lastStockID, "RG");
        }

        private void txtPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Recalculates only while the user types in this box. Code that sets txtPrice, such as
            // a quote or order selection, leaves the amount alone.
            if (txtPrice.IsFocused)
            {
                CountAmount();                
            }
        }

        private void txtLot_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The same focus guard applies to the lot. It also stops txtAmount_TextChanged's write
            // to txtLot from feeding back into CountAmount.
            if (txtLot.IsFocused)
            {
                CountAmount();
            }
        }

        private void txtAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Works backwards from an amount the user types to whole lots. Programmatic changes to
            // txtAmount are ignored because the box is not focused.
            if (txtAmount.IsFocused)
            {
                if (string.IsNullOrEmpty(txtAmount.Text) || txtAmount.Text == "0")
                {
                    txtLot.Text = "0";
                    return;
                }
                double price = App.doubletryparse(txtPrice.Text);
                double amount = App.doubletryparse(txtAmount.Text);
                if (amount <= 0)
                {
                    ShowMessage("", "Amount must in numeric");
                    txtLot.Text = "0";
                }
                else
                {
                    // Rounds down to whole lots: 1,000,000 / 1,500 / 100 = 6.67, giving 6 lots.
                    // Without a price or a stock's lot size, the lots are 0.
                    double tempLot = price > 0 && lotSize > 0 ? Math.Floor(amount / price/ lotSize) : 0;
                    txtLot.Text = tempLot.ToString("N0");
                    ShowRatio();
                }
            }
        }

        private void cboOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboOrder.SelectedIndex < 0) return;
            if (ListAmendWithdraw.Count > 0)
            {
                // Loads the chosen order's values. RequestAll then fetches the limit and balance
                // for the order's stock, because cboStock.Text has just been set, even though the
                // stock combo is hidden in this mode.
                cboStock.Text = ListAmendWithdraw[cboOrder.SelectedIndex].Stock;
                txtPrice.Text = ListAmendWithdraw[cboOrder.SelectedIndex].Price.ToString("N0");
                txtLot.Text = ListAmendWithdraw[cboOrder.SelectedIndex].Lot.ToString("N0");
                txtAmount.Text = ListAmendWithdraw[cboOrder.SelectedIndex].Amount.ToString("N0");
                RequestAll();
                txtPrice.Focus();
            }
        }

        private void txtPrice_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Handles events for whichever TextBox raised them, selecting all its text.
            TextBox txt = sender as TextBox;
            if (txt != null)
            {
                txt.SelectAll();
            }
        }

        private void txtPrice_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null)
            {
                txt.SelectAll();
            }
        }

        private void txtPrice_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null)
            {
                // A click on an unfocused box is marked handled and focus is set in code. The
                // caret is then not placed by the click, and the GotKeyboardFocus handler's
                // select-all is kept.
                if (!txt.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    txt.Focus();
                }
            }
        }

        public void AddLot(int lots)
        {
            // Passing 0 clears the lot to "0"; any other value adds to the current lot. The amount
            // is not recomputed, because txtLot_TextChanged acts only while txtLot is focused.
            if (lots == 0) 
                txtLot.Text = "0";
            else
            {
                double Lot = App.doubletryparse(txtLot.Text);
                Lot += lots;
                txtLot.Text = Lot.ToString("N0");
            }
        }
        public void Percent(int percent)
        {
            // When buying, the lots are the chosen share of the limit divided by the value of one
            // lot. For example, a 10,000,000 limit at 50% is 5,000,000. At a price of 1,000 and a
            // lot size of 100, that gives 50 lots and an amount of 5,000,000. In sell mode it is a
            // share of the balance, and other modes do nothing.
            if(flagOrder==1)
            {
                double limit = App.doubletryparse(txtLimit.Text);
                if(limit<=0)
                {
                    ShowMessage("", "Limit must more than zero");
                    return;
                }
                limit = limit * percent / 100;

                double Price = App.doubletryparse(txtPrice.Text);
                if (Price <= 0)
                {
                    ShowMessage("", "Please entry price");
                    return;
                }

                if (Price > 0 && lotSize>0)
                {
                    txtLot.Text = Math.Floor(limit / (lotSize*Price)).ToString("N0");
                    txtAmount.Text = (Price * App.doubletryparse(txtLot.Text) * lotSize).ToString("N0");
                }
            }
            else if (flagOrder == 2)
            {
                double balance = App.doubletryparse(txtBalance.Text);
                // The balance box already holds lots, so 25% of 37 gives 9.
                txtLot.Text = Math.Floor(balance * percent / 100).ToString("N0");
            }
        }

        public void Max(int source)
        {
            if(source==1)
            {
                // Source 1 sizes the lots from cash: AC plus Deposit from the client's cash row.
                // If the row is missing, it is requested and nothing else changes, so a later call
                // is needed. Source 2 uses the limit, and source 3 copies the balance in lots.
                S21DSet.Client_CashRow cash = App.DSetTALRANIA.Client_Cash.FindByClientID(cboClient.Text);
                if (cash == null)
                {
                    App.RequestClientCash(cboClient.Text);
                    return;
                }
                double Balance = cash.AC + cash.Deposit;
                if (Balance <= 0) return;
                double Price = App.doubletryparse(txtPrice.Text);
                if (Price <= 0)
                {
                    ShowMessage("", "Please entry price");
                    return;
                }

                if (Price > 0 && lotSize > 0)
                {
                    txtLot.Text = Math.Floor(Balance / (lotSize * Price)).ToString("N0");
                    txtAmount.Text = (Price * App.doubletryparse(txtLot.Text) * lotSize).ToString("N0");
                }
            }
            else if (source == 2)
            {
                double limit = App.doubletryparse(txtLimit.Text);
                if (limit <= 0)
                {
                    ShowMessage("", "Limit must more than zero");
                    return;
                }
                double Price = App.doubletryparse(txtPrice.Text);
                if (Price <= 0)
                {
                    ShowMessage("", "Please entry price");
                    return;
                }

                if (Price > 0 && lotSize > 0)
                {
                    txtLot.Text = Math.Floor(limit / (lotSize * Price)).ToString("N0");
                    txtAmount.Text = (Price * App.doubletryparse(txtLot.Text) * lotSize).ToString("N0");
                }
            }
            else if (source == 3) txtLot.Text = txtBalance.Text;
        }

        /// <summary>
        /// One pending order as listed in cboOrder. Price and Lot are the original values compared
        /// by the amend no-change check, and Amount is volume times price.
        /// </summary>
        private class AmendWithdraw
        {
            public string OrderID { get; set; }
            public string BuySell { get; set; }
            public string Board { get; set; }
            public string Stock { get; set; }
            public double Price { get; set; }
            public double Lot { get; set; }
            public double Amount { get; set; }
        }
    }
}
