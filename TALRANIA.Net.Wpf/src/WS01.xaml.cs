using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Workspace 1 control: an empty control, as the client holds nothing of what it shows and
    /// no request for its data.
    /// </summary>
    public partial class WS01 : UserControl
    {
        public WS01()
        {
            InitializeComponent();
        }
    }
}
