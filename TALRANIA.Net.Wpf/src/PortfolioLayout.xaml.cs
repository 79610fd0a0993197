/*
 * Shows one client's receivables and payables schedule, cash, equity, trade limit and ratio, all
 * read from the shared App.DSetTALRANIA data set. Loading fills the client combo, attaches five
 * data-set event handlers and increments App.Porto; unloading detaches the same five and
 * decrements it. Choosing a client or pressing refresh sets LastClientID, sends four requests and
 * clears Client_Stock, and the replies arrive as events that redraw the figures. CalculateEquity
 * reads cash back from tbCash_T2, so DisplayCash has to run first for equity to reflect fresh
 * cash.
 */
using TALRANIA.Net.Data;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Interaction logic for PortfolioLayout.xaml
    /// </summary>
    public partial class PortfolioLayout : UserControl
    {
        /// <summary>
        /// One grid row: a label with amounts for today, T+1 and T+2.
        /// </summary>
        private class ArAPItems
        {
           

            public string ArAP { get; set; }
            public double T0 { get; set; }
            public double T1 { get; set; }
            public double T2 { get; set; }
            public string T0Color { get; set; }
            public string T1Color { get; set; }
            public string T2Color { get; set; }

        }
        /// <summary>
        /// Client whose cash and stock are shown, set on load and again by every RequestData call.
        /// </summary>
        private string LastClientID = "";
        /// <summary>
        /// Bound to theGrid and rebuilt in place by DisplayCash, so the grid shows one set of rows
        /// at a time.
        /// </summary>
        ObservableCollection<ArAPItems> ARAP = new ObservableCollection<ArAPItems>();
        public PortfolioLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Mirrors UserControl_Loaded, so loading and unloading in pairs leaves one subscription
        /// per handler and a balanced App.Porto count.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            App.DSetTALRANIA.OnCurrentRatio -= DSetTALRANIA_OnCurrentRatio;
            App.DSetTALRANIA.OnClientPortfolioDetailData -= DSetTALRANIA_OnClientPortfolioDetailData;
            App.DSetTALRANIA.OnClientPositionPortfolioData -= DSetTALRANIA_OnClientPositionPortfolioData;
            App.DSetTALRANIA.OnTradeLimitLastData -= DSetTALRANIA_OnTradeLimitLastData;
            App.DSetTALRANIA.OnUpdateClientStock -= DSetTALRANIA_OnUpdateClientStock;
            App.Porto--;
            

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // With no clients, nothing is shown or requested, but the handlers are still attached
            // below.
            if (App.DSetTALRANIA.Client.Count > 0)
            {
                // Cleared first, so loading the control again keeps one item per client.
                cboClient.Items.Clear();
                foreach (var x in App.DSetTALRANIA.Client)
                    cboClient.Items.Add(x.ClientID);
                LastClientID = App.DSetTALRANIA.Client[0].ClientID;
                DisplayCash();
                CalculateEquity();

                // Items.Clear reset the index to -1, so this raises SelectionChanged, which calls
                // RequestData for the first client.
                cboClient.SelectedIndex = 0;

            }


            App.DSetTALRANIA.OnCurrentRatio += DSetTALRANIA_OnCurrentRatio;
            App.DSetTALRANIA.OnClientPortfolioDetailData += DSetTALRANIA_OnClientPortfolioDetailData;
            App.DSetTALRANIA.OnClientPositionPortfolioData += DSetTALRANIA_OnClientPositionPortfolioData;
            App.DSetTALRANIA.OnTradeLimitLastData += DSetTALRANIA_OnTradeLimitLastData;
            App.DSetTALRANIA.OnUpdateClientStock += DSetTALRANIA_OnUpdateClientStock;
            App.Porto++;
            
        }

        private void DSetTALRANIA_OnUpdateClientStock(object sender, EventArgs e)
        {
            CalculateEquity();
        }

        private void DSetTALRANIA_OnTradeLimitLastData(object sender, TradeLimitDataEventArgs e)
        {
            // Exact-case match here, unlike the upper-cased comparison in the ratio handler.
            if (cboClient.Text == e.ClientID)
            {
                tbLimit.Text = App.doubletryparse(e.TradeLimit).ToString("N0");
            }
        }

        private void DSetTALRANIA_OnClientPositionPortfolioData(object sender, ClientPositionPorfolioDataEventArgs e)
        {
            if(cboClient.Text==e.ClientID)
            {
                DisplayCash();
                CalculateEquity();

            }
        }
        
        /// <summary>
        /// Returns without touching the grid or text boxes when no cash row exists for
        /// LastClientID.
        /// </summary>
        private void DisplayCash()
        {
            var cash = App.DSetTALRANIA.Client_Cash.FindByClientID(LastClientID);
            if (cash == null) return;
            ARAP.Clear();
            ArAPItems x = new ArAPItems();
            x.ArAP = "AP";
            x.T0 = cash.APtoday;
            x.T1 = cash.APplus1;
            x.T2 = cash.APplus2;
            ARAP.Add(x);

            x = new ArAPItems();
            x.ArAP = "AR";
            x.T0 = cash.ARtoday;
            x.T1 = cash.ARplus1;
            x.T2 = cash.ARplus2;
            ARAP.Add(x);

            x = new ArAPItems();
            x.ArAP = "Due";
            // Due is AR minus AP per day, e.g. AR 500 and AP 200 give 300.
            x.T0 = cash.ARtoday - cash.APtoday;
            x.T1 = cash.ARplus1 - cash.APplus1;
            x.T2 = cash.ARplus2 - cash.APplus2;
            ARAP.Add(x);

            x = new ArAPItems();
            x.ArAP = "BALANCE";
            // BALANCE is cumulative: deposit plus AC plus each day's due added in turn, e.g.
            // deposit 1000, AC 0, dues 300, -100, 50 give 1300, 1200, 1250.
            x.T0 = cash.Deposit + cash.AC + cash.ARtoday - cash.APtoday;
            x.T1 = cash.Deposit + cash.AC + cash.ARtoday - cash.APtoday + cash.ARplus1 - cash.APplus1;
            x.T2 = cash.Deposit + cash.AC + cash.ARtoday - cash.APtoday + cash.ARplus1 - cash.APplus1 + cash.ARplus2 - cash.APplus2;
            ARAP.Add(x);

            theGrid.ItemsSource = ARAP;

            tbCash.Text = (cash.AC + cash.Deposit).ToString("N0");
            // This text is the cash figure CalculateEquity parses back.
            tbCash_T2.Text = (cash.AC + cash.Deposit + cash.Sell - cash.Buy).ToString("N0");


        }

        private void CalculateEquity()
        {
            double marketValue = 0;
            foreach (var x in App.DSetTALRANIA.Client_Stock)
            {
                // Upper-casing both sides makes the client match case-insensitive.
                if (x.ClientID.ToUpper() != LastClientID.ToUpper())
                    continue;
                marketValue += x.MarketVal;
            }
            // Equity is stock market value plus the N0-rounded cash text, e.g. 2000 plus "1,300"
            // shows 3,300 when the parse reads the group separator.
            tbEquity.Text = (marketValue + App.doubletryparse(tbCash_T2.Text)).ToString("N0");
        }

        private void DSetTALRANIA_OnClientPortfolioDetailData(object sender, ClientPorfolioDetailDataEventArgs e)
        {
            CalculateEquity();
            
        }

        private void DSetTALRANIA_OnCurrentRatio(object sender, CurrentRatioEventArgs e)
        {
            if (cboClient.Text.ToUpper() != e.ClientID.ToUpper())
                return;
            var ratio = App.doubletryparse(e.ClientRatio);
            // The ratio is treated as a fraction: 0.1234 shows as "12.34%".
            tbRatio.Text = (ratio * 100).ToString("N2") + "%"; ;
        }

        private void RequestData()
        {
            // No selection means no requests and LastClientID keeps its value.
            if (cboClient.SelectedIndex < 0)
                return;
            // The combo items are added in the same order as App.DSetTALRANIA.Client, so the selected
            // index also indexes that list.
            LastClientID = App.DSetTALRANIA.Client[cboClient.SelectedIndex].ClientID;
            tbClientName.Text = App.DSetTALRANIA.Client[cboClient.SelectedIndex].ClientName;
            App.RequestClientPortfolioDetail(LastClientID);
            // The limit request always sends the fixed "AALI" and "RG" arguments.
            App.RequestTradeLimit(LastClientID,"AALI","RG");
            App.RequestClientCash(LastClientID);
            App.RequestCurrentRatio(LastClientID);

            // Clears stock rows for every client, so equity counts cash only until a stock or
            // portfolio event recalculates it.
            App.DSetTALRANIA.Client_Stock.Clear();

        }
        private void cboClient_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RequestData();

        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            RequestData();
        }
    }
}
