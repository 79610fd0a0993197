using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The trade done control, a placeholder: the screen is written in a later issue, so
    /// for now it is an empty control with the members ComboLayout calls.
    /// </summary>
    public partial class TradeDoneLayout : UserControl
    {
        public TradeDoneLayout()
        {
            InitializeComponent();
        }

        public void GetData(string stock)
        {
        }

        public void HideComboBox()
        {
        }
    }
}
