using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The order book control, a placeholder: the screen is written in a later issue, so for now
    /// it is an empty control with the members WS06, ComboLayout and OrderMatrix call.
    /// </summary>
    public partial class OrderBookLayout : UserControl
    {
        private string lastStock = "";

        public OrderBookLayout()
        {
            InitializeComponent();
        }

        public void GetData(string stock, string board)
        {
            lastStock = stock;
        }

        /// <summary>
        /// WS06 saves this code with its layout and passes it back to GetData on the next start.
        /// </summary>
        public string GetLastStock()
        {
            return lastStock;
        }

        public void HideComboBox()
        {
        }
    }
}
