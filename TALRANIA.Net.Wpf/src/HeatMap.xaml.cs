using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The heat map page as its own window, used outside the WS06 workspaces.
    /// </summary>
    public partial class HeatMap : Window
    {
        public HeatMap()
        {
            InitializeComponent();
            wbView.HeatMap();
        }
    }
}
