/*
 * Shows a scrolling live-trade tape in a grid backed by a fixed-size DataTable that is reused as a
 * ring buffer. Resize sizes the table to the control's height and binds it to the grid. Each
 * incoming live-trade event is then written row by row over the oldest entry, and the newest row
 * is marked for highlighting. When the All option is not checked, a trade is kept only if its code
 * is in ListStock, which the sector and sub-industry selectors rebuild by querying the stock
 * table. Loaded subscribes to the live-trade event and Unloaded unsubscribes.
 */
using TALRANIA.Net.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace TALRANIA.Net.Wpf
{
    public partial class LivetradeLayout : UserControl
    {
        /// <summary>
        /// Stopped on unload; its Tick handler drains tmpLive.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        DataTable dt = new DataTable();
        /// <summary>
        /// Count is the index of the next row to overwrite and last is the row written most
        /// recently; both stay in 0..MaxRow-1.
        /// </summary>
        int Count = 0;
        int last = 0;
        int MaxRow = 0;
        List<S21DSet.LiveTradeEventArgs> tmpLive = new List<S21DSet.LiveTradeEventArgs>();
        /// <summary>
        /// Stock codes that pass the current sector or sub-industry filter.
        /// </summary>
        List<string> ListStock = new List<string>();
        public LivetradeLayout()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Turns a time such as "093015" into "09:30:15". Strings shorter than six characters come
        /// back unchanged, and characters past the sixth are dropped.
        /// </summary>
        private string ParseTime(string source)
        {
            if (source.Length < 6) return source;
            StringBuilder sb = new StringBuilder();
            sb.Append(source.Substring(0, 2));
            sb.Append(":");
            sb.Append(source.Substring(2, 2));
            sb.Append(":");
            sb.Append(source.Substring(4, 2));
            return sb.ToString();
        }
        /// <summary>
        /// Makes a value usable inside a quoted DataTable.Select LIKE pattern. The characters [, ],
        /// * and % are wrapped in brackets so they match literally, and a single quote is doubled
        /// so it does not end the string. For example, "A*B's" becomes "A[*]B''s".
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (value == null) return string.Empty;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '[' || c == ']' || c == '*' || c == '%') sb.Append('[').Append(c).Append(']');
                else if (c == '\'') sb.Append("''");
                else sb.Append(c);
            }
            return sb.ToString();
        }
        private void Resize()
        {
            // Rows are 16 px high, and one row's height is left for the header. For example, 400
            // px gives 25 - 1 = 24 rows. There is always at least one row, however small the
            // control. The rows of an earlier load are dropped first, and last with them.
            MaxRow = Math.Max(1, (int)(this.ActualHeight / 16) - 1);
            dt.Rows.Clear();
            last = 0;
            dt.Columns.Clear();
            dt.Columns.Add("Time", typeof(string));
            dt.Columns.Add("Stock", typeof(string));
            dt.Columns.Add("Price", typeof(string));
            dt.Columns.Add("Lot", typeof(string));
            dt.Columns.Add("BuySide", typeof(string));
            dt.Columns.Add("Buyer", typeof(string));
            dt.Columns.Add("Seller", typeof(string));
            dt.Columns.Add("SellSide", typeof(string));
            dt.Columns.Add("Change", typeof(string));
            dt.Columns.Add("PriceColor", typeof(string));
            dt.Columns.Add("RowColor", typeof(string));

            TheGrids.ItemsSource = dt.DefaultView;

            for (int i = 0; i < MaxRow; i++)
            {
                // Nine values for eleven columns, so PriceColor and RowColor keep their column
                // defaults.
                dt.Rows.Add(new object[] { "", "", "", "", "", "", "", "", "" });
            }
            dt.Rows[last]["RowColor"] = "";
            Count = 0;
            last = 0;
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribing here and unsubscribing in Unloaded keeps the handler attached only while
            // the control is loaded.
            if (App.DSetTALRANIA != null) App.DSetTALRANIA.OnOneDataLiveTrade += DSetTALRANIA_OnOneDataLiveTrade;
            App.InterestingLivetrade();

            cboSectors.ItemsSource = App.ListSector;
            // Setting SelectedIndex raises SelectionChanged, which rebuilds ListStock for the
            // first sector.
            cboSectors.SelectedIndex = 0;

            Remarks2.ListSubIndustry_Init();
            cboSub.ItemsSource = Remarks2.ListSubIndustry;
            cboSub.DisplayMemberPath = "Value";
            cboSub.SelectedValuePath = "Id";
            cboSub.SelectedIndex = 0;
            cboSub.Text = "Oil & Gas Production & Refinery";

            // Runs on Loaded, when ActualHeight holds the laid-out height that MaxRow is derived
            // from.
            Resize();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            App.DeinterestingLivetrade();
            dispatcherTimer.Stop();
            if (App.DSetTALRANIA != null) App.DSetTALRANIA.OnOneDataLiveTrade -= DSetTALRANIA_OnOneDataLiveTrade;
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Only the n events present now are drawn and removed; any added meanwhile wait for
            // the next tick. A drawing failure is swallowed, and the n items are still removed.
            int n = tmpLive.Count;
            if (n <= 0) return;
            try
            {
                for (int i = 0; i < n; i++)
                {
                    drawLiveTradeData(tmpLive[i]);
                }
            }
            catch { }
            tmpLive.RemoveRange(0, n);
        }
        private void drawLiveTradeData(S21DSet.LiveTradeEventArgs e)
        {
            // Invoke runs the body on the control's UI thread, so the bound DataTable is written
            // from that thread even when the event is raised on another one.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                for (int i = 0; i < e.FrameCount; i++)
                {
                    // With All unchecked, a trade whose code is not in ListStock is skipped and
                    // uses no row.
                    if (!rbAll.IsChecked.Value)
                    { 
                        if (!ListStock.Contains(e.FrameData[i].Code)) continue;
                    }
                    double lotSize = App.GetStockLotSize(e.FrameData[i].Code);
                    double close = App.GetClosePrice(e.FrameData[i].Code);

                    // Clears the highlight from the previous newest row before this row takes it.
                    dt.Rows[last]["RowColor"] = "";
                    dt.Rows[Count]["Time"] = ParseTime(e.FrameData[i].TradeData.Time);
                    dt.Rows[Count]["Stock"] = e.FrameData[i].Code;
                    dt.Rows[Count]["Price"] = App.doubletryparse(e.FrameData[i].TradeData.Price).ToString("N0");
                    // Volume is shown in lots: 500 shares with a lot size of 100 gives 5.
                    dt.Rows[Count]["Lot"] = (App.doubletryparse(e.FrameData[i].TradeData.Volume) / lotSize).ToString("N0");
                    dt.Rows[Count]["BuySide"] = e.FrameData[i].TradeData.BuyerType;
                    dt.Rows[Count]["Buyer"] = e.FrameData[i].TradeData.Buyer;
                    dt.Rows[Count]["Seller"] = e.FrameData[i].TradeData.Seller;
                    dt.Rows[Count]["SellSide"] = e.FrameData[i].TradeData.SellerType;

                    var pcolor = "Yellow";

                    double gainloss = App.doubletryparse(e.FrameData[i].TradeData.Change);

                    if (gainloss > 0) pcolor = "Lime";
                    else if (gainloss < 0) pcolor = "Red";
                    double pgainloss = 0;
                    // The percent change is taken against the close price: a change of 50 on a
                    // close of 1000 gives 50 / 1000 * 100 = 5.00%. Without a positive close it
                    // stays 0.
                    if (close > 0) pgainloss = gainloss / close * 100;
                    dt.Rows[Count]["Change"] = gainloss.ToString("N0") + " (" + pgainloss.ToString("N2") + "%)";

                    dt.Rows[Count]["PriceColor"] = pcolor;
                    dt.Rows[Count]["RowColor"] = "HL";
                    last = Count;
                    Count++;
                    // Wraps back to the top, so with MaxRow 3 the rows are written 0, 1, 2, 0, and
                    // the oldest row is overwritten each time.
                    if (Count >= MaxRow) Count = 0;
                }
            }));
        }
        private void DSetTALRANIA_OnOneDataLiveTrade(object sender, S21DSet.LiveTradeEventArgs e)
        {
            // Null events are ignored.
            if (e == null) return;
            drawLiveTradeData(e);
        }
        private void TheGrids_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marks the wheel event handled so the grid does not scroll itself, then raises a
            // fresh MouseWheel event on the grid's parent so the enclosing element scrolls
            // instead.
            if (!e.Handled)
            {
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                eventArg.Source = sender;
                var parent = ((Control)sender).Parent as UIElement;
                parent?.RaiseEvent(eventArg);
            }
        }
        private void GetDataSectors()
        {
            string key = App.ListSector[cboSectors.SelectedIndex];
            // Matches every stock whose SectorID contains the selected sector text and appends its
            // code; the caller clears ListStock first.
            S21DSet.StockRow[] stock = (S21DSet.StockRow[])App.DSetTALRANIA.Stock.Select("SectorID LIKE '%" + EscapeFilterValue(key) + "%'");
            if (stock != null)
            {
                if (stock.Length > 0)
                {
                    foreach (var m in stock)
                    {
                        ListStock.Add(m.StockID);
                    }
                }
            }
        }
        private void GetDataSub()
        {
            // Same lookup as GetDataSectors, but it searches the Remarks2 column for the selected
            // sub-industry Id.
            string key = cboSub.SelectedValue.ToString();
            S21DSet.StockRow[] stock = (S21DSet.StockRow[])App.DSetTALRANIA.Stock.Select("Remarks2 LIKE '%" + EscapeFilterValue(key) + "%'");
            if (stock != null)
            {
                if (stock.Length > 0)
                {
                    foreach (var m in stock)
                    {
                        ListStock.Add(m.StockID);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both radio buttons and both combo boxes. ListStock is emptied, then refilled
        /// from whichever of sector or sub-industry is checked; if neither is checked, it stays
        /// empty.
        /// </summary>
        private void rbSector_Checked(object sender, RoutedEventArgs e)
        {
            ListStock.Clear();
            // These events can fire while the XAML is still loading, before the radio-button
            // fields are set.
            if (rbSector == null) return;
            if (rbSub == null) return;

            if (rbSector.IsChecked.Value) GetDataSectors();
            else if (rbSub.IsChecked.Value) GetDataSub();
        }

        private void cboSectors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            rbSector_Checked(sender, e);
        }

        private void cboSub_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            rbSector_Checked(sender, e);
        }
    }
}
