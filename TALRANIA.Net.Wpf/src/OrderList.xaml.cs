using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The order list as its own window, used outside the WS06 workspaces.
    /// </summary>
    public partial class OrderList : Window
    {
        public OrderList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Show makes the header and totals visible and counts the list in App.OrderList, as
        /// WS06.OpenOrderList does; the control's Unloaded takes the count back.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            OrderListView.Show();
        }
    }
}
