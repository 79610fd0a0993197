using System;
using System.Data;
using System.Windows;
using TALRANIA.Net.Data;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The IDX Acceleration Board window: the stocks whose SectorID holds "ACX" (the filter
    /// LivetradeLayout and OrderMatrix use), each subscribed with App.RequestStockQuote and
    /// rewritten on OnQuoteDataChanged.
    /// </summary>
    public partial class IDXAcccelStocks : Window
    {
        private readonly DataTable dt = MarketScreens.NewStockQuoteTable();

        public IDXAcccelStocks()
        {
            InitializeComponent();
            theGrid.ItemsSource = dt.DefaultView;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;
            App.DSetTALRANIA.OnQuoteDataChanged += DSetTALRANIA_OnQuoteDataChanged;
            foreach (S21DSet.StockRow stock in App.DSetTALRANIA.Stock.Select("SectorID LIKE '%ACX%'", "StockID"))
            {
                MarketScreens.AddStock(dt, stock.StockID);
                App.RequestStockQuote(stock.StockID);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (App.DSetTALRANIA != null) App.DSetTALRANIA.OnQuoteDataChanged -= DSetTALRANIA_OnQuoteDataChanged;
        }

        private void DSetTALRANIA_OnQuoteDataChanged(object sender, QuoteDataEventArgs e)
        {
            MarketScreens.Refresh(dt, e);
        }
    }
}
