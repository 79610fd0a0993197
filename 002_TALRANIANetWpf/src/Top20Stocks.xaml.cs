using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Top 20 Stocks window, a placeholder: the screen is written in a later issue, so for now
    /// it is a titled empty window.
    /// </summary>
    public partial class Top20Stocks : Window
    {
        public Top20Stocks()
        {
            InitializeComponent();
        }
    }
}
