/*
 * Opens a window whose browser control loads the forgotten user ID help page once the window has
 * loaded.
 */
using System.Windows;
using TALRANIA.Net;
using Microsoft.Win32;
using Newtonsoft.Json;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace TALRANIA.Net.Wpf
{
	public partial class ForgetUserID : Window
	{
		public ForgetUserID()
		{
            this.InitializeComponent();
		}

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            wbView.Navigate("https://trading.example/hint/ForgetUserID.aspx");
        }
    }
}
