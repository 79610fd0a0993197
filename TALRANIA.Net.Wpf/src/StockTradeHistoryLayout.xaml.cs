using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The stock trade history control. The source names this screen but holds nothing of what it
    /// shows and no request for its data, so it is an empty control with the member WS06 and
    /// StockTradeHistory call.
    /// </summary>
    public partial class StockTradeHistoryLayout : UserControl
    {
        public StockTradeHistoryLayout()
        {
            InitializeComponent();
        }

        public void GetData(string stock)
        {
        }
    }
}
