using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Corporate Action - Reverse Split window. The source names this screen but holds nothing
    /// of what it shows and no request for its data, so it is a titled empty window.
    /// </summary>
    public partial class MI_CA_Reverse : Window
    {
        public MI_CA_Reverse()
        {
            InitializeComponent();
        }
    }
}
