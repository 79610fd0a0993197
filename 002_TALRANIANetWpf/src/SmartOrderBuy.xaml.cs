using System.Windows;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Smart order buy: a bot that buys Lot lots of the stock at Price once its rule holds, for
    /// example "Q.BBCA.39&lt;9000" (Best Offer below 9,000). Sent with App.sendSmartOrder
    /// (isBuy = true, confirmation code "SB") through SmartOrder.Send.
    /// </summary>
    public partial class SmartOrderBuy : Window
    {
        public SmartOrderBuy()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SmartOrder.FillClients(cboClient);
            SmartOrder.FillStocks(cboStock);
            SmartOrder.FillCondition(cboOperand, cboCompare, SmartOrder.QuoteOperands, "Best Offer", "<");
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
            string botName = SmartOrder.Send("SB", "Smart Order Buy", BuildRule(), cboClient.SelectedItem as string,
                cboStock.SelectedItem as string, txtLot.Text, txtPrice.Text, true, txtGTC.Text);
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
