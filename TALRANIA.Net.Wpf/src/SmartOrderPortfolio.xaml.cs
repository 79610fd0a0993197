namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Smart order portfolio: a bot that sells Lot lots of a held stock at Price once an
    /// auto-close rule holds, for example "BBCA.ACSELL&gt;9500", which App.parsingRule reads as
    /// "AutoClose Sell&gt; 9500". Sent with App.sendSmartOrder (isBuy = false, confirmation code
    /// "SP") through SmartOrder.Send. The menu opens it under the sell permission.
    /// </summary>
    public partial class SmartOrderPortfolio : SmartOrderWindow
    {
        public SmartOrderPortfolio()
        {
            InitializeComponent();
            SetUp("SP", "Smart Order Portfolio", false, cboClient, cboStock, txtLot, txtPrice, txtGTC, tbRule, tbStatus);
            AddCondition(cboOperand, cboCompare, txtValue, SmartOrder.AutoCloseOperands, "AutoClose Sell", ">", SmartOrder.AutoCloseCondition);
        }
    }
}
