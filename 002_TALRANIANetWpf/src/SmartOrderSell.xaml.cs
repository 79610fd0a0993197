using System.Windows;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Smart order sell: a bot that sells Lot lots of the stock at Price once its rule holds, for
    /// example "Q.BBCA.24&gt;9500" (Best Bid above 9,500). Sent with App.sendSmartOrder
    /// (isBuy = false, confirmation code "SS") through SmartOrder.Send.
    /// </summary>
    public partial class SmartOrderSell : Window
    {
        public SmartOrderSell()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SmartOrder.FillClients(cboClient);
            SmartOrder.FillStocks(cboStock);
            SmartOrder.FillCondition(cboOperand, cboCompare, SmartOrder.QuoteOperands, "Best Bid", ">");
            ShowRule();
            cboStock.Focus();
        }

        private string BuildRule()
        {
            return SmartOrder.QuoteCondition(cboStock.SelectedItem as string, cboOperand.SelectedItem as string, cboCompare.SelectedItem as string, txtValue.Text);
        }

        private void ShowRule()
        {
            tbRule.Text = SmartOrder.RuleText(BuildRule());
        }

        /// <summary>
        /// Stock, operand, comparison and value all change the rule. Events raised while the XAML
        /// is still loading are skipped; Window_Loaded shows the first rule.
        /// </summary>
        private void Rule_Changed(object sender, RoutedEventArgs e)
        {
            if (!IsLoaded) return;
            ShowRule();
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            string botName = SmartOrder.Send("SS", "Smart Order Sell", BuildRule(), cboClient.SelectedItem as string,
                cboStock.SelectedItem as string, txtLot.Text, txtPrice.Text, false, txtGTC.Text);
            if (botName != "")
                tbStatus.Text = "Sent " + botName + ": " + tbRule.Text;
        }

        /// <summary>
        /// Keys go on to the main window's shortcuts (Esc closes this window), as in the order
        /// windows.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.Window_KeyDown(sender, e);
        }
    }
}
