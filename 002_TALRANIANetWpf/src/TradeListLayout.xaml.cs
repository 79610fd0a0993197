using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Trade List control, a placeholder: the screen is written in a later issue, so for now it
    /// is an empty control.
    /// </summary>
    public partial class TradeListLayout : UserControl
    {
        public TradeListLayout()
        {
            InitializeComponent();
        }
    }
}
