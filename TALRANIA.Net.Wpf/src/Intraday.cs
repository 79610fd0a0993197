/*
 * Wraps HTTP calls to an intraday market-data service and defines the data classes its JSON
 * replies are deserialized into. Callers hand a callback to GetIndexList or GetMarketDepth. These
 * create a fresh HttpWebRequestState, which runs the request on a BackgroundWorker and, on
 * completion, deserializes the reply text and passes it to the callback. WebConsole_GetOrderTrack
 * instead fetches and deserializes synchronously on the calling thread. ExportOHLC asks for a
 * target path through SaveDialog and writes OHLC rows as comma-separated text. Besides these
 * routines, the class holds the server base addresses, which are shared as static fields.
 */
using Newtonsoft.Json;
using TALRANIA.Net.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace TALRANIA.Net.Wpf
{
    class Intraday
    {
        /// <summary>
        /// Static initializers run in textual order, so ServerWeb and Server are built from this
        /// initial value once; assigning Url later does not change them.
        /// </summary>
        public static string Url = "https://trading.example" ;
        public static string ServerWeb = Url + "/WebConsole/Intraday/";
        public static string Server = Url + "/Intraday/";

        #region >>> API CALL  <<<

        /// <summary>
        /// Runs one HTTP request on a background thread and delivers the reply to a callback as T.
        /// cbResult and isJsonResult are per-instance state read at completion. Starting a second
        /// request on the same instance before the first completes replaces both for the two
        /// requests, so the static helpers below create a new instance per call.
        /// </summary>
        public class HttpWebRequestState<T>
        {
            /// <summary>
            /// Assigned inside DoWork on the worker thread, so it is null until the worker has
            /// started.
            /// </summary>
            public System.Net.HttpWebRequest Request;
            public delegate void CallbackResult(T result);
            private CallbackResult cbResult;
            private bool isJsonResult;
            
            /// <summary>
            /// Only sets up and starts the worker; the request itself runs later in DoWork.
            /// Exceptions thrown there do not reach this catch but arrive as e.Error in
            /// Worker_RunWorkerCompleted.
            /// </summary>
            private void startRequest(string url, CallbackResult cb, string methode, string payload = "", string contentType = "text/plain")
            {
                try
                {
                    // Stored before the worker starts so the completion handler always finds the
                    // callback for this request.
                    cbResult = cb;

                    // BackgroundWorker raises RunWorkerCompleted through the
                    // SynchronizationContext current when RunWorkerAsync is called. When started
                    // from a UI thread, the callback therefore runs back on that thread.
                    BackgroundWorker Worker = new BackgroundWorker();
                    Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
                    Worker.DoWork += (sender, e) =>
                    {
                        // Method and content type must be set before GetRequestStream, because
                        // writing the body begins sending the request.
                        Request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                        Request.ContentType = contentType;
                        Request.Method = methode;
                        // Only POST sends a body. For GET, and any other method, the payload
                        // argument is ignored.
                        if (methode == "POST")
                        {
                            // Disposing the writer closes the request stream, which has to happen
                            // before GetResponse is called.
                            using (StreamWriter writer = new StreamWriter(Request.GetRequestStream()))
                            {
                                writer.Write(payload);
                            }
                        }
                        // GetResponse throws a WebException for error HTTP statuses as well as for
                        // network failures. Either way DoWork ends with the exception recorded as
                        // e.Error.
                        System.Net.WebResponse response = Request.GetResponse();
                        using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                        {
                            // The raw body text becomes e.Result. It is interpreted later, in the
                            // completion handler, according to isJsonResult.
                            e.Result = sr.ReadToEnd();
                        }
                        response.Close();
                    };
                    // The argument is handed to DoWork as e.Argument.
                    Worker.RunWorkerAsync(5000);
                }
                catch (Exception ex)
                {
                    // Reached only if creating or starting the worker fails; in that case the
                    // callback is never called.
                    Console.WriteLine("[IntrD] startRequest Exception " + ex.Message);
                    Console.WriteLine(ex.StackTrace);
                }
            }

            /// <summary>
            /// Delivers the body text unchanged. Completion only invokes the callback when T is
            /// string.
            /// </summary>
            public void StartRequestPlain(string url, CallbackResult cb, string methode, string payload = "", string contentType = "text/plain")
            {
                isJsonResult = false;
                this.startRequest(url, cb, methode, payload, contentType);
            }

            /// <summary>
            /// The default "{}" payload is only sent when methode is "POST".
            /// </summary>
            public void StartRequestJson(string url, CallbackResult cb, string methode, string payload = "{}", string contentType = "application/json")
            {
                isJsonResult = true;
                this.startRequest(url, cb, methode, payload, contentType);
            }

            /// <summary>
            /// On any network or HTTP failure (DoWork threw) the error is logged and the callback
            /// gets the default of T (null), so the caller is not left waiting. Exceptions thrown
            /// by the callback itself land in the catch.
            /// </summary>
            private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                try
                {
                    if (e.Error != null)
                    {
                        Console.WriteLine("[IntrD] startRequest Exception " + e.Error.Message);
                        cbResult(default(T));
                        return;
                    }
                    // JSON text is deserialized into T with Newtonsoft, which by default matches
                    // property names case-insensitively. If deserialization throws, the catch
                    // below logs it and the callback is not called.
                    if (isJsonResult)
                        cbResult(JsonConvert.DeserializeObject<T>((string)e.Result));
                    else
                        if (typeof(T) == typeof(string))
                        {
                            // For T == string this conversion yields the body text itself, cast to
                            // T.
                            cbResult((T)Convert.ChangeType(e.Result, typeof(T)));
                        }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("[IntrD] RunWorker Completion Exception " + ex.Message);
                    Console.WriteLine(ex.StackTrace);
                }

            }
        }

        #endregion

        #region >>> QUERY MARKET DATA <<<
        /// <summary>
        /// Requests the index codes with GET, so the "{}" payload is not sent. The callback
        /// receives the deserialized array, or null on a request failure.
        /// </summary>
        public static void GetIndexList(HttpWebRequestState<IndexList[]>.CallbackResult cb)
        {
            HttpWebRequestState<IndexList[]> httpRqs = new HttpWebRequestState<IndexList[]>();
            httpRqs.StartRequestJson(Server + "IndexList", cb, "GET", "{}", "application/json");
        }

        /// <summary>
        /// Builds the POST body by hand from the trimmed, upper-cased code. For example, " abc "
        /// gives {"stockId":"ABC"}. A null StockID throws here, before any request starts.
        /// </summary>
        public static void GetMarketDepth(string StockID, HttpWebRequestState<MarketDepth[]>.CallbackResult cb)
        {
            string payload = "{\"stockId\":\"" + StockID.Trim().ToUpper() + "\"}";
            HttpWebRequestState<MarketDepth[]> httpRqs = new HttpWebRequestState<MarketDepth[]>();
            httpRqs.StartRequestJson(Server + "MarketDepthList", cb, "POST", payload, "application/json");
        }
        #endregion

        public class IndexList
        {
            public string IndexCode { get; set; }
        }


        public class MarketDepth
        {
            public string Code { get; set; }
            public List<double> BidPrice { get; set; }
            public List<double> BidVol { get; set; }
            public List<double> BidFreq { get; set; }
            public List<double> OfferPrice { get; set; }
            public List<double> OfferVol { get; set; }
            public List<double> OfferFreq { get; set; }
        }

        /// <summary>
        /// Holds one row of trade summary data as deserialized from JSON. The Tot* properties are
        /// computed, and their empty setters let serializers or bindings assign them without
        /// effect.
        /// </summary>
        public class TradeSummary
        {
            public string Stamp { get; set; }
            public string BrokerCode { get; set; }
            public string SecurityCode { get; set; }
            public int BuyFrequency { get; set; }
            public double BuyVolume { get; set; }
            public double BuyValue { get; set; }
            public double BuyAverage { get; set; }
            public int SellFrequency { get; set; }
            public double SellVolume { get; set; }
            public double SellValue { get; set; }
            public double SellAverage { get; set; }
            public double NetVolume { get; set; }
            public double NetValue { get; set; }
            public double NetAverage { get; set; }
            public string Type { get; set; }
            public string BuyBoard { get; set; }
            public string SellBoard { get; set; }
            /// <summary>
            /// The sums are read live from the buy and sell fields. For example, BuyFrequency 12
            /// and SellFrequency 8 give 20.
            /// </summary>
            public int TotFrequency { get { return this.BuyFrequency + this.SellFrequency; } set { } }
            public double TotVolume { get { return this.BuyVolume + this.SellVolume; } set { } }
            public double TotValue { get { return this.BuyValue + this.SellValue; } set { } }
            /// <summary>
            /// Uses double division. BuyValue 3000 and SellValue 1200 over BuyVolume 300 and
            /// SellVolume 100 give 4200 / 400 = 10.5. With zero total volume the result is NaN if
            /// TotValue is also zero, and infinity otherwise.
            /// </summary>
            public double TotAvg { get { return this.TotValue / this.TotVolume; } set { } }
            public double BuyLot { get; set; }
            public double SellLot { get; set; }
        }
        
        /// <summary>
        /// Volume, Frequency and Value are read-only sums of the buy and sell sides. They have no
        /// setters, so JSON deserialization leaves them alone and they always reflect the current
        /// side values.
        /// </summary>
        public class TotalTradeAtPrice
        {
            public double Price { get; set; }
            public double BuyFrequency { get; set; }
            public double BuyVolume { get; set; }
            public double BuyValue { get; set; }
            public double SellFrequency { get; set; }
            public double SellVolume { get; set; }
            public double SellValue { get; set; }
            public double Volume { get { return this.BuyVolume + this.SellVolume; } }
            public double Frequency { get { return this.BuyFrequency + this.SellFrequency; } }
            public double Value { get { return this.BuyValue + this.SellValue; } }
            public string Color { get; set; }
            /// <summary>
            /// Compares volumes only. BuyVolume 500 and SellVolume 200 give "B", 200 against 500
            /// gives "S", and equal volumes give an empty string.
            /// </summary>
            public string NetBS
            {
                get
                {
                    string retval = "";
                    if (this.BuyVolume - this.SellVolume > 0)
                        retval = "B";
                    else
                        if (this.BuyVolume - this.SellVolume < 0)
                        retval = "S";
                    return retval;
                }
            }
        }

        public class StockSummaryRemarks
        {
            public string Code { get; set; }
            public string Name { get; set; }
            public string Remarks2 { get; set; }
        }

        public class MarketSummary
        {
            public string BoardCode { get; set; }
            public string BoardName { get; set; }
            public double Frequency { get; set; }
            public double Volume { get; set; }
            public double Value { get; set; }
        }

        public class MarketTrade
        {
            public string StockId { get; set; }
            public string BoardId { get; set; }
            public string TradeTime { get; set; }
            public long TradeNumber { get; set; }
            public double Price { get; set; }
            public double Volume { get; set; }
            public string Buyer { get; set; }
            public string Seller { get; set; }
            public string BuyerType { get; set; }
            public string SellerType { get; set; }
            public long BuyerOrderNumber { get; set; }
            public long SellerOrderNumber { get; set; }
            public double Change { get; set; }
            public double Average { get; set; }
            public int version { get; set; }
            public string Color { get; set; }
        }

        public class TradeData
        {
            public string StockId { get; set; }
            public string BoardId { get; set; }
            public string TradeTime { get; set; }
            public long TradeNumber { get; set; }
            public double Price { get; set; }
            public double Volume { get; set; }
            public string Buyer { get; set; }
            public string Seller { get; set; }
            public string BuyerType { get; set; }
            public string SellerType { get; set; }
            public long BuyerOrderNumber { get; set; }
            public long SellerOrderNumber { get; set; }
            public int version { get; set; }
        }

        public class MarketOrder
        {
            public int SeqNumber { get; set; }
            public long MarketOrderID { get; set; }
            public double Volume { get; set; }
            public double Balance { get; set; }
            public string InvestorType { get; set; }
            public string OrderTime { get; set; }
            public string Status { get; set; }
            public string StockCode { get; set; }
            public string Boardcode { get; set; }
            public string Brokercode { get; set; }
            public string OrderCommand { get; set; }
            public double Price { get; set; }
            public double version { get; set; }
        }

        public class StockMarketSummary
        {
            public DateTime Stamp { get; set; }
            public double FrequencyRG { get; set; }
            public double VolumeRG { get; set; }
            public double ValueRG { get; set; }
            public double FrequencyNG { get; set; }
            public double VolumeNG { get; set; }
            public double ValueNG { get; set; }
            public double FrequencyTN { get; set; }
            public double VolumeTN { get; set; }
            public double ValueTN { get; set; }
        }

        public class TotalForeignBuySellByStock
        {
            public string StockCode { get; set; }
            public double LastPrice { get; set; }
            public double Freq { get; set; }
            public double ChangePrice { get; set; }
            public double Vol { get; set; }
            public double Val { get; set; }
            public double BuyVal { get; set; }
            public double SellVal { get; set; }
            public double NetVal { get; set; }
        }
       
        public class TotalStockPriceChangeData
        {
            public int NumberOfPositiveChange { get; set; }
            public int NumberOfZeroChange { get; set; }
            public int NumberOfNegativeChange { get; set; }
        }

        public class BrokerList
        {
            public string Code { get; set; }
            public string Name { get; set; }
            public string Status { get; set; }
        }
       
        public class Ohlc
        {
            public DateTime Stamp { get; set; }
            public string StockCode { get; set; }
            public double Open { get; set; }
            public double High { get; set; }
            public double Low { get; set; }
            public double Close { get; set; }
            public double Volume { get; set; }
            public double Value { get; set; }
            public double Frequency { get; set; }
        }

        #region === Company Profile & Fundamental Data ===

        public class OrderTrack_Nandes
        {
            public double Price { get; set; }
            public double Volume { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// The result type of WebConsole_GetOrderTrack. Its lower-case property names still bind to
        /// JSON fields because Newtonsoft matches names case-insensitively by default.
        /// </summary>
        public class OrderTrack
        {
            public string stockID { get; set; }
            public string side { get; set; }
            public double price { get; set; }
            public List<ListOrder> data { get; set; }
            public double cumVol { get; set; }
            public double cumVal { get; set; }
            public double cumOrds { get; set; }
        }

        public class ListOrder
        {
            public string orderID { get; set; }
            public double volume { get; set; }
            public double outstanding { get; set; }
            public double index { get; set; }
            public string orderTime { get; set; }
            public string investorType { get; set; }
            public string linkedOrderNumber { get; set; }
        }

        /// <summary>
        /// Groups a stock's profile sections as arrays of nested row types. Several of these row
        /// types derive display values (Code, Percent) from their raw fields through getter-only
        /// logic with empty setters.
        /// </summary>
        public class CompanyProfile
        {
            public string StockID { get; set; }
            public CP_Address[] Address { get; set; }
            public class CP_Address
            {
                public string Label { get; set; }
                public string Address { get; set; }
                public string Phone { get; set; }
                public string Fax { get; set; }
                public string Email { get; set; }
                public string Website { get; set; }
                public string NPWP { get; set; }
                public string Sector { get; set; }
                public string SubSector { get; set; }
            }
            public string Background { get; set; }
            public string Business { get; set; }
            public CP_Subsidiary[] Subsidiary { get; set; }
            public class CP_Subsidiary
            {
                public string Text { get; set; }
                public string Label { get; set; }
                public double Ownership { get; set; }
                /// <summary>
                /// Text wins when it is non-empty; otherwise Label is shown.
                /// </summary>
                public string Code { get { if (string.IsNullOrEmpty(this.Text)) return this.Label; else return Text; } set { } }
                /// <summary>
                /// Ownership is read as a fraction. For example, 0.5123 becomes "51.23%", with
                /// separators from the current culture. A row with non-empty Text shows no
                /// percentage.
                /// </summary>
                public string Percent { get { if (string.IsNullOrEmpty(this.Text)) return (this.Ownership * 100).ToString("N2") + "%"; else return ""; } set { } }
            }

            public CP_Data[] Commissioners { get; set; }
            public CP_Data[] Directors { get; set; }
            public CP_Data[] Underwriter { get; set; }
            public CP_Data[] ShareRegistrar { get; set; }
            public class CP_Data
            {
                public string Text { get; set; }
                public string Label { get; set; }
                public string Value { get; set; }
            }

            public class CP_DataDisplay
            {
                public string Code { get; set; }
                public int Type { get; set; }
            }

            public CP_ShareHolder[] ShareHolder { get; set; }
            public class CP_ShareHolder
            {
                public string Text { get; set; }
                public string Shareholder { get; set; }
                public string Shares { get; set; }
                public double SharesPrct { get; set; }
                /// <summary>
                /// Like the subsidiary row, Code falls back to Shareholder when Text is empty.
                /// </summary>
                public string Code { get { if (string.IsNullOrEmpty(this.Text)) return this.Shareholder; else return Text; } set { } }
                /// <summary>
                /// Unlike CP_Subsidiary.Percent, this depends on Shareholder rather than Text. An
                /// empty Shareholder gives "", otherwise SharesPrct 0.25 gives "25.00%".
                /// </summary>
                public string Percent { get { if (string.IsNullOrEmpty(this.Shareholder)) return ""; else return (this.SharesPrct * 100).ToString("N2") + "%"; } set { } }
            }

            public CP_HistoryStocks[] HistoryStocks { get; set; }
            public class CP_HistoryStocks
            {
                public string Text { get; set; }
                public string Type { get; set; }
                public string IpoPrice { get; set; }
                public string Date { get; set; }
                public string Price { get; set; }
                public string Shares { get; set; }
                public string TotalShares { get; set; }
            }
            public string OtherInfos { get; set; }
        }

        public class Fundamental
        {   
            public string StockID { get; set; }
            public int Year { get; set; }
            public int Quarter { get; set; }
            public string Date { get; set; }
            public string FiscalYear { get; set; }
            public int MonthCover { get; set; }
            public int ParValueA { get; set; }
            public int ParValueB { get; set; }
            public int ParValueC { get; set; }
            public int ParValueD { get; set; }
            public double ClosePrice { get; set; }
            public double Receivables { get; set; }
            public double Inventories { get; set; }
            public double CurrentAssets { get; set; }
            public double FixedAssets { get; set; }
            public double OtherAssets { get; set; }
            public double TotalAssets { get; set; }
            public double CurrentLiabilities { get; set; }
            public double LongTermLiabilities { get; set; }
            public double TotalLiabilities { get; set; }
            public double Authorized { get; set; }
            public double PaidupCap { get; set; }
            public double PaidupCapShares { get; set; }
            public double RetainedEarn { get; set; }
            public double TotalEquity { get; set; }
            public double MinInterest { get; set; }
            public double TotalSales { get; set; }
            public double CostGoodSold { get; set; }
            public double GrossProfit { get; set; }
            public double OperatingProfit { get; set; }
            public double OtherIncome { get; set; }
            public double EarningBeforeTax { get; set; }
            public double Tax { get; set; }
            public double NetIncome { get; set; }
            public double EPS { get; set; }
            public double BookValue { get; set; }
            public double PriceEarningRatio { get; set; }
            public double PriceBookValue { get; set; }
            public double DebtEquityRatio { get; set; }
            public double ROAPercent { get; set; }
            public double ROEPercent { get; set; }
            public double NPMPercent { get; set; }
            public double OPMPercent { get; set; }
            public double CFOperateActs { get; set; }
            public double CFInvestActs { get; set; }
            public double CFFinActs { get; set; }
            public double NetIncreaseCashAndCashEquivalent { get; set; }
            public double CashAndCashEquivalentBeginYear { get; set; }
            public double CashAndCashEquivalentEndYear { get; set; }
            public double CashAndCashEquivalent { get; set; }
            public double NonCurrentAssets { get; set; }
            public double GrossProfitMarginPercent { get; set; }
            public double TotalAssetsTurnover { get; set; }
        }
        #endregion
        #region === Export OHLC ===
        /// <summary>
        /// Returns silently when the dialog is cancelled, because SaveDialog then returns "". Any
        /// exception raised while writing, including one from a null data list, is caught and shown
        /// through App.Message.
        /// </summary>
        public static void ExportOHLC(List<Ohlc> data, string Code)
        {
            string filePath = SaveDialog();
            if (String.IsNullOrEmpty(filePath)) return;
            try
            {
                // CreateText overwrites an existing file. Any I/O error is shown to the user, and a
                // file created before the error stays behind.
                using (StreamWriter file = File.CreateText(filePath))
                {
                    // The file opens with two description lines and a blank line, so the column
                    // header is the fourth line and data starts on the fifth.
                    file.WriteLine("Historycal Price " + Code);
                    file.WriteLine("Date " + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss"));
                    file.WriteLine();
                    // This header order must stay in step with the field order written for each
                    // row below.
                    file.Write("Date");
                    file.Write(',');
                    file.Write("Open");
                    file.Write(',');
                    file.Write("High");
                    file.Write(',');
                    file.Write("Low");
                    file.Write(',');
                    file.Write("Close");
                    file.Write(',');
                    file.Write("Volume");
                    file.Write(',');
                    file.Write("Value");
                    file.Write(',');
                    file.Write("Frequency");
                    file.WriteLine();
                    // Rows are written in list order. An empty list yields a file with only the
                    // heading lines and the column header.
                    foreach (var item in data)
                    {
                        // Only the date part of Stamp is written, with the month name abbreviated
                        // in the current culture.
                        file.Write(item.Stamp.ToString("dd-MMM-yyyy"));
                        file.Write(',');
                        file.Write(item.Open);
                        file.Write(',');
                        file.Write(item.High);
                        file.Write(',');
                        file.Write(item.Low);
                        file.Write(',');
                        file.Write(item.Close);
                        file.Write(',');
                        file.Write(item.Volume);
                        file.Write(',');
                        file.Write(item.Value);
                        file.Write(',');
                        file.Write(item.Frequency.ToString());
                        file.WriteLine();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Message("Export", ex.Message);
            }
        }

        /// <summary>
        /// Shows a modal save dialog and returns the chosen path, or an empty string when the user
        /// does not confirm with OK.
        /// </summary>
        public static string SaveDialog()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "Save Excel Files";
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.DefaultExt = "csv";
            saveFileDialog.Filter = "Excel files (*.csv)|*.csv";
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                return saveFileDialog.FileName;
            }
            return "";
        }

        #endregion

        #region === Web Console API ===
        /// <summary>
        /// Sends the request on the calling thread and blocks until the reply arrives. Returns null
        /// if any step throws. Returns an empty OrderTrack when the body is empty or exactly "{
        /// }\r\n". Otherwise it returns the deserialized object.
        /// </summary>
        public static OrderTrack WebConsole_GetOrderTrack(string MarketOrderID, string Stock, string Side, string Price)
        {
            string url = ServerWeb + "OrderTracking2?marketOrderID=" + MarketOrderID;
            // Without an order ID, the query switches to stock, side and price. For example, Stock
            // "ABC", Side "B" and Price "100" give
            // OrderTracking2?stock=ABC&side=B&price=100&n=0&p=0. Values are appended without URL
            // encoding.
            if (String.IsNullOrEmpty(MarketOrderID)) url = ServerWeb + "OrderTracking2?stock=" + Stock + "&side=" + Side + "&price=" + Price + "&n=0&p=0";
            OrderTrack track = new OrderTrack();
            try
            {

            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            using (WebResponse response = request.GetResponse())
            {
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    string responseFromServer = reader.ReadToEnd();
                    // The literal is compared exactly, including its two spaces and trailing CRLF;
                    // any other form of an empty object is passed on to the deserializer.
                    if (!string.IsNullOrEmpty(responseFromServer)  && responseFromServer != "{  }\r\n")
                    {
                        // Line breaks are stripped from the body before deserialization.
                        responseFromServer = responseFromServer.Replace("\r\n", "");
                        track = JsonConvert.DeserializeObject<OrderTrack>(responseFromServer);
                    }
                    reader.Close();
                    dataStream.Close();
                    response.Close();
                    return track;
                }
            }
            }
            catch { }
            // Reached only when the try block throws; every successful path returns from inside
            // the using blocks.
            return null;
        }
        #endregion

    }

}
