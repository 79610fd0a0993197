using System.Windows;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Smart order OCO: a bot that sells Lot lots of the stock at Price once both of its
    /// conditions hold. The conditions are joined with "&amp;&amp;", for example
    /// "Q.BBCA.24&gt;9000&amp;&amp;Q.BBCA.39&lt;9500", which App.parsingRule reads as
    /// "Best Bid&gt; 9000 and Best Offer&lt; 9500". Sent with App.sendSmartOrder (isBuy = false,
    /// confirmation code "OCO") through SmartOrder.Send. The menu opens it under the sell
    /// permission.
    /// </summary>
    public partial class SmartOrderOCO : Window
    {
        public SmartOrderOCO()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SmartOrder.FillClients(cboClient);
            SmartOrder.FillStocks(cboStock);
            SmartOrder.FillCondition(cboOperand1, cboCompare1, SmartOrder.QuoteOperands, "Best Bid", ">");
            SmartOrder.FillCondition(cboOperand2, cboCompare2, SmartOrder.QuoteOperands, "Best Offer", "<");
            ShowRule();
            cboStock.Focus();
        }

        /// <summary>
        /// Both conditions are needed; while either is incomplete the rule is "".
        /// </summary>
        private string BuildRule()
        {
            string stock = cboStock.SelectedItem as string;
            string condition1 = SmartOrder.QuoteCondition(stock, cboOperand1.SelectedItem as string, cboCompare1.SelectedItem as string, txtValue1.Text);
            string condition2 = SmartOrder.QuoteCondition(stock, cboOperand2.SelectedItem as string, cboCompare2.SelectedItem as string, txtValue2.Text);
            if (condition1 == "" || condition2 == "") return "";
            return condition1 + "&&" + condition2;
        }

        private void ShowRule()
        {
            tbRule.Text = SmartOrder.RuleText(BuildRule());
        }

        /// <summary>
        /// Stock, operands, comparisons and values all change the rule. Events raised while the
        /// XAML is still loading are skipped; Window_Loaded shows the first rule.
        /// </summary>
        private void Rule_Changed(object sender, RoutedEventArgs e)
        {
            if (!IsLoaded) return;
            ShowRule();
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            string botName = SmartOrder.Send("OCO", "Smart Order OCO", BuildRule(), cboClient.SelectedItem as string,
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
