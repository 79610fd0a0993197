using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Chart Grid window: a titled empty window, as the client holds nothing of what it shows
    /// and no request for its data.
    /// </summary>
    public partial class ChartGrid : Window
    {
        public ChartGrid()
        {
            InitializeComponent();
        }
    }
}
