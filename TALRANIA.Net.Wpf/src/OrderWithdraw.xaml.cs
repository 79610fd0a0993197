/*
 * Shows a withdraw dialog for the orders flagged Selected in the shared App.DSetTALRANIA.Order
 * table, leaving out any whose status is A, W, R or M in any letter case. Window_Loaded fills the
 * grid through DisplayOrderList. BtnWithdraw_Click (also reached by Alt+W) builds one withdraw
 * record per checked order, marks the matching table rows as withdrawn, sends one frame per record
 * and then closes the window. Window_Unloaded clears every Selected flag so the next opening
 * starts with no selection.
 */
namespace TALRANIA.Net.Wpf
{
    using TALRANIA.Net.Data;
    using TALRANIA.ProtocolFraming.RemoteTrading;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for OrderWithdraw.xaml
    /// </summary>
    public partial class OrderWithdraw : Window
    {
        /// <summary>
        /// Holds one grid row, with numbers already formatted as display strings.
        /// </summary>
        public class Order
        {
            public Boolean Check { get; set; }
            public string Status { get; set; }
            public string EntryTime { get; set; }
            public string Date { get; set; }
            public string ID { get; set; }
            public string IDXOrderID { get; set; }
            public string BoardID { get; set; }
            public string StockID { get; set; }
            public string Price { get; set; }
            public string BuySell { get; set; }
            public string Lot { get; set; }
            public string Value { get; set; }
            public string DoneLot { get; set; }
            public string DoneValue { get; set; }
            public string OSLot { get; set; }
            public string OSValue { get; set; }
        }

        /// <summary>
        /// Becomes the grid's ItemsSource, and BtnWithdraw_Click walks it to find the checked
        /// orders.
        /// </summary>
        private ObservableCollection<Order> ListOrder = new ObservableCollection<Order>();

        public OrderWithdraw()
        {
            InitializeComponent();
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Alt+W runs the withdraw action, and every other key goes to the main window's
            // handler so its shortcuts still work here.
            if ((Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt)) && (Keyboard.IsKeyDown(Key.W)))
            {
                BtnWithdraw_Click(sender, new RoutedEventArgs());
            }
            else
                ((MainWindow)Application.Current.MainWindow).Window_KeyDown(sender, e);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0, count = App.DSetTALRANIA.Order.Count; i < count; i++)
            {
                App.DSetTALRANIA.Order[i].Selected = false;
            }
            // Commits the flag resets so the rows are not left pending as modified.
            App.DSetTALRANIA.Order.AcceptChanges();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DisplayOrderList();
        }

        private void DisplayOrderList()
        {
            // With an empty table this returns without a message or closing, so the window stays
            // open with an empty grid.
            if (App.DSetTALRANIA.Order.Count == 0)
                return;
            ListOrder.Clear();
            S21DSet.OrderRow orderRow;
            for (int i = 0, count = App.DSetTALRANIA.Order.Count; i < count; i++)
            {
                Order order = new Order();
                orderRow = App.DSetTALRANIA.Order[i];
                // Only rows selected elsewhere are candidates, so Check always starts true.
                if (!orderRow.Selected)
                    continue;
                if (OrderNotShow(orderRow.OrderStatus))
                    continue;
                order.Check = orderRow.Selected;
                order.Status = orderRow.OrderStatus;
                order.EntryTime = orderRow.EntryTime;
                // The Date column is today's local date at display time, not a value from the row.
                order.Date = DateTime.Now.ToString("dd-MM-yy");
                order.ID = orderRow.OrderID.ToString();
                order.IDXOrderID = orderRow.MarketOrderID;
                order.BoardID = orderRow.BoardID;
                order.StockID = orderRow.StockID;
                order.Price = orderRow.OrderPrice.ToString("N0");
                order.BuySell = orderRow.BuySell;
                order.Lot = orderRow.OrderLot.ToString("N0");
                order.Value = orderRow.Amount.ToString("N0");
                order.DoneLot = orderRow.DoneLot.ToString("N0");
                // Done value is volume times price; for example, 500 × 1,250 gives 625000, shown
                // as "625,000" with the culture's group separator.
                order.DoneValue = (orderRow.DoneVolume * orderRow.OrderPrice).ToString("N0");
                order.OSLot = orderRow.OutstandingLot.ToString("N0");
                order.OSValue = (orderRow.OutstandingVolume * orderRow.OrderPrice).ToString("N0");
                ListOrder.Add(order);
            }
            // If nothing qualified, the user gets a message and the dialog closes itself.
            if (ListOrder.Count > 0)
            {
                theGrid.ItemsSource = ListOrder;
                BtnWithdraw.Focus();
            }
            else
            {
                App.Message("Withdraw", "No order selected, please check the order", true);
                Close();
            }
        }

        private bool OrderNotShow(string value)
        {
            // Statuses are upper-cased before matching, so the lowercase "w" written on withdraw
            // also hides the order.
            switch (value.ToUpper())
            {
                case "A":
                    return true;
                case "W":
                    return true;
                case "R":
                    return true;
                case "M":
                    return true;
            }
            return false;
        }

        private void BtnWithdraw_Click(object sender, RoutedEventArgs e)
        {
            // The confirmation is shown only when the application setting asks for it; declining
            // returns before anything is sent or changed.
            if (App.IsConfirmOrder)
            {
                Confirm cf = new Confirm();
                cf.SetMessage("Withdraw", "Are you sure to withdraw ?");
                if (cf.ShowDialog().Value == false)
                    return;
            }
            bool hasZero = false;
            List<RTData> rtDatas = new List<RTData>();
            foreach (Order ord in ListOrder)
            {
                if (ord.Check)
                {
                    // An order with ID "0" is skipped and not sent, and hasZero records that a
                    // full order refresh is needed afterwards.
                    if (ord.ID == "0")
                    {
                        hasZero = true;
                        continue;
                    }
                    RTOrderWithdrawData rtWD = new RTOrderWithdrawData();
                    rtWD.OrderId = ord.ID;
                    rtWD.Status = ord.Status;
                    rtWD.UserId = App.DSetTALRANIA.LoginData.UserId;
                    rtWD.TerminalId = App.DSetTALRANIA.LoginData.TerminalId;
                    rtDatas.Add(rtWD);

                    // Looks up the table row by its order ID so its local state can be updated
                    // before the frame is sent.
                    S21DSet.OrderRow[] orderRows = (S21DSet.OrderRow[])App.DSetTALRANIA.Order.Select("OrderID = '" + ord.ID + "'");
                    if (orderRows != null && orderRows.Length != 0)
                    {
                        // The row is marked withdrawn and deselected, which keeps it out of later
                        // withdraw lists.
                        orderRows[0].OrderStatus = "w";
                        orderRows[0].Selected = false;
                        App.DSetTALRANIA.Order.AcceptChanges();
                    }
                }
            }
            RemoteTradingFraming rtf = new RemoteTradingFraming();
            // Frames go out in the same order as the checked grid rows.
            for (int i = 0; i < rtDatas.Count; i++)
                App.AllComm.SendDataRT(rtf.CreateFrame(rtDatas[i], 0));
            if (hasZero)
            {
                App.Message("", "Data not Complete, please check your Order List ", false);
                // Requests the full order list again so that rows with ID "0" are replaced by
                // complete data.
                App.RTradeComm.RequestAllOrder(App.DSetTALRANIA.LoginData.UserId, App.StatusUser);
            }
            this.Close();
        }
    }
}
