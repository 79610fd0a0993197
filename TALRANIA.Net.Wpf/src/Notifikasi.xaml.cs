using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The message box of the application, opened by App.Message.
    /// </summary>
    public partial class Notifikasi : Window
    {
        private readonly DispatcherTimer closeTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };

        public Notifikasi()
        {
            InitializeComponent();
            closeTimer.Tick += CloseTimer_Tick;
        }

        /// <summary>
        /// With timer true (order accepted and match notices) the window closes by itself after
        /// three seconds; otherwise it stays until OK is pressed.
        /// </summary>
        public void SetMessage(string title, string message, bool timer)
        {
            theTittle.Text = title;
            theTittle.Visibility = string.IsNullOrEmpty(title) ? Visibility.Collapsed : Visibility.Visible;
            theMessage.Text = message;
            btnOK.Focus();
            if (timer)
                closeTimer.Start();
        }

        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            closeTimer.Stop();
            Close();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            closeTimer.Stop();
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
