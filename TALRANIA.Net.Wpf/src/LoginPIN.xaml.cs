using System.Windows;
using System.Windows.Input;
using TALRANIA.ProtocolFraming.RemoteTrading;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Asks for the PIN when a PIN-gated menu is used outside a PIN session. It sends the PIN
    /// logon as MainWindow.btnPINOK_Click does; MainWindow handles the reply (OnLogPinAccepted,
    /// OnLogPinDenied).
    /// </summary>
    public partial class LoginPIN : Window
    {
        public LoginPIN()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtPIN.Focus();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (txtPIN.Password == "") { App.Message("Login PIN", "Pin cannot be Empty", false); return; }
            if (!App.AllComm.Connected) { App.Message("Login PIN", "You are disconnected from the server", false); return; }
            RTLogOnPin RL = new RTLogOnPin();
            RL.UserId = App.DSetTALRANIA.LoginData.UserId;
            RL.PIN = txtPIN.Password;
            App.AllComm.SendDataRT(new RemoteTradingFraming().CreateFrame(RL));
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TxtPIN_KeyDown(object sender, KeyEventArgs e)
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
