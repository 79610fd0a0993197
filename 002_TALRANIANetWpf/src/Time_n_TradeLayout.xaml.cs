using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The time and trade control, a placeholder: the screen is written in a later issue, so
    /// for now it is an empty control with the members ComboLayout calls.
    /// </summary>
    public partial class Time_n_TradeLayout : UserControl
    {
        public Time_n_TradeLayout()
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
