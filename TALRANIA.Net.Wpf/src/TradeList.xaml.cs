using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The trade list as its own window, used outside the WS06 workspaces.
    /// </summary>
    public partial class TradeList : Window
    {
        public TradeList()
        {
            InitializeComponent();
        }
    }
}
