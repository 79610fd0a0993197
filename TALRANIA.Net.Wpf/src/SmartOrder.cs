using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TALRANIA.Net.Data;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// What the four smart-order windows (SmartOrderBuy, SmartOrderSell, SmartOrderPortfolio,
    /// SmartOrderOCO) share: the rule operands, building one rule condition, and the checks,
    /// confirmation and App.sendSmartOrder call that place the bot.
    /// A rule is one or more conditions "operand" + "&gt;" or "&lt;" + value, joined by "&amp;&amp;",
    /// which App.parsingRule reads back as text.
    /// </summary>
    internal static class SmartOrder
    {
        /// <summary>The labels App.GetQuote turns into "Q.&lt;stock&gt;.&lt;field&gt;" operands.</summary>
        public static readonly string[] QuoteOperands =
        {
            "Best Bid", "1 Step Below", "2 Step Below", "3 Step Below", "4 Step Below", "5 Step Below",
            "Best Offer", "1 Step Up", "2 Step Up", "3 Step Up", "4 Step Up", "5 Step Up"
        };

        /// <summary>
        /// The auto-close operands, with the labels App.parsingCode gives "&lt;stock&gt;.ACBUY" and
        /// "&lt;stock&gt;.ACSELL".
        /// </summary>
        public static readonly string[] AutoCloseOperands = { "AutoClose Buy", "AutoClose Sell" };

        public static readonly string[] Comparisons = { ">", "<" };

        public static void FillClients(ComboBox cbo)
        {
            for (int a = 0; a < App.DSetTALRANIA.Client.Count; a++)
                cbo.Items.Add(App.DSetTALRANIA.Client[a].ClientID);
            if (cbo.Items.Count > 0)
                cbo.SelectedIndex = 0;
        }

        /// <summary>
        /// App.StockID is a one-shot hand-off, as in QuickOrderLayout: it preselects the stock and
        /// is cleared once used.
        /// </summary>
        public static void FillStocks(ComboBox cbo)
        {
            for (int a = 0; a < App.DSetTALRANIA.Stock.Count; a++)
                cbo.Items.Add(App.DSetTALRANIA.Stock[a].StockID);
            if (App.StockID != "" && cbo.Items.Contains(App.StockID))
            {
                cbo.SelectedItem = App.StockID;
                App.StockID = "";
            }
        }

        public static void FillCondition(ComboBox cboOperand, ComboBox cboCompare, string[] operands, string operand, string comparison)
        {
            foreach (string item in operands)
                cboOperand.Items.Add(item);
            foreach (string item in Comparisons)
                cboCompare.Items.Add(item);
            cboOperand.SelectedItem = operand;
            cboCompare.SelectedItem = comparison;
        }

        /// <summary>
        /// A quote condition such as "Q.BBCA.39&lt;9000" (Best Offer below 9,000). Returns "" while
        /// the stock, operand, comparison or value is missing; the value must be a number above 0.
        /// </summary>
        public static string QuoteCondition(string stock, string label, string comparison, string value)
        {
            if (string.IsNullOrEmpty(stock)) return "";
            string operand = App.GetQuote(stock, label ?? "");
            if (operand == "0") return "";
            return Condition(operand, comparison, value);
        }

        /// <summary>
        /// An auto-close condition such as "BBCA.ACSELL&gt;9500". App.parsingCode needs only that the
        /// operand contains ".ACBUY" or ".ACSELL"; the stock is put in front, as the quote operands
        /// name their stock.
        /// </summary>
        public static string AutoCloseCondition(string stock, string label, string comparison, string value)
        {
            if (string.IsNullOrEmpty(stock)) return "";
            string operand;
            if (label == "AutoClose Buy") operand = stock + ".ACBUY";
            else if (label == "AutoClose Sell") operand = stock + ".ACSELL";
            else return "";
            return Condition(operand, comparison, value);
        }

        private static string Condition(string operand, string comparison, string value)
        {
            if (comparison != ">" && comparison != "<") return "";
            double number;
            if (!double.TryParse(value, out number) || number <= 0) return "";
            return operand + comparison + number.ToString();
        }

        /// <summary>The rule as App.parsingRule reads it, or "" for an incomplete rule.</summary>
        public static string RuleText(string rule)
        {
            return rule == "" ? "" : App.parsingRule(rule);
        }

        /// <summary>
        /// Checks the entry, asks for confirmation (ConfirmOrder with code "SB", "SS", "SP" or
        /// "OCO") when App.IsConfirmOrder, then sends the bot with App.sendSmartOrder on the ARM
        /// channel. The bot is named after the code and its client order id, e.g. "SB137067630".
        /// Returns the bot name, or "" when nothing was sent. No reply comes back for a bot.
        /// The entry checks are those of QuickOrderLayout.CheckOrder that do not depend on the
        /// limit or balance at the time of entry, with its messages; the lots must also be whole.
        /// </summary>
        public static string Send(string code, string title, string rule, string client, string stock, string lot, string price, bool isBuy, string gtcDays)
        {
            double orderLot = App.doubletryparse(lot);
            double orderPrice = App.doubletryparse(price);
            if (orderLot <= 0 || orderLot != Math.Floor(orderLot) || orderPrice <= 0)
            {
                App.Message(title, "Enty Not Valid!!!", false);
                return "";
            }

            S21DSet.StockRow stockRow = App.DSetTALRANIA.Stock.FindByStockID(stock ?? "");
            if (stockRow == null)
            {
                App.Message(title, "Security Not Valid!!!", false);
                return "";
            }
            if (App.CekSuspendStock(isBuy ? stockRow.SuspendBuy : stockRow.SuspendSell))
            {
                App.Message(title, "Stock Already Suspend!!!", false);
                return "";
            }

            S21DSet.ClientRow clientRow = App.DSetTALRANIA.Client.FindByClientID(client ?? "");
            if (clientRow == null)
            {
                App.Message(title, "Client not Valid!!!", false);
                return "";
            }
            if (isBuy && clientRow.ClientCategory == "MARGIN" && !App.CekMargin(stockRow.Margin))
            {
                App.Message(title, "This account is for margin stocks only", false);
                return "";
            }

            if (rule == "")
            {
                App.Message(title, "Rule Not Valid!!!", false);
                return "";
            }

            // sendSmartOrder gives the bot an end time of 16:00 on today + (days - 1), so "1" is
            // today only.
            int days;
            if (!int.TryParse(gtcDays, out days) || days < 1)
            {
                App.Message(title, "GTC days must be 1 or more", false);
                return "";
            }

            // The socket drops what is sent while disconnected, and no reply would tell.
            if (!App.AllComm.Connected)
            {
                App.Message(title, "You are disconnected from the server", false);
                return "";
            }

            if (App.IsConfirmOrder)
            {
                ConfirmOrder conOrder = new ConfirmOrder();
                conOrder.SetMessage(code, stockRow.StockID, orderPrice.ToString("#,##0.##"), orderLot.ToString("N0"), clientRow.ClientID);
                if (conOrder.ShowDialog() == false) return "";
            }

            string clientOrderID = (App.ClientOrderId++).ToString();
            string botName = code + clientOrderID;
            App.sendSmartOrder(rule, clientRow.ClientID, clientOrderID, stockRow.StockID, orderLot.ToString(), orderPrice.ToString(), isBuy, botName, days.ToString());
            return botName;
        }
    }

    /// <summary>
    /// The base of the four smart-order windows (the root element of their XAML), with the
    /// handlers their XAML names: Loaded fills the client and stock combos and the condition rows,
    /// every change of the stock or of a condition shows the rule again, Send places the bot, and
    /// keys go on to the main window. Each window's constructor hands over, after
    /// InitializeComponent, its confirmation code, title, side, controls and condition rows, so a
    /// window keeps only what differs. Public, as the generated window classes are.
    /// </summary>
    public class SmartOrderWindow : Window
    {
        /// <summary>SmartOrder.QuoteCondition or AutoCloseCondition: stock, operand label, comparison, value.</summary>
        protected delegate string ConditionBuilder(string stock, string label, string comparison, string value);

        private sealed class ConditionRow
        {
            public ComboBox Operand;
            public ComboBox Compare;
            public TextBox Value;
            public string[] Operands;
            public string FirstOperand;
            public string FirstComparison;
            public ConditionBuilder Build;
        }

        private string code;
        private string title;
        private bool isBuy;
        private ComboBox cboClient;
        private ComboBox cboStock;
        private TextBox txtLot;
        private TextBox txtPrice;
        private TextBox txtGTC;
        private TextBlock tbRule;
        private TextBlock tbStatus;
        private readonly List<ConditionRow> rows = new List<ConditionRow>();

        /// <param name="code">The ConfirmOrder code and bot name prefix: "SB", "SS", "SP" or "OCO".</param>
        /// <param name="title">The title of the messages.</param>
        protected void SetUp(string code, string title, bool isBuy, ComboBox cboClient, ComboBox cboStock,
            TextBox txtLot, TextBox txtPrice, TextBox txtGTC, TextBlock tbRule, TextBlock tbStatus)
        {
            this.code = code;
            this.title = title;
            this.isBuy = isBuy;
            this.cboClient = cboClient;
            this.cboStock = cboStock;
            this.txtLot = txtLot;
            this.txtPrice = txtPrice;
            this.txtGTC = txtGTC;
            this.tbRule = tbRule;
            this.tbStatus = tbStatus;
        }

        /// <summary>
        /// Adds a condition row of the rule: Loaded fills its combos with the operands and the
        /// comparisons and selects the first operand and comparison given.
        /// </summary>
        protected void AddCondition(ComboBox cboOperand, ComboBox cboCompare, TextBox txtValue, string[] operands,
            string firstOperand, string firstComparison, ConditionBuilder build)
        {
            rows.Add(new ConditionRow
            {
                Operand = cboOperand, Compare = cboCompare, Value = txtValue, Operands = operands,
                FirstOperand = firstOperand, FirstComparison = firstComparison, Build = build
            });
        }

        protected void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SmartOrder.FillClients(cboClient);
            SmartOrder.FillStocks(cboStock);
            foreach (ConditionRow row in rows)
                SmartOrder.FillCondition(row.Operand, row.Compare, row.Operands, row.FirstOperand, row.FirstComparison);
            ShowRule();
            cboStock.Focus();
        }

        /// <summary>
        /// Every condition is needed; while any is incomplete the rule is "". Two or more are
        /// joined with "&amp;&amp;".
        /// </summary>
        private string BuildRule()
        {
            string stock = cboStock.SelectedItem as string;
            List<string> conditions = new List<string>();
            foreach (ConditionRow row in rows)
                conditions.Add(row.Build(stock, row.Operand.SelectedItem as string, row.Compare.SelectedItem as string, row.Value.Text));
            if (conditions.Contains("")) return "";
            return string.Join("&&", conditions);
        }

        private void ShowRule()
        {
            tbRule.Text = SmartOrder.RuleText(BuildRule());
        }

        /// <summary>
        /// Stock, operands, comparisons and values all change the rule. Events raised while the
        /// XAML is still loading are skipped; Window_Loaded shows the first rule.
        /// </summary>
        protected void Rule_Changed(object sender, RoutedEventArgs e)
        {
            if (!IsLoaded) return;
            ShowRule();
        }

        protected void btnSend_Click(object sender, RoutedEventArgs e)
        {
            string botName = SmartOrder.Send(code, title, BuildRule(), cboClient.SelectedItem as string,
                cboStock.SelectedItem as string, txtLot.Text, txtPrice.Text, isBuy, txtGTC.Text);
            if (botName != "")
                tbStatus.Text = "Sent " + botName + ": " + tbRule.Text;
        }

        /// <summary>
        /// Keys go on to the main window's shortcuts (Esc closes this window), as in the order
        /// windows.
        /// </summary>
        protected void Window_KeyDown(object sender, KeyEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.Window_KeyDown(sender, e);
        }
    }
}
