/*
 * Shows one stock across four tabbed child views, driven by board and stock combo boxes bound to
 * the Board and Stock tables of App.DSetTALRANIA. On load, the lists are bound and the children's
 * own combo boxes are hidden, so the stock is chosen here. Every change of tab, board or stock
 * goes to TabControl_SelectionChanged, which works out the codes and refreshes only the selected
 * tab's view. A focus flag keeps keystrokes in the control aimed at the stock box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Interaction logic for ComboLayout.xaml
    /// </summary>
    public partial class ComboLayout : UserControl
    {
        private bool cboStockfocus = false;
        public ComboLayout()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If the dataset is not loaded, nothing is bound and the child combo boxes stay
            // visible.
            if (App.DSetTALRANIA == null) return;
            cboBoard.ItemsSource = App.DSetTALRANIA.Board;
            cboBoard.DisplayMemberPath = "BoardID";
            cboStock.ItemsSource = App.DSetTALRANIA.Stock;
            cboStock.DisplayMemberPath = "StockID";

            OB.HideComboBox();
            TD.HideComboBox();
            TT.HideComboBox();
            SBS.HideComboBox();
        }

        /// <summary>
        /// The board defaults to "RG". Only OB is refreshed here. An unknown StockID leaves the
        /// previous stock name showing.
        /// </summary>
        public void GetData(string StockID,string Board="RG")
        {
            OB.GetData(StockID,Board);
            cboBoard.Text = Board;
            cboStock.Text = StockID;
            TALRANIA.Net.Data.S21DSet.StockRow Row = App.DSetTALRANIA.Stock.FindByStockID(StockID);
            if (Row != null)
                tbStockName.Text = Row.StockName;
        }
        public string GetLastStock()
        {
            return OB.GetLastStock();
        }
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string bd = cboBoard.Text;
            string stock = cboStock.Text;
            // The selected index is used directly as a row index into the Stock table, which
            // assumes the items keep the table's order. With no selection, the typed text is used.
            if (cboStock.SelectedIndex >= 0)
            {
                stock = App.DSetTALRANIA.Stock[cboStock.SelectedIndex].StockID;
                tbStockName.Text = App.DSetTALRANIA.Stock[cboStock.SelectedIndex].StockName;
            }
            if (cboBoard.SelectedIndex >= 0) bd = App.DSetTALRANIA.Board[cboBoard.SelectedIndex].BoardID;
            string pstock = stock;
            // Codes containing "-R" set the board text to "TN" and send TD, TT and SBS the code
            // with "TN" appended, so "ABCD-R" becomes "ABCD-RTN". OB still gets the plain code and
            // the board read before this change.
            if (stock.Contains("-R"))
            {
                cboBoard.Text = "TN";
                pstock = stock + "TN";

            }
            if (tabOrderbook.IsSelected) OB.GetData(stock, bd);
            if (tabTradeDone.IsSelected) TD.GetData(pstock);
            if (tabTimeNTrade.IsSelected) TT.GetData(pstock);
            if (tabStockBrokerSummary.IsSelected) SBS.GetData(pstock);

           
        }

        /// <summary>
        /// Both combo boxes reuse the tab handler, so any change refreshes the visible tab.
        /// </summary>
        private void cboBoard_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(sender, e);
        }

        private void cboStock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(sender, e);
        }

        /// <summary>
        /// The flag stops repeated GotFocus events, raised while focus stays inside, from selecting
        /// the text again. SelectAll is queued on the Dispatcher so it runs after the current focus
        /// handling.
        /// </summary>
        private void cboStock_GotFocus(object sender, RoutedEventArgs e)
        {
            if (cboStockfocus==true) return;
            cboStockfocus = true;
            TextBox tb = cboStock.Template.FindName("PART_EditableTextBox", cboStock) as TextBox;
            if (tb != null && tb.IsFocused)
                tb.Dispatcher.BeginInvoke(new Action(() => tb.SelectAll()));
        }
        private void cboStock_LostFocus(object sender, RoutedEventArgs e)
        {
            cboStockfocus = false;
        }

        /// <summary>
        /// While the stock box has focus, Return focuses it again and other keys pass through;
        /// otherwise any key moves focus to the stock box.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (cboStockfocus && e.Key == Key.Return)
                cboStock.Focus();
            if (cboStockfocus) return;
            cboStock.Focus();
        }
    }
}
