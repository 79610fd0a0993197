/*
 * When the window loads, it opens a PIN-help web page in the embedded browser, adding the
 * logged-in user's id, the current Unix time in seconds and a lowercase hex SHA-1 digest built
 * from both. The timestamp is read once, so the value that is hashed is the same one that is sent
 * as ep.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using TALRANIA.Net.Data;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Interaction logic for ForgetPIN.xaml
    /// </summary>
    public partial class ForgetPIN : Window
    {
        public ForgetPIN()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            long pintimestamp = ConvertToTimestamp();
            string uid = App.DSetTALRANIA.LoginData.UserId;
            SHA1 sha1 = SHA1.Create();
            // The hashed text joins the id, the fixed string and the seconds, in that order.
            byte[] hashInput = System.Text.Encoding.UTF8.GetBytes(uid + "<PIN_HASH_SALT>" + pintimestamp.ToString());
            byte[] hash = sha1.ComputeHash(hashInput);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // Format "x2" writes each byte as two lowercase hex digits, so the 20-byte digest
                // becomes 40 characters.
                sb.Append(hash[i].ToString("x2"));
            }
            wbView.Navigate("https://portal.example/hint/ForgetPIN.aspx?uid=" + uid + "&ep=" + pintimestamp.ToString() + "&dg=" + sb.ToString());
        }

        private long ConvertToTimestamp()
        {
            var startDate = new DateTime(1970, 1, 1, 0, 0, 0);

            // Gives whole seconds since the 1970 epoch, with the fraction truncated by the cast.
            return (long)(DateTime.UtcNow - startDate).TotalSeconds;
        }
    }
}
