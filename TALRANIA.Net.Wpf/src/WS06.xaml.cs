/*
 * Hosts a workspace of MDI child windows inside Container and keeps their layout between loads. On
 * Unloaded, each child's name, position, size and, for OrderBook and StockBook windows, last
 * viewed stock code go into Item records, which are serialized to JSON with Newtonsoft.Json and
 * saved through App.SaveData under WS_Name. On Loaded, LoadJson reads that text back and OpenForm
 * rebuilds each window, with LoadDefault used when the text is empty or cannot be processed. The
 * public Open methods each build one child with a fixed size, fill its content and add it to
 * Container. The App.CloseForm handler is attached only while the control is loaded, so other
 * parts of the app can close a child by setting App.FormName.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Lordetec;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Interaction logic for WS06.xaml
    /// </summary>
    public partial class WS06 : UserControl
    {
        public WS06()
        {
            InitializeComponent();
        }

        #region workspace json

        /// <summary>
        /// Key passed to both App.SaveData and App.LoadData. It is a public field read at load
        /// time, so setting it before the control loads selects which saved layout is used.
        /// </summary>
        public string WS_Name = "WS06.txt";
        /// <summary>
        /// Records from the last save or load. Unloaded clears and refills it, and LoadJson
        /// replaces it with the deserialized list.
        /// </summary>
        private List<Item> items = new List<Item>();
        /// <summary>
        /// One saved window. Json.NET writes and reads its public fields by name, so renaming a
        /// field makes older saved text load with that field left at its default value. Form holds
        /// the child's Name, which OpenForm switches on to pick the content.
        /// </summary>
        private class Item
        {
            public string Form;
            public string Code;
            public double Top;
            public double Left;
            public double Height;
            public double Width;
            public double HeightOrderBook;
        }

        /// <summary>
        /// Walks Container.Children in order, so the saved array and the reload keep the same
        /// window order. The foreach casts every child to MdiChild, so any other element type in
        /// Container would throw an InvalidCastException here.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Cleared first so records from the earlier load or a previous unload are not saved a
            // second time.
            items.Clear();

            foreach (WPF.MDI.MdiChild item in Container.Children)
            {
                // Stays empty for every window other than OrderBook and StockBook, so their saved
                // Code is "".
                string strCode = "";

                Item u = new Item();
                u.Form = item.Name;
                u.Top = item.Position.Y;
                u.Left = item.Position.X;
                u.Height = item.Height;
                u.Width = item.Width;
                u.HeightOrderBook = 0;

                if (item.Name == "OrderBook")
                {
                    // The cast relies on children named OrderBook always holding an
                    // OrderBookLayout, as OpenOrderbook and OpenForm set up.
                    OrderBookLayout ob = (OrderBookLayout)item.Content;
                    strCode = ob.GetLastStock();
                }
                else if (item.Name == "StockBook")
                {
                    ComboLayout sb = (ComboLayout)item.Content;
                    strCode = sb.GetLastStock();
                }

                u.Code = strCode;

                items.Add(u);
            }

            // Saved as a JSON array. LoadJson reads the same array back as a List<Item>.
            string strListItems = JsonConvert.SerializeObject(items.ToArray());
            App.SaveData(WS_Name, strListItems);

            // Pairs with the subscription in UserControl_Loaded, so each load and unload cycle
            // adds and removes one handler.
            App.CloseForm -= App_CloseForm;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The saved windows are rebuilt before the close handler is attached.
            LoadJson();
            App.CloseForm += App_CloseForm;
        }

        /// <summary>
        /// Closes the first child whose Name equals App.FormName. Names can repeat, as with the six
        /// OrderBook children of the default layout, so only the first match in Children order is
        /// closed.
        /// </summary>
        private void App_CloseForm(object sender, EventArgs e)
        {
            foreach (WPF.MDI.MdiChild child in Container.Children)
            {
                if (child.Name == App.FormName)
                {
                    child.Close();
                    break;
                }
            }

            // Reset whether or not a child matched, so the same name is not acted on again.
            App.FormName = "";
        }

        /// <summary>
        /// Null or empty text gives the default layout. Any exception from deserializing or from
        /// OpenForm is caught and also leads to LoadDefault. Windows opened before the exception
        /// stay in Container, so the default windows are added alongside them. Text that is the
        /// JSON literal null deserializes to a null list, items.Count then throws, and the catch
        /// runs LoadDefault.
        /// </summary>
        private void LoadJson()
        {
            string strListItems = App.LoadData(WS_Name);

            if (!string.IsNullOrEmpty(strListItems))
            {
                try
                {
                    items = JsonConvert.DeserializeObject<List<Item>>(strListItems);

                    if (items.Count > 0)
                        foreach (Item item in items)
                            OpenForm(item);
                }
                catch
                {
                    LoadDefault();
                }
            }
            else
            {
                LoadDefault();
            }
        }

        /// <summary>
        /// Lays out six order books and one live trade window, used when no saved layout can be
        /// restored.
        /// </summary>
        private void LoadDefault()
        {
            string[] codes = { "AALI", "ASII", "BBCA", "TLKM", "BBRI", "GGRM" };

            // Builds a 3 by 2 grid of 325 x 340 order books, the same size OpenOrderbook uses, so
            // the tiles touch. With i = 0..2, x = 0, 325 and 650. The top row uses codes[0..2] and the
            // bottom row, at y = 340, uses codes[3..5].
            for (int i = 0; i <= 2; i++)
            {
                OpenOrderbook(i * 325, 0, codes[i]);
                OpenOrderbook(i * 325, 340, codes[i + 3]);
            }

            // 975 is 3 × 325, the right edge of the order book grid, so the live trade window sits
            // beside it. OpenLivetrade can skip it depending on App.interestLivetrade.
            OpenLivetrade(975, 0);
        }

        /// <summary>
        /// Rebuilds one saved window. Size and position come from the saved record rather than from
        /// the fixed sizes the Open methods use. The saved Code is used only by OrderBook and
        /// StockBook. Browser windows always start on COMPOSITE or their fixed page, whatever was
        /// saved. Unlike OpenLivetrade, the Livetrade case does not check App.interestLivetrade.
        /// </summary>
        private void OpenForm(Item item)
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = item.Width;
            child.Height = item.Height;
            // Left and Top were saved from Position.X and Position.Y, so this restores the same
            // point.
            child.Position = new Point(item.Left, item.Top);
            child.Name = item.Form;
            child.Title = item.Form;

            // The saved Form value is the child's Name. A name that matches no case here, such as
            // QuickOrderMini, is still added with its saved size and position but has no Content.
            switch (item.Form)
            {
                case "OrderBook":
                    child.Content = new OrderBookLayout();
                    OrderBookLayout ob = (OrderBookLayout)child.Content;
                    // Uses the same "RG" argument as OpenOrderbook, so a restored order book loads
                    // the same way as a new one.
                    ob.GetData(item.Code, "RG");
                    break;
                case "StockBook":
                    child.Content = new ComboLayout();
                    ComboLayout sb = (ComboLayout)child.Content;
                    sb.GetData(item.Code, "RG");
                    break;
                case "Livetrade":
                    child.Content = new LivetradeLayout();
                    break;
                case "OrderList":
                    child.Content = new OrderListLayaout();
                    // Only the restored order list is left-aligned. OpenOrderList does not set
                    // HorizontalAlignment.
                    child.HorizontalAlignment = HorizontalAlignment.Left;

                    OrderListLayaout ol = (OrderListLayaout)child.Content;
                    ol.Show();
                    break;
                case "TradeList":
                    child.Content = new TradeListLayout();
                    break;
                case "FavoriteStock":
                    child.Content = new FavStocksLayout();
                    break;
                case "Portfolio":
                    child.Content = new PortfolioLayout();
                    break;
                case "QuickOrder":
                    child.Content = new QuickOrderLayout();
                    break;
                case "OrderTracking":
                    child.Content = new OrderTrackingLayout();
                    break;
                case "TimeTradeByPrice":
                    child.Content = new Time_n_TradeByPriceLayout();
                    break;
                case "Chart":
                    child.Content = new Browser();
                    Browser chart = (Browser)child.Content;
                    chart.BrowseChart("COMPOSITE");
                    break;
                case "Intraday":
                    child.Content = new Browser();
                    Browser intraday = (Browser)child.Content;
                    intraday.BrowseIntraday("COMPOSITE");
                    break;
                case "HeatMap":
                    child.Content = new Browser();
                    Browser heatmap = (Browser)child.Content;
                    heatmap.HeatMap();
                    break;
                case "CompanyProfile":
                    child.Content = new Browser();
                    Browser companyprofile = (Browser)child.Content;
                    companyprofile.CompanyProfile();
                    break;
                case "IncomeStatement":
                    child.Content = new Browser();
                    Browser incomestatement = (Browser)child.Content;
                    incomestatement.IncomeStatement();
                    break;
                case "StockTradeHistory":
                    child.Content = new StockTradeHistoryLayout();
                    break;
                // The restored profile gets no StockID, unlike OpenCompanyProfile. The income
                // statement below is built with the parameterless constructor, while
                // OpenIncomeStatement passes a code.
                case "CompanyProfileLayout":
                    child.Content = new CompanyProfileLayout();
                    break;
                case "IncomeStatementLayout":
                    child.Content = new IncomeStatementLayout();
                    break;
            }

            // Added even when no case matched and Content is still null.
            Container.Children.Add(child);
        }

        #endregion

        #region Livetrade, Orderbook
        /// <summary>
        /// Opens a fixed 550 × 680 live trade window at the given point. It is named "Livetrade" so
        /// the saved layout restores it through the Livetrade case.
        /// </summary>
        public void OpenLivetrade(double x = 0, double y = 0)
        {
            // Returns without opening anything when App.interestLivetrade is 1 or more, that is
            // while a live trade window is open.
            if (App.interestLivetrade >= 1)
                return;

            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 550;
            child.Height = 680;
            child.Position = new Point(x, y);

            child.Content = new LivetradeLayout();
            child.Name = "Livetrade";
            child.Title = "Livetrade";

            Container.Children.Add(child);
        }

        /// <summary>
        /// Opens a fixed 325 × 340 order book at the given point. Data for the code is requested
        /// before the child is added to Container.
        /// </summary>
        public void OpenOrderbook(double x = 0, double y = 0, string code = "ASII")
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 325;
            child.Height = 340;
            child.Position = new Point(x, y);

            child.Content = new OrderBookLayout();
            child.Name = "OrderBook";
            child.Title = "OrderBook";

            OrderBookLayout ob = (OrderBookLayout)child.Content;
            // Stock code and "RG" are passed on. The code shown later is read back through
            // GetLastStock when the layout is saved.
            ob.GetData(code, "RG");

            Container.Children.Add(child);
        }
        #endregion

        #region company profile, income statement, stock combo
        /// <summary>
        /// Passes the code through the StockID property after construction, unlike
        /// OpenIncomeStatement, which passes it to the constructor.
        /// </summary>
        public void OpenCompanyProfile(double x = 0, double y = 0, string code = "ASII")
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 650;
            child.Height = 340;
            child.Position = new Point(x, y);
            child.Content = new CompanyProfileLayout();
            // The name "CompanyProfileLayout" differs from the Browser window named
            // "CompanyProfile", so OpenForm restores each to its own content type.
            child.Name = "CompanyProfileLayout";
            child.Title = "Company Profile";

            CompanyProfileLayout companyprofile = (CompanyProfileLayout)child.Content;
            companyprofile.StockID = code;

            Container.Children.Add(child);
        }

        /// <summary>
        /// Opens a fixed 650 × 440 income statement for the given code. The code goes to the
        /// layout's constructor.
        /// </summary>
        public void OpenIncomeStatement(double x = 0, double y = 0, string code = "ASII")
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 650;
            child.Height = 440;
            child.Position = new Point(x, y);
            child.Content = new IncomeStatementLayout(code);
            child.Name = "IncomeStatementLayout";
            child.Title = "Income Statement";

            Container.Children.Add(child);
        }

        /// <summary>
        /// Opens a 450 × 340 StockBook. On unload its last stock is saved through GetLastStock and
        /// given back to GetData on reload.
        /// </summary>
        public void OpenStockbook(double x = 0, double y = 0, string code = "ASII")
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 450;
            child.Height = 340;
            child.Position = new Point(x, y);
            child.Content = new ComboLayout();
            child.Name = "StockBook";
            child.Title = "StockBook";

            ComboLayout sb = (ComboLayout)child.Content;
            sb.GetData(code, "RG");

            Container.Children.Add(child);
        }
        #endregion

        #region Order List, Trade List, Fav Stock, Portfolio
        /// <summary>
        /// Opens a 1100 × 500 order list at the given point. Show is called on the layout before
        /// the child is added to Container.
        /// </summary>
        public void OpenOrderList(double x = 0, double y = 0)
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 1100;
            child.Height = 500;
            child.Position = new Point(x, y);
            child.Content = new OrderListLayaout();
            child.Name = "OrderList";
            child.Title = "OrderList";

            OrderListLayaout ol = (OrderListLayaout)child.Content;
            ol.Show();

            Container.Children.Add(child);
        }

        /// <summary>
        /// Opens a 1100 × 500 trade list at the given point. Unlike the order list, it needs no
        /// extra call after construction.
        /// </summary>
        public void OpenTradeList(double x = 0, double y = 0)
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 1100;
            child.Height = 500;
            child.Position = new Point(x, y);
            child.Content = new TradeListLayout();
            child.Name = "TradeList";
            child.Title = "TradeList";

            Container.Children.Add(child);
        }

        /// <summary>
        /// Opens an 875 × 600 favourite stocks window. Its Name "FavoriteStock" matches the
        /// OpenForm case used when the layout is restored.
        /// </summary>
        public void OpenFavStocks(double x = 0, double y = 0)
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 875;
            child.Height = 600;
            child.Position = new Point(x, y);
            child.Content = new FavStocksLayout();
            child.Name = "FavoriteStock";
            child.Title = "FavoriteStock";

            Container.Children.Add(child);
        }

        /// <summary>
        /// Opens a 950 × 550 portfolio window at the given point.
        /// </summary>
        public void OpenPortfolio(double x = 0, double y = 0)
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 950;
            child.Height = 550;
            child.Position = new Point(x, y);
            child.Content = new PortfolioLayout();
            child.Name = "Portfolio";
            child.Title = "Portfolio";

            Container.Children.Add(child);
        }
        #endregion

        #region QuickOrder
        /// <summary>
        /// Opens a 350 × 410 quick order window at the given point.
        /// </summary>
        public void OpenQuickOrder(double x = 0, double y = 0)
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 350;
            child.Height = 410;
            child.Position = new Point(x, y);
            child.Content = new QuickOrderLayout();
            child.Name = "QuickOrder";
            child.Title = "QuickOrder";

            Container.Children.Add(child);
        }

        /// <summary>
        /// Centres a 250 × 140 window in the control's current ActualWidth and ActualHeight. With
        /// an ActualWidth of 1200, x = 600 − 125 = 475. Before layout, when the actual size is 0,
        /// the position comes out as (−125, −70).
        /// </summary>
        public void OpenQuickOrderMini(string Code, string Price)
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 250;
            child.Height = 140;
            child.Position = new Point(this.ActualWidth / 2 - (child.Width / 2), this.ActualHeight / 2 - (child.Height / 2));
            child.Content = new QuickOrderMiniLayout();
            child.Name = "QuickOrderMini";
            // The title reads as the code and price joined by " - ", and the same two values are
            // passed to SetData.
            child.Title = Code + " - " + Price;

            QuickOrderMiniLayout qomini = (QuickOrderMiniLayout)child.Content;
            qomini.SetData(Code, Price);

            Container.Children.Add(child);
        }

        #endregion

        #region Tracking, TimeTradeByPrice

        /// <summary>
        /// Centred like OpenQuickOrderMini, with width 800, so with an ActualWidth of 1200, x = 600
        /// − 400 = 200. Request gets an empty first argument followed by the stock, side and price.
        /// </summary>
        public void OpenOrderTracking(string Stock, string Side, string Price)
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 800;
            child.Height = 450;
            child.Position = new Point(this.ActualWidth / 2 - (child.Width / 2), this.ActualHeight / 2 - (child.Height / 2));
            child.Content = new OrderTrackingLayout();
            child.Name = "OrderTracking";
            child.Title = "OrderTracking";

            OrderTrackingLayout tracking = (OrderTrackingLayout)child.Content;
            tracking.Request("", Stock, Side, Price);

            Container.Children.Add(child);
        }

        /// <summary>
        /// Opens a centred 680 × 450 window and requests trades for the given stock and price
        /// before adding it.
        /// </summary>
        public void OpenTime_n_TradeByPrice(string Stock, string Price)
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 680;
            child.Height = 450;
            child.Position = new Point(this.ActualWidth / 2 - (child.Width / 2), this.ActualHeight / 2 - (child.Height / 2));
            child.Content = new Time_n_TradeByPriceLayout();
            child.Name = "TimeTradeByPrice";
            child.Title = "TimeTradeByPrice";

            Time_n_TradeByPriceLayout timetradebyprice = (Time_n_TradeByPriceLayout)child.Content;
            timetradebyprice.Request(Stock, Price);

            Container.Children.Add(child);
        }
        #endregion

        #region browser
        /// <summary>
        /// Opens a centred 900 × 600 Browser whose page depends on form. A form that matches no
        /// case still adds a Browser with no Name or Title set and no page requested. The three
        /// Client cases have no matching case in OpenForm, so when restored those windows get no
        /// content.
        /// </summary>
        public void OpenBrowser(string form)
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 900;
            child.Height = 600;
            child.Position = new Point(this.ActualWidth / 2 - (child.Width / 2), this.ActualHeight / 2 - (child.Height / 2));
            child.Content = new Browser();

            switch (form)
            {
                case "Chart":
                    child.Name = "Chart";
                    child.Title = "Chart";

                    Browser chart = (Browser)child.Content;
                    chart.BrowseChart("COMPOSITE");
                    break;
                case "Intraday":
                    child.Name = "Intraday";
                    child.Title = "Intraday";

                    Browser intraday = (Browser)child.Content;
                    intraday.BrowseIntraday("COMPOSITE");
                    break;
                case "HeatMap":
                    child.Name = "HeatMap";
                    child.Title = "HeatMap";

                    Browser heatmap = (Browser)child.Content;
                    heatmap.HeatMap();
                    break;
                case "CompanyProfile":
                    child.Name = "CompanyProfile";
                    child.Title = "CompanyProfile";

                    Browser companyprofile = (Browser)child.Content;
                    companyprofile.CompanyProfile();
                    break;
                case "IncomeStatement":
                    child.Name = "IncomeStatement";
                    child.Title = "IncomeStatement";

                    Browser incomestatement = (Browser)child.Content;
                    incomestatement.IncomeStatement();
                    break;
                case "ClientStatement":
                    child.Name = "ClientStatement";
                    child.Title = "ClientStatement";

                    Browser clientstatement = (Browser)child.Content;
                    clientstatement.ClientStatement();
                    break;
                case "ClientStockActivity":
                    child.Name = "ClientStockActivity";
                    child.Title = "ClientStockActivity";

                    Browser clientstockactivity = (Browser)child.Content;
                    clientstockactivity.ClientStockActivity();
                    break;
                case "ClientTradeActivity":
                    child.Name = "ClientTradeActivity";
                    child.Title = "ClientTradeActivity";

                    Browser clienttradeactivity = (Browser)child.Content;
                    clienttradeactivity.ClientTradeActivity();
                    break;
            }

            Container.Children.Add(child);
        }
        #endregion

        #region Stock
        /// <summary>
        /// Opens a centred 800 × 500 trade history for the stock, which defaults to "AALI". The
        /// stock is not saved on unload, so OpenForm recreates this window without calling GetData.
        /// </summary>
        public void StockTradeHistory(string Stock = "AALI")
        {
            WPF.MDI.MdiChild child = new WPF.MDI.MdiChild();

            child.Width = 800;
            child.Height = 500;
            child.Position = new Point(this.ActualWidth / 2 - (child.Width / 2), this.ActualHeight / 2 - (child.Height / 2));
            child.Content = new StockTradeHistoryLayout();
            child.Name = "StockTradeHistory";
            child.Title = "StockTradeHistory";

            StockTradeHistoryLayout sthistory = (StockTradeHistoryLayout)child.Content;
            sthistory.GetData(Stock);

            Container.Children.Add(child);
        }
        #endregion
    }
}
