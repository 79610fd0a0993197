using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Trade done as its own window.
    /// </summary>
    public partial class TradeDone : Window
    {
        public TradeDone()
        {
            InitializeComponent();
        }
    }
}
