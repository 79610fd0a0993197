using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Buy window (menu Order > Buy, F2, the Buy button), named "LoginOrder" by
    /// MainWindow. The order entry is OrderEntryLayout, which closes this window once the order
    /// is sent.
    /// </summary>
    public partial class OrderBuy : Window
    {
        public OrderBuy()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keys the order entry leaves unhandled go to the main window, as in OrderWithdraw (Esc
        /// closes this window there). The login window is created first, so Application.MainWindow
        /// need not be the main window; it is looked up among the open windows.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            MainWindow main = Application.Current.Windows.OfType<MainWindow>().FirstOrDefault();
            if (main != null)
                main.Window_KeyDown(sender, e);
        }
    }
}
