using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The stock broker summary control, a placeholder: the screen is written in a later issue, so
    /// for now it is an empty control with the members ComboLayout calls.
    /// </summary>
    public partial class StockBrokerSumLayout : UserControl
    {
        public StockBrokerSumLayout()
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
