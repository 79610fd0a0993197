using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Smart Order Buy window, a placeholder: the screen is written in a later issue, so for
    /// now it is a titled empty window.
    /// </summary>
    public partial class SmartOrderBuy : Window
    {
        public SmartOrderBuy()
        {
            InitializeComponent();
        }
    }
}
