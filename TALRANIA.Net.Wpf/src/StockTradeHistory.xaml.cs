using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The stock trade history as its own window, used outside the WS06 workspaces. It opens on
    /// the stock WS06 opens it with (MainWindow.StockTradeHistory_Click passes "AALI").
    /// </summary>
    public partial class StockTradeHistory : Window
    {
        public StockTradeHistory()
        {
            InitializeComponent();
            HistoryView.GetData("AALI");
        }
    }
}
