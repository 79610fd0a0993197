namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Smart order buy: a bot that buys Lot lots of the stock at Price once its rule holds, for
    /// example "Q.BBCA.39&lt;9000" (Best Offer below 9,000). Sent with App.sendSmartOrder
    /// (isBuy = true, confirmation code "SB") through SmartOrder.Send.
    /// </summary>
    public partial class SmartOrderBuy : SmartOrderWindow
    {
        public SmartOrderBuy()
        {
            InitializeComponent();
            SetUp("SB", "Smart Order Buy", true, cboClient, cboStock, txtLot, txtPrice, txtGTC, tbRule, tbStatus);
            AddCondition(cboOperand, cboCompare, txtValue, SmartOrder.QuoteOperands, "Best Offer", "<", SmartOrder.QuoteCondition);
        }
    }
}
