using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The client stock activity report as its own window, used outside the WS06 workspaces.
    /// </summary>
    public partial class ClientStockActivity : Window
    {
        public ClientStockActivity()
        {
            InitializeComponent();
            wbView.ClientStockActivity();
        }
    }
}
