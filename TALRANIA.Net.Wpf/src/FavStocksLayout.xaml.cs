/*
 * Builds the favorites grid from the saved file once per load and writes it back after every add
 * or remove. The loaded flag pairs UserControl_Loaded with UserControl_Unloaded, so the
 * App.FavStock count and the change handler are each taken and given back once. Codes typed into
 * the stock box must exist in the Stock table; codes read from the file are not checked against
 * it.
 */
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TALRANIA.Net.Data;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Favorite stocks: the codes the user keeps (saved in FavStock.txt, comma separated), each
    /// subscribed with App.RequestStockQuote and shown with its Quote row, rewritten on
    /// OnQuoteDataChanged. App.FavStock counts the loaded lists, so MainWindow opens one only.
    /// </summary>
    public partial class FavStocksLayout : UserControl
    {
        private const string FileName = "FavStock.txt";
        private readonly DataTable dt = MarketScreens.NewStockQuoteTable();
        /// <summary>
        /// WPF can raise Loaded and Unloaded more than once for a control, so this flag keeps the
        /// count and the handler balanced.
        /// </summary>
        private bool loaded;

        public FavStocksLayout()
        {
            InitializeComponent();
            theGrid.ItemsSource = dt.DefaultView;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (loaded) return;
            loaded = true;
            // Counted before the data set check, so the list counts as open even with no data.
            // Unloaded still gives the count back, since loaded is already set.
            App.FavStock++;
            if (App.DSetTALRANIA == null) return;

            cboStock.ItemsSource = App.DSetTALRANIA.Stock;
            cboStock.DisplayMemberPath = "StockID";
            App.DSetTALRANIA.OnQuoteDataChanged += DSetTALRANIA_OnQuoteDataChanged;

            string saved = "";
            try
            {
                saved = App.LoadData(FileName);
            }
            catch { } // LoadData lets read errors through; an unreadable file is an empty list.
            // Rows are rebuilt from the file on each load, so a reload after Unloaded shows the
            // saved list again.
            dt.Rows.Clear();
            foreach (string part in saved.Split(','))
            {
                // " bbca, ,tlkm" gives BBCA and TLKM; blank parts are skipped.
                string code = part.Trim().ToUpper();
                if (code == "") continue;
                MarketScreens.AddStock(dt, code);
                App.RequestStockQuote(code);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!loaded) return;
            loaded = false;
            App.FavStock--;
            if (App.DSetTALRANIA != null) App.DSetTALRANIA.OnQuoteDataChanged -= DSetTALRANIA_OnQuoteDataChanged;
        }

        private void DSetTALRANIA_OnQuoteDataChanged(object sender, QuoteDataEventArgs e)
        {
            MarketScreens.Refresh(dt, e);
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;
            string code = cboStock.Text.Trim().ToUpper();
            // Blank input and codes already listed are ignored. Rows.Find relies on the table's
            // key on Code.
            if (code == "" || dt.Rows.Find(code) != null) return;
            if (App.DSetTALRANIA.Stock.FindByStockID(code) == null)
            {
                App.Message("Favorite Stocks", "Security Not Valid!!!");
                return;
            }
            MarketScreens.AddStock(dt, code);
            App.RequestStockQuote(code);
            Save();
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (!(theGrid.SelectedItem is DataRowView view)) return;
            dt.Rows.Remove(view.Row);
            Save();
        }

        private void cboStock_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                btnAdd_Click(sender, e);
        }

        private void Save()
        {
            // Writes the codes in row order, for example BBCA,TLKM. An empty list writes an empty
            // string, which loads back as no rows.
            App.SaveData(FileName, string.Join(",", dt.Rows.Cast<DataRow>().Select(r => (string)r["Code"])));
        }
    }
}
