using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The stock broker summary as its own window.
    /// </summary>
    public partial class StockBrokerSummary : Window
    {
        public StockBrokerSummary()
        {
            InitializeComponent();
        }
    }
}
