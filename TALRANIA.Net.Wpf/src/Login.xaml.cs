/*
 * Runs the log on window for the trading client. On load it reads the locally cached stock list
 * and subscribes to the connection and data events of App.AllComm and App.DSetTALRANIA. It then
 * starts a one-second timer that shows the server status and keeps requesting stock blocks until
 * the full stock list is held, then writes Stock.xml. A log on frame is sent only once that list
 * is complete; if the button was pressed earlier, the timer sends it later. The log on reply opens
 * MainWindow, and a denial re-enables the button.
 */
using TALRANIA.Data;
using TALRANIA.Net.Data;
using TALRANIA.Net.Wpf.Models;
using TALRANIA.ProtocolFraming.RemoteTrading;
using TALRANIA.SecureMultiSocket;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Intraday;

namespace TALRANIA.Net.Wpf
{
    public partial class Login : Window
    {
        /// <summary>
        /// Assembly version text, set in Window_Loaded; SendLogin reads it, so it must run after
        /// the window has loaded.
        /// </summary>
        private string ver;
        public Login()
        {
            // A second instance closes straight away and never calls InitializeComponent, so its
            // named controls are never created.
            if (App.IsAlreadyRunningAndNeedToClose())
            {
                Close();
            }
            else
                InitializeComponent();
        }
        
        /// <summary>
        /// Filled asynchronously by ipAddress_Received; stays empty if the lookup never answers,
        /// and the terminal id then starts with "|".
        /// </summary>
        private string IpAdd = "";
        
        private DispatcherTimer tmrTick = new DispatcherTimer();
        /// <summary>
        /// Set while the timer sees an incomplete stock list, so the Stock.xml write and the
        /// deferred log on happen once, on the tick that first sees the list complete.
        /// </summary>
        private bool ReqStock = false;
        /// <summary>
        /// Passed as text to every GetAllStocks call.
        /// </summary>
        private int StockQty = 300;
        /// <summary>
        /// Starts at construction time, so a QueryStock in the same clock second as the window's
        /// creation is dropped.
        /// </summary>
        private DateTime lastUpdate = DateTime.Now;

        /// <summary>
        /// App.AllComm and App.DSetTALRANIA outlive this window, so the handlers are removed to
        /// stop them firing on a closed window.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            tmrTick.Stop();
            App.AllComm.OnConnected -= AllComm_OnConnected;
            App.DSetTALRANIA.OnLoginData -= DSetTALRANIA_OnLoginData;
            App.DSetTALRANIA.OnLoginDenied -= DSetTALRANIA_OnLoginDenied;
            App.DSetTALRANIA.OnCheckConnectStatusData -= DSetTALRANIA_OnCheckConnectStatusData;
            App.DSetTALRANIA.OnAllStockBlock -= DSetTALRANIA_OnAllStockBlock;
        }

        /// <summary>
        /// Subscriptions are made here and removed in Window_Unloaded, so every handler below runs
        /// only while the window is loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            StockLoader.LoadStockLocal();
            App.AllComm.OnConnected += AllComm_OnConnected;
            App.DSetTALRANIA.OnLoginData += DSetTALRANIA_OnLoginData;
            App.DSetTALRANIA.OnLoginDenied += DSetTALRANIA_OnLoginDenied;
            App.DSetTALRANIA.OnCheckConnectStatusData += DSetTALRANIA_OnCheckConnectStatusData;
            App.DSetTALRANIA.OnAllStockBlock += DSetTALRANIA_OnAllStockBlock;
            QueryStock(" Main ");

            tmrTick.Tick += new EventHandler(TmrTick_Tick);
            tmrTick.Interval = new TimeSpan(0, 0, 1);
            tmrTick.Start();

            // Clears IpAdd before the lookup starts; any failure of the request is swallowed and
            // leaves it empty.
            ipAddress_Received("");
            ver = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            tbVersion.Text = ver;
            try
            {
                HttpWebRequestState<string> request = new HttpWebRequestState<string>();
                request.StartRequestPlain("http://vendor-ip.example", ipAddress_Received);
            }
            catch
            {

            }

