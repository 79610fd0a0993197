namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Smart order sell: a bot that sells Lot lots of the stock at Price once its rule holds, for
    /// example "Q.BBCA.24&gt;9500" (Best Bid above 9,500). Sent with App.sendSmartOrder
    /// (isBuy = false, confirmation code "SS") through SmartOrder.Send.
    /// </summary>
    public partial class SmartOrderSell : SmartOrderWindow
    {
        public SmartOrderSell()
        {
            InitializeComponent();
            SetUp("SS", "Smart Order Sell", false, cboClient, cboStock, txtLot, txtPrice, txtGTC, tbRule, tbStatus);
            AddCondition(cboOperand, cboCompare, txtValue, SmartOrder.QuoteOperands, "Best Bid", ">", SmartOrder.QuoteCondition);
        }
    }
}
