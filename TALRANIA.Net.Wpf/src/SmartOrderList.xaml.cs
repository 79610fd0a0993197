using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Smart Order List window. The source names this screen but holds nothing of what it shows
    /// and no request for its data, so it is a titled empty window.
    /// </summary>
    public partial class SmartOrderList : Window
    {
        public SmartOrderList()
        {
            InitializeComponent();
        }
    }
}
