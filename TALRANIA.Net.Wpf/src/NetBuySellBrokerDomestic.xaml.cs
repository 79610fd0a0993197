using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Net Buy Sell - Broker Domestic window. The source names this screen but holds nothing of
    /// what it shows and no request for its data, so it is a titled empty window.
    /// </summary>
    public partial class NetBuySellBrokerDomestic : Window
    {
        public NetBuySellBrokerDomestic()
        {
            InitializeComponent();
        }
    }
}
