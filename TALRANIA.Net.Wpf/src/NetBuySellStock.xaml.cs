using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Net Buy Sell - Stock window: a titled empty window, as the client holds nothing of what
    /// it shows and no request for its data.
    /// </summary>
    public partial class NetBuySellStock : Window
    {
        public NetBuySellStock()
        {
            InitializeComponent();
        }
    }
}
