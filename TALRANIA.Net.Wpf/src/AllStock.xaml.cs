/*
 * Binds a StockID-sorted view of the Stock table to the upper grid and a one-row quote table to
 * the lower one. Loading attaches the change handler and closing detaches it. Search narrows the
 * view, and a selection swaps the quote row and subscribes its code.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using TALRANIA.Net.Data;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The All Stock window: the Stock rows, filtered by the search box; choosing one subscribes it
    /// with App.Subscribe and shows its Quote row below, rewritten on OnQuoteDataChanged.
    /// </summary>
    public partial class AllStock : Window
    {
        /// <summary>
        /// Null until Window_Loaded finds the data set, so searching before then changes nothing.
        /// </summary>
        private DataView stocks;
        private readonly DataTable quote = MarketScreens.NewStockQuoteTable();

        public AllStock()
        {
            InitializeComponent();
            gridQuote.ItemsSource = quote.DefaultView;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;
            App.DSetTALRANIA.OnQuoteDataChanged += DSetTALRANIA_OnQuoteDataChanged;
            stocks = new DataView(App.DSetTALRANIA.Stock) { Sort = "StockID" };
            gridStock.ItemsSource = stocks;
            txtSearch.Focus();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (App.DSetTALRANIA != null) App.DSetTALRANIA.OnQuoteDataChanged -= DSetTALRANIA_OnQuoteDataChanged;
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (stocks == null) return;
            string key = MarketScreens.EscapeLike(txtSearch.Text.Trim());
            // The ID must start with the key, while the name need only contain it. For example,
            // "BB" keeps ID BBCA and any name holding "bb". An empty key removes the filter.
            stocks.RowFilter = key == "" ? "" : "StockID LIKE '" + key + "%' OR StockName LIKE '%" + key + "%'";
        }

        private void gridStock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(gridStock.SelectedItem is DataRowView view)) return;
            string code = ((S21DSet.StockRow)view.Row).StockID;
            // Selecting the stock already shown returns here, so it is not subscribed twice.
            if (quote.Rows.Count > 0 && (string)quote.Rows[0]["Code"] == code) return;

            quote.Rows.Clear();
            MarketScreens.AddStock(quote, code);
            App.Subscribe(code);
        }

        private void DSetTALRANIA_OnQuoteDataChanged(object sender, QuoteDataEventArgs e)
        {
            MarketScreens.Refresh(quote, e);
        }
    }
}
