/*
 * Hosts a WebView2 control, wbView, and loads pages whose addresses are built from Intraday.Url or
 * from fixed report addresses. Each public method builds a URL from a stock code and the logged-in
 * user's ID in App.DSetTALRANIA.LoginData, then hands it to Navigate, which every page load goes
 * through. Report pages also carry a signed query: BrowseReport hashes the user ID, the
 * transformed password and the current Unix time with SHA-1, then appends the time and the
 * uppercase hex digest. When the control unloads, the web view is disposed, but only if its core
 * was created.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TALRANIA.Net.Data;
using System.Security.Cryptography;
using System.Text;
namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Interaction logic for Browser.xaml
    /// </summary>
    public partial class Browser : UserControl
    {
        public Browser()
        {
            InitializeComponent();
            
        }

        public void Navigate(string url)
        {
            // Null or empty URLs are ignored; any other string must be an absolute URI, or the Uri
            // constructor throws before navigation starts.
            if (string.IsNullOrEmpty(url)) return;
            wbView.Source = new Uri(url);
            wbView.EnsureCoreWebView2Async();
            // Assigning wbView.Source starts navigation. EnsureCoreWebView2Async is not awaited, so
            // the direct Navigate runs only if the core already exists, and its exceptions are
            // swallowed.
            if (wbView != null && wbView.CoreWebView2 != null)
                try
                {
                    wbView.CoreWebView2.Navigate(url);
                }
                catch { }
            
        }
        /// <summary>
        /// Leaves IsIntraday empty; BrowseIntraday builds the same URL except for IsIntraday=true.
        /// The stock code is concatenated into the query without encoding.
        /// </summary>
        public void BrowseChart(string Stock = "COMPOSITE")
        {
            string url = Intraday.Url + "/HTML_EMBED/All/charting.html?" +
                "StockID=" + Stock +
                "&IsIntraday=&IsLightTheme=&IsSyariah=" +
                "&UserID="+App.DSetTALRANIA.LoginData.UserId +
                "&v=11021201021 ";
            
            Navigate(url);
        }

        public void BrowseIntraday(string Stock = "COMPOSITE")
        {
            string url = Intraday.Url + "/HTML_EMBED/All/charting.html?" +
                "StockID=" + Stock +
                "&IsIntraday=true&IsLightTheme=&IsSyariah=" +
                "&UserID=" + App.DSetTALRANIA.LoginData.UserId +
                "&v=11021201021 ";

            Navigate(url);
        }

        public void HeatMap()
        {
            
            string url = Intraday.Url + "/HeatMap";
            Navigate(url);
        }

        public void CompanyProfile()
        {
            // Always asks for stock AALI, since this method takes no stock parameter.
            string url = Intraday.Url + "/CompanyProfile?StockID=AALI&UserID="+App.DSetTALRANIA.LoginData.UserId;
            Navigate(url);
        }
        public void IncomeStatement(string code = "AALI")
        {
            string url = Intraday.Url + "/IncomeStatement?StockID=" + code + "&UserID=" + App.DSetTALRANIA.LoginData.UserId;
            Navigate(url);
            
        }
        private void BrowseReport(string url)
        {
            // Whole seconds since 1970-01-01 UTC (Unix time), whatever the local time zone. The
            // same string is both hashed and sent as "ep", so the two always match.
            string epoch = ((Int32)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString()??"";
            string ID = App.DSetTALRANIA.LoginData.UserId;
            string PWD = App.DSetTALRANIA.LoginData.Password;
            // The password is passed through S21plus.EncryptHash with itself as both arguments,
            // and that result, uppercased, is what enters the digest.
            PWD = S21plus.EncryptHash(PWD, PWD);

            SHA1 sha = SHA1.Create();
            // The digest input is "ID|PWD|epoch"; for example, user "U1", transformed password
            // "ab" and epoch 1700000000 give "U1|AB|1700000000".
            byte[] SHAData = Encoding.UTF8.GetBytes(ID + "|" + PWD.ToUpper() + "|" + epoch);

            byte[] hashValue = sha.ComputeHash(SHAData);
            sha.Dispose();

            StringBuilder stringBuilder = new StringBuilder();

            // Each byte becomes two lowercase hex digits, so the 20-byte SHA-1 value becomes a
            // 40-character string, uppercased when appended.
            for (int i = 0; i < hashValue.Length; i++)
            {
                stringBuilder.Append(hashValue[i].ToString("x2"));
            }
            // The report URL must end in "userID=" so that the ID becomes that parameter's value,
            // followed by the ep and dg parameters.
            Navigate(url + ID + "&ep=" + epoch + "&dg=" + stringBuilder.ToString().ToUpper());
        }
        public void ClientStatement()
        {
            BrowseReport("https://reports.example/WTReport/clientStatement.html?userID=");
            
        }
        public void ClientStockActivity()
        {
            BrowseReport("https://reports.example/WTReport/clientStockActivity.html?userID=");
            
        }
        public void ClientTradeActivity()
        {
            BrowseReport("https://reports.example/WTReport/clientTradeActivity.html?userID=");
            
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Disposal happens only once the core exists; before that, the control is left as it
            // is.
            if (wbView != null && wbView.CoreWebView2 != null)
            {
                wbView.Dispose();
            }
        }
    }
}
