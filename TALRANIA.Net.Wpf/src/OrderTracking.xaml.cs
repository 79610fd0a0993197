using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Order tracking as its own window, used outside the WS06 workspaces.
    /// </summary>
    public partial class OrderTracking : Window
    {
        public OrderTracking()
        {
            InitializeComponent();
        }

        public void Request(string marketOrderId, string stock, string side, string price)
        {
            Tracking.Request(marketOrderId, stock, side, price);
        }
    }
}
