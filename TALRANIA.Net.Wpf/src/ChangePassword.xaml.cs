using System.Windows;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Changes the login password. Opened from the Account menu and by Login when the server
    /// reports an expired password (before MainWindow exists, with LoginData.UserId already set).
    /// It only sends the request: App.DSetTALRANIA_OnMessage shows the server's reply while
    /// App.isChangePass is set and, on "SUCCESS", stores App.NewPass as the login password.
    /// </summary>
    public partial class ChangePassword : Window
    {
        public ChangePassword()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtOldPassword.Focus();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (txtOldPassword.Password == "") { App.Message("Change Password", "Old password cannot be empty", false); return; }
            if (txtNewPassword.Password == "") { App.Message("Change Password", "New password cannot be empty", false); return; }
            if (txtNewPassword.Password != txtConfirmPassword.Password) { App.Message("Change Password", "New password and its confirmation do not match", false); return; }
            if (!App.AllComm.Connected) { App.Message("Change Password", "You are disconnected from the server", false); return; }

            App.isChangePass = true;
            App.NewPass = txtNewPassword.Password;
            App.RTradeComm.RequestChangePassword(App.DSetTALRANIA.LoginData.UserId, txtOldPassword.Password, txtNewPassword.Password);
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TxtConfirmPassword_KeyDown(object sender, KeyEventArgs e)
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
