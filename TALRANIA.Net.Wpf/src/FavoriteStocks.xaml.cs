using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The favorite stocks as its own window, used outside the WS06 workspaces.
    /// </summary>
    public partial class FavoriteStocks : Window
    {
        public FavoriteStocks()
        {
            InitializeComponent();
        }
    }
}
