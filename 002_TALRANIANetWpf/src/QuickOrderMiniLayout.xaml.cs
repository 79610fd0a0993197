using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The small quick order of OrderQuickMini and WS06, a placeholder: the screen is written in
    /// a later issue, so for now it is an empty control with the member its hosts call.
    /// </summary>
    public partial class QuickOrderMiniLayout : UserControl
    {
        public QuickOrderMiniLayout()
        {
            InitializeComponent();
        }

        public void SetData(string code, string price)
        {
        }
    }
}
