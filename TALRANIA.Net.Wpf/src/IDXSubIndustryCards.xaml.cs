/*
 * Lists the stocks of one chosen sub-industry with live quotes. Window_Loaded subscribes to quote
 * changes and fills the combo. Picking an entry clears the table, adds each matching stock and
 * requests its quote. Each quote batch then rewrites the rows it names, and Window_Closed removes
 * the subscription.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using TALRANIA.Net.Data;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The IDX Sub Industry Cards window: a sub-industry from Remarks2.ListSubIndustry and the
    /// stocks whose Remarks2 holds its id (the filter of LivetradeLayout.GetDataSub), each
    /// subscribed with App.RequestStockQuote and rewritten on OnQuoteDataChanged.
    /// </summary>
    public partial class IDXSubIndustryCards : Window
    {
        private readonly DataTable dt = MarketScreens.NewStockQuoteTable();

        public IDXSubIndustryCards()
        {
            InitializeComponent();
            theGrid.ItemsSource = dt.DefaultView;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;
            App.DSetTALRANIA.OnQuoteDataChanged += DSetTALRANIA_OnQuoteDataChanged;

            Remarks2.ListSubIndustry_Init();
            cboSub.ItemsSource = Remarks2.ListSubIndustry;
            cboSub.DisplayMemberPath = "Value";
            cboSub.SelectedValuePath = "Id";
            // Setting the index raises SelectionChanged, so the first sub-industry's stocks load
            // at once; it must follow the ItemsSource and path settings.
            cboSub.SelectedIndex = 0;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (App.DSetTALRANIA != null) App.DSetTALRANIA.OnQuoteDataChanged -= DSetTALRANIA_OnQuoteDataChanged;
        }

        private void cboSub_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (App.DSetTALRANIA == null || cboSub.SelectedValue == null) return;
            // Escaped so a quote, bracket, '*' or '%' in the id cannot break or widen the LIKE
            // filter.
            string id = MarketScreens.EscapeLike(cboSub.SelectedValue.ToString());
            // Rows of the previous sub-industry are removed first; without this they would stay,
            // since AddStock keeps codes already present.
            dt.Rows.Clear();
            foreach (S21DSet.StockRow stock in App.DSetTALRANIA.Stock.Select("Remarks2 LIKE '%" + id + "%'", "StockID"))
            {
                MarketScreens.AddStock(dt, stock.StockID);
                App.RequestStockQuote(stock.StockID);
            }
        }

        private void DSetTALRANIA_OnQuoteDataChanged(object sender, QuoteDataEventArgs e)
        {
            MarketScreens.Refresh(dt, e);
        }
    }
}
