using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Net Buy Sell - Broker Foreign window: a titled empty window, as the client holds nothing
    /// of what it shows and no request for its data.
    /// </summary>
    public partial class NetBuySellBrokerForeign : Window
    {
        public NetBuySellBrokerForeign()
        {
            InitializeComponent();
        }
    }
}
