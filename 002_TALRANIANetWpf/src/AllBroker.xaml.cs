using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The All Broker window, a placeholder: the screen is written in a later issue, so for now it
    /// is a titled empty window.
    /// </summary>
    public partial class AllBroker : Window
    {
        public AllBroker()
        {
            InitializeComponent();
        }
    }
}
