using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Trading Calculator window: a titled empty window, as the client holds nothing of what it
    /// shows and no request for its data.
    /// </summary>
    public partial class TradingCalculator : Window
    {
        public TradingCalculator()
        {
            InitializeComponent();
        }
    }
}
