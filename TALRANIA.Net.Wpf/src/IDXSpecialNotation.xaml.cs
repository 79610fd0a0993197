using System.Data;
using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The IDX Special Notation window: the stocks with special-notation letters (Notifikasi) and
    /// what the letters mean (NotifikasiDetail), both worked out from Remarks2 when the stock list
    /// arrives.
    /// </summary>
    public partial class IDXSpecialNotation : Window
    {
        public IDXSpecialNotation()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;
            theGrid.ItemsSource = new DataView(App.DSetTALRANIA.Stock, "Notifikasi <> ''", "StockID", DataViewRowState.CurrentRows);
        }
    }
}
