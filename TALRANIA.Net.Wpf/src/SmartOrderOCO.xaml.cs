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
    public partial class SmartOrderOCO : SmartOrderWindow
    {
        public SmartOrderOCO()
        {
            InitializeComponent();
            SetUp("OCO", "Smart Order OCO", false, cboClient, cboStock, txtLot, txtPrice, txtGTC, tbRule, tbStatus);
            AddCondition(cboOperand1, cboCompare1, txtValue1, SmartOrder.QuoteOperands, "Best Bid", ">", SmartOrder.QuoteCondition);
            AddCondition(cboOperand2, cboCompare2, txtValue2, SmartOrder.QuoteOperands, "Best Offer", "<", SmartOrder.QuoteCondition);
        }
    }
}
