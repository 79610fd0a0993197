using System.Windows;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Smart order portfolio: a bot that sells Lot lots of a held stock at Price once an
    /// auto-close rule holds, for example "BBCA.ACSELL&gt;9500", which App.parsingRule reads as
    /// "AutoClose Sell&gt; 9500". Sent with App.sendSmartOrder (isBuy = false, confirmation code
    /// "SP") through SmartOrder.Send. The menu opens it under the sell permission.
    /// </summary>
    public partial class SmartOrderPortfolio : Window
    {
        public SmartOrderPortfolio()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SmartOrder.FillClients(cboClient);
            SmartOrder.FillStocks(cboStock);
            SmartOrder.FillCondition(cboOperand, cboCompare, SmartOrder.AutoCloseOperands, "AutoClose Sell", ">");
            ShowRule();
            cboStock.Focus();
        }

        private string BuildRule()
        {
            return SmartOrder.AutoCloseCondition(cboStock.SelectedItem as string, cboOperand.SelectedItem as string, cboCompare.SelectedItem as string, txtValue.Text);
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
            string botName = SmartOrder.Send("SP", "Smart Order Portfolio", BuildRule(), cboClient.SelectedItem as string,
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
