/*
 * Shows a window whose embedded browser opens the password-help web page as soon as the window
 * loads. Unlike the PIN window, it adds no user id or other query data to the address.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using TALRANIA.Net.Data;
using System.Net.NetworkInformation;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Interaction logic for ForgotPassword.xaml
    /// </summary>
    public partial class ForgotPassword : Window
    {
        public ForgotPassword()
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            wbView.Navigate("https://portal.example/hint/ForgetPassword.aspx");
        }

    }
}
