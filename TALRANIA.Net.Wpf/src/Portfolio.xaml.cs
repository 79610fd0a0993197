using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The portfolio as its own window, used outside the WS06 workspaces.
    /// </summary>
    public partial class Portfolio : Window
    {
        public Portfolio()
        {
            InitializeComponent();
        }
    }
}
