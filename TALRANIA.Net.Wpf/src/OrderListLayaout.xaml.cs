/*
 * Shows the order table in a grid with filters by stock, price, client and side, buy and sell
 * totals, row selection for amend and withdraw, and a CSV export. On load the grid is bound to
 * App.DSetTALRANIA.Order, with a view filter that hides BuySell '8' rows, and the control
 * subscribes to the data set's all-order and real-time change events; on unload it unsubscribes.
 * Each data event and each filter-control change runs Filter, which either binds an array of
 * matching rows through SetDataSource and totals only those rows, or falls back to the table view
 * and totals the whole table. filteredRows also acts as the mode marker: when it is non-empty the
 * grid holds OrderRow objects, otherwise SelectOrder treats grid items as DataRowView. Show
 * increments App.OrderList and reveals the header, and Unloaded decrements the count only when the
 * header is visible, so the two stay paired.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf {
    public partial class OrderListLayaout : UserControl {
        /// <summary>
        /// Grid position of the last real selection, saved by theGrid_SelectionChanged and restored
        /// by MoveRowToLastPosition after a refresh.
        /// </summary>
        private int index = 0;
        private List<Data.S21DSet.OrderRow> filteredRows = new List<Data.S21DSet.OrderRow>();
        /// <summary>
        /// Set only by the refresh button, so ordinary real-time updates never move the selection;
        /// each data handler clears it after one use.
        /// </summary>
        private bool ReqRefresh = false;

        public OrderListLayaout() {
            InitializeComponent();
        }

        /// <summary>
        /// Space toggles the Selected column of the current row only when grid items are
        /// DataRowView (default view); in filtered mode the cast gives null and nothing toggles.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e) {
            if (Keyboard.IsKeyDown(Key.Space)) {
                e.Handled = true;
                DataRowView view = theGrid.SelectedItem as DataRowView;
                if (view != null) {
                    if ((bool)view["Selected"])
                        view["Selected"] = false;
                    else
                        view["Selected"] = true;
                }
            }
        }

        /// <summary>
        /// AcceptChanges commits pending Selected edits; unsubscribing stops the data set from
        /// calling Filter on a control that is no longer shown.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
            if (App.DSetTALRANIA != null) {
                App.DSetTALRANIA.Order.AcceptChanges();
                App.DSetTALRANIA.OnAllOrderLastData -= DSetTALRANIA_OnAllOrderLastData;
                App.DSetTALRANIA.OnRTOrderChangedData -= DSetTALRANIA_OnRTOrderChangedData;
            }
            // The header only becomes visible through Show, which incremented App.OrderList, so
            // this decrement matches it.
            if (grdHeader.Visibility == Visibility.Visible)
                App.OrderList--;
        }

        /// <summary>
        /// Binding the table makes the grid show its DefaultView, so items are DataRowView; the
        /// RowFilter drops the same BuySell '8' rows that SetDataSource skips for a list.
        /// </summary>
        private void SetDataSourceDefault() {
            theGrid.ItemsSource = App.DSetTALRANIA.Order;
            ((DataTable)theGrid.ItemsSource).DefaultView.RowFilter = "BuySell <> '8'";
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            if (App.DSetTALRANIA == null)
                return;

            #region Setting Data Source
            SetDataSourceDefault();

            cboClient.ItemsSource = App.DSetTALRANIA.Client;
            cboClient.DisplayMemberPath = "ClientID";
            cboClient.SelectedIndex = 0;

            // With rows already present the totals are computed now; otherwise all orders are
            // requested, and OnAllOrderLastData later runs Filter, which computes the totals.
            if (App.DSetTALRANIA.Order.Count > 0)
                CalculateTotal();
            else
                App.RequestAllOrder();

            App.DSetTALRANIA.OnAllOrderLastData += DSetTALRANIA_OnAllOrderLastData;
            App.DSetTALRANIA.OnRTOrderChangedData += DSetTALRANIA_OnRTOrderChangedData;

            theGrid.Items.SortDescriptions.Add(new SortDescription("OrderID", ListSortDirection.Descending));
            #endregion
        }

        /// <summary>
        /// Both data handlers do the same work: refilter, then restore the saved row only when the
        /// refresh button asked for it.
        /// </summary>
        private void DSetTALRANIA_OnRTOrderChangedData(object sender, Data.S21DSet.RTOrderChangedEventArgs e) {
            Filter();
            if (ReqRefresh)
                MoveRowToLastPosition();
            ReqRefresh = false;
        }

        private void DSetTALRANIA_OnAllOrderLastData(object sender, EventArgs e) {
            Filter();
            if (ReqRefresh)
                MoveRowToLastPosition();
            ReqRefresh = false;
        }

        /// <summary>
        /// The index guard skips restoring when the new data has fewer rows than the saved
        /// position. ContainerFromIndex can return null for a row that has no generated container
        /// yet, and then only the focus move is skipped.
        /// </summary>
        private void MoveRowToLastPosition() {
            if (theGrid.Items.Count > 0 && index < theGrid.Items.Count) {
                object item = theGrid.Items[index];
                theGrid.SelectedItem = item;
                theGrid.ScrollIntoView(item);
                DataGridRow row = (DataGridRow)theGrid.ItemContainerGenerator.ContainerFromIndex(index);
                if (row != null)
                    row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Null data switches back to the table view; a list is copied into filteredRows without
        /// its BuySell "8" rows.
        /// </summary>
        public void SetDataSource(List<Data.S21DSet.OrderRow> data = null) {
            // Cleared even for the default view, keeping filteredRows empty as the marker for default-view
            // mode.
            filteredRows.Clear();
            if (data == null) {
                SetDataSourceDefault();
            } else {
                foreach (Data.S21DSet.OrderRow order in data) {
                    if (order.BuySell == "8")
                        continue;
                    filteredRows.Add(order);
                }
                // The grid gets an array copy, so its items are OrderRow objects rather than
                // DataRowView.
                theGrid.ItemsSource = filteredRows.ToArray();
            }
        }

        public void Show() {
            App.OrderList++;
            grdHeader.Visibility = Visibility.Visible;
            grdTotal.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// SelectOrder runs first so that only the grid's current row has Selected set when the
        /// main window's amend handler runs.
        /// </summary>
        private void Amend_Click(object sender, RoutedEventArgs e) {
            SelectOrder();
            // amend order
            ((MainWindow)Application.Current.MainWindow).mnuAmend_Click(sender, e);
        }

        /// <summary>
        /// Same order as amend: mark the current row, then call the main window's withdraw handler.
        /// </summary>
        private void Withdraw_Click(object sender, RoutedEventArgs e) {
            SelectOrder();
            // withdraw order
            ((MainWindow)Application.Current.MainWindow).mnuWithdraw_Click(sender, e);
        }

        /// <summary>
        /// Clears every Selected flag, then sets it on the current row only. In filtered mode the
        /// grid item is an OrderRow; the table is searched by OrderID string and the first match is
        /// flagged and committed. In table view the flag is set through the DataRowView.
        /// </summary>
        private void SelectOrder() {
            if (theGrid.SelectedItem == null)
                return;
            CheckAll(false);
            if (filteredRows.Count > 0) {
                Data.S21DSet.OrderRow row = (Data.S21DSet.OrderRow)theGrid.SelectedItem;
                row.Selected = true;
                string orderID = row["OrderID"].ToString();
                foreach (Data.S21DSet.OrderRow order in App.DSetTALRANIA.Order) {
                    if (order.OrderID.ToString() == orderID) {
                        order.Selected = true;
                        App.DSetTALRANIA.Order.AcceptChanges();
                        break;
                    }
                }
            } else {
                DataRowView view = theGrid.SelectedItem as DataRowView;
                if (view != null)
                    view["Selected"] = true;
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e) {
            CheckAll(true);
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e) {
            CheckAll(false);
        }

        /// <summary>
        /// Sets Selected on every table row, visible or not, and commits so the flag changes are
        /// not left pending.
        /// </summary>
        private void CheckAll(bool state) {
            foreach (Data.S21DSet.OrderRow order in App.DSetTALRANIA.Order)
                order.Selected = state;
            App.DSetTALRANIA.Order.AcceptChanges();
        }
        
        private void Filter() {
            if (theGrid == null)
                return;
            #region Filter
            // Counts the active filters. A row is kept only when every active filter matches
            // (indicator equals counter). The client must match exactly; the other matches are
            // substring tests, so price "10" matches 100 and 1050.
            int counter = 0;
            bool isStockID = false;
            bool isPrice = false;
            bool isClientID = false;
            bool isBuySell = false;
            string strClientID = "";

            if (!string.IsNullOrEmpty(tb_FilterStockID.Text)) {
                isStockID = true;
                counter++;
            }
            if (!string.IsNullOrEmpty(tb_FilterPrice.Text)) {
                isPrice = true;
                counter++;
            }
            // The client filter counts only when "all clients" is unchecked and the combo has a
            // selection; the combo text is compared with ClientID.
            if (!chkAllClient.IsChecked.Value) {
                if (cboClient != null && cboClient.SelectedIndex >= 0) {
                    strClientID = cboClient.Text;
                    isClientID = true;
                    counter++;
                }
            }
            if (!string.IsNullOrEmpty(tb_FilterBuySell.Text)) {
                isBuySell = true;
                counter++;
            }
            List<Data.S21DSet.OrderRow> filteredData = new List<Data.S21DSet.OrderRow>();

            foreach (Data.S21DSet.OrderRow order in App.DSetTALRANIA.Order) {
                int indicator = 0;
                // Stock and side input is upper-cased before the case-sensitive Contains, so
                // typing "b" matches side "B"; price input is compared as typed.
                if (isStockID && order.StockID.Contains(tb_FilterStockID.Text.ToUpper()))
                    indicator++;
                if (isPrice && order.OrderPrice.ToString().Contains(tb_FilterPrice.Text))
                    indicator++;
                if (isClientID && order.ClientID == strClientID)
                    indicator++;
                if (isBuySell && order.BuySell.Contains(tb_FilterBuySell.Text.ToUpper()))
                    indicator++;
                if (counter == indicator)
                    filteredData.Add(order);
            }
            // Example: stock and price filters set gives counter 2; a row matching only the stock
            // gets indicator 1 and is dropped. With counter 0 the grid returns to the table view.
            // BuySell '8' rows may match here but SetDataSource skips them.
            if (counter > 0) {
                SetDataSource(filteredData);
                CalculateTotal(filteredData);
            } else {
                SetDataSource(null);
                CalculateTotal();
            }
            #endregion
        }

        /// <summary>
        /// Sums per side from the given rows, or from the whole table when data is null. Rows whose
        /// BuySell is neither "B" nor "S" are ignored, so '8' rows never count.
        /// </summary>
        private void CalculateTotal(List<Data.S21DSet.OrderRow> data = null) {
            double buyLot = 0;
            double buyAmount = 0;
            double buyDone = 0;
            double buyRemain = 0;
            double sellLot = 0;
            double sellAmount = 0;
            double sellDone = 0;
            double sellRemain = 0;

            if (data == null) {
                foreach (Data.S21DSet.OrderRow order in App.DSetTALRANIA.Order) {
                    if (order.BuySell == "B") {
                        buyLot += order.OrderLot;
                        buyAmount += order.Amount;
                        buyDone += order.DoneLot;
                        buyRemain += order.OutstandingLot;
                    } else if (order.BuySell == "S") {
                        sellLot += order.OrderLot;
                        sellAmount += order.Amount;
                        sellDone += order.DoneLot;
                        sellRemain += order.OutstandingLot;
                    }
                }
            } else {
                foreach (Data.S21DSet.OrderRow order in data) {
                    if (order.BuySell == "B") {
                        buyLot += order.OrderLot;
                        buyAmount += order.Amount;
                        buyDone += order.DoneLot;
                        buyRemain += order.OutstandingLot;
                    } else if (order.BuySell == "S") {
                        sellLot += order.OrderLot;
                        sellAmount += order.Amount;
                        sellDone += order.DoneLot;
                        sellRemain += order.OutstandingLot;
                    }
                }
            }
            // "N0" rounds to a whole number with group separators, e.g. 1234.6 shows as 1,235
            // under a culture that uses commas.
            tbBuyLot.Text = buyLot.ToString("N0");
            tbBuyAmount.Text = buyAmount.ToString("N0");
            tbBuyDone.Text = buyDone.ToString("N0");
            tbBuyRemain.Text = buyRemain.ToString("N0");
            tbSellLot.Text = sellLot.ToString("N0");
            tbSellAmount.Text = sellAmount.ToString("N0");
            tbSellDone.Text = sellDone.ToString("N0");
            tbSellRemain.Text = sellRemain.ToString("N0");
        }

        private void tb_FilterStockID_TextChanged(object sender, TextChangedEventArgs e) {
            Filter();
        }

        /// <summary>
        /// The flag is set before the request so the data event it triggers restores the saved row.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e) {
            ReqRefresh = true;
            App.RequestAllOrder();
        }

        /// <summary>
        /// Reads IsChecked rather than assuming it was just checked: the combo is enabled only
        /// while "all clients" is unchecked, then the grid is refiltered.
        /// </summary>
        private void chkAllClient_Checked(object sender, RoutedEventArgs e) {
            if (chkAllClient.IsChecked.Value)
                cboClient.IsEnabled = false;
            else
                cboClient.IsEnabled = true;
            Filter();  
        }

        /// <summary>
        /// Resets every filter input; this method does not call Filter itself, so refiltering
        /// depends on the cleared controls' own change handlers.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e) {
            tb_FilterStockID.Text = "";
            tb_FilterPrice.Text = "";
            tb_FilterBuySell.Text = "";
            chkAllClient.IsChecked = true;
        }

        private void theGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // A new ItemsSource clears the selection (-1); the last row position is kept for
            // MoveRowToLastPosition.
            if (theGrid.Items.Count > 0 && theGrid.SelectedIndex >= 0)
                index = theGrid.SelectedIndex;
        }

        /// <summary>
        /// Public entry for exporting; btnExport_Click does not use its sender or event arguments,
        /// so null is passed for both.
        /// </summary>
        public void Export() {
            btnExport_Click(null, null);
        }

        /// <summary>
        /// Writes a CSV of the whole order table, ignoring the active filter and including BuySell
        /// '8' rows. Only Note is quoted, with inner quotes doubled; other fields are written as
        /// they are. Any exception is shown through App.Message.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e) {
            string filename = Intraday.SaveDialog();
            if (String.IsNullOrEmpty(filename))
                return;

            try {
                using (StreamWriter writer = File.CreateText(filename)) {
                    writer.WriteLine("Order List");
                    writer.WriteLine("Date " + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss"));
                    writer.WriteLine();

                    //write header
                    writer.Write("OrderID"); writer.Write(',');
                    writer.Write("JATS ID"); writer.Write(',');
                    writer.Write("BoardID"); writer.Write(',');
                    writer.Write("BuySell"); writer.Write(',');
                    writer.Write("StockID"); writer.Write(',');
                    writer.Write("Price"); writer.Write(',');
                    writer.Write("Lot"); writer.Write(',');
                    writer.Write("Amount"); writer.Write(',');
                    writer.Write("Done"); writer.Write(',');
                    writer.Write("Remain"); writer.Write(',');
                    writer.Write("Status"); writer.Write(',');
                    writer.Write("Order Time"); writer.Write(',');
                    writer.Write("Match Time"); writer.Write(',');
                    writer.Write("ClientID"); writer.Write(',');
                    writer.Write("Note");
                    writer.WriteLine();

                    //write order data
                    foreach (Data.S21DSet.OrderRow order in App.DSetTALRANIA.Order) {
                        writer.Write(order.OrderID); writer.Write(',');
                        writer.Write(order.JATSID); writer.Write(',');
                        writer.Write(order.BoardID); writer.Write(',');
                        writer.Write(order.BuySell); writer.Write(',');
                        writer.Write(order.StockID); writer.Write(',');
                        writer.Write(order.OrderPrice); writer.Write(',');
                        writer.Write(order.OrderLot); writer.Write(',');
                        writer.Write(order.Amount); writer.Write(',');
                        writer.Write(order.DoneLot); writer.Write(',');
                        writer.Write(order.OutstandingLot); writer.Write(',');
                        writer.Write(order.OrderStatus); writer.Write(',');
                        writer.Write(order.EntryTime); writer.Write(',');
                        writer.Write(order.MatchTime); writer.Write(',');
                        writer.Write(order.ClientID); writer.Write(',');
                        writer.Write("\"" + order.Note.Replace("\"", "\"\"") + "\"");
                        writer.WriteLine();
                    }
                }
            } catch (Exception ex) {
                App.Message("Export", ex.Message);
            }
        }

        /// <summary>
        /// Refilters once the client choice is made in the drop-down.
        /// </summary>
        private void cboClient_DropDownClosed(object sender, EventArgs e) {
            Filter();
        }
    }
}
