using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Time and trade by price as its own window, used outside the WS06 workspaces.
    /// </summary>
    public partial class Time_n_TradeByPrice : Window
    {
        public Time_n_TradeByPrice()
        {
            InitializeComponent();
        }

        public void Request(string stock, string price)
        {
            TimeTradeByPriceView.Request(stock, price);
        }
    }
}
