using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The time and trade by price control, a placeholder: the screen is written in a later
    /// issue, so for now it is an empty control with the member WS06 and Time_n_TradeByPrice call.
    /// </summary>
    public partial class Time_n_TradeByPriceLayout : UserControl
    {
        public Time_n_TradeByPriceLayout()
        {
            InitializeComponent();
        }

        public void Request(string stock, string price)
        {
        }
    }
}
