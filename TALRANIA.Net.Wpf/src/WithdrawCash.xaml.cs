using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TALRANIA.Net.Data;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Withdraw-cash enquiry: for the chosen client it shows the net cash and the current ratio,
    /// and Check asks the server for the ratio the client would have after withdrawing the
    /// amount (App.RequestPotentialRatio). No request submits a withdrawal, so the window only
    /// enquires.
    /// </summary>
    public partial class WithdrawCash : Window
    {
        public WithdrawCash()
        {
            InitializeComponent();
        }

        private string SelectedClient
        {
            get { return cboClient.SelectedItem as string ?? ""; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.DSetTALRANIA.OnClientPositionPortfolioData += new EventHandler<ClientPositionPorfolioDataEventArgs>(DSetTALRANIA_OnClientPositionPortfolioData);
            App.DSetTALRANIA.OnCurrentRatio += new EventHandler<CurrentRatioEventArgs>(DSetTALRANIA_OnCurrentRatio);
            App.DSetTALRANIA.OnPotentialRatio += new EventHandler<CurrentRatioEventArgs>(DSetTALRANIA_OnPotentialRatio);

            for (int a = 0; a < App.DSetTALRANIA.Client.Count; a++)
                cboClient.Items.Add(App.DSetTALRANIA.Client[a].ClientID);
            // Selecting the first client sends its requests through cboClient_SelectionChanged.
            if (cboClient.Items.Count > 0)
                cboClient.SelectedIndex = 0;

            txtAmount.Focus();
            txtAmount.SelectAll();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            App.DSetTALRANIA.OnClientPositionPortfolioData -= new EventHandler<ClientPositionPorfolioDataEventArgs>(DSetTALRANIA_OnClientPositionPortfolioData);
            App.DSetTALRANIA.OnCurrentRatio -= new EventHandler<CurrentRatioEventArgs>(DSetTALRANIA_OnCurrentRatio);
            App.DSetTALRANIA.OnPotentialRatio -= new EventHandler<CurrentRatioEventArgs>(DSetTALRANIA_OnPotentialRatio);
        }

        private void cboClient_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboClient.SelectedIndex < 0) return;
            txtCurrentRatio.Text = "";
            txtPotentialRatio.Text = "";
            // A cash row already held shows at once; the reply to the request refreshes it.
            ShowNetCash();
            App.RequestClientCash(SelectedClient);
            App.RequestCurrentRatio(SelectedClient);
        }

        /// <summary>
        /// Net cash is Deposit + AC + Sell - Buy, as QuickOrderLayout shows it.
        /// </summary>
        private void ShowNetCash()
        {
            S21DSet.Client_CashRow row = App.DSetTALRANIA.Client_Cash.FindByClientID(SelectedClient);
            if (row != null)
                txtNetCash.Text = (row.Deposit + row.AC + row.Sell - row.Buy).ToString("N0");
            else
                txtNetCash.Text = "0";
        }

        /// <summary>
        /// Ratios arrive as fractions: 0.1234 is shown as "12.34%".
        /// </summary>
        private static string RatioText(string ratio)
        {
            return (App.doubletryparse(ratio) * 100).ToString("N2") + "%";
        }

        void DSetTALRANIA_OnClientPositionPortfolioData(object sender, ClientPositionPorfolioDataEventArgs e)
        {
            if (e.ClientID == SelectedClient)
                ShowNetCash();
        }

        void DSetTALRANIA_OnCurrentRatio(object sender, CurrentRatioEventArgs e)
        {
            if (e.ClientID == SelectedClient)
                txtCurrentRatio.Text = RatioText(e.ClientRatio);
        }

        void DSetTALRANIA_OnPotentialRatio(object sender, CurrentRatioEventArgs e)
        {
            if (e.ClientID == SelectedClient)
                txtPotentialRatio.Text = RatioText(e.ClientRatio);
        }

        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedClient == "") return;
            double amount = App.doubletryparse(txtAmount.Text);
            if (amount <= 0)
            {
                App.Message("Withdraw Cash", "Amount must in numeric", false);
                return;
            }
            txtPotentialRatio.Text = "";
            App.RequestPotentialRatio(SelectedClient, amount.ToString());
        }

        /// <summary>
        /// The potential ratio shown belongs to the amount that was checked, so editing the
        /// amount clears it.
        /// </summary>
        private void txtAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsLoaded) return;
            txtPotentialRatio.Text = "";
        }

        /// <summary>
        /// Keys go on to the main window's shortcuts (Esc closes this window), as in the order
        /// windows.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && txtAmount.IsKeyboardFocusWithin)
                btnCheck_Click(sender, new RoutedEventArgs());
            else
                (Application.Current.MainWindow as MainWindow)?.Window_KeyDown(sender, e);
        }
    }
}
