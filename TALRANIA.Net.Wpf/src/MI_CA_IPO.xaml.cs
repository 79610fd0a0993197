using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Corporate Action - IPO window: a titled empty window, as the client holds nothing of
    /// what it shows and no request for its data.
    /// </summary>
    public partial class MI_CA_IPO : Window
    {
        public MI_CA_IPO()
        {
            InitializeComponent();
        }
    }
}
