using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The stock trade history control: an empty control with the member WS06 and StockTradeHistory
    /// call, as the client holds nothing of what it shows and no request for its data.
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
