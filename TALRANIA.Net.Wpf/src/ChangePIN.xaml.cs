using System.Windows;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Changes the trading PIN. It only sends the request: App.DSetTALRANIA_OnMessage shows the
    /// server's reply while App.isChangePIN is set. The app keeps no copy of the PIN, so nothing
    /// is stored on success.
    /// </summary>
    public partial class ChangePIN : Window
    {
        public ChangePIN()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtOldPIN.Focus();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (txtOldPIN.Password == "") { App.Message("Change PIN", "Old PIN cannot be empty", false); return; }
            if (txtNewPIN.Password == "") { App.Message("Change PIN", "New PIN cannot be empty", false); return; }
            if (txtNewPIN.Password != txtConfirmPIN.Password) { App.Message("Change PIN", "New PIN and its confirmation do not match", false); return; }
            if (!App.AllComm.Connected) { App.Message("Change PIN", "You are disconnected from the server", false); return; }

            App.isChangePIN = true;
            App.RTradeComm.RequestChangePin(App.DSetTALRANIA.LoginData.UserId, txtOldPIN.Password, txtNewPIN.Password);
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TxtConfirmPIN_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) BtnOK_Click(sender, new RoutedEventArgs());
        }

        /// <summary>
        /// The window has no title bar, so dragging anywhere moves it.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
    }
}
