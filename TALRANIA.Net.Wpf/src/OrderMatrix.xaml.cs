/*
 * Lets the user build and send a matrix order for one client and one stock. The stock comes from
 * either the non-ACX or the ACX sector list. Fill_Click asks ML.SetMatrix for the amount, the
 * total lot and the average price. Send_Click checks the prices, suspension, margin, and the limit
 * or balance before it calls ML.SendMatrix and closes the window. Limit and balance are requested
 * from App and come back through two App.DSetTALRANIA events, which Window_Loaded subscribes and
 * Window_Unloaded removes. These write into txtLimit and txtBalance, where Send_Click reads them.
 */
using System;
using System.Windows;
using TALRANIA.Net.Common;
using static TALRANIA.Net.Data.S21DSet;
using TALRANIA.Net.Data;
using System.Windows.Media;

namespace TALRANIA.Net.Wpf
{
   /// <summary>
   /// Interaction logic for OrderMatrix.xaml
   /// </summary>
   public partial class OrderMatrix : System.Windows.Window
   {
      /// <summary>
      /// Set from the selected client's row. The value "MARGIN" turns on the margin-stock check in
      /// Send_Click.
      /// </summary>
      private string ClientCategory = "";

      public OrderMatrix()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Enter submits only while the lot or amount box has focus. Enter anywhere else is dropped,
      /// and every other key goes to the main window's handler.
      /// </summary>
      private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
      {
         if (e.Key == System.Windows.Input.Key.Return)
         {
            if (txtLot.IsFocused || txtAmount.IsFocused ) Send_Click(sender, new RoutedEventArgs());
            
         }
         else
            ((MainWindow)Application.Current.MainWindow).Window_KeyDown(sender, e);
      }

      /// <summary>
      /// Removes the handlers added in Window_Loaded, so the data set stops writing into this
      /// window after it closes. A new delegate for the same instance and method compares equal, so
      /// the removal matches.
      /// </summary>
      private void Window_Unloaded(object sender, System.Windows.RoutedEventArgs e)
      {
         App.DSetTALRANIA.OnTradeLimitLastData -= new EventHandler<TradeLimitDataEventArgs>(DSetTALRANIA_OnTradeLimitLastData);
         App.DSetTALRANIA.OnStockBalanceLastData -= new EventHandler<StockBalanceDataEventArgs>(DSetTALRANIA_OnStockBalanceLastData);
      }

      /// <summary>
      /// With no data set, the window stays unbound and no handlers are subscribed.
      /// </summary>
      private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
      {
         if (App.DSetTALRANIA == null) return;

         cboClient.ItemsSource = App.DSetTALRANIA.Client;
         cboClient.DisplayMemberPath = "ClientID";

         // Kept in fields because the selection handlers index these arrays by SelectedIndex, so
         // each array's order must match its combo's items.
         StockNonAccel = (StockRow[])App.DSetTALRANIA.Stock.Select("SectorID Not Like '%ACX%'");
         cboStock.ItemsSource = StockNonAccel;
         cboStock.DisplayMemberPath = "StockID";

         StockAccel = (StockRow[])App.DSetTALRANIA.Stock.Select("SectorID Like '%ACX%'");
         cboStockAccel.ItemsSource = StockAccel;
         cboStockAccel.DisplayMemberPath = "StockID";

         App.DSetTALRANIA.OnTradeLimitLastData += new EventHandler<TradeLimitDataEventArgs>(DSetTALRANIA_OnTradeLimitLastData);
         App.DSetTALRANIA.OnStockBalanceLastData += new EventHandler<StockBalanceDataEventArgs>(DSetTALRANIA_OnStockBalanceLastData);
         // Setting SelectedIndex raises cboClient_SelectionChanged, which fills ClientCategory and
         // the name and requests limit and balance.
         if (App.DSetTALRANIA.Client.Count > 0) cboClient.SelectedIndex = 0;
         // A stock already chosen elsewhere in App is carried into this window.
         if (App.StockID != "")
         {
            cboStock.Text = App.StockID;
            cboStock.Focus();
         }
         OB.HideComboBox();

         // The portfolio is requested only while the Client_Stock table is still empty.
         if (App.DSetTALRANIA.Client_Stock.Count <= 0) App.RequestClientPortfolioDetail(cboClient.Text);
      }

