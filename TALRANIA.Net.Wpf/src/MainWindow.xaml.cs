/*
 * Runs the main trading window: the workspace area, the menu and key routing, and the timed
 * session work for a user who has logged in. Window_Loaded starts a portfolio loader and a
 * one-second timer, restores the saved workspace and subscribes to data-set events. Those event
 * handlers redraw the index strip, raise order notices and react to PIN results. Menu and key
 * handlers check the permission flags set by GetPermission and the PIN logon state, then either
 * forward to the WS06 workspace when it is on screen or open a separate window, after closing
 * others whose Name contains a given text. A PIN logon goes out through btnPINOK_Click and its
 * answer comes back through the accepted or denied events.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Data;
using static TALRANIA.Net.Data.S21DSet;
using System.Media;
using System.Diagnostics;
using System.Windows.Threading;
using TALRANIA.ProtocolFraming;
using System.Windows.Controls;
using TALRANIA.Net.Data;
using Newtonsoft.Json.Linq;
using TALRANIA.ProtocolFraming.RemoteTrading;

namespace TALRANIA.Net.Wpf
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Window_Loaded sets the interval to one second. The heartbeat, portfolio retry,
        /// connection light, idle logout and clock all run from its Tick handler, TmrTick_Tick.
        /// </summary>
        private DispatcherTimer tmrTick = new DispatcherTimer();
        /// <summary>
        /// Window_Loaded creates this before the timer starts, because every connected tick reads
        /// IsHasAllData and Progress and would fail on a null loader.
        /// </summary>
        private PortfolioLoader portfolio;
        /// <summary>
        /// Holds the most recent WS06 that LoadWS built for workspaces 3 to 6. After a switch to
        /// workspace 1 or 2 it still points at that old instance, so handlers test
        /// theContent.Children.Contains(ws06) to learn whether a WS06 is actually on screen.
        /// </summary>
        private WS06 ws06;
        /// <summary>
        /// Permission flags that the menu and key handlers check before opening order windows. They
        /// start true, and GetPermission can only turn them off.
        /// </summary>
        public bool isEnableBuy = true;
        public bool isEnableSell = true;
        public bool isEnableAmend = true;
        public bool isEnableWithdraw = true;

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The portfolio Progress value seen on the previous tick. TmrTick_Tick compares against it
        /// to spot a load that has stopped moving.
        /// </summary>
        private int lastPortfolioProgress = 0;

        /// <summary>
        /// When App.forceShutDown is set the window closes with no prompt. Otherwise a Confirm
        /// dialog that is not accepted sets e.Cancel, and the window stays open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!App.forceShutDown)
                if (!ConfirmClose())
                    e.Cancel = true;
        }

        /// <summary>
        /// Keyboard shortcuts for the main window. While Alt is held, WPF reports Key as System and
        /// puts the real key in SystemKey, so the Alt branch switches on SystemKey and the plain
        /// branch switches on Key. Each shortcut calls the same handler as its menu item, so the
        /// same permission and PIN checks apply. For example, Alt+W reaches mnuWithdraw_Click and
        /// is refused there when isEnableWithdraw is false.
        /// </summary>
        public void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftAlt) ||
               System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightAlt))
            {
                switch (e.SystemKey)
                {
                    case System.Windows.Input.Key.A:
                        {
                            mnuAmend_Click(sender, new RoutedEventArgs());
                            break;
                        }
                    case System.Windows.Input.Key.W:
                        {
                            mnuWithdraw_Click(sender, new RoutedEventArgs());
                            break;
                        }
                    case System.Windows.Input.Key.D1:
                        {
                            OrderList_Click(sender, new RoutedEventArgs());
                            break;
                        }
                    case System.Windows.Input.Key.D7:
                        {
                            TradeList_Click(sender, new RoutedEventArgs());
                            break;
                        }
                }
            }
            else
            {
                switch (e.Key)
                {
                    case System.Windows.Input.Key.F2:
                        {
                            mnuBuy_Click(sender, new RoutedEventArgs());
                            break;
                        }
                    case System.Windows.Input.Key.F4:
                        {
                            mnuSell_Click(sender, new RoutedEventArgs());
                            break;
                        }
                    case System.Windows.Input.Key.F5:
                        {
                            Portfolio_Click(sender, new RoutedEventArgs());
                            break;
                        }
                    // Escape closes the active child window. The main window itself is left open.
                    case System.Windows.Input.Key.Escape:
                        {
                            CloseLastActive();
                            break;
                        }
                    // F3 is caught here but does nothing.
                    case System.Windows.Input.Key.F3:
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The startup order matters. The loader exists before the first tick reads it. The
        /// workspace is restored before the events are wired. GetPermission runs here and again on
        /// OnRTInitUserData, because the RTUser table may not yet hold this user's row; in that
        /// case the first call returns without changing anything.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The loader gets the logged-in user id, the trading channel and the shared data set.
            // OnPortfolioLoaded is hooked before StartGettingPortfolio so that a load finishing
            // early is still reported.
            portfolio = new PortfolioLoader(App.DSetTALRANIA.LoginData.UserId, App.RTradeComm, App.DSetTALRANIA);
            portfolio.OnPortfolioLoaded += Portfolio_OnPortfolioLoaded;
            portfolio.StartGettingPortfolio();

            tmrTick.Interval = new TimeSpan(0, 0, 1);
            tmrTick.Tick += TmrTick_Tick;
            tmrTick.Start();

            this.WindowState = System.Windows.WindowState.Maximized;

            // The last workspace number is read back from the same file name and settings entry
            // that LoadWS writes through App.SaveData and Settings.Default.
            int iWS = App.ReadData("LastWS.txt", TALRANIA.Net.Wpf.Properties.Settings.Default.LastWS);
            LoadWS(iWS);

            GetPermission();

            // Each handler below runs when the shared data set raises its event. Their work ranges
            // from printing and notices to PIN results, permissions, lot limits and the index
            // strip.
            App.DSetTALRANIA.OnAllClientLastData += DSetTALRANIA_OnAllClientLastData;
            App.DSetTALRANIA.OnAllOrderLastData += DSetTALRANIA_OnAllOrderLastData;
            App.DSetTALRANIA.OnMIAllTradeList += DSetTALRANIA_OnMIAllTradeList;
            App.DSetTALRANIA.OnLogPinAccepted += DSetTALRANIA_OnLogPinAccepted;
            App.DSetTALRANIA.OnLogPinDenied += DSetTALRANIA_OnLogPinDenied;
            App.DSetTALRANIA.OnRTInitBrokerInterface += DSetTALRANIA_OnRTInitBrokerInterface;
            App.DSetTALRANIA.OnRTInitUserData += DSetTALRANIA_OnRTInitUserData;
            App.DSetTALRANIA.OnOrderSaveData += DSetTALRANIA_OnOrderSaveData;
            App.DSetTALRANIA.OnRTOrderChangedData += DSetTALRANIA_OnRTOrderChangedData;
            App.DSetTALRANIA.OnQuoteDataChanged += DSetTALRANIA_OnQuoteDataChanged;

            // Asks for the "COMPOSITE" quote. The answer arrives through OnQuoteDataChanged, which
            // only redraws the strip when that code is in the changed list.
            App.RequestIndexQuote("COMPOSITE", "");
            tbClientID.Text = App.DSetTALRANIA.LoginData.UserId;
            // The PIN box gets focus because the menus stay disabled until a PIN logon is
            // accepted.
            txtPIN.Focus();

            // The idle limit is in minutes and is compared with IdleTime.TotalMinutes on every
            // tick. The two flags that follow gate the order notices and are stored on App.
            App.paramPINIdleLogout = App.ReadData("paramPINIdleLogout.txt", TALRANIA.Net.Wpf.Properties.Settings.Default.idletime);
            App.IsShowNotif = App.ReadData("IsShowNotif.txt", TALRANIA.Net.Wpf.Properties.Settings.Default.IsShowNotif);
            App.IsConfirmOrder = App.ReadData("IsConfirmOrder.txt", TALRANIA.Net.Wpf.Properties.Settings.Default.IsConfirmOrder);
        }
        /// <summary>
        /// Turns a one-letter order state into a label. Codes outside the five cases come back
        /// unchanged, so "X" stays "X". In this window only the match notice calls it, and only
        /// with "M", which yields "Match".
        /// </summary>
        private string GetOrderStatus(string state)
        {
            switch (state)
            {
                case "A": return "Ammend";
                case "O": return "Open";
                case "M": return "Match";
                case "R": return "Reject";
                case "W": return "Withdraw";

                default: return state;
            }
        }
        private void DSetTALRANIA_OnRTOrderChangedData(object sender, S21DSet.RTOrderChangedEventArgs e)
        {
            if (App.IsShowNotif)
            {
                if (e.Status == "M")
                {
                    // PlaySync blocks until the sound finishes, so the message box is raised only
                    // after playback ends.
                    SoundPlayer sp = new SoundPlayer(TALRANIA.Net.Wpf.Properties.Resources.match);
                    sp.PlaySync(); // Plays WAV
                }
                if (e.Status != "M") return;
                string strNotif = "Buy ";
                string title = "Buy";
                if (e.BuySell == "S") { strNotif = "Sell "; title = "Sell"; }

                strNotif += e.Stock + "@" + e.Price.ToString() + ", Qty@" + e.OrderLot.ToString() + Environment.NewLine;
                strNotif += "# " + e.OrderID + " Client@" + e.ClientID + Environment.NewLine;
                strNotif += "Status " + GetOrderStatus(e.Status);
                App.Message(title, strNotif, true);
            }
        }
        private void DSetTALRANIA_OnRTInitUserData(object sender, EventArgs e)
        {
            GetPermission();
        }
        /// <summary>
        /// Reads this user's RTUser row and sets App.StatusUser and the four order flags from it.
        /// The role checks run in a fixed order of controller, dealer, sales and client, and the
        /// first "1" wins. A row with both AsDealer and AsSales set to "1" therefore gives 2. If no
        /// role is "1", StatusUser keeps its value.
        /// </summary>
        private void GetPermission()
        {
            // Single quotes are doubled, which is how DataTable.Select escapes them inside a
            // quoted literal, so an id of O'Hara becomes O''Hara. A null id becomes an empty
            // string.
            string userId = (App.DSetTALRANIA.LoginData.UserId ?? "").Replace("'", "''");
            RTUserRow[] aUser = (RTUserRow[])App.DSetTALRANIA.RTUser.Select("UserID = '" + userId + "'");
            // With no matching row, the flags and StatusUser keep whatever they held before.
            if (aUser.Length == 0) return;

            if (aUser[0].AsController == "1")
            {
                App.StatusUser = 1;
            }
            else if (aUser[0].AsDealer == "1")
            {
                App.StatusUser = 2;
            }
            else if (aUser[0].AsSales == "1")
            {
                App.StatusUser = 3;
            }
            else if (aUser[0].AsClient == "1")
            {
                App.StatusUser = 4;
            }
            // Only the text "0" turns a flag off; any other value leaves it unchanged. The single
            // amend flag is driven by the AmmendOrderBuy column.
            if (aUser[0].OrderEntryBuy == "0")
            {
                isEnableBuy = false;
            }
            if (aUser[0].OrderEntrySell == "0")
            {
                isEnableSell = false;
            }
            if (aUser[0].AmmendOrderBuy == "0")
            {
                isEnableAmend = false;
            }
            if (aUser[0].WithdrawOrder == "0")
            {
                isEnableWithdraw = false;
            }
        }

        /// <summary>
        /// When broker interface data is present, the maximum lot per order comes from
        /// DefaultMaxOrderLot. It passes through App.doubletryparse, and the int cast drops any
        /// fraction toward zero, so 500.7 becomes 500. With no data, App.MaxLotPerOrder is left as
        /// it was.
        /// </summary>
        private void DSetTALRANIA_OnRTInitBrokerInterface(object sender, EventArgs e)
        {
            if (App.DSetTALRANIA.InitBrokerInterfaceData != null)
                App.MaxLotPerOrder = (int)App.doubletryparse(App.DSetTALRANIA.InitBrokerInterfaceData.DefaultMaxOrderLot);
        }

        /// <summary>
        /// Redraws the index strip and the four index labels only when "COMPOSITE" is among the
        /// changed codes and its quote row exists. The connection check at the end runs on every
        /// quote event, whichever codes changed.
        /// </summary>
        private void DSetTALRANIA_OnQuoteDataChanged(object sender, QuoteDataEventArgs e)
        {
            if (e.CodeList.Contains("COMPOSITE"))
            {
                QuoteRow Quotedata = App.DSetTALRANIA.Quote.FindByCode("COMPOSITE");
                if (Quotedata != null)
                {
                    // The strip is emptied first because each CompositeColor call appends one
                    // TextBlock. Without the clear, every update would add nine more items. The
                    // order of the calls below is the order shown on screen.
                    stpCompo.Children.Clear();
                    string strLast = Quotedata.LastIndex.ToString("N2");
                    // A plus sign is added only for a positive change. A negative value brings its
                    // own minus from the format, and zero shows no sign.
                    strLast += " ( " + (Quotedata.IndexChange > 0 ? "+" : "") + Quotedata.IndexChange.ToString("N2");
                    // The percentage is change / close × 100. With a close of 7000 and a change of
                    // 35 it is 0.5, printed as "0.50". When the close is zero or below, the
                    // division is skipped and both texts show 0.00%.
                    double dbPercent = 0;
                    if (Quotedata.CloseIndex > 0)
                    {
                        dbPercent = Quotedata.IndexChange / Quotedata.CloseIndex * 100;
                        strLast += " / " + dbPercent.ToString("N2") + "% )";
                    }
                    else strLast += " / 0.00% )";

                    tbIDXLast.Text = "IHSG " + Quotedata.LastIndex.ToString("N2");
                    tbIDXChg.Text = ((Quotedata.IndexChange > 0 ? "+" : "") + Quotedata.IndexChange.ToString("N2")) + " | " + dbPercent.ToString("N2") + "%";
                    tbIDXHi.Text = "Hi " + Quotedata.HighIndex.ToString("N2");
                    tbIDXLo.Text = "Lo " + Quotedata.LowIndex.ToString("N2");
                    // Each label is coloured against the previous close. The change label is
                    // coloured by comparing the last value with the close, not the change itself.
                    KasiLabelWarna(tbIDXLast, Quotedata.LastIndex, Quotedata.CloseIndex);
                    KasiLabelWarna(tbIDXChg, Quotedata.LastIndex, Quotedata.CloseIndex);
                    KasiLabelWarna(tbIDXHi, Quotedata.HighIndex, Quotedata.CloseIndex);
                    KasiLabelWarna(tbIDXLo, Quotedata.LowIndex, Quotedata.CloseIndex);

                    // The session, turnover, volume and frequency items pass "None" and always
                    // show white. The Last item compares the change with zero. The Close item
                    // compares the close with itself, so it always falls through to yellow.
                    CompositeColor("IDX " + App.DSetTALRANIA.Session, 0, 0, "None");
                    CompositeColor("Last " + strLast, Quotedata.IndexChange, 0);
                    CompositeColor("Open " + Quotedata.OpenIndex.ToString("N2"), Quotedata.OpenIndex, Quotedata.CloseIndex);
                    CompositeColor("High " + Quotedata.HighIndex.ToString("N2"), Quotedata.HighIndex, Quotedata.CloseIndex);
                    CompositeColor("Low " + Quotedata.LowIndex.ToString("N2"), Quotedata.LowIndex, Quotedata.CloseIndex);
                    CompositeColor("Close " + Quotedata.CloseIndex.ToString("N2"), Quotedata.CloseIndex, Quotedata.CloseIndex);
                    CompositeColor("TVal " + Quotedata.TradableValue.ToString("N0"), 0, 0, "None");
                    CompositeColor("TVol " + Quotedata.TradableVolume.ToString("N0"), 0, 0, "None");
                    CompositeColor("TFreq " + Quotedata.TotalFrequency.ToString("N0"), 0, 0, "None");
                }
            }
            // The connection test runs on every quote event. If the link is down, App.Relogin is
            // called and a line goes to the console.
            if (!App.AllComm.Connected)
            {
                App.Relogin();
                Console.WriteLine("DSetTALRANIA_OnQuoteDataChanged RELOGIN");
            }
        }
        /// <summary>
        /// Sets the default colour (#EACE2B) first, then overrides it with lime when the value is
        /// above the close and red when it is below. A high of 7050 against a close of 7000 turns
        /// lime, and a value equal to the close keeps the default.
        /// </summary>
        private void KasiLabelWarna(TextBlock Labelnya, double Nilainya, double Close)
        {
            Labelnya.Foreground = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#EACE2B");
            if (Nilainya > Close)
                Labelnya.Foreground = new SolidColorBrush(Colors.Lime);
            else if (Nilainya < Close)
                Labelnya.Foreground = new SolidColorBrush(Colors.Red);
        }
        /// <summary>
        /// Appends one bold item to the index strip, padded with spaces so that neighbouring items
        /// do not run together. "None" gives white, "Red" gives red, "Green" gives lime, and any
        /// other word gives yellow.
        /// </summary>
        private void AddStackPanelTextBlock(string text, string Clr = "None")
        {
            TextBlock txt = new TextBlock();
            txt.Text = " " + text + "  ";
            txt.FontWeight = FontWeights.Bold;
            if (Clr == "None") txt.Foreground = Brushes.White;
            else if (Clr == "Red")
                txt.Foreground = Brushes.Red;
            else if (Clr == "Green")
                txt.Foreground = Brushes.Lime;
            else
                txt.Foreground = Brushes.Yellow;
            stpCompo.Children.Add(txt);
        }
        /// <summary>
        /// An empty colour word means the colour is chosen by comparison: Green above, Red below,
        /// Yellow when equal. For example, 6990 against 7000 gives "Red". A non-empty word such as
        /// "None" is passed through unchanged.
        /// </summary>
        private void CompositeColor(string text, double Nilainya, double compare, string Clr = "")
        {
            string strClr = Clr;
            if (string.IsNullOrEmpty(Clr))
            {
                strClr = "Yellow";
                if (Nilainya > compare) strClr = "Green";
                else if (Nilainya < compare) strClr = "Red";
            }
            AddStackPanelTextBlock(text, strClr);
        }
        /// <summary>
        /// Gives notice of a saved order when notices are enabled. BuySell is joined directly after
        /// "Order", so a "B" order with id 123 reads "OrderB #123 accepted". The title is "Sell"
        /// only for "S".
        /// </summary>
        private void DSetTALRANIA_OnOrderSaveData(object sender, RTOrderSaveEventArgs e)
        {
            if (App.IsShowNotif)
            {
                string title = "Buy";
                if (e.BuySell == "S") title = "Sell";
                App.Message(title, "Order" + e.BuySell + " #" + e.OrderID + " accepted", true);
            }
        }

        /// <summary>
        /// Prints only when PrintTradeList_Click has set PrintTrade. The flag is cleared before
        /// printing, so later trade-list arrivals that nobody asked to print are ignored.
        /// </summary>
        private void DSetTALRANIA_OnMIAllTradeList(object sender, EventArgs e)
        {
            if (PrintTrade)
            {
                PrintTrade = false;
                Print prn = new Print();
                prn.printTradeList();
            }
        }

        /// <summary>
        /// Works the same way as the trade-list handler, but uses PrintOrder and prints every
        /// order.
        /// </summary>
        private void DSetTALRANIA_OnAllOrderLastData(object sender, EventArgs e)
        {
            if (PrintOrder)
            {
                PrintOrder = false;
                Print prn = new Print();
                prn.printAllOrder();
            }
        }

        /// <summary>
        /// The user ids are compared in upper case, so "abc" and "ABC" count as the same user, and
        /// denials for other users are ignored. The PIN box is cleared and the reason from the
        /// server is shown.
        /// </summary>
        private void DSetTALRANIA_OnLogPinDenied(object sender, RTLogOnPinDeniedEventArgs e)
        {
            if (App.DSetTALRANIA.LoginData.UserId.ToUpper() == e.Data.UserId.ToUpper())
            {
                txtPIN.Password = "";
                App.Message("", e.Data.Reason, false);
            }
        }

        /// <summary>
        /// On acceptance for this user, the logon state leaves eStPIN, the PIN-gated menus are
        /// enabled, and the PIN panel is swapped for the logout panel. This is the exact reverse of
        /// Logout_Click.
        /// </summary>
        private void DSetTALRANIA_OnLogPinAccepted(object sender, RTLogOnPinEventArgs e)
        {
            if (App.DSetTALRANIA.LoginData.UserId.ToUpper() == e.Data.UserId.ToUpper())
            {
                txtPIN.Password = "";
                App.Message("", e.Data.Reason, false);
                App.ExitLoginState(App.eLogonState.eStPIN);
                EnableDisableMenu(true);
                grdPIN.Visibility = Visibility.Collapsed;
                grdLogOutPIN.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// This handler is subscribed in Window_Loaded but does no work.
        /// </summary>
        private void DSetTALRANIA_OnAllClientLastData(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This handler is subscribed before the portfolio load starts but does no work.
        /// </summary>
        private void Portfolio_OnPortfolioLoaded(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Counts connected ticks since the last heartbeat. It advances only while the link is up.
        /// </summary>
        private int heartBeatCounter = 0;
        private void TmrTick_Tick(object sender, EventArgs e)
        {
            string s = "";
            if (App.AllComm.Connected)
            {
                heartBeatCounter++;
                // The test "> 4" fires on the fifth connected tick. With a one-second interval
                // that sends both check-connect messages about every five seconds, then the count
                // starts again from zero.
                if (heartBeatCounter > 4)
                {
                    heartBeatCounter = 0;
                    App.DSetTALRANIA.SendRTCheckConnectData();
                    App.DSetTALRANIA.SendMICheckConnect();
                }
                // Detects a stalled portfolio load. If Progress has not changed since the last
                // tick, the components are queried again; otherwise the new value is stored. For
                // example, progress 3 then 3 triggers a query, while 3 then 5 just records 5. The
                // stored value does not change after a query, so a load that stays stuck is
                // queried again on every tick.
                if (!portfolio.IsHasAllData)
                {
                    if (lastPortfolioProgress == portfolio.Progress)
                    {
                        portfolio.QueryPortfolioComponents();
                    }
                    else
                        lastPortfolioProgress = portfolio.Progress;
                }
                // The indicator turns green while App.AllComm is connected and red otherwise.
                indicator.Fill = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#14cb00");
            }
            else
            {
                indicator.Fill = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#ff0000");
            }
            // Idle logout applies only in the PIN state, and only when the limit is above zero;
            // zero or a negative value turns it off. With a limit of 15, an idle time of 15.0
            // minutes or more runs Logout_Click and shows how long the user was idle.
            if (App.LogonState == App.eLogonState.eStPIN) // already login pin
            {
                if (App.paramPINIdleLogout > 0) // if TimeOut for User is enough, perform auto logout
                {
                    App.IdleTimeInfo lastInput = App.IdleTimeDetector.GetIdleTimeInfo();
                    if (lastInput.IdleTime.TotalMinutes >= App.paramPINIdleLogout)
                    {
                        Logout_Click(sender, new RoutedEventArgs());
                        App.Message("", "Log out PIN, idle for " + App.paramPINIdleLogout.ToString() + " minutes", false);
                    }
                }
            }
            // s is always empty here, so the clock shows just day, short month name, year and
            // 24-hour time.
            dtDateTime.Text = DateTime.Now.ToString("dd MMM yyyy - HH:mm:ss") + s;
        }

        /// <summary>
        /// Closes every active window except the main one, so Escape can never close the
        /// application.
        /// </summary>
        private void CloseLastActive()
        {
            foreach (Window wnd in Application.Current.Windows)
            {
                if (wnd.IsActive)
                    if (wnd != this)
                        wnd.Close();
            }
        }

        /// <summary>
        /// Looks for any open window whose Name contains the given text, scanning from the last
        /// one. An empty text returns false.
        /// </summary>
        public bool isFormExist(string FrmName = "")
        {
            if (FrmName != "")
            {
                for (int intForm = Application.Current.Windows.Count - 1; intForm >= 0; intForm--)
                {
                    if (Application.Current.Windows[intForm].Name.Contains(FrmName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Closes windows whose Name contains the given text as a substring. "Order" also matches
        /// LoginOrderQuick, LoginOrderQuickMini and OrderTrack. "Login" matches every form named
        /// with that prefix. "Chart" also matches ChartGrid. The loop runs backwards so that
        /// windows dropping out of the collection do not shift indexes still to be visited. An
        /// empty text closes every window except this one.
        /// </summary>
        public void ChildCloseAll(string FrmName = "")
        {
            if (FrmName != "")
            {
                for (int intForm = Application.Current.Windows.Count - 1; intForm >= 0; intForm--)
                {
                    if (Application.Current.Windows[intForm].Name.Contains(FrmName))
                    {
                        Application.Current.Windows[intForm].Close();
                    }
                }
            }
            else
            {
                foreach (Window wnd in Application.Current.Windows)
                {
                    if (wnd != this)
                        wnd.Close();
                }
            }
        }

        /// <summary>
        /// Turns on or off the menu items that need a PIN session. PIN acceptance passes true, and
        /// Logout_Click passes false.
        /// </summary>
        private void EnableDisableMenu(Boolean state)
        {
            mnuChgPas.IsEnabled = state;
            mnuChgPIN.IsEnabled = state;
            mnuIdle.IsEnabled = state;
            mnuPrintOrd.IsEnabled = state;
            mnuPrintTrd.IsEnabled = state;
            mnuAccountInfo.IsEnabled = state;
            mnuCashWdr.IsEnabled = state;
            mnuPortfolio.IsEnabled = state;
            mnuBuy.IsEnabled = state;
            mnuSell.IsEnabled = state;
            mnuAmend.IsEnabled = state;
            mnuWithdraw.IsEnabled = state;
            mnuOrderList.IsEnabled = state;
            mnuTradeList.IsEnabled = state;
            mnuQuickOrder.IsEnabled = state;
            mnuOrderMatrix.IsEnabled = state;
            mnuExerciseRight.IsEnabled = state;
            mnuSmartBuy.IsEnabled = state;
            mnuSmartSell.IsEnabled = state;
            mnuSmartPortfolio.IsEnabled = state;
            mnuSmartOCO.IsEnabled = state;
            mnuSmartOrderList.IsEnabled = state;
        }

        /// <summary>
        /// Opens the PIN login window. It ignores both arguments, which is why OpenQuickOrderMini
        /// can pass nulls.
        /// </summary>
        public void Login_Click(object sender, RoutedEventArgs e)
        {
            LoginPIN L = new LoginPIN();
            L.Show();
        }

        /// <summary>
        /// Reverses a PIN logon. Calling ChildCloseAll("Login") closes every PIN-gated window,
        /// because each one is given a Name that starts with "Login".
        /// </summary>
        private void Logout_Click(object sender, RoutedEventArgs e)
        {
            EnableDisableMenu(false);
            grdPIN.Visibility = Visibility.Visible;
            grdLogOutPIN.Visibility = Visibility.Collapsed;

            App.ExitLoginState(App.eLogonState.eStLogin);

            ChildCloseAll("Login");
        }

        /// <summary>
        /// The pattern for PIN-gated forms: without the PIN state the login window opens instead.
        /// Otherwise any earlier copy is closed, and the new form is named with the "Login" prefix
        /// so that logout will find it.
        /// </summary>
        private void ChangePass_Click(object sender, RoutedEventArgs e)
        {
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("ChangePassword");
            ChangePassword CP = new ChangePassword();
            CP.Name = "LoginChangePassword";
            CP.Show();
        }

        private void ChangePIN_Click(object sender, RoutedEventArgs e)
        {
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("ChangePIN");
            ChangePIN CPIN = new ChangePIN();
            CPIN.Name = "LoginChangePIN";
            CPIN.Show();
        }

        /// <summary>
        /// This needs no PIN, yet the window is named LoginForgotPIN, so Logout_Click closes it as
        /// well.
        /// </summary>
        private void ForgotPIN_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("ForgotPIN");
            ForgetPIN FP = new ForgetPIN();
            FP.Name = "LoginForgotPIN";
            FP.Show();
        }

        private void WebReport_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("WebReport");
            WebReporting WR = new WebReporting();
            WR.Name = "WebReport";
            WR.Show();
        }

        /// <summary>
        /// When a WS06 is on screen, the request goes to its browser under a key name. Otherwise a
        /// separate window opens after any earlier one with that name is closed.
        /// </summary>
        private void ClientStatement_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
            {
                ws06.OpenBrowser("ClientStatement");
            }
            else
            {
                ChildCloseAll("ClientStatement");
                ClientStatement CS = new ClientStatement();
                CS.Name = "ClientStatement";
                CS.Show();
            }
        }
        private void ClientStockActivity_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
            {
                ws06.OpenBrowser("ClientStockActivity");
            }
            else
            {
                ChildCloseAll("ClientStockActivity");
                ClientStockActivity CA = new ClientStockActivity();
                CA.Name = "ClientStockActivity";
                CA.Show();
            }
        }
        private void ClientTradeActivity_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
            {
                ws06.OpenBrowser("ClientTradeActivity");
            }
            else
            {
                ChildCloseAll("ClientTradeActivity");
                ClientTradeActivity CA = new ClientTradeActivity();
                CA.Name = "ClientTradeActivity";
                CA.Show();
            }
        }
        /// <summary>
        /// Set by the print menu items and cleared by the handlers that receive the data. They make
        /// sure only requested lists get printed.
        /// </summary>
        bool PrintOrder = false;
        bool PrintTrade = false;
        private void PrintOrderList_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before the request so that it is already true when
            // OnAllOrderLastData fires.
            PrintOrder = true;
            App.RequestAllOrder();
        }
        private void PrintTradeList_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set first for the same reason; the "0" argument is passed to App as it
            // stands.
            PrintTrade = true;
            App.RequestAllRTTradeData("0");
        }

        private void AccountInfo_Click(object sender, RoutedEventArgs e)
        {
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("AccountInfo");
            AccountInfo AI = new AccountInfo();
            AI.Name = "LoginAccountInfo";
            AI.Show();
        }
        private void WithdrawCash_Click(object sender, RoutedEventArgs e)
        {
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("WithdrawCash");
            WithdrawCash WC = new WithdrawCash();
            WC.Name = "LoginWithdrawCash";
            WC.Show();
        }
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The permission is checked before the PIN, so a blocked user gets the refusal even
        /// without a PIN session. Every order-entry form is named LoginOrder, and
        /// ChildCloseAll("Order") keeps only one open at a time. By substring it also closes the
        /// quick order and order tracking windows.
        /// </summary>
        private void mnuBuy_Click(object sender, RoutedEventArgs e)
        {
            if (!isEnableBuy)
            {
                App.Message("Buy", "Your are not allow to buy, please contact customer service", false);
                return;
            }
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("Order");
            OrderBuy F = new OrderBuy();
            F.Name = "LoginOrder";
            F.Show();
        }

        private void mnuSell_Click(object sender, RoutedEventArgs e)
        {
            if (!isEnableSell)
            {
                App.Message("Sell", "Your are not allow to sell, please contact customer service", false);
                return;
            }
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("Order");
            OrderSell F = new OrderSell();
            F.Name = "LoginOrder";
            F.Show();
        }

        public void mnuAmend_Click(object sender, RoutedEventArgs e)
        {
            if (!isEnableAmend)
            {
                App.Message("Amend", "Your are not allow to amend, please contact customer service", true);
                return;
            }
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("Order");
            OrderAmend F = new OrderAmend();
            F.Name = "LoginOrder";
            F.Show();
        }

        public void mnuWithdraw_Click(object sender, RoutedEventArgs e)
        {
            if (!isEnableWithdraw)
            {
                App.Message("Withdraw", "Your are not allow to withdraw, please contact customer service", true);
                return;
            }
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("Order");
            OrderWithdraw F = new OrderWithdraw();
            F.Name = "LoginOrder";
            F.Show();
        }

        /// <summary>
        /// Quick Order needs all four flags. Losing buy, sell, amend or withdraw rights refuses it
        /// with the same message.
        /// </summary>
        private void QuickOrder_Click(object sender, RoutedEventArgs e)
        {
            if (!isEnableBuy || !isEnableSell || !isEnableAmend)
            {
                App.Message("Quick Order", "Your are not allow to access Quick Order, please contact customer service", false);
                return;
            }
            if (!isEnableWithdraw)
            {
                App.Message("Quick Order", "Your are not allow to access Quick Order, please contact customer service", false);
                return;
            }
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            // In a WS06, a new quick order is opened only while App.QOrder is zero or below.
            // Otherwise nothing happens.
            if (theContent.Children.Contains(ws06))
            {
                if (App.QOrder <= 0)
                    ws06.OpenQuickOrder();
            }
            else
            {
                ChildCloseAll("OrderQuick");
                OrderQuick F = new OrderQuick();
                F.Name = "LoginOrderQuick";
                F.Show();
            }
        }
        /// <summary>
        /// A public entry that opens the mini order form with a stock and price supplied by the
        /// caller. It needs both buy and sell rights. In the separate-window path, SetData runs
        /// before Show so the form opens already filled. App.QOrderMini gates the WS06 path.
        /// </summary>
        public void OpenQuickOrderMini(string lastStockId, string price)
        {
            if (!isEnableBuy || !isEnableSell)
            {
                App.Message("Quick Order Mini", "Your are not allow to access Quick Order Mini, please contact customer service", false);
                return;
            }
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(null, null); return; }
            if (theContent.Children.Contains(ws06))
            {
                if (App.QOrderMini <= 0)
                    ws06.OpenQuickOrderMini(lastStockId, price);
            }
            else
            {
                ChildCloseAll("Order");
                OrderQuickMini F = new OrderQuickMini();
                F.SetData(lastStockId, price);
                F.Name = "LoginOrderQuickMini";
                F.Show();
            }
        }
        /// <summary>
        /// Needs the PIN session. In a WS06 the list opens only while App.OrderList is zero or
        /// below; otherwise a LoginOrdList window replaces any earlier one.
        /// </summary>
        private void OrderList_Click(object sender, RoutedEventArgs e)
        {
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            if (theContent.Children.Contains(ws06))
            {
                if (App.OrderList <= 0)
                    ws06.OpenOrderList();
            }
            else
            {
                ChildCloseAll("OrdList");
                OrderList F = new OrderList();
                F.Name = "LoginOrdList";
                F.Show();
            }
        }
        /// <summary>
        /// Colours one workspace button. The colour word goes through BrushConverter, so names such
        /// as "Lime" or hex strings are accepted. Numbers outside 1 to 6 change nothing.
        /// </summary>
        private void SetBtnWSColor(int workspace, string Color = "White")
        {
            switch (workspace)
            {
                case 1: BtnWS1.Foreground = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(Color); break;
                case 2: BtnWS2.Foreground = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(Color); break;
                case 3: BtnWS3.Foreground = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(Color); break;
                case 4: BtnWS4.Foreground = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(Color); break;
                case 5: BtnWS5.Foreground = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(Color); break;
                case 6: BtnWS6.Foreground = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(Color); break;
            }
        }
        /// <summary>
        /// Zero means no workspace has been loaded yet, so the first LoadWS has no earlier button
        /// to reset.
        /// </summary>
        private int LastWS = 0;
        /// <summary>
        /// Switches the main content to workspace loadWS and saves the choice. Going from 3 to 5,
        /// for example, sets BtnWS3 to white and BtnWS5 to lime, then builds a new WS06 with
        /// WS_Name "WS05.txt" and saves "5".
        /// </summary>
        public void LoadWS(int loadWS)
        {
            // Asking for the workspace already shown returns at once: nothing is rebuilt, reset or
            // saved.
            if (LastWS == loadWS) return;
            if (LastWS != 0)
                SetBtnWSColor(LastWS, "White");
            LastWS = loadWS;
            theContent.Children.Clear();
            SetBtnWSColor(LastWS, "Lime");
            // Workspaces 1 and 2 have their own types. Workspaces 3 to 6 share WS06 and differ
            // only by the file in WS_Name. A new instance is built on each switch and replaces
            // ws06. Any other number leaves the content empty.
            switch (LastWS)
            {
                case 1:
                    WS01 ws1 = new WS01();
                    theContent.Children.Add(ws1);
                    break;
                case 2:
                    WS02 ws2 = new WS02();
                    theContent.Children.Add(ws2);
                    break;
                case 3:
                    ws06 = new WS06();
                    ws06.WS_Name = "WS03.txt";
                    theContent.Children.Add(ws06);
                    break;
                case 4:
                    ws06 = new WS06();
                    ws06.WS_Name = "WS04.txt";
                    theContent.Children.Add(ws06);
                    break;
                case 5:
                    ws06 = new WS06();
                    ws06.WS_Name = "WS05.txt";
                    theContent.Children.Add(ws06);
                    break;
                case 6:
                    ws06 = new WS06();
                    ws06.WS_Name = "WS06.txt";
                    theContent.Children.Add(ws06);
                    break;
            }

            // The number is written both to a file and to the application settings, the same pair
            // Window_Loaded reads at startup.
            App.SaveData("LastWS.txt", LastWS.ToString());
            TALRANIA.Net.Wpf.Properties.Settings.Default.LastWS = LastWS;
            TALRANIA.Net.Wpf.Properties.Settings.Default.Save();
        }
        private void WS01_Click(object sender, RoutedEventArgs e)
        {
            LoadWS(1);
        }
        private void WS02_Click(object sender, RoutedEventArgs e)
        {
            LoadWS(2);
        }
        private void WS03_Click(object sender, RoutedEventArgs e)
        {
            LoadWS(3);
        }
        private void WS04_Click(object sender, RoutedEventArgs e)
        {
            LoadWS(4);
        }
        private void WS05_Click(object sender, RoutedEventArgs e)
        {
            LoadWS(5);
        }
        private void WS06_Click(object sender, RoutedEventArgs e)
        {
            LoadWS(6);
        }

        /// <summary>
        /// Live trade, order book and stock book open only inside a WS06; with workspace 1 or 2
        /// these menu items do nothing. The book views open with 0, 0 and a fixed stock code.
        /// </summary>
        private void Livetrade_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
                ws06.OpenLivetrade();
        }

        private void Orderbook_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
                ws06.OpenOrderbook(0, 0, "ASII");
        }
        private void Stockbook_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
                ws06.OpenStockbook(0, 0, "ASII");
        }

        /// <summary>
        /// In a WS06 the favourites open only while App.FavStock is zero or below. Otherwise a
        /// separate FavoriteStocks window replaces any earlier one.
        /// </summary>
        private void FavStock_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
            {
                if (App.FavStock <= 0)
                    ws06.OpenFavStocks();
            }
            else
            {
                ChildCloseAll("FavoriteStocks");

                FavoriteStocks F = new FavoriteStocks();
                F.Name = "FavoriteStocks";
                F.Show();
            }
        }

        private void IdxIndex_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("AllSector");
            AllSector F = new AllSector();
            F.Name = "AllSector";
            F.Show();
        }

        private void AllBroker_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("AllBroker");
            AllBroker F = new AllBroker();
            F.Name = "AllBroker";
            F.Show();
        }

        private void AllStock_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("AllStock");
            AllStock F = new AllStock();
            F.Name = "AllStock";
            F.Show();
        }

        private void StockScreener_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("StockScreener");
            StockScreener F = new StockScreener();
            F.Name = "StockScreener";
            F.Show();
        }

        private void Heatmap_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
            {
                ws06.OpenBrowser("HeatMap");
            }
            else
            {
                ChildCloseAll("HeatMap");

                HeatMap F = new HeatMap();
                F.Name = "HeatMap";
                F.Show();
            }
        }

        private void MarketSummary_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("MarketSummary");
            MarketSummary F = new MarketSummary();
            F.Name = "MarketSummary";
            F.Show();
        }

        /// <summary>
        /// The separate chart window is shown first and then pointed at "COMPOSITE". Intraday uses
        /// the same Chart type under the name "Intraday" and calls BrowseIntraday instead.
        /// </summary>
        private void Chart_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
            {
                ws06.OpenBrowser("Chart");
            }
            else
            {
                ChildCloseAll("Chart");

                Chart F = new Chart();
                F.Name = "Chart";
                F.Show();
                F.BrowseChart("COMPOSITE");
            }
        }

        private void ChartGrid_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("ChartGrid");
            ChartGrid F = new ChartGrid();
            F.Name = "ChartGrid";
            F.Show();
        }

        private void Intraday_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
            {
                ws06.OpenBrowser("Intraday");
            }
            else
            {
                ChildCloseAll("Intraday");

                Chart F = new Chart();
                F.Name = "Intraday";
                F.Show();
                F.BrowseIntraday("COMPOSITE");
            }
        }

        #region Corporate Action
        /// <summary>
        /// Every corporate action window below is named after its type, closes any earlier copy
        /// with that name, and needs no PIN session.
        /// </summary>
        private void Bonus_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("MI_CA_Bonus");
            MI_CA_Bonus F = new MI_CA_Bonus();
            F.Name = "MI_CA_Bonus";
            F.Show();
        }

        private void Dividen_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("MI_CA_Dividen");
            MI_CA_Dividen F = new MI_CA_Dividen();
            F.Name = "MI_CA_Dividen";
            F.Show();
        }

        private void IPO_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("MI_CA_IPO");
            MI_CA_IPO F = new MI_CA_IPO();
            F.Name = "MI_CA_IPO";
            F.Show();
        }

        private void Konversi_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("MI_CA_Konversi");
            MI_CA_Konversi F = new MI_CA_Konversi();
            F.Name = "MI_CA_Konversi";
            F.Show();
        }

        private void PublicExpose_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("MI_CA_PublicExpose");
            MI_CA_PublicExpose F = new MI_CA_PublicExpose();
            F.Name = "MI_CA_PublicExpose";
            F.Show();
        }

        private void Reverse_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("MI_CA_Reverse");
            MI_CA_Reverse F = new MI_CA_Reverse();
            F.Name = "MI_CA_Reverse";
            F.Show();
        }

        private void Right_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("MI_CA_Right");
            MI_CA_Right F = new MI_CA_Right();
            F.Name = "MI_CA_Right";
            F.Show();
        }

        private void RUPSR_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("MI_CA_RupsR");
            MI_CA_RupsR F = new MI_CA_RupsR();
            F.Name = "MI_CA_RupsR";
            F.Show();
        }

        private void RUPSS_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("MI_CA_RupsS");
            MI_CA_RupsS F = new MI_CA_RupsS();
            F.Name = "MI_CA_RupsS";
            F.Show();
        }

        private void Split_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("MI_CA_Split");
            MI_CA_Split F = new MI_CA_Split();
            F.Name = "MI_CA_Split";
            F.Show();
        }

        private void Warrant_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("MI_CA_Warrant");
            MI_CA_Warrant F = new MI_CA_Warrant();
            F.Name = "MI_CA_Warrant";
            F.Show();
        }
        #endregion

        /// <summary>
        /// News, trading resources and the market lists below follow the same close-then-show
        /// pattern and are not gated on the PIN.
        /// </summary>
        private void News_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("News");
            News F = new News();
            F.Name = "News";
            F.Show();
        }

        private void CompanyProfile_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
            {
                ws06.OpenBrowser("CompanyProfile");
            }
            else
            {
                ChildCloseAll("CompanyProfileNew");
                CompanyProfileNew F = new CompanyProfileNew();
                F.Name = "CompanyProfileNew";
                F.Show();
            }
        }

        private void IncomeStatement_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
            {
                ws06.OpenBrowser("IncomeStatement");
            }
            else
            {
                ChildCloseAll("IncomeStatementNewNew");
                IncomeStatementNewNew F = new IncomeStatementNewNew();
                F.Name = "IncomeStatementNewNew";
                F.Show();
            }
        }

        private void TradingResources_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("TradingResources");
            TradingResources F = new TradingResources();
            F.Name = "TradingResources";
            F.Show();
        }

        /// <summary>
        /// Hands a fixed web address to the shell. Any exception is swallowed, so a failure shows
        /// nothing to the user.
        /// </summary>
        private void EIPO_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("https://www.e-ipo.co.id/en");
            }
            catch { }
        }

        /// <summary>
        /// The About menu item has no work attached.
        /// </summary>
        private void About_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Needs the PIN session. In a WS06 the trade list opens only while App.TradeList is zero
        /// or below.
        /// </summary>
        private void TradeList_Click(object sender, RoutedEventArgs e)
        {
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            if (theContent.Children.Contains(ws06))
            {
                if (App.TradeList <= 0)
                    ws06.OpenTradeList();
            }
            else
            {
                ChildCloseAll("TradeList");
                TradeList F = new TradeList();
                F.Name = "LoginTradeList";
                F.Show();
            }
        }

        /// <summary>
        /// The order matrix needs both buy and sell rights. It shares the LoginOrder name, so it
        /// replaces any open order form.
        /// </summary>
        private void Matrix_Click(object sender, RoutedEventArgs e)
        {
            if (!isEnableBuy || !isEnableSell)
            {
                App.Message("Quick Matrix", "Your are not allow to access Quick Matrix, please contact customer service", false);
                return;
            }
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("Order");
            OrderMatrix F = new OrderMatrix();
            F.Name = "LoginOrder";
            F.Show();
        }

        /// <summary>
        /// Exercising a right is gated on the buy flag only.
        /// </summary>
        private void ExerciseRight_Click(object sender, RoutedEventArgs e)
        {
            if (!isEnableBuy)
            {
                App.Message("Exercise Right", "Your are not allow to access Exercise Right, please contact customer service", false);
                return;
            }
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("Order");
            OrderExercise F = new OrderExercise();
            F.Name = "LoginOrder";
            F.Show();
        }

        /// <summary>
        /// Opens order tracking with optional stock, side and price filters. Other windows can call
        /// it with values; the menu calls it with none.
        /// </summary>
        public void OrderTrack(string Stock = "", string Side = "", string Price = "")
        {
            // A given price is passed through doubletryparse before being used as a filter; an
            // empty one stays empty.
            if (!String.IsNullOrEmpty(Price)) Price = App.doubletryparse(Price).ToString();
            if (theContent.Children.Contains(ws06))
            {
                // In a WS06 the filters go straight to OpenOrderTracking, but only while
                // App.OrderTrack is zero or below.
                if (App.OrderTrack <= 0)
                    ws06.OpenOrderTracking(Stock, Side, Price);
            }
            else
            {
                ChildCloseAll("OrderTrack");
                OrderTracking F = new OrderTracking();
                F.Name = "OrderTrack";
                F.Show();

                // A separate window gets a request only when at least one filter is non-empty. The
                // first argument passed to Request is always empty.
                if (!String.IsNullOrEmpty(Stock) || !String.IsNullOrEmpty(Side) || !String.IsNullOrEmpty(Price))
                    F.Request("", Stock, Side, Price);
            }
        }

        private void OrderTrack_Click(object sender, RoutedEventArgs e)
        {
            OrderTrack();
        }

        /// <summary>
        /// Smart buy is gated on the buy flag. Smart sell, smart portfolio and OCO below are gated
        /// on the sell flag only.
        /// </summary>
        private void SmartBuy_Click(object sender, RoutedEventArgs e)
        {
            if (!isEnableBuy)
            {
                App.Message("Smart Order Buy", "Your are not allow to access Smart Order Buy, please contact customer service", false);
                return;
            }
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("Order");
            SmartOrderBuy F = new SmartOrderBuy();
            F.Name = "LoginOrder";
            F.Show();
        }

        private void SmartSell_Click(object sender, RoutedEventArgs e)
        {
            if (!isEnableSell)
            {
                App.Message("Smart Order Sell", "Your are not allow to access Smart Order Sell, please contact customer service", false);
                return;
            }
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("Order");
            SmartOrderSell F = new SmartOrderSell();
            F.Name = "LoginOrder";
            F.Show();
        }

        private void SmartPortfolio_Click(object sender, RoutedEventArgs e)
        {
            if (!isEnableSell)
            {
                App.Message("Smart Order Portfolio", "Your are not allow to access Smart Order Portfolio, please contact customer service", false);
                return;
            }
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("Order");
            SmartOrderPortfolio F = new SmartOrderPortfolio();
            F.Name = "LoginOrder";
            F.Show();
        }

        private void SmartOCO_Click(object sender, RoutedEventArgs e)
        {
            if (!isEnableSell)
            {
                App.Message("Smart Order OCO", "Your are not allow to access Smart Order OCO, please contact customer service", false);
                return;
            }
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("Order");
            SmartOrderOCO F = new SmartOrderOCO();
            F.Name = "LoginOrder";
            F.Show();
        }

        /// <summary>
        /// The smart order list needs only the PIN session; no permission flag is checked.
        /// </summary>
        private void SmartOrderList_Click(object sender, RoutedEventArgs e)
        {
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            ChildCloseAll("SmartOrderList");
            SmartOrderList F = new SmartOrderList();
            F.Name = "LoginSmartOrderList";
            F.Show();
        }

        private void TimeNTrade_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("Time_n_Trade");
            Time_n_Trade TT = new Time_n_Trade();
            TT.Name = "Time_n_Trade";
            TT.Show();
        }
        /// <summary>
        /// In a WS06 the stock and price are passed on even when empty. A separate window gets
        /// Request only when either value is non-empty.
        /// </summary>
        public void TimeNTradeByPrice(string Stock = "", string Price = "")
        {
            if (theContent.Children.Contains(ws06))
            {
                ws06.OpenTime_n_TradeByPrice(Stock, Price);
            }
            else
            {
                ChildCloseAll("TimeNTradeByPrice");
                Time_n_TradeByPrice TT = new Time_n_TradeByPrice();
                TT.Name = "TimeNTradeByPrice";
                TT.Show();

                if (!String.IsNullOrEmpty(Stock) || !String.IsNullOrEmpty(Price))
                    TT.Request(Stock, Price);
            }
        }

        private void TimeNTradeByPrice_Click(object sender, RoutedEventArgs e)
        {
            TimeNTradeByPrice();
        }

        private void TradeDone_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("TradeDone");
            TradeDone TD = new TradeDone();
            TD.Name = "TradeDone";
            TD.Show();
        }

        private void TradeByBroker_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("BrokerTrxDetail");
            BrokerTrxDetail BTD = new BrokerTrxDetail();
            BTD.Name = "BrokerTrxDetail";
            BTD.Show();
        }

        private void TradeByStock_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("StockTrxDetail");
            StockTrxDetail BrS = new StockTrxDetail();
            BrS.Name = "StockTrxDetail";
            BrS.Show();
        }

        private void StockBrokerSum_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("StockBrokerSummary");
            StockBrokerSummary SBS = new StockBrokerSummary();
            SBS.Name = "StockBrokerSummary";
            SBS.Show();
        }

        private void NBS_Broker_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("NetBuySellBroker");
            NetBuySellBroker NBS = new NetBuySellBroker();
            NBS.Name = "NetBuySellBroker";
            NBS.Show();
        }
        private void NBS_BrokerDomestic_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("NetBuySellBrokerDomestic");
            NetBuySellBrokerDomestic NBS = new NetBuySellBrokerDomestic();
            NBS.Name = "NetBuySellBrokerDomestic";
            NBS.Show();
        }
        private void NBS_BrokerForeign_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("NetBuySellBrokerForeign");
            NetBuySellBrokerForeign NBS = new NetBuySellBrokerForeign();
            NBS.Name = "NetBuySellBrokerForeign";
            NBS.Show();
        }
        private void NBS_Stock_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("NetBuySellStock");
            NetBuySellStock NBS = new NetBuySellStock();
            NBS.Name = "NetBuySellStock";
            NBS.Show();
        }
        private void NBS_StockDomestic_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("NetBuySellStockDomestic");
            NetBuySellStockDomestic NBS = new NetBuySellStockDomestic();
            NBS.Name = "NetBuySellStockDomestic";
            NBS.Show();
        }
        private void NBS_StockForeign_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("NetBuySellStockForeign");
            NetBuySellStockForeign NBS = new NetBuySellStockForeign();
            NBS.Name = "NetBuySellStockForeign";
            NBS.Show();
        }

        private void NBS_Foreign_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("NetBuySellForeign");
            NetBuySellForeign NBS = new NetBuySellForeign();
            NBS.Name = "NetBuySellForeign";
            NBS.Show();
        }

        private void Top20Stocks_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("Top20Stocks");
            Top20Stocks NBS = new Top20Stocks();
            NBS.Name = "Top20Stocks";
            NBS.Show();
        }
        private void Top20Brokers_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("Top20Brokers");
            Top20Brokers NBS = new Top20Brokers();
            NBS.Name = "Top20Brokers";
            NBS.Show();
        }
        /// <summary>
        /// In a WS06 this opens the history for a fixed stock code. The separate window opens with
        /// no stock set.
        /// </summary>
        private void StockTradeHistory_Click(object sender, RoutedEventArgs e)
        {
            if (theContent.Children.Contains(ws06))
            {
                ws06.StockTradeHistory("AALI");
            }
            else
            {
                ChildCloseAll("StockTradeHistory");
                StockTradeHistory F = new StockTradeHistory();
                F.Name = "StockTradeHistory";
                F.Show();
            }
        }

        /// <summary>
        /// F5 reaches this handler too. It needs the PIN session, and in a WS06 it opens only while
        /// App.Porto is zero or below.
        /// </summary>
        private void Portfolio_Click(object sender, RoutedEventArgs e)
        {
            if (App.LogonState != App.eLogonState.eStPIN) { Login_Click(sender, e); return; }
            if (theContent.Children.Contains(ws06))
            {
                if (App.Porto <= 0)
                    ws06.OpenPortfolio();
            }
            else
            {
                ChildCloseAll("Portfolio");
                Portfolio F = new Portfolio();
                F.Name = "LoginPortfolio";
                F.Show();
            }
        }

        /// <summary>
        /// The idle session window is named with the "Login" prefix, so Logout_Click closes it.
        /// </summary>
        private void IdleSession_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("IdleSession");
            IdleSession F = new IdleSession();
            F.Name = "LoginIdleSession";
            F.Show();
        }
        private void IDX_Acceleration_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("IDXAcceleration");
            IDXAcccelStocks F = new IDXAcccelStocks();
            F.Name = "IDXAcceleration";
            F.Show();
        }

        private void IDX_SpecialNotation_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("IDXSpecialNotation");
            IDXSpecialNotation F = new IDXSpecialNotation();
            F.Name = "IDXSpecialNotation";
            F.Show();
        }

        private void IDX_Watchlist_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("IDXWatchlist");
            IDXWatchlist F = new IDXWatchlist();
            F.Name = "IDXWatchlist";
            F.Show();
        }

        private void IDX_SectorCards_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("IDXSectorCards");
            IDXSectorCards F = new IDXSectorCards();
            F.Name = "IDXSectorCards";
            F.Show();
        }

        private void IDX_StockCards_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("IDXStockCards");
            IDXStockCards F = new IDXStockCards();
            F.Name = "IDXStockCards";
            F.Show();
        }

        private void IDX_SubIndustry_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("IDXSubIndustryCards");
            IDXSubIndustryCards F = new IDXSubIndustryCards();
            F.Name = "IDXSubIndustryCards";
            F.Show();
        }

        private void Calculator_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("TradingCalculator");
            TradingCalculator F = new TradingCalculator();
            F.Name = "TradingCalculator";
            F.Show();
        }

        private void StockValuation_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("StockValuation");
            StockValuation F = new StockValuation();
            F.Name = "StockValuation";
            F.Show();
        }

        private void PivotCalculator_Click(object sender, RoutedEventArgs e)
        {
            ChildCloseAll("PivotCalculator");
            PivotCalculator F = new PivotCalculator();
            F.Name = "PivotCalculator";
            F.Show();
        }

        /// <summary>
        /// Forwards straight to App.WhatsAppClick.
        /// </summary>
        private void WA_Click(object sender, RoutedEventArgs e)
        {
            App.WhatsAppClick();
        }

        #region Confirm Closing App
        /// <summary>
        /// Asks for exit confirmation. ShowDialog returns a nullable bool, and only true counts as
        /// a yes. In that case App.ProgramState is set to stop before the closing goes ahead; false
        /// or null keeps the window open.
        /// </summary>
        private bool ConfirmClose()
        {
            Confirm conf = new Confirm();
            conf.SetMessage("Exit", "Are you sure?");
            if (conf.ShowDialog() == true)
            {
                TALRANIA.Net.Wpf.App.ProgramState = App.eProgramState.eStStop;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Enter in the PIN box submits exactly as the OK button does.
        /// </summary>
        private void TxtPIN_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {if (e.Key == System.Windows.Input.Key.Return) btnPINOK_Click(sender, new RoutedEventArgs());
        }

        /// <summary>
        /// Sends the PIN logon. An empty PIN is refused first, then a lost connection. Otherwise an
        /// RTLogOnPin with the user id and PIN is framed by RemoteTradingFraming and sent over
        /// App.AllComm. The result arrives later through OnLogPinAccepted or OnLogPinDenied, and
        /// both clear the box.
        /// </summary>
        private void btnPINOK_Click(object sender, RoutedEventArgs e)
        {
            if (txtPIN.Password == "") { App.Message("Login PIN", "Pin cannot be Empty", false); return; }
            if (!App.AllComm.Connected) { App.Message("Login PIN", "You are disconnected from the server", false); return; }
            RTLogOnPin RL = new RTLogOnPin();
            RL.UserId = App.DSetTALRANIA.LoginData.UserId;
            RL.PIN = txtPIN.Password;
            RemoteTradingFraming RTF = new RemoteTradingFraming();
            App.AllComm.SendDataRT(RTF.CreateFrame(RL));
        }
    }
}
