using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Corporate Action - Public Expose window. The source names this screen but holds nothing
    /// of what it shows and no request for its data, so it is a titled empty window.
    /// </summary>
    public partial class MI_CA_PublicExpose : Window
    {
        public MI_CA_PublicExpose()
        {
            InitializeComponent();
        }
    }
}
