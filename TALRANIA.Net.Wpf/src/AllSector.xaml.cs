/*
 * Keeps a local table of formatted strings for the index codes, plus the list of codes it
 * subscribed. Window_Loaded builds both from App.ListSector and the Quote table before sending any
 * request. The change handler finds rows by their Code key and refills them with Fill.
 * Window_Closed detaches the handler and uses the same list to drop subscriptions through
 * IqpInfoComm.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using TALRANIA.Net.Data;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Index window: the index rows App.LocalIndexsLoader puts in Quote (StockView
    /// "AllSector", in ListSector order), each subscribed with App.RequestIndexQuote and
    /// rewritten when OnQuoteDataChanged names it.
    /// </summary>
    public partial class AllSector : Window
    {
        /// <summary>
        /// Every column is a string, so Fill formats the numbers. The Code key lets Rows.Find
        /// locate a row from a code named in the change event.
        /// </summary>
        private readonly DataTable dt = new DataTable();
        /// <summary>
        /// Holds exactly the codes added as rows, in ListSector order, so closing unsubscribes only
        /// what loading subscribed.
        /// </summary>
        private readonly List<string> codes = new List<string>();

        public AllSector()
        {
            InitializeComponent();
            foreach (string column in new[] { "Code", "Name", "Last", "Change", "Percent", "Open", "High", "Low", "Volume", "Value", "Freq", "PriceColor" })
                dt.Columns.Add(column, typeof(string));
            dt.PrimaryKey = new[] { dt.Columns["Code"] };
            theGrid.ItemsSource = dt.DefaultView;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Without the data set no row is added and codes stays empty, so closing sends
            // nothing.
            if (App.DSetTALRANIA == null) return;
            App.DSetTALRANIA.OnQuoteDataChanged += DSetTALRANIA_OnQuoteDataChanged;

            foreach (string code in App.ListSector)
            {
                S21DSet.QuoteRow quote = App.DSetTALRANIA.Quote.FindByCode(code);
                // Codes with no Quote row, or whose StockView is not "AllSector", get no row and
                // no request.
                if (quote == null || quote.StockView != "AllSector") continue;
                DataRow row = dt.NewRow();
                row["Code"] = code;
                dt.Rows.Add(row);
                Fill(row, quote);
                codes.Add(code);
            }
            foreach (string code in codes)
                App.RequestIndexQuote(code, "");
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (App.DSetTALRANIA != null) App.DSetTALRANIA.OnQuoteDataChanged -= DSetTALRANIA_OnQuoteDataChanged;
            if (App.IqpInfoComm == null) return;
            // MainWindow keeps COMPOSITE for its index strip, so only the others are dropped.
            foreach (string code in codes)
            {
                if (code != "COMPOSITE")
                    App.IqpInfoComm.DeinterestingOnQuote(code);
            }
        }

        private void DSetTALRANIA_OnQuoteDataChanged(object sender, QuoteDataEventArgs e)
        {
            // Codes in the event that have no row here, or no Quote row, are passed over.
            if (e == null || e.CodeList == null) return;
            foreach (string code in e.CodeList)
            {
                DataRow row = dt.Rows.Find(code);
                S21DSet.QuoteRow quote = App.DSetTALRANIA.Quote.FindByCode(code);
                if (row != null && quote != null) Fill(row, quote);
            }
        }

        private static void Fill(DataRow row, S21DSet.QuoteRow quote)
        {
            row["Name"] = quote.Name;
            // N2 gives two decimals with group separators, so 7123.456 shows as 7,123.46 in an
            // en-US culture. The counts below use N0, so 1500000 shows as 1,500,000.
            row["Last"] = quote.LastIndex.ToString("N2");
            row["Change"] = quote.IndexChange.ToString("N2");
            row["Percent"] = quote.PercentChange.ToString("N2");
            row["Open"] = quote.OpenIndex.ToString("N2");
            row["High"] = quote.HighIndex.ToString("N2");
            row["Low"] = quote.LowIndex.ToString("N2");
            row["Volume"] = quote.TradableVolume.ToString("N0");
            row["Value"] = quote.TradableValue.ToString("N0");
            row["Freq"] = quote.TotalFrequency.ToString("N0");
            row["PriceColor"] = MarketScreens.ChangeColor(quote.IndexChange);
        }
    }
}
