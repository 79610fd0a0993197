using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Interaction logic for OrderQuick.xaml
    /// </summary>
    public partial class OrderQuick : Window
    {
        /// <summary>
        /// InitializeComponent loads OrderQuick.xaml; this window has no other setup.
        /// </summary>
        public OrderQuick()
        {
            InitializeComponent();
        }
    }
}
