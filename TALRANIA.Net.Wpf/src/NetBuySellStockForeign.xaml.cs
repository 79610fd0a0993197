using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Net Buy Sell - Stock Foreign window. The source names this screen but holds nothing of
    /// what it shows and no request for its data, so it is a titled empty window.
    /// </summary>
    public partial class NetBuySellStockForeign : Window
    {
        public NetBuySellStockForeign()
        {
            InitializeComponent();
        }
    }
}
