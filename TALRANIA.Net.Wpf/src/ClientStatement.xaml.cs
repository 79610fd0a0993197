using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The client statement report as its own window, used outside the WS06 workspaces.
    /// </summary>
    public partial class ClientStatement : Window
    {
        public ClientStatement()
        {
            InitializeComponent();
            wbView.ClientStatement();
        }
    }
}
