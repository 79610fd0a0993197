/*
 * Shows a code and price in the title and in QOrderMini, and closes when App raises CloseForm
 * while App.FormName is "QuickOrderMini"; it subscribes on load and unsubscribes on close.
 */
using System;
using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Interaction logic for OrderQuickMini.xaml
    /// </summary>
    public partial class OrderQuickMini : Window
    {
        public OrderQuickMini()
        {
            InitializeComponent();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Unsubscribing stops the static App.CloseForm event from keeping this closed window
            // alive.
            App.CloseForm -= App_CloseForm;

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.CloseForm += App_CloseForm;
        }

        private void App_CloseForm(object sender, EventArgs e)
        {
            
            if (App.FormName == "QuickOrderMini")
            {
                // Clearing the name first means a later CloseForm closes no other window left
                // open.
                App.FormName = "";
                Close();
            }
        }

        public void SetData(string Code, string Price)
        {
            // For example, Code "AB" and Price "12" give the title "AB - 12".
            Title = Code + " - " + Price;
            QOrderMini.SetData(Code, Price);         
        }



    }
}
