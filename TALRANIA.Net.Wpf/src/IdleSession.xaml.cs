using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Session settings: the PIN idle-logout minutes (App.paramPINIdleLogout, 0 = off) and the
    /// switches App.IsShowNotif and App.IsConfirmOrder. Save writes them to the files that
    /// MainWindow.Window_Loaded reads back with App.ReadData (the minutes as a number, the
    /// switches as "1" or "0"), and sets the App fields so they apply at once.
    /// </summary>
    public partial class IdleSession : Window
    {
        public IdleSession()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtIdleMinutes.Text = App.paramPINIdleLogout.ToString();
            chkShowNotif.IsChecked = App.IsShowNotif;
            chkConfirmOrder.IsChecked = App.IsConfirmOrder;
            txtIdleMinutes.Focus();
            txtIdleMinutes.SelectAll();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            int minutes;
            if (!int.TryParse(txtIdleMinutes.Text.Trim(), out minutes) || minutes < 0)
            {
                App.Message("Idle Session", "Idle minutes must be a whole number, 0 or more", false);
                return;
            }
            bool showNotif = chkShowNotif.IsChecked == true;
            bool confirmOrder = chkConfirmOrder.IsChecked == true;

            App.SaveData("paramPINIdleLogout.txt", minutes.ToString());
            App.SaveData("IsShowNotif.txt", showNotif ? "1" : "0");
            App.SaveData("IsConfirmOrder.txt", confirmOrder ? "1" : "0");

            App.paramPINIdleLogout = minutes;
            App.IsShowNotif = showNotif;
            App.IsConfirmOrder = confirmOrder;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