      private void DSetTALRANIA_OnStockBalanceLastData(object sender, StockBalanceDataEventArgs e)
      {
         // Balance events arrive for any client, so those for other clients are ignored. The
         // comparison ignores case.
         if (e.ClientID.ToUpper() != cboClient.Text.ToUpper()) return;

         // Balance is shown in whole lots so it can be compared with Total Lot on sell. With a
         // balance of 1,250 and a lot size of 100, this shows 12. Before a stock is chosen there
         // is no lot size, and the balance is left as it is.
         if (lotSize <= 0) return;
         this.txtBalance.Text = Math.Floor(App.doubletryparse(e.Balance) / lotSize).ToString("N0");
      }


      private void DSetTALRANIA_OnTradeLimitLastData(object sender, TradeLimitDataEventArgs e)
      {
         if (e.ClientID.ToUpper() != cboClient.Text.ToUpper()) return;

         // The limit is shown with thousands separators and no decimals, and Send_Click parses it
         // back from the text.
         this.txtLimit.Text = App.doubletryparse(e.TradeLimit).ToString("N0");
      }

      private void Close_Click(object sender, RoutedEventArgs e)
      {
         Close();
      }

      private void Send_Click(object sender, RoutedEventArgs e)
      {
         // Either price reading as 0 rejects the send. ShowStockData leaves both at 0 for a
         // suspended stock.
         if (App.doubletryparse(txtPriceLow.Text) == 0 || App.doubletryparse(txtPriceUp.Text) == 0)
         {
            App.Message("", "Enty Not Valid!!!", false);
            return;
         }

         // In ACX mode, cboStockAccel_SelectionChanged copies its choice into cboStock.Text, so
         // this lookup covers both lists.
         StockRow drStock = App.DSetTALRANIA.Stock.FindByStockID(cboStock.Text);
         if (drStock != null)
         {
            // The suspension flag depends on the side: SuspendSell for "S" and SuspendBuy for any
            // other value.
            if (App.CekSuspendStock(cboBuySell.Text == "S" ? drStock.SuspendSell : drStock.SuspendBuy)) 
            {               
               App.Message("", "Stock Already Suspend!!!", false);
               return;
            }
         }
         else
         {
            App.Message("", "Security Not Valid!!!", false);
            return;
         }

         // Margin accounts may only trade stocks whose Margin value passes App.CekMargin.
         if (ClientCategory == "MARGIN")
         {
            if (!App.CekMargin(drStock.Margin))
            {
               App.Message("", "This account is for margin stocks only", false);
               return;
            }
         }

         // The casts drop fractions, so a low price typed as 1500.7 goes out as 1500.
         int PriceLow = (int)App.doubletryparse(txtPriceLow.Text);
         int PriceUp = (int)App.doubletryparse(txtPriceUp.Text);
         int Split = (int)App.doubletryparse(txtSplit.Text);
         int Lot = (int)App.doubletryparse(txtLot.Text);

         // A buy compares the amount from the last Fill with the limit. With a limit of 10,000,000
         // and an amount of 12,000,000, the order is refused.
         if (cboBuySell.Text == "B")
         {
            double Limit = App.doubletryparse(txtLimit.Text);
            double Amount = App.doubletryparse(txtAmount.Text);
            if (Limit <= 0)
            {
               App.Message("", "Client no limit", false);
               return;
            }
            if (Amount > Limit)
            {
               App.Message("", "Over Limit, Order Canceled!", false);
               return;
            }
         }
         else if (cboBuySell.Text == "S")
         {
            // A sell compares whole lots: with a balance of 12 and a total lot of 15 from Fill,
            // the order is refused.
            double Balance = App.doubletryparse(txtBalance.Text);
            double TotalLot = App.doubletryparse(txtTotalLot.Text);
            if (Balance <= 0)
            {
               App.Message("", "Client no balance", false);
               return;
            }
            if (TotalLot > Balance)
            {
               App.Message("", "Short sell, Order Canceled!", false);
               return;
            }
         }

         // A side other than "B" or "S" sends nothing, yet the window still closes below.
         if (cboBuySell.Text == "B")
         {
            double Limit = App.doubletryparse(txtLimit.Text);
            // A buy carries the limit and passes 0 for balance. A sell carries the balance and
            // passes 0 for limit.
            ML.SendMatrix(cboClient.Text, cboStock.Text, PriceLow, PriceUp, Split, Lot, System.DateTime.Now, 0, "B", Limit, 0);
         }
         else if (cboBuySell.Text == "S")
         {
            double Balance = App.doubletryparse(txtBalance.Text);
            ML.SendMatrix(cboClient.Text, cboStock.Text, PriceLow, PriceUp, Split, Lot, System.DateTime.Now, 0, "S", 0, Balance);
         }

         Close();
      }


