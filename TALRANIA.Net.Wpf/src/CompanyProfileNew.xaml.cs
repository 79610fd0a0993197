/*
 * Shows a company profile for one stock picked from the app's Stock table. Window_Loaded binds the
 * stock combo and selects a row. Each selection change stores that stock's code in _stockID and
 * calls Request, which posts a request for the code and hands the decoded array to Result. Result
 * fills the background text, the address picker, the director and commissioner grids, the IPO
 * fields and the shareholder and subsidiary grids, using only the first profile. The addresses
 * field holds the last received address list, which cboAddress_SelectionChanged reads by the
 * combo's index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TALRANIA.Net.Wpf;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Interaction logic for CompanyProfileNew.xaml
    /// </summary>
    public partial class CompanyProfileNew : Window
    {
        /// <summary>
        /// Address list of the last profile received. It must be the same array that cboAddress
        /// shows, because cboAddress_SelectionChanged reads it with the combo's selected index.
        /// </summary>
        Intraday.CompanyProfile.CP_Address[] addresses;

        #region Declare
        /// <summary>
        /// Code of the stock being shown. Request puts it into the query string, and
        /// cboStock_SelectionChanged overwrites it on every selection.
        /// </summary>
        string _stockID = "";
        #endregion

        #region Init
        public CompanyProfileNew()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lets a caller choose the stock before the window loads. Null or empty values are ignored
        /// and leave the previous code in place.
        /// </summary>
        public string StockID
        {
            get
            {
                return _stockID;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;
                else
                {
                    _stockID = value;
                    // Only the combo's text is set here. Window_Loaded later binds the list and
                    // picks the matching row, and that selection sends the request.
                    cboStock.Text = value;
                }
            }
        }
        #endregion

        #region Functions
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(_stockID)) cboStock.Text = _stockID;
            // Without the data set the combo stays unbound and no request is sent, since only a
            // selection change calls Request.
            if (App.DSetTALRANIA == null) return;

            cboStock.ItemsSource = App.DSetTALRANIA.Stock;
            cboStock.DisplayMemberPath = "StockID";
            // Selects the stock set through StockID, or the first one when none was set or it is
            // not in the list. If the list has rows, this fires cboStock_SelectionChanged, which
            // sends the request for the selected stock.
            cboStock.SelectedIndex = Math.Max(0, App.DSetTALRANIA.Stock.Rows.IndexOf(App.DSetTALRANIA.Stock.FindByStockID(_stockID)));
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Posts an empty body to the cp endpoint for the current _stockID with a JSON content
        /// type, and gives Result as the callback that receives the profile array.
        /// </summary>
        private void Request()
        {

            Intraday.HttpWebRequestState<Intraday.CompanyProfile[]> request;
            request = new Intraday.HttpWebRequestState<Intraday.CompanyProfile[]>();
            request.StartRequestJson(Intraday.Url + "/Data/cp?code=" + _stockID + "&isJSONStr=1", Result, "POST", "",
                                        "application/json");
        }

        /// <summary>
        /// A null array, an empty array or a null first entry leaves every control as it was. Any
        /// section whose list is null is skipped, and its controls keep what they showed before.
        /// </summary>
        private void Result(Intraday.CompanyProfile[] profiles)
        {
            if (profiles != null && profiles.Length != 0)
            {
                if (profiles[0] == null) return;
                var BackgroundPara = new System.Windows.Documents.Paragraph();
                BackgroundPara.TextAlignment = System.Windows.TextAlignment.Justify;
                // A missing background becomes an empty paragraph, so the box is cleared and does
                // not keep the previous text.
                BackgroundPara.Inlines.Add(string.IsNullOrEmpty(profiles[0].Background) ? "" : profiles[0].Background);
                var doc = new System.Windows.Documents.FlowDocument();
                doc.Blocks.Add(BackgroundPara);
                RichTextBackground.Document = doc;

                if (profiles[0].Address != null)
                {
                    // This is assigned before ItemsSource, so the SelectionChanged raised by
                    // SelectedIndex = 0 reads the new array.
                    addresses = profiles[0].Address;
                    cboAddress.ItemsSource = addresses;
                    cboAddress.DisplayMemberPath = "Label";
                    cboAddress.SelectedIndex = 0;
                    // The picker is shown only when there is more than one address. A single
                    // address still fills the fields through the selection made above.
                    if (addresses.Length > 1)
                        cboAddress.Visibility = System.Windows.Visibility.Visible;
                    else
                        cboAddress.Visibility = System.Windows.Visibility.Collapsed;
                }

                if (profiles[0].Directors != null)
                {
                    // The first entry with non-empty Text adds a suffix to the title. For example,
                    // Text "X" gives "Directors (X)". With no such entry the title is plain
                    // "Directors".
                    Intraday.CompanyProfile.CP_Data firstData = profiles[0].Directors.FirstOrDefault(item => !string.IsNullOrEmpty(item.Text));
                    string title = "Directors";
                    if (firstData != null) title += " (" + firstData.Text + ")";
                    tbDirectorsTitle.Text = title;

                    List<Intraday.CompanyProfile.CP_Data> sourceDirectors = new List<Intraday.CompanyProfile.CP_Data>();
                    // Entries are grouped by Label, and entries without a label are dropped. LINQ
                    // GroupBy keeps the order in which each label first appears, and the order of
                    // entries inside each group.
                    List<List<Intraday.CompanyProfile.CP_Data>> groupedDirectors = profiles[0].Directors.Where(item => item.Label != null).GroupBy(item => item.Label).Select(grp => grp.ToList()).ToList();
                    if (groupedDirectors != null && groupedDirectors.Count > 0)
                    {
                        for (int i = 0; i < groupedDirectors.Count; i++)
                        {
                            string sTitle = "";
                            string sValue = "";
                            // Each group becomes one row. Label goes to Text, and the values are
                            // joined with each one followed by Environment.NewLine. For example,
                            // labels P, P, D with values A, B, C give the rows (P, A newline B
                            // newline) and (D, C newline).
                            foreach (Intraday.CompanyProfile.CP_Data data in groupedDirectors[i])
                            {
                                sTitle = data.Label;
                                sValue += data.Value + Environment.NewLine;
                            }
                            sourceDirectors.Add(new Intraday.CompanyProfile.CP_Data() { Text = sTitle, Value = sValue });
                        }
                        theGridDirectors.ItemsSource = sourceDirectors;
                    }
                }
                if (profiles[0].Commissioners != null)
                {
                    // The commissioners use the same title, grouping and joining rules as the
                    // directors above.
                    Intraday.CompanyProfile.CP_Data firstData = profiles[0].Commissioners.FirstOrDefault(item => !string.IsNullOrEmpty(item.Text));
                    string title = "Commissioners";
                    if (firstData != null) title += " (" + firstData.Text + ")";
                    tbCommissionerTitle.Text = title;

                    List<Intraday.CompanyProfile.CP_Data> sourceCommissioners = new List<Intraday.CompanyProfile.CP_Data>();
                    List<List<Intraday.CompanyProfile.CP_Data>> groupedCommissioners = profiles[0].Commissioners.Where(item => item.Label != null).GroupBy(item => item.Label).Select(grp => grp.ToList()).ToList();
                    if (groupedCommissioners != null && groupedCommissioners.Count > 0)
                    {
                        for (int i = 0; i < groupedCommissioners.Count; i++)
                        {
                            string sTitle = "";
                            string sValue = "";
                            foreach (Intraday.CompanyProfile.CP_Data data in groupedCommissioners[i])
                            {
                                sTitle = data.Label;
                                sValue += data.Value + Environment.NewLine;
                            }
                            sourceCommissioners.Add(new Intraday.CompanyProfile.CP_Data() { Text = sTitle, Value = sValue });
                        }
                        theGridCommissioner.ItemsSource = sourceCommissioners;
                    }
                }

                if (profiles[0].HistoryStocks != null)
                {
                    // Only the first record whose Type contains "IPO", ignoring case, is used; a
                    // record without a Type is not one.
                    List<Intraday.CompanyProfile.CP_HistoryStocks> IPORecord = profiles[0].HistoryStocks.Where(item => (item.Type ?? "").ToUpper().Contains("IPO")).ToList();
                    if (IPORecord != null && IPORecord.Count > 0)
                    {
                        tbHistoryStocksDate.Text = string.IsNullOrEmpty(IPORecord[0].Date) ? "" : IPORecord[0].Date;
                        tbHistoryStocksPrice.Text = string.IsNullOrEmpty(IPORecord[0].IpoPrice) ? "" : IPORecord[0].IpoPrice;

                        // The share count is formatted with N0 group separators in the current
                        // culture. For example, "1500000" shows as "1,500,000" under a culture
                        // that uses commas. When the result is "0" the raw text is shown instead,
                        // so an empty field stays empty and a value that yields zero is shown as
                        // received.
                        string Share = string.IsNullOrEmpty(IPORecord[0].Shares) ? "0" : App.doubletryparse(IPORecord[0].Shares).ToString("N0");
                        if (Share == "0")
                            Share = IPORecord[0].Shares;
                        tbHistoryStocksShare.Text = Share;

                        // Total shares follow the same formatting and fallback as the share count.
                        string TotalShare = string.IsNullOrEmpty(IPORecord[0].TotalShares) ? "0" : App.doubletryparse(IPORecord[0].TotalShares).ToString("N0");
                        if (TotalShare == "0")
                            TotalShare = IPORecord[0].TotalShares;
                        tbHistoryStocksTotalShare.Text = TotalShare;
                    }
                    else
                    {
                        // With no IPO record the four fields are cleared rather than left over
                        // from the previous stock.
                        tbHistoryStocksDate.Text = "";
                        tbHistoryStocksPrice.Text = "";
                        tbHistoryStocksShare.Text = "";
                        tbHistoryStocksTotalShare.Text = "";
                    }
                }
                if (profiles[0].ShareHolder != null)
                {
                    // The shareholder and subsidiary lists are bound as received, with no
                    // grouping.
                    theGridShareHolder.ItemsSource = profiles[0].ShareHolder;
                }
                if (profiles[0].Subsidiary != null)
                {
                    theGridSubsidiary.ItemsSource = profiles[0].Subsidiary;
                }
            }
        }
        #endregion

        private void cboAddress_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, for example while the items are being
            // replaced.
            if (cboAddress.SelectedIndex < 0) return;
            int ix = cboAddress.SelectedIndex;
            // Each field may hold several entries separated by semicolons. Each semicolon becomes
            // a comma and a line break, so "a;b" shows "a," above "b".
            tbAddres.Text = string.IsNullOrEmpty(addresses[ix].Address) ? "" : addresses[ix].Address.Replace(";", "," + Environment.NewLine);
            tbPhone.Text = string.IsNullOrEmpty(addresses[ix].Phone) ? "" : addresses[ix].Phone.Replace(";", "," + Environment.NewLine);
            tbFax.Text = string.IsNullOrEmpty(addresses[ix].Fax) ? "" : addresses[ix].Fax.Replace(";", "," + Environment.NewLine);
            tbEmail.Text = string.IsNullOrEmpty(addresses[ix].Email) ? "" : addresses[ix].Email.Replace(";", "," + Environment.NewLine);
            tbWebsite.Text = string.IsNullOrEmpty(addresses[ix].Website) ? "" : addresses[ix].Website.Replace(";", "," + Environment.NewLine);
        }

        public void HideComboBox()
        {
        }

        private void cboStock_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A negative index means no row is selected, so no request is made.
            if (cboStock.SelectedIndex < 0) return;

            // The combo's ItemsSource is App.DSetTALRANIA.Stock, so the selected index points to
            // the same row there.
            _stockID = App.DSetTALRANIA.Stock[cboStock.SelectedIndex].StockID;
            Request();
        }

        /// <summary>
        /// Opens the shown website when the text is clicked. Any exception from parsing or from
        /// starting the process is swallowed.
        /// </summary>
        private void tbWebsite_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                string website = tbWebsite.Text.Trim();
                Uri uri;
                if (!Uri.TryCreate(website, UriKind.Absolute, out uri))
                    Uri.TryCreate("http://" + website, UriKind.Absolute, out uri);
                // uri stays null when both parses fail. Other schemes such as file or mailto are
                // never started.
                if (uri != null && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                    System.Diagnostics.Process.Start(uri.AbsoluteUri);
            }
            catch { }
        }
    }
}
