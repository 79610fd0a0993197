/*
 * Shows the order queue for a stock, side and price, or for a single market order ID, from
 * Intraday.WebConsole_GetOrderTrack as ListOrder rows in a grid. Loading fills the stock combo
 * from App.DSetTALRANIA.Stock and the order combo with market order IDs from the order table, and
 * increments App.OrderTrack, which Unloaded decrements. Queries come from the public Request, from
 * Enter in the price or order box, or from picking an order, and every path ends in GetData.
 * ListOrder turns share counts into lots using the stock's lot size.
 */
using TALRANIA.Net.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf {
    /// <summary>
    /// Interaction logic for OrderTrackingLayout.xaml
    /// </summary>
    public partial class OrderTrackingLayout : UserControl {
        /// <summary>
        /// Reused for every query; GetData clears it before adding new rows.
        /// </summary>
        private ObservableCollection<ListOrder> trackedOrders = new ObservableCollection<ListOrder>();
        /// <summary>
        /// Kept in the same order as cboOrder's items, so a combo index maps straight to its market
        /// order ID.
        /// </summary>
        private List<string> ListIDX_ID = new List<string>();
        /// <summary>
        /// Set from the stock combo's selection and used by the private Request instead of
        /// cboStock.Text.
        /// </summary>
        private string lastStockID = "";

        public OrderTrackingLayout() {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the inputs to match the query, then runs it; a side other than "B" or "S" leaves
        /// the side combo unchanged.
        /// </summary>
        public void Request(string MarketOrderID, string Stock, string Side, string Price) {
            if (Side == "B")
                cboSide.SelectedIndex = 0;
            else if (Side == "S")
                cboSide.SelectedIndex = 1;

            cboStock.Text = Stock;
            txtPrice.Text = Price;

            GetData(MarketOrderID, Stock, Side, Price);
        }

        /// <summary>
        /// An empty MarketOrderID queries by stock, side and price; otherwise only the ID is sent.
        /// Exceptions are swallowed, which can leave ItemsSource null and the grid empty.
        /// </summary>
        private void GetData(string MarketOrderID, string Stock, string Side, string Price) {
            theGrid.ItemsSource = null;
            Intraday.OrderTrack res = new Intraday.OrderTrack();
            try {
                if (String.IsNullOrEmpty(MarketOrderID))
                    res = Intraday.WebConsole_GetOrderTrack("", Stock, Side, Price);
                else
                    res = Intraday.WebConsole_GetOrderTrack(MarketOrderID, "", "", "");

                trackedOrders.Clear();
                if (res != null) {
                    // The lot size comes from the Stock argument, or from the reply's stock when an
                    // order is tracked by its market order ID. If it is zero or less, ListOrder
                    // keeps its default of 1 so the lot divisions never divide by zero.
                    double lotSize = App.DSetTALRANIA.getLotSize(String.IsNullOrEmpty(Stock) ? res.stockID : Stock);
                    // Example: outstanding 700, 500 and 300 at positions 1 to 3 give queueVolume
                    // 0, 500 and 800, since the first order is left out of the sum and each later
                    // order adds its own outstanding. queueValue sums outstanding times the
                    // reply's price the same way.
                    int idx = 1;
                    double total = 0;
                    double totalvalue = 0;
                    foreach (Intraday.ListOrder ord in res.data) {
                        ListOrder lo = new ListOrder();
                        lo.queue = idx;
                        lo.orderID = ord.orderID;
                        if (lotSize > 0)
                            lo.lotSize = lotSize;
                        lo.volume = ord.volume;
                        // done is in lots while outstanding stays in shares: volume 1000,
                        // outstanding 400 and lot size 100 give done 6.
                        lo.done = (ord.volume - ord.outstanding) / lo.lotSize;
                        lo.outstanding = ord.outstanding;
                        //queue volume
                        if (idx != 1) {
                            total += lo.outstanding;
                            totalvalue += lo.outstanding * res.price;
                        }
                        lo.queueVolume = total;
                        lo.queueValue = totalvalue;
                        lo.orderTime = ord.orderTime;

                        // Marks the row of the tracked order so it can be picked out in the queue.
                        if (ord.orderID == MarketOrderID)
                            lo.investorType = "X";

                        idx++;
                        trackedOrders.Add(lo);
                    }
                }
                theGrid.ItemsSource = trackedOrders;
            } catch { }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
            App.OrderTrack--;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            cboStock.ItemsSource = App.DSetTALRANIA.Stock;
            cboStock.DisplayMemberPath = "StockID";
            // Cleared first, so loading the control again does not add the entries twice.
            cboSide.Items.Clear();
            cboOrder.Items.Clear();
            ListIDX_ID.Clear();
            cboSide.Items.Add("Buy (Bid)");
            cboSide.Items.Add("Sell (Offer)");

            // Orders with MarketOrderID "0" are not added, so neither list holds them.
            foreach (Data.S21DSet.OrderRow orderRow in App.DSetTALRANIA.Order) {
                if (orderRow.MarketOrderID == "0") // skip own-generated orderID
                    continue;
                ListIDX_ID.Add(orderRow.MarketOrderID);
                cboOrder.Items.Add(orderRow.MarketOrderID);
            }

            App.OrderTrack++;
        }

        /// <summary>
        /// Picking an order clears the stock, side and price inputs, then queries by the ID at the
        /// same index in ListIDX_ID.
        /// </summary>
        private void cboOrder_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (cboOrder.SelectedIndex < 0)
                return;
            cboStock.SelectedIndex = -1;
            cboSide.SelectedIndex = -1;
            txtPrice.Text = "";

            string marketOrderID = ListIDX_ID[cboOrder.SelectedIndex];
            GetData(marketOrderID, "", "", "");
        }

        /// <summary>
        /// Runs only when stock, price and side are all set; side index 1 sends "S" and any other
        /// sends "B".
        /// </summary>
        private void Request() {
            if (cboStock.SelectedIndex < 0)
                return;
            if (String.IsNullOrEmpty(txtPrice.Text))
                return;
            if (cboSide.SelectedIndex < 0)
                return;
            string side = "B";
            if (cboSide.SelectedIndex == 1)
                side = "S";
            GetData("", lastStockID, side, txtPrice.Text);
        }

        /// <summary>
        /// The stock combo is bound to the Stock table, so its selected index reads the same table
        /// row.
        /// </summary>
        private void cboStock_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (cboStock.SelectedIndex < 0)
                return;
            lastStockID = App.DSetTALRANIA.Stock[cboStock.SelectedIndex].StockID;
        }

        private void cboSide_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        }

        private void txtPrice_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return)
                Request();
        }

        /// <summary>
        /// Enter queries by the typed text, so an ID not in the list can be tracked too.
        /// </summary>
        private void cboOrder_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return)
                GetData(cboOrder.Text, "", "", "");

        }

        /// <summary>
        /// One queue entry for the grid; lot, outstandingLot and queueLot divide the share fields
        /// by lotSize, e.g. volume 1000 with lotSize 100 gives lot 10.
        /// </summary>
        public class ListOrder {
            public int queue { get; set; }
            public string orderID { get; set; }
            public double volume { get; set; }
            public double lotSize { get; set; } = 1;
            public double lot {
                get {
                    return volume / lotSize;
                }
            }
            public double done { get; set; }
            public double outstanding { get; set; }
            public double outstandingLot {
                get {
                    return outstanding / lotSize;
                }
            }
            public double queueVolume { get; set; }
            public double queueLot { 
                get { 
                    return queueVolume / lotSize; 
               } 
            }
            public double queueValue { get; set; }
            public string orderTime { get; set; }

            public string investorType { get; set; }
        }
    }
}
