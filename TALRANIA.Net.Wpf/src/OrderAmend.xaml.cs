namespace TALRANIA.Net.Wpf
{
    using TALRANIA.Net.Data;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Amends the orders ticked in the order list (Order.Selected, set by
    /// OrderListLayaout.SelectOrder). Opened by MainWindow.mnuAmend_Click (Alt+A, the list's Amend
    /// buttons) as "LoginOrder"; the sibling of OrderWithdraw.
    /// </summary>
    public partial class OrderAmend : Window
    {
        public class Order : INotifyPropertyChanged
        {
            public bool Check { get; set; }
            public string Status { get; set; }
            public string EntryTime { get; set; }
            public string ID { get; set; }
            public string ClientID { get; set; }
            public string BoardID { get; set; }
            public string StockID { get; set; }
            public string BuySell { get; set; }
            public double Price { get; set; }
            public double Lot { get; set; }
            public double DoneLot { get; set; }
            /// <summary>Volume × price, the money the order holds of the client's limit.</summary>
            public double Amount { get; set; }
            public double LotSize { get; set; }
            public string NewPrice { get; set; }
            public string NewLot { get; set; }
            /// <summary>Buy: the client's trade limit plus this order's amount.</summary>
            public double LimitValue { get; set; }
            /// <summary>Sell: the client's balance in lots plus this order's lots.</summary>
            public double BalanceValue { get; set; }

            private string limit = "";
            public string Limit
            {
                get { return limit; }
                set { limit = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Limit))); }
            }

            private string balance = "";
            public string Balance
            {
                get { return balance; }
                set { balance = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Balance))); }
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        private ObservableCollection<Order> ListOrder = new ObservableCollection<Order>();

        public OrderAmend()
        {
            InitializeComponent();
        }

        private MainWindow FindMainWindow()
        {
            // The login window is created first, so Application.MainWindow need not be the main
            // window; it is looked up among the open windows.
            return Application.Current.Windows.OfType<MainWindow>().FirstOrDefault();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Alt+A amends; every other key is passed to the main window.
            if ((Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt)) && Keyboard.IsKeyDown(Key.A))
            {
                BtnAmend_Click(sender, new RoutedEventArgs());
            }
            else
            {
                MainWindow main = FindMainWindow();
                if (main != null)
                    main.Window_KeyDown(sender, e);
            }
        }

        /// <summary>
        /// Clears every row's Selected flag, as OrderWithdraw does, so the next opening starts with
        /// no selection.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            App.DSetTALRANIA.OnTradeLimitLastData -= DSetTALRANIA_OnTradeLimitLastData;
            App.DSetTALRANIA.OnStockBalanceLastData -= DSetTALRANIA_OnStockBalanceLastData;
            for (int i = 0, count = App.DSetTALRANIA.Order.Count; i < count; i++)
            {
                App.DSetTALRANIA.Order[i].Selected = false;
            }
            App.DSetTALRANIA.Order.AcceptChanges();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.DSetTALRANIA.OnTradeLimitLastData += DSetTALRANIA_OnTradeLimitLastData;
            App.DSetTALRANIA.OnStockBalanceLastData += DSetTALRANIA_OnStockBalanceLastData;
            DisplayOrderList();
        }

        /// <summary>
        /// The statuses QuickOrderLayout offers for amend, case significant.
        /// </summary>
        private bool IsAmendOrder(string Status)
        {
            switch (Status)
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

        private void DisplayOrderList()
        {
            ListOrder.Clear();
            foreach (S21DSet.OrderRow orderRow in App.DSetTALRANIA.Order)
            {
                if (!orderRow.Selected)
                    continue;
                if (!IsAmendOrder(orderRow.OrderStatus))
                    continue;
                Order order = new Order();
                order.Check = true;
                order.Status = orderRow.OrderStatus;
                order.EntryTime = orderRow.EntryTime;
                order.ID = orderRow.OrderID.ToString();
                order.ClientID = orderRow.ClientID;
                order.BoardID = orderRow.BoardID;
                order.StockID = orderRow.StockID;
                order.BuySell = orderRow.BuySell;
                order.Price = orderRow.OrderPrice;
                order.Lot = orderRow.OrderLot;
                order.DoneLot = orderRow.DoneLot;
                order.Amount = orderRow.OrderVolume * orderRow.OrderPrice;
                order.LotSize = App.GetStockLotSize(orderRow.StockID);
                order.NewPrice = orderRow.OrderPrice.ToString("N0");
                order.NewLot = orderRow.OrderLot.ToString("N0");
                // Zero until the reply arrives, so the check refuses the order before it.
                if (order.BuySell == "B")
                    order.Limit = "0";
                else
                    order.Balance = "0";
                ListOrder.Add(order);
            }

            if (ListOrder.Count == 0)
            {
                App.Message("Amend", "No order selected, please check the order", true);
                Close();
                return;
            }

            theGrid.ItemsSource = ListOrder;
            foreach (Order order in ListOrder)
            {
                if (order.BuySell == "B")
                    App.RequestTradeLimit(order.ClientID, order.StockID, order.BoardID);
                else
                    App.RequestStockBalance(order.ClientID, order.StockID, order.BoardID);
            }
            BtnAmend.Focus();
        }

        /// <summary>
        /// The limit reply names only the client, so it applies to every buy order of that client,
        /// each with its own amount added (the rule of QuickOrderLayout's amend).
        /// </summary>
        private void DSetTALRANIA_OnTradeLimitLastData(object sender, TradeLimitDataEventArgs e)
        {
            double tradeLimit = App.doubletryparse(e.TradeLimit);
            foreach (Order order in ListOrder)
            {
                if (order.BuySell != "B" || order.ClientID.ToUpper() != e.ClientID.ToUpper())
                    continue;
                order.LimitValue = tradeLimit + order.Amount;
                order.Limit = order.LimitValue.ToString("N0");
            }
        }

        /// <summary>
        /// The balance arrives in shares; in whole lots, plus the order's own lots, it is what the
        /// order may be resized up to.
        /// </summary>
        private void DSetTALRANIA_OnStockBalanceLastData(object sender, StockBalanceDataEventArgs e)
        {
            double shares = App.doubletryparse(e.Balance);
            foreach (Order order in ListOrder)
            {
                if (order.BuySell != "S" || order.ClientID != e.ClientID || order.StockID != e.StockID || order.LotSize <= 0)
                    continue;
                order.BalanceValue = Math.Floor(shares / order.LotSize) + order.Lot;
                order.Balance = order.BalanceValue.ToString("N0");
            }
        }

        /// <summary>
        /// QuickOrderLayout's amend checks and messages for one order; null when it may be sent.
        /// </summary>
        private string CheckAmend(Order order)
        {
            double newPrice = App.doubletryparse(order.NewPrice);
            double newLot = App.doubletryparse(order.NewLot);
            if (newPrice <= 0 || newLot <= 0 || newLot != Math.Floor(newLot))
                return "Enty Not Valid!!!";
            if (newPrice == order.Price && newLot == order.Lot)
                return "No changes in order price or quantity";

            if (order.BuySell == "B")
            {
                if (order.LimitValue <= 0)
                    return "Client no limit";
                if (newPrice * newLot * order.LotSize > order.LimitValue)
                    return "Over Limit, Order Canceled!";
            }
            else if (order.BuySell == "S")
            {
                if (order.BalanceValue <= 0)
                    return "Client no balance";
                if (newLot > order.BalanceValue)
                    return "Short sell, Order Canceled!";
            }
            return null;
        }

        /// <summary>
        /// Every ticked order is checked before any is sent; one that fails stops them all with its
        /// message. Each is then confirmed on its own ("AB" / "AS"), and one cancelled is left as it
        /// is.
        /// </summary>
        private void BtnAmend_Click(object sender, RoutedEventArgs e)
        {
            theGrid.CommitEdit(DataGridEditingUnit.Row, true);
            List<Order> orders = ListOrder.Where(o => o.Check).ToList();
            if (orders.Count == 0)
            {
                App.Message("Amend", "No order selected, please check the order", false);
                return;
            }

            foreach (Order order in orders)
            {
                // An ID of "0" means the server has not given the order its ID yet; as in
                // OrderWithdraw it is left out and the order list is asked for again.
                if (order.ID == "0")
                    continue;
                string error = CheckAmend(order);
                if (error != null)
                {
                    App.Message("Amend", "Order " + order.ID + ": " + error, false);
                    return;
                }
            }

            bool hasZero = false;
            foreach (Order order in orders)
            {
                if (order.ID == "0")
                {
                    hasZero = true;
                    continue;
                }
                string newPrice = App.doubletryparse(order.NewPrice).ToString("N0");
                string newLot = App.doubletryparse(order.NewLot).ToString("N0");
                if (App.IsConfirmOrder)
                {
                    ConfirmOrder conOrder = new ConfirmOrder();
                    conOrder.SetMessage(order.BuySell == "B" ? "AB" : "AS", order.StockID, newPrice, newLot, order.ClientID);
                    if (conOrder.ShowDialog() == false)
                        continue;
                }
                // As in QuickOrderLayout, the limit and balance include the order's own amount and
                // lots; App sends the limit with a buy and the balance with a sell.
                App.SendAmendOrder(order.ID, newPrice, newLot, order.LimitValue.ToString("N0"), order.BalanceValue.ToString("N0"), 0);
            }
            if (hasZero)
            {
                App.Message("", "Data not Complete, please check your Order List ", false);
                App.RequestAllOrder();
            }
            this.Close();
        }
    }
}
