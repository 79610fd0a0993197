using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The client trade activity report as its own window, used outside the WS06 workspaces.
    /// </summary>
    public partial class ClientTradeActivity : Window
    {
        public ClientTradeActivity()
        {
            InitializeComponent();
            wbView.ClientTradeActivity();
        }
    }
}
