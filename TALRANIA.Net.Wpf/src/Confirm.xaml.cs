using System.Windows;
using System.Windows.Input;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// A yes/no question. ShowDialog returns true when OK is pressed.
    /// </summary>
    public partial class Confirm : Window
    {
        public Confirm()
        {
            InitializeComponent();
        }

        public void SetMessage(string title, string message)
        {
            theTittle.Text = title;
            theMessage.Text = message;
            // As in ConfirmOrder, focus starts on Cancel so a stray Enter does not confirm.
            btnCancel.Focus();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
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