            // An empty or missing saved user id unticks Remember. A saved one fills the box and
            // moves focus to the password.
            string un = App.LoadData("UserID.txt");
            if (string.IsNullOrEmpty(un))
                chkRemember.IsChecked = false;
            else
            {
                chkRemember.IsChecked = true;
                UserID.Text = un;
                txtPassword.Focus();
            }
            ChartExtractFiles();
        }

        /// <summary>
        /// Unpacks two embedded archives into the working directory once per marker value. The
        /// marker is saved only after both unpack, so any exception, which is swallowed, leaves it
        /// unsaved and the work is retried on the next load.
        /// </summary>
        public void ChartExtractFiles()
        {
            string marker = "14 Des 2021";
            string path = Directory.GetCurrentDirectory() + @"\";
            string lastcheck = App.LoadData("Checker.txt");
            if (lastcheck == marker)
            {
                return;
            }
            try
            {

                // The old folder and zip are removed first, because ZipFile.ExtractToDirectory
                // throws when a target file already exists.
                if (Directory.Exists(path + @"Hei5.exe.WebView2")) Directory.Delete(path + @"Hei5.exe.WebView2", true);
                if (File.Exists(path + @"Hei5.exe.WebView2.zip")) File.Delete(path + @"Hei5.exe.WebView2.zip");
                App.ExtractFile(Properties.Resources.Hei5_exe_WebView2_zip, path + "Hei5.exe.WebView2.zip");
                if (File.Exists(path + @"Hei5.exe.WebView2.zip")) ZipFile.ExtractToDirectory(path + @"Hei5.exe.WebView2.zip", path);


                if (Directory.Exists(path + @"runtimes")) Directory.Delete(path + @"runtimes", true);
                if (File.Exists(path + @"runtimes.zip")) File.Delete(path + @"runtimes.zip");
                App.ExtractFile(Properties.Resources.runtimes_zip, path + "runtimes.zip");
                if (File.Exists(path + @"runtimes.zip")) ZipFile.ExtractToDirectory(path + @"runtimes.zip", path);
                App.SaveData("Checker.txt", marker);
            }
            catch

            {
            }

        }

        private void showServerAddress()
        {

            // Only the Live and Drc server types set the label text; any other type keeps the
            // previous text with the new colour.
            if (App.AllComm.Connected)
            {

                lblServerID.Foreground = (Brush)new BrushConverter().ConvertFrom("#1C9F4A");
                if (App.idxServer == eServerTypes.stServerLive) lblServerID.Text = "Connected to Server Live";
                else if (App.idxServer == eServerTypes.stServerDrc) lblServerID.Text = "Connected to Server Drc";
            }
            else
            {
                lblServerID.Foreground = (Brush)new BrushConverter().ConvertFrom("#E23C2F");

                if (App.idxServer == eServerTypes.stServerLive) lblServerID.Text = "Connecting to Server Live, please wait...";
                else if (App.idxServer == eServerTypes.stServerDrc) lblServerID.Text = "Connecting to Server Drc, please wait...";
            }
        }

        private void ipAddress_Received(string data)
        {
            IpAdd = data;
        }

        private void TmrTick_Tick(object sender, EventArgs e)
        {
            showServerAddress();
            // Nothing happens while disconnected, including progress updates, but the timer keeps
            // ticking until the connection returns.
            if (App.AllComm.Connected)
            {
                if (!StockLoader.IsHasAllStock)
                {
                    ReqStock = true;
                    if (progressBar.Visibility == Visibility.Hidden) progressBar.Visibility = Visibility.Visible;
                    if (progressBar.Maximum != App.DSetTALRANIA.TotalSendStock) progressBar.Maximum = App.DSetTALRANIA.TotalSendStock;
                    // Stall check: the bar holds the progress from the previous tick, so equality
                    // means no block has arrived for a second. For example, if the bar shows 120
                    // and ProgressSendStock is still 120, the stock request is sent again.
                    if (progressBar.Value == App.DSetTALRANIA.ProgressSendStock) QueryStock(" TmrTick_Tick ");
                }
                else
                {
                    #region StockLoaded
                    if (ReqStock)
                    {
                        ReqStock = false;
                        // Stopping the timer here also stops the server-status updates for the
                        // rest of the window's life.
                        tmrTick.Stop();
                        if (File.Exists(Environment.CurrentDirectory + @"\Stock.XML"))
                        {
                            try
                            {
                                File.Delete(Environment.CurrentDirectory + @"\Stock.XML");
                            }
                            catch { }
                        }

                        App.DSetTALRANIA.Stock.WriteXml("Stock.xml");
                        Console.WriteLine($"" + DateTime.Now.ToString("hh:mm:ss") + " Stock.xml Completed");

                        // A disabled button means btnLogin_Click was pressed while stock was still
                        // loading, so the pending log on is sent now.
                        if (!btnLogin.IsEnabled) SendLogin();

                    }
                    #endregion StockLoaded

                }

                // An empty stock table triggers a new request even after loading counted as
                // complete.
                if (App.DSetTALRANIA.Stock.Count <= 0)
                {
                    QueryStock(" TickNol ");
                }

                progressBar.Value = App.DSetTALRANIA.ProgressSendStock;
            }
        }

        /// <summary>
        /// Throttled to one request per clock second by comparing hour, minute and second. For
        /// example, calls at 10:15:07.2 and 10:15:07.9 send once; one at 10:15:08.0 sends again.
        /// </summary>
        private void QueryStock(string caller = " QueryStock ")
        {
            if (!App.AllComm.Connected) return;
            if (lastUpdate.Hour == DateTime.Now.Hour && lastUpdate.Minute == DateTime.Now.Minute && lastUpdate.Second == DateTime.Now.Second) return;
            lastUpdate = DateTime.Now;
            StockLoader.GetAllStocks(StockQty.ToString());
        }

        /// <summary>
        /// Each received block asks for the next, so loading chains without waiting for the timer.
        /// </summary>
        private void DSetTALRANIA_OnAllStockBlock(object sender, StockDataEventArgs e)
        {
            QueryStock(" DSetTALRANIA_OnAllStockBlock ");
        }

        #region Socket
        private void DSetTALRANIA_OnCheckConnectStatusData(object sender, RTCheckConnectStatusEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("<-- HEARTBEAT RT & MI");
        }

        /// <summary>
        /// Re-enabling the button lets the user retry. A reason mentioning both "expired" and
        /// "password" opens ChangePassword for the upper-cased user id instead of showing the
        /// reason.
        /// </summary>
        private void DSetTALRANIA_OnLoginDenied(object sender, RTLogOnDeniedEventArgs e)
        {
            btnLogin.IsEnabled = true;
            if (e.Data.Reason.ToLower().Contains("expired") && e.Data.Reason.ToLower().Contains("password"))
            {
                App.Message("", "Success Login and Please Change Your Password Now");
                App.DSetTALRANIA.LoginData.UserId = UserID.Text.ToUpper();
                ChangePassword CP = new ChangePassword();
                CP.Show();
            }
            else
            {
                App.Message("", e.Data.Reason);
            }
        }

        /// <summary>
        /// Stores the credentials in App.DSetTALRANIA before requesting broker and price data. The
        /// terminal id here omits the version and time that SendLogin adds.
        /// </summary>
        private void DSetTALRANIA_OnLoginData(object sender, RTLogOnEventArgs e)
        {
            App.DSetTALRANIA.ClearClientData();
            App.DSetTALRANIA.LoginData.UserId = UserID.Text.ToUpper();
            App.DSetTALRANIA.LoginData.Password = txtPassword.Password;
            App.DSetTALRANIA.LoginData.TerminalId = IpAdd + "|" + Environment.MachineName + @"^";
            App.RTradeComm.RequestPriceFraksiData();
            App.RTradeComm.RequestAllBroker(0);
            App.RTradeComm.RequestInitBrokerInterface();  //Request For Buy/Sell on/off

            // Set before Close so OnClosed does not turn the close into a program stop.
            App.ProgramState = App.eProgramState.eStRun;
            if (chkRemember.IsChecked == true) App.SaveData("UserID.txt", UserID.Text);
            else App.SaveData("UserID.txt", "");
            this.Close();
            MainWindow MW = new MainWindow();
            MW.Show();

        }
        /// <summary>
        /// Limits the connect-triggered stock request to the first OnConnected this window
        /// receives; later reconnects rely on the timer and QueryStock.
        /// </summary>
        private bool reqStockAllCom = false;
        private void AllComm_OnConnected(object sender, ConnectedEventArgs e)
        {
            if (!reqStockAllCom)
            {
                reqStockAllCom = true;
                StockLoader.GetAllStocks(StockQty.ToString());
            }

        }

        #endregion Socket


        #region Events
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged by a left-button press anywhere that passes this event
            // up.
            if (e.LeftButton == MouseButtonState.Pressed) DragMove();
        }

        /// <summary>
        /// The checks run in order: user id, password, connection. A failure in any of them leaves
        /// the button enabled.
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (UserID.Text.Trim() == "")
            {
                App.Message("", "User can't empty");
                return;
            }

            if (txtPassword.Password.Trim() == "")
            {
                App.Message("", "Password can't empty");
                return;
            }
            if (!App.AllComm.Connected)
            {
                App.Message("", "You are disconnected from the server" );
                return;
            }
            // Disabled before the stock check on purpose: if loading is unfinished, the button
            // stays off and TmrTick_Tick sends the log on once stock is complete.
            btnLogin.IsEnabled = false;
            if (!StockLoader.IsHasAllStock)
            {
                App.Message("", "Please wait, The system still loading data");
                return;
            }
            SendLogin();
        }

        /// <summary>
        /// Builds the log on record and sends it framed on the remote-trading channel. The result
        /// arrives later through OnLoginData or OnLoginDenied. The terminal id joins the IP,
        /// machine name, version and local send time.
        /// </summary>
        private void SendLogin()
        {
            RTLogOnData LoginData = new RTLogOnData();
            LoginData.UserId = UserID.Text.ToUpper();
            LoginData.Password = txtPassword.Password;
            LoginData.TerminalId = IpAdd + "|" + Environment.MachineName + @"^|V" + ver + "|" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
            LoginData.TradingChannel = "1";
            LoginData.Version = ver.ToString();

            TALRANIA.ProtocolFraming.RemoteTrading.RemoteTradingFraming rtFramer = new TALRANIA.ProtocolFraming.RemoteTrading.RemoteTradingFraming();
            App.AllComm.SendDataRT(rtFramer.CreateFrame(LoginData, 0));

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Marks the program as stopping before closing, so closing from here ends the app
            // rather than leading on to MainWindow.
            App.ProgramState = App.eProgramState.eStStop;
            Close();
        }

        /// <summary>
        /// Closed any other way (Alt+F4, the taskbar) before the log on went through, the app
        /// stops as the X makes it stop.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (App.ProgramState != App.eProgramState.eStRun)
                App.ProgramState = App.eProgramState.eStStop;
        }
        /// <summary>
        /// Each box copies into the other only while it has focus. The copy fires the other box's
        /// change event, but that box is unfocused, so nothing is copied back and no loop starts.
        /// </summary>
        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (txtPassword.IsFocused) txtShowPass.Text = txtPassword.Password;
        }

        private void txtShowPass_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtShowPass.IsFocused) txtPassword.Password = txtShowPass.Text;
        }

        /// <summary>
        /// Swaps the masked and plain password boxes together with their eye icons; the visibility
        /// of imgEye decides which way the swap goes.
        /// </summary>
        private void imgEyeCoret_Click(object sender, RoutedEventArgs e)
        {
            if (imgEye.Visibility == Visibility.Visible)
            {
                txtPassword.Visibility = Visibility.Hidden;
                imgEye.Visibility = Visibility.Hidden;
                txtShowPass.Visibility = Visibility.Visible;
                imgEyeCoret.Visibility = Visibility.Visible;
            }
            else
            {
                txtPassword.Visibility = Visibility.Visible;
                imgEye.Visibility = Visibility.Visible;
                txtShowPass.Visibility = Visibility.Hidden;
                imgEyeCoret.Visibility = Visibility.Hidden;
            }
        }

        private void UserID_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter or Tab moves to the password with its text selected.
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                txtPassword.Focus();
                txtPassword.SelectAll();
            }
        }

        #endregion Events

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same checks as the button, and like the button does nothing while a
            // log on is pending (the button disabled).
            if (e.Key == Key.Return && btnLogin.IsEnabled) btnLogin_Click(sender, new RoutedEventArgs());
        }

        /// <summary>
        /// SelectAll is queued on the dispatcher so it runs after the focus change finishes, when a
        /// mouse click would otherwise clear the selection.
        /// </summary>
        private void UserID_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            tb.Dispatcher.BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void ForgotUserID_Click(object sender, MouseButtonEventArgs e)
        {
            ForgetUserID FgtUser = new ForgetUserID();
            FgtUser.Show();
        }

        private void ForgotPassword_Click(object sender, MouseButtonEventArgs e)
        {
            ForgotPassword FgtPass = new ForgotPassword();
            FgtPass.Show();
        }

        /// <summary>
        /// Opens the registration page with the system's default handler; a failure to start it is
        /// ignored.
        /// </summary>
        private void Register_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://account-opening.example");
            }
            catch { }
        }

        /// <summary>
        /// Leaves the WhatsApp contact action to App.
        /// </summary>
        private void WA_Click(object sender, RoutedEventArgs e)
        {
            App.WhatsAppClick();
        }
    }
}
