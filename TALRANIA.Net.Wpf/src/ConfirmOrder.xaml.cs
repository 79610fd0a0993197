/*
 * Shows a confirmation for an order. The caller fills it with SetMessage and reads DialogResult,
 * which is true after OK and false after Cancel. SetMessage sets the title and its colour from an
 * order code and copies the stock, price, lot and client into the fields. Left and Right move
 * focus and bold type between Cancel and OK. Any other key is passed to the main window's key
 * handler, so its shortcuts still work while this window has focus.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Interaction logic for ConfirmOrder.xaml
    /// </summary>
	public partial class ConfirmOrder : Window
	{
        public ConfirmOrder()
		{
			this.InitializeComponent();
        }

        /// <summary>
        /// "B" and any code not listed keep the title and colour the window already has. Only "EX"
        /// changes the lot label, to "Share(s)".
        /// </summary>
        public void SetMessage(string code, string Stock, string Price, string orderLot, string ClientID)
        {
            switch (code)
            {
                case "B":
                    break;
                case "S":
                    theTittle.Text = "SELL";
                    theTittle.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#14cb00");
                    break;
                case "AB":
                    theTittle.Text = "AMEND";
                    break;
                case "AS":
                    theTittle.Text = "AMEND";
                    theTittle.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF");
                    break;
                case "WD":
                    theTittle.Text = "WITHDRAW";
                    theTittle.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF");
                    break;
                case "SB":
                    theTittle.Text = "SMART BUY";
                    theTittle.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#ff0000");
                    break;
                case "SS":
                    theTittle.Text = "SMART SELL";
                    theTittle.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#14cb00");
                    break;
                case "SP":
                    theTittle.Text = "SMART PORTFOLIO";
                    theTittle.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#14cb00");
                    break;
                case "OCO":
                    theTittle.Text = "ONE CANCEL OTHER";
                    theTittle.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF");
                    break;
                case "EX":
                    theTittle.Text = "EXERCISE";
                    theTittle.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF");
                    tbLot.Text = "Share(s)";
                    break;
            }
            txtStock.Text = Stock;
            txtPrice.Text = Price;
            txtLot.Text = orderLot;
            txtClient.Text = ClientID;

            // The window opens with Cancel focused and bold, so Cancel is the marked choice until
            // the user moves to OK.
            btnCancel.Focus();
            btnCancel.FontWeight = FontWeights.Bold;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult can only be set on a window opened with ShowDialog, and the value
            // becomes the result of that call.
            this.DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                btnCancel.Focus();
                btnOK.FontWeight = FontWeights.Normal;
                btnCancel.FontWeight = FontWeights.Bold;
            }
            else if (e.Key == Key.Right)
            {
                btnOK.Focus();
                btnOK.FontWeight = FontWeights.Bold;
                btnCancel.FontWeight = FontWeights.Normal;
            }
            else
                ((MainWindow)Application.Current.MainWindow).Window_KeyDown(sender, e);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the check comes first. Pressing
            // on the window body then drags the whole window.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
    }
}
