/*
 * Shows the broker top-20 ranking as rows of rank, code, broker name and value. On load, the
 * window fills the grid from the Top20 rows it already holds for the broker type. It then
 * subscribes to OnTop20Data and asks for a fresh list. Each matching event, including the reply to
 * Refresh, rebuilds the whole table. The subscription is removed when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using TALRANIA.Net.Data;
using TALRANIA.ProtocolFraming.IqpFraming;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Top 20 Brokers window: the IQP broker ranking (Top20BrokerRG), asked for with
    /// RequestTop20FrameData and shown from the Top20 rows that OnTop20Data brings; the name of
    /// each broker id comes from the Broker table.
    /// </summary>
    public partial class Top20Brokers : Window
    {
        /// <summary>
        /// The Top20Type text that the rows carry: the enum's character 'B' as a one-character
        /// string. It picks broker rows out of Top20 and out of incoming events.
        /// </summary>
        private static readonly string BrokerType = ((char)EnumTop20Type.Top20BrokerRG).ToString();

        private readonly DataTable dt = new DataTable();

        public Top20Brokers()
        {
            InitializeComponent();
            foreach (string column in new[] { "Rank", "Code", "Name", "Value" })
                dt.Columns.Add(column, typeof(string));
            theGrid.ItemsSource = dt.DefaultView;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.DSetTALRANIA == null) return;
            // The subscription comes before the request below so that the reply cannot arrive
            // unseen. App.DSetTALRANIA is shared, so Window_Closed must remove this handler.
            App.DSetTALRANIA.OnTop20Data += DSetTALRANIA_OnTop20Data;
            Show(App.DSetTALRANIA.Top20.Where(r => r.Top20Type == BrokerType).OrderBy(r => r.Rank));
            MarketScreens.RequestTop20(EnumTop20Type.Top20BrokerRG);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (App.DSetTALRANIA != null) App.DSetTALRANIA.OnTop20Data -= DSetTALRANIA_OnTop20Data;
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            MarketScreens.RequestTop20(EnumTop20Type.Top20BrokerRG);
        }

        private void DSetTALRANIA_OnTop20Data(object sender, Top20DataEventArgs e)
        {
            if (e == null || e.Top20Type != BrokerType) return;
            Show(e.Top20DataRows);
        }

        private void Show(IEnumerable<S21DSet.Top20Row> rows)
        {
            dt.Rows.Clear();
            foreach (S21DSet.Top20Row row in rows)
            {
                // A code that is missing from Broker gives null and an empty name. Value uses N0,
                // so 1234567 shows as "1,234,567" where the culture groups digits with commas.
                S21DSet.BrokerRow broker = (S21DSet.BrokerRow)App.DSetTALRANIA.Broker.Rows.Find(row.Code);
                dt.Rows.Add(row.Rank.ToString(), row.Code, broker != null ? broker.BrokerName : "", row.Value.ToString("N0"));
            }
        }
    }
}
