using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Trade by Stock window: a titled empty window, as the client holds nothing of what it
    /// shows and no request for its data.
    /// </summary>
    public partial class StockTrxDetail : Window
    {
        public StockTrxDetail()
        {
            InitializeComponent();
        }
    }
}