      /// <summary>
      /// Lot never drops below 1. Setting the text raises this handler again, but then it reads 1
      /// and stops.
      /// </summary>
      private void txtLot_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
      {
         if (App.doubletryparse(txtLot.Text) < 1)
            txtLot.Text = "1";
      }

      /// <summary>
      /// Split is clamped to 1..20, so "35" becomes "20" and "0" becomes "1".
      /// </summary>
      private void txtSplit_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
      {
         if (App.doubletryparse(txtSplit.Text) > 20)
            txtSplit.Text = "20";

         if (App.doubletryparse(txtSplit.Text) < 1)
            txtSplit.Text = "1";
      }

      /// <summary>
      /// Selecting all on focus lets typing replace the old value.
      /// </summary>
      private void txtLot_GotFocus(object sender, RoutedEventArgs e)
      {
         this.txtLot.SelectAll();
      }


      private void txtPrice_GotFocus(object sender, System.Windows.RoutedEventArgs e)
      {
         this.txtPriceLow.SelectAll();
      }

      private void txtPriceUp_GotFocus(object sender, RoutedEventArgs e)
      {
         this.txtPriceUp.SelectAll();
      }

      private void txtSplit_GotFocus(object sender, System.Windows.RoutedEventArgs e)
      {
         this.txtSplit.SelectAll();
      }

      private void cboClient_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
      {
         if (cboClient.SelectedIndex < 0) return;

         // The row is taken by index, which relies on the combo's items being the Client table in
         // table order.
         ClientRow drClient = App.DSetTALRANIA.Client[cboClient.SelectedIndex];
         if (drClient != null)
         {
            this.ClientCategory = drClient.ClientCategory;
            tbClientName.Text = drClient.ClientName;

            // Zeroed until fresh data arrives, so the previous client's limit or balance cannot
            // pass the checks in Send_Click.
            txtLimit.Text = "0";
            txtBalance.Text = "0";
            // The answers come back through the two event handlers, which overwrite the zeros set
            // above.
            App.RequestTradeLimit(drClient.ClientID, cboStock.Text, "RG");
            App.RequestStockBalance(drClient.ClientID, cboStock.Text, "RG");
         }
      }

      /// <summary>
      /// Shared by both stock lists, so non-ACX and ACX choices load the same way.
      /// </summary>
      private void ShowStockData(StockRow drStock)
      {
         // Prices are cleared first, so a suspended stock leaves them at 0 and Send_Click rejects
         // the send.
         txtPriceLow.Text = "0";
         txtPriceUp.Text = "0";
         if (App.CekSuspendStock(cboBuySell.Text == "S" ? drStock.SuspendSell : drStock.SuspendBuy))
         {            
            App.Message("", "Stock Already Suspend!!!", false);
            return;
         }

         // lotSize is also read by the balance handler and by Fill_Click to convert between lots
         // and amounts.
         lotSize = App.GetStockLotSize(drStock.StockID);
         OB.GetData(drStock.StockID, "RG");

         tbStockName.Text = drStock.StockName;
         // Limit and balance are zeroed and asked again for this stock, so the previous stock's
         // figures cannot pass the checks in Send_Click.
         txtLimit.Text = "0";
         txtBalance.Text = "0";

         tbNotifikasi.Text = "";

         if (!string.IsNullOrEmpty(drStock.Notifikasi))
            tbNotifikasi.Text = "Note: " + drStock.Notifikasi;
         // The detail tooltip shows '|' characters as spaces.
         tbNotifikasi.ToolTip = drStock.NotifikasiDetail.Trim().Replace('|', ' ');

         App.RequestTradeLimit(cboClient.Text, drStock.StockID, "RG");
         App.RequestStockBalance(cboClient.Text, drStock.StockID, "RG");
      }

