using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TALRANIA.Net.Data;
using TALRANIA.ProtocolFraming.IqpFraming;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Top 20 Stocks window: one IQP top-20 ranking at a time (frequency, volume, value,
    /// gainers or losers), asked for with RequestTop20FrameData and shown from the Top20 rows
    /// that OnTop20Data brings.
    /// </summary>
    public partial class Top20Stocks : Window
    {
        // In the order of the cboType items.
        private static readonly EnumTop20Type[] Types =
        {
            EnumTop20Type.Top20FrequecyRG, EnumTop20Type.Top20VolumeRG, EnumTop20Type.Top20ValueRG,
            EnumTop20Type.Top20GainerRG, EnumTop20Type.Top20LoserRG
        };
        private static readonly string[] ValueHeaders = { "Frequency", "Volume", "Value", "% Change", "% Change" };

        private readonly DataTable dt = new DataTable();

        public Top20Stocks()
        {
            InitializeComponent();
            foreach (string column in new[] { "Rank", "Code", "Name", "Value" })
                dt.Columns.Add(column, typeof(string));
            theGrid.ItemsSource = dt.DefaultView;
        }

        private EnumTop20Type SelectedType => Types[Math.Max(cboType.SelectedIndex, 0)];

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;
            App.DSetTALRANIA.OnTop20Data += DSetTALRANIA_OnTop20Data;
            // Selecting the first type shows what Top20 already holds of it and asks for it.
            cboType.SelectedIndex = 0;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (App.DSetTALRANIA != null) App.DSetTALRANIA.OnTop20Data -= DSetTALRANIA_OnTop20Data;
        }

        private void cboType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (App.DSetTALRANIA == null || cboType.SelectedIndex < 0) return;
            dgValue.Header = ValueHeaders[cboType.SelectedIndex];
            string type = ((char)SelectedType).ToString();
            Show(App.DSetTALRANIA.Top20.Where(r => r.Top20Type == type).OrderBy(r => r.Rank));
            MarketScreens.RequestTop20(SelectedType);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            MarketScreens.RequestTop20(SelectedType);
        }

        private void DSetTALRANIA_OnTop20Data(object sender, Top20DataEventArgs e)
        {
            if (e == null || e.Top20Type != ((char)SelectedType).ToString()) return;
            Show(e.Top20DataRows);
        }

        private void Show(IEnumerable<S21DSet.Top20Row> rows)
        {
            // Gainers and losers are ranked by percent change, the others by a count or amount.
            string format = SelectedType == EnumTop20Type.Top20GainerRG || SelectedType == EnumTop20Type.Top20LoserRG ? "N2" : "N0";
            dt.Rows.Clear();
            foreach (S21DSet.Top20Row row in rows)
            {
                S21DSet.StockRow stock = App.DSetTALRANIA.Stock.FindByStockID(row.Code);
                dt.Rows.Add(row.Rank.ToString(), row.Code, stock != null ? stock.StockName : "", row.Value.ToString(format));
            }
        }
    }
}
