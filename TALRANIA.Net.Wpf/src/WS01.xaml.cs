using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Workspace 1 control. The source names this screen but holds nothing of what it shows and
    /// no request for its data, so it is an empty control.
    /// </summary>
    public partial class WS01 : UserControl
    {
        public WS01()
        {
            InitializeComponent();
        }
    }
}