      private StockRow[] StockNonAccel;
      private StockRow[] StockAccel;
      /// <summary>
      /// True while the ACX list is shown in place of the regular stock list.
      /// </summary>
      private bool AccelClick = false;
      /// <summary>
      /// Remembers the last non-ACX stock so leaving ACX mode can restore it.
      /// </summary>
      private string lastNonAccel = "";
      private double lotSize = 0;

      /// <summary>
      /// Indexes StockNonAccel because that array is cboStock's ItemsSource.
      /// </summary>
      private void cboStock_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
      {
         if (cboStock.SelectedIndex < 0) return;

         StockRow drStock = StockNonAccel[cboStock.SelectedIndex];
         if ( drStock == null ) return;

         ShowStockData(drStock);
         lastNonAccel = drStock.StockID;
      }

      /// <summary>
      /// Enter or Tab moves straight to the low price.
      /// </summary>
      private void cboStock_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
      {
         if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Tab)
            this.txtPriceLow.Focus();
      }

      /// <summary>
      /// Each click toggles between the two stock lists and recolours the button.
      /// </summary>
      private void Accel_Click(object sender, RoutedEventArgs e)
      {
         AccelClick = !AccelClick;
         if ( AccelClick )
         {
            cboStock.Visibility = System.Windows.Visibility.Hidden;
            cboStockAccel.Visibility = System.Windows.Visibility.Visible;
            tbAccel.Visibility = System.Windows.Visibility.Visible;
            btnAccel.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("Gray");
            // Called with null arguments to load the ACX choice already selected. If nothing is
            // selected, the handler returns at once.
            cboStockAccel_SelectionChanged(sender, null);
         }
         else
         {
            cboStock.Visibility = System.Windows.Visibility.Visible;
            cboStockAccel.Visibility = System.Windows.Visibility.Hidden;
            tbAccel.Visibility = System.Windows.Visibility.Hidden;
            btnAccel.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("Black");
            // Restoring the text puts the last regular stock back into cboStock, which Send_Click
            // reads.
            cboStock.Text = lastNonAccel;
         }
      }


      private void cboStockAccel_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
      {
         if (cboStockAccel.SelectedIndex < 0) return;

         StockRow drStock =  StockAccel[cboStockAccel.SelectedIndex];
         if (drStock == null) return;

         ShowStockData(drStock);

         // Send_Click reads the stock from cboStock.Text, so the ACX list copies its choice here.
         cboStock.Text = drStock.StockID;
      }

      /// <summary>
      /// Any key opens the drop-down. Enter or Tab also moves on to the low price.
      /// </summary>
      private void cboStockAccel_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
      {
         cboStockAccel.IsDropDownOpen = true;
         if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Tab)
            this.txtPriceLow.Focus();
      }

      /// <summary>
      /// Uses the same truncating casts as Send_Click, so the figures shown match what a send
      /// carries.
      /// </summary>
      private void Fill_Click(object sender, RoutedEventArgs e)
      {
         int PriceLow = (int)App.doubletryparse(txtPriceLow.Text);
         int PriceUp = (int)App.doubletryparse(txtPriceUp.Text);
         int Split = (int)App.doubletryparse(txtSplit.Text);
         int Lot = (int)App.doubletryparse(txtLot.Text);

         // The value from ML.SetMatrix is scaled by lotSize for display. With 52,000 and a lot
         // size of 100, the amount shows 5,200,000.
         double Amount = ML.SetMatrix(PriceLow, PriceUp, Split, Lot);
         txtAmount.Text = (lotSize * Amount).ToString("N0");
         txtTotalLot.Text = ML.TotalLot.ToString("N0");
         // Reads the total lot back from the box set just above, so that line must come first.
         // With 52,000 over 10 lots, the average shows 5,200.00.
         txtAvgPrice.Text = (Amount / App.doubletryparse(txtTotalLot.Text)).ToString("N2");
      }

   }
}
