using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The All Broker window: the Broker table (filled by the RequestAllBroker(0) sent at log on),
    /// filtered by the search box. The grid is bound to a view of the table, so rows a Refresh
    /// brings in show up as they arrive.
    /// </summary>
    public partial class AllBroker : Window
    {
        private DataView brokers;

        public AllBroker()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;
            brokers = new DataView(App.DSetTALRANIA.Broker) { Sort = "BrokerID" };
            theGrid.ItemsSource = brokers;
            txtSearch.Focus();
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (brokers == null) return;
            string key = MarketScreens.EscapeLike(txtSearch.Text.Trim());
            brokers.RowFilter = key == "" ? "" : "BrokerID LIKE '" + key + "%' OR BrokerName LIKE '%" + key + "%'";
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (App.RTradeComm != null) App.RTradeComm.RequestAllBroker(0);
        }
    }
}
