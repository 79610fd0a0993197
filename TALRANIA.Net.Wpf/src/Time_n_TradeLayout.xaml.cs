using TALRANIA.ProtocolFraming.IqpFraming;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Time and trade: the live trades of one stock, newest first, from the IQP trade frames that
    /// OnOneDataLiveTrade delivers while the control is loaded. The feed sends no earlier trades,
    /// so the list starts when the stock is chosen.
    /// </summary>
    public partial class Time_n_TradeLayout : StockComboLayout
    {
        private readonly TradeItems trades = new TradeItems();

        public Time_n_TradeLayout()
        {
            InitializeComponent();
            theGrid.ItemsSource = trades;
            SetUp(pnlStock, cboStock, tbStockName);
        }

        protected override void Reset()
        {
            trades.Clear();
        }

        protected override void OneTrade(TradeFrameData frame, double lotSize)
        {
            trades.AddNewest(frame, lotSize);
        }

        protected override void BatchDone()
        {
            trades.DropOldest();
        }
    }
}
