using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The chart page as its own window, used outside the WS06 workspaces for both the chart
    /// and the intraday chart.
    /// </summary>
    public partial class Chart : Window
    {
        public Chart()
        {
            InitializeComponent();
        }

        public void BrowseChart(string stock)
        {
            wbView.BrowseChart(stock);
        }

        public void BrowseIntraday(string stock)
        {
            Title = "Intraday";
            wbView.BrowseIntraday(stock);
        }
    }
}
