/*
 * Defines the dataset's typed tables and rows on top of DataTable and DataRow, one table class and
 * one row class for each table. S21Table builds each table's columns from the name and type pairs
 * that the subclass constructor passes, gives every column a zero-like default and sets the
 * primary key. Its factory delegate makes the rows that NewRow creates instances of the matching
 * S21Row subclass. Each row class exposes its columns as properties that read through Get and
 * write through Set. Get turns DBNull into a default on the way out, and Set turns null into
 * DBNull on the way in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace TALRANIA.Net.Data
{
    public partial class S21DSet
    {
        /// <summary>
        /// A typed table: rows of TRow, typed indexer and Count, and foreach over TRow. Every
        /// column has a default ("" , 0 or false), so a new row never holds DBNull.
        /// </summary>
        public abstract class S21Table<TRow> : DataTable, IEnumerable<TRow> where TRow : S21Row
        {
            /// <summary>
            /// NewRowFromBuilder calls this delegate, so the row that NewRow returns is a TRow, and
            /// casts such as (Top20Row)Top20.NewRow() succeed.
            /// </summary>
            private readonly Func<DataRowBuilder, TRow> _create;

            /// <summary>
            /// key lists the primary-key column names in the order Find expects its values, and
            /// each name must also appear in columns. The columns are added in the order given,
            /// which is also their order in ItemArray.
            /// </summary>
            protected S21Table(string name, Func<DataRowBuilder, TRow> create, string[] key, params (string Name, Type Type)[] columns)
                : base(name)
            {
                _create = create;
                foreach (var c in columns)
                {
                    var column = Columns.Add(c.Name, c.Type);
                    // For example, string gets "", double 0.0, int 0, long 0L, float 0f and bool
                    // false, because Convert.ChangeType turns the int 0 into each of these types.
                    column.DefaultValue = c.Type == typeof(string) ? "" : Convert.ChangeType(0, c.Type);
                }
                // An empty key array leaves the table without a primary key. Such a table accepts
                // duplicate rows, and Find can't be used on it because DataRowCollection.Find
                // needs a key.
                if (key.Length > 0)
                    PrimaryKey = Array.ConvertAll(key, k => Columns[k]);
            }

            /// <summary>
            /// The indexer works by position in Rows, not by key.
            /// </summary>
            public TRow this[int index] => (TRow)Rows[index];

            /// <summary>
            /// The count includes rows marked Deleted that have not yet been committed.
            /// </summary>
            public int Count => Rows.Count;

            /// <summary>
            /// DataTable uses this type when it makes arrays of rows.
            /// </summary>
            protected override Type GetRowType() => typeof(TRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => _create(builder);

            /// <summary>
            /// Values go in key order: Top20 takes (Top20Type, Rank) and OrderBook takes (Code,
            /// Side, Level). No match gives null, which the cast passes through, so callers such as
            /// ProcessQueueQuote test for null.
            /// </summary>
            protected TRow Find(params object[] key) => (TRow)Rows.Find(key);

            public IEnumerator<TRow> GetEnumerator()
            {
                // The enumerator walks the live Rows collection, so adding or removing rows inside
                // a foreach over the table throws. That is why the removals in the ProcessQueue*
                // methods first copy their matches with ToList.
                foreach (DataRow row in Rows)
                    yield return (TRow)row;
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        /// <summary>Base of the typed rows: column values by name, DBNull read as the default.</summary>
        public abstract class S21Row : DataRow
        {
            protected S21Row(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// This unboxes, so T must be the column's exact DataType. For example,
            /// Get&lt;double&gt; on Quote's float ClosePrice column would throw
            /// InvalidCastException. It holds as long as each property's type matches its column.
            /// </summary>
            protected T Get<T>(string column)
            {
                object value = this[column];
                // New rows start from the column defaults, so DBNull appears only after a Set with
                // null or a direct DBNull write. String reads then return "", and all others
                // return default(T).
                if (value is DBNull)
                    return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
                return (T)value;
            }

            protected void Set(string column, object value)
            {
                // Only string properties can pass null, and they read back as "" through Get.
                this[column] = value ?? DBNull.Value;
            }
        }

        /// <summary>
        /// S and D shorten the column lists below; other types are written out with typeof.
        /// </summary>
        private static readonly Type S = typeof(string);
        private static readonly Type D = typeof(double);

        public class QuoteDataTable : S21Table<QuoteRow>
        {
            /// <summary>
            /// Code is the key, so there is one row per code. ClosePrice is float and
            /// ArrivalSequence is int, while the other numbers are double, and ProcessQueueQuote
            /// converts each parsed value to whichever type the column has.
            /// </summary>
            public QuoteDataTable()
                : base("Quote", b => new QuoteRow(b), new[] { "Code" },
                      ("Code", S), ("Name", S), ("ClosePrice", typeof(float)), ("ArrivalSequence", typeof(int)), ("StockView", S),
                      ("LastIndex", D), ("IndexChange", D), ("CloseIndex", D), ("OpenIndex", D), ("HighIndex", D), ("LowIndex", D),
                      ("TradableValue", D), ("TradableVolume", D), ("TotalFrequency", D),
                      ("LastPrice", D), ("Change", D), ("PercentChange", D), ("OpenPrice", D), ("HighPrice", D), ("LowPrice", D),
                      ("BestBid", D), ("BestBidVolume", D), ("BestOffer", D), ("BestOfferVolume", D), ("LotSize", D))
            {
            }

            /// <summary>
            /// This returns null for an unknown code, and ProcessQueueQuote then creates the row.
            /// </summary>
            public QuoteRow FindByCode(string code) => Find(code);
            public QuoteRow NewQuoteRow() => (QuoteRow)NewRow();
            /// <summary>
            /// Adding a Code that is already present throws ConstraintException, which is why new
            /// rows are added only after FindByCode returned null.
            /// </summary>
            public void AddQuoteRow(QuoteRow row) => Rows.Add(row);
        }

        /// <summary>
        /// A stock or index quote. Index rows use the *Index columns and Tradable*/TotalFrequency;
        /// stock rows the price, best bid and offer and lot size columns.
        /// </summary>
        public class QuoteRow : S21Row
        {
            internal QuoteRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Every property reads and writes the column of the same name through nameof, so
            /// renaming a property without its column breaks the lookup at run time.
            /// </summary>
            public string Code { get => Get<string>(nameof(Code)); set => Set(nameof(Code), value); }
            public string Name { get => Get<string>(nameof(Name)); set => Set(nameof(Name), value); }
            /// <summary>
            /// This is float, unlike the other numeric columns, and is filled from the
            /// previous-price field.
            /// </summary>
            public float ClosePrice { get => Get<float>(nameof(ClosePrice)); set => Set(nameof(ClosePrice), value); }
            /// <summary>
            /// This starts at the default 0 and is incremented once for every frame applied to the
            /// row.
            /// </summary>
            public int ArrivalSequence { get => Get<int>(nameof(ArrivalSequence)); set => Set(nameof(ArrivalSequence), value); }
            /// <summary>
            /// The quote processing never writes this, so it stays "" on rows it creates.
            /// </summary>
            public string StockView { get => Get<string>(nameof(StockView)); set => Set(nameof(StockView), value); }
            public double LastIndex { get => Get<double>(nameof(LastIndex)); set => Set(nameof(LastIndex), value); }
            /// <summary>
            /// This is copied from Change after each applied frame rather than filled from a field
            /// of its own.
            /// </summary>
            public double IndexChange { get => Get<double>(nameof(IndexChange)); set => Set(nameof(IndexChange), value); }
            public double CloseIndex { get => Get<double>(nameof(CloseIndex)); set => Set(nameof(CloseIndex), value); }
            public double OpenIndex { get => Get<double>(nameof(OpenIndex)); set => Set(nameof(OpenIndex), value); }
            public double HighIndex { get => Get<double>(nameof(HighIndex)); set => Set(nameof(HighIndex), value); }
            public double LowIndex { get => Get<double>(nameof(LowIndex)); set => Set(nameof(LowIndex), value); }
            public double TradableValue { get => Get<double>(nameof(TradableValue)); set => Set(nameof(TradableValue), value); }
            public double TradableVolume { get => Get<double>(nameof(TradableVolume)); set => Set(nameof(TradableVolume), value); }
            public double TotalFrequency { get => Get<double>(nameof(TotalFrequency)); set => Set(nameof(TotalFrequency), value); }
            /// <summary>
            /// RevalueHoldings copies a positive, changed LastPrice into the holdings of that
            /// stock.
            /// </summary>
            public double LastPrice { get => Get<double>(nameof(LastPrice)); set => Set(nameof(LastPrice), value); }
            public double Change { get => Get<double>(nameof(Change)); set => Set(nameof(Change), value); }
            public double PercentChange { get => Get<double>(nameof(PercentChange)); set => Set(nameof(PercentChange), value); }
            public double OpenPrice { get => Get<double>(nameof(OpenPrice)); set => Set(nameof(OpenPrice), value); }
            public double HighPrice { get => Get<double>(nameof(HighPrice)); set => Set(nameof(HighPrice), value); }
            public double LowPrice { get => Get<double>(nameof(LowPrice)); set => Set(nameof(LowPrice), value); }
            public double BestBid { get => Get<double>(nameof(BestBid)); set => Set(nameof(BestBid), value); }
            public double BestBidVolume { get => Get<double>(nameof(BestBidVolume)); set => Set(nameof(BestBidVolume), value); }
            public double BestOffer { get => Get<double>(nameof(BestOffer)); set => Set(nameof(BestOffer), value); }
            public double BestOfferVolume { get => Get<double>(nameof(BestOfferVolume)); set => Set(nameof(BestOfferVolume), value); }
            public double LotSize { get => Get<double>(nameof(LotSize)); set => Set(nameof(LotSize), value); }
        }

        public class StockDataTable : S21Table<StockRow>
        {
            /// <summary>
            /// Keyed by StockID. ClosePrice, Liquidity and Margin are text here, unlike Quote's
            /// numeric close price, while LotSize is double and VersionRevision is int.
            /// </summary>
            public StockDataTable()
                : base("Stock", b => new StockRow(b), new[] { "StockID" },
                      ("StockID", S), ("StockName", S), ("ClosePrice", S), ("LotSize", D), ("Liquidity", S), ("Margin", S),
                      ("SuspendBuy", S), ("SuspendSell", S), ("VersionRevision", typeof(int)), ("Remarks2", S),
                      ("Notifikasi", S), ("NotifikasiDetail", S), ("SectorID", S))
            {
            }

            /// <summary>
            /// This returns null for an unknown StockID.
            /// </summary>
            public StockRow FindByStockID(string stockID) => Find(stockID);
        }

        public class StockRow : S21Row
        {
            internal StockRow(DataRowBuilder builder) : base(builder) { }

            public string StockID { get => Get<string>(nameof(StockID)); set => Set(nameof(StockID), value); }
            public string StockName { get => Get<string>(nameof(StockName)); set => Set(nameof(StockName), value); }
            public string ClosePrice { get => Get<string>(nameof(ClosePrice)); set => Set(nameof(ClosePrice), value); }
            public double LotSize { get => Get<double>(nameof(LotSize)); set => Set(nameof(LotSize), value); }
            /// <summary>
            /// This is text, kept apart from the Liquidity text on Client_Stock, which is the one
            /// RevalueHoldings parses.
            /// </summary>
            public string Liquidity { get => Get<string>(nameof(Liquidity)); set => Set(nameof(Liquidity), value); }
            public string Margin { get => Get<string>(nameof(Margin)); set => Set(nameof(Margin), value); }
            public string SuspendBuy { get => Get<string>(nameof(SuspendBuy)); set => Set(nameof(SuspendBuy), value); }
            public string SuspendSell { get => Get<string>(nameof(SuspendSell)); set => Set(nameof(SuspendSell), value); }
            /// <summary>
            /// This starts at 0 by default and is read through Get&lt;int&gt;, matching its int
            /// column.
            /// </summary>
            public int VersionRevision { get => Get<int>(nameof(VersionRevision)); set => Set(nameof(VersionRevision), value); }
            public string Remarks2 { get => Get<string>(nameof(Remarks2)); set => Set(nameof(Remarks2), value); }
            public string Notifikasi { get => Get<string>(nameof(Notifikasi)); set => Set(nameof(Notifikasi), value); }
            public string NotifikasiDetail { get => Get<string>(nameof(NotifikasiDetail)); set => Set(nameof(NotifikasiDetail), value); }
            public string SectorID { get => Get<string>(nameof(SectorID)); set => Set(nameof(SectorID), value); }
        }

        public class ClientDataTable : S21Table<ClientRow>
        {
            /// <summary>
            /// Keyed by ClientID, so there is one row per client, and every column is text.
            /// </summary>
            public ClientDataTable()
                : base("Client", b => new ClientRow(b), new[] { "ClientID" },
                      ("ClientID", S), ("ClientName", S), ("ClientCategory", S), ("Nationality", S), ("OfficeID", S),
                      ("SalesPersonID", S), ("DealerID", S), ("ControllerID", S), ("ComplianceID", S), ("CashMargin", S))
            {
            }

            /// <summary>
            /// This returns null for an unknown ClientID.
            /// </summary>
            public ClientRow FindByClientID(string clientID) => Find(clientID);
        }

        public class ClientRow : S21Row
        {
            internal ClientRow(DataRowBuilder builder) : base(builder) { }

            public string ClientID { get => Get<string>(nameof(ClientID)); set => Set(nameof(ClientID), value); }
            public string ClientName { get => Get<string>(nameof(ClientName)); set => Set(nameof(ClientName), value); }
            public string ClientCategory { get => Get<string>(nameof(ClientCategory)); set => Set(nameof(ClientCategory), value); }
            public string Nationality { get => Get<string>(nameof(Nationality)); set => Set(nameof(Nationality), value); }
            public string OfficeID { get => Get<string>(nameof(OfficeID)); set => Set(nameof(OfficeID), value); }
            public string SalesPersonID { get => Get<string>(nameof(SalesPersonID)); set => Set(nameof(SalesPersonID), value); }
            public string DealerID { get => Get<string>(nameof(DealerID)); set => Set(nameof(DealerID), value); }
            public string ControllerID { get => Get<string>(nameof(ControllerID)); set => Set(nameof(ControllerID), value); }
            public string ComplianceID { get => Get<string>(nameof(ComplianceID)); set => Set(nameof(ComplianceID), value); }
            public string CashMargin { get => Get<string>(nameof(CashMargin)); set => Set(nameof(CashMargin), value); }
        }

        public class Client_CashDataTable : S21Table<Client_CashRow>
        {
            /// <summary>
            /// Keyed by ClientID like Client, so there is at most one cash row per client. All
            /// amounts are double and start at 0.
            /// </summary>
            public Client_CashDataTable()
                : base("Client_Cash", b => new Client_CashRow(b), new[] { "ClientID" },
                      ("ClientID", S), ("APtoday", D), ("APplus1", D), ("APplus2", D), ("ARtoday", D), ("ARplus1", D),
                      ("ARplus2", D), ("Deposit", D), ("AC", D), ("Sell", D), ("Buy", D), ("Interest", D))
            {
            }

            /// <summary>
            /// This returns null when the client has no cash row.
            /// </summary>
            public Client_CashRow FindByClientID(string clientID) => Find(clientID);
        }

        public class Client_CashRow : S21Row
        {
            internal Client_CashRow(DataRowBuilder builder) : base(builder) { }

            public string ClientID { get => Get<string>(nameof(ClientID)); set => Set(nameof(ClientID), value); }
            public double APtoday { get => Get<double>(nameof(APtoday)); set => Set(nameof(APtoday), value); }
            public double APplus1 { get => Get<double>(nameof(APplus1)); set => Set(nameof(APplus1), value); }
            public double APplus2 { get => Get<double>(nameof(APplus2)); set => Set(nameof(APplus2), value); }
            public double ARtoday { get => Get<double>(nameof(ARtoday)); set => Set(nameof(ARtoday), value); }
            public double ARplus1 { get => Get<double>(nameof(ARplus1)); set => Set(nameof(ARplus1), value); }
            public double ARplus2 { get => Get<double>(nameof(ARplus2)); set => Set(nameof(ARplus2), value); }
            public double Deposit { get => Get<double>(nameof(Deposit)); set => Set(nameof(Deposit), value); }
            public double AC { get => Get<double>(nameof(AC)); set => Set(nameof(AC), value); }
            public double Sell { get => Get<double>(nameof(Sell)); set => Set(nameof(Sell), value); }
            public double Buy { get => Get<double>(nameof(Buy)); set => Set(nameof(Buy), value); }
            public double Interest { get => Get<double>(nameof(Interest)); set => Set(nameof(Interest), value); }
        }

        public class Client_StockDataTable : S21Table<Client_StockRow>
        {
            /// <summary>
            /// There is no key, so the table accepts any number of rows for one ClientID and
            /// StockID pair. Rows are found only by scanning, as RevalueHoldings does.
            /// </summary>
            public Client_StockDataTable()
                : base("Client_Stock", b => new Client_StockRow(b), new string[0],
                      ("ClientID", S), ("StockID", S), ("MarketVal", D), ("StockVal", D), ("Unrealized", D), ("LqValue", D),
                      ("Liquidity", S), ("AvgPrice", D), ("MarketPrice", D), ("NetBalance", D), ("LastPrice", D),
                      ("UnrealizedPct", D), ("Haircut", D))
            {
            }
        }

        public class Client_StockRow : S21Row
        {
            internal Client_StockRow(DataRowBuilder builder) : base(builder) { }

            public string ClientID { get => Get<string>(nameof(ClientID)); set => Set(nameof(ClientID), value); }
            public string StockID { get => Get<string>(nameof(StockID)); set => Set(nameof(StockID), value); }
            /// <summary>
            /// RevalueHoldings recomputes MarketVal, Unrealized, UnrealizedPct and LqValue from
            /// NetBalance, StockVal, Liquidity and the new price; it leaves AvgPrice and Haircut
            /// alone.
            /// </summary>
            public double MarketVal { get => Get<double>(nameof(MarketVal)); set => Set(nameof(MarketVal), value); }
            public double StockVal { get => Get<double>(nameof(StockVal)); set => Set(nameof(StockVal), value); }
            public double Unrealized { get => Get<double>(nameof(Unrealized)); set => Set(nameof(Unrealized), value); }
            public double LqValue { get => Get<double>(nameof(LqValue)); set => Set(nameof(LqValue), value); }
            /// <summary>
            /// This is text, parsed to a number when LqValue is computed.
            /// </summary>
            public string Liquidity { get => Get<string>(nameof(Liquidity)); set => Set(nameof(Liquidity), value); }
            public double AvgPrice { get => Get<double>(nameof(AvgPrice)); set => Set(nameof(AvgPrice), value); }
            /// <summary>
            /// This is compared with the quote's LastPrice to decide whether a holding needs
            /// revaluing; an equal price skips the holding.
            /// </summary>
            public double MarketPrice { get => Get<double>(nameof(MarketPrice)); set => Set(nameof(MarketPrice), value); }
            public double NetBalance { get => Get<double>(nameof(NetBalance)); set => Set(nameof(NetBalance), value); }
            /// <summary>
            /// Each revaluation sets this to the same value as MarketPrice.
            /// </summary>
            public double LastPrice { get => Get<double>(nameof(LastPrice)); set => Set(nameof(LastPrice), value); }
            /// <summary>
            /// This is a percentage, 4 for a 4% gain, and 0 when StockVal is 0.
            /// </summary>
            public double UnrealizedPct { get => Get<double>(nameof(UnrealizedPct)); set => Set(nameof(UnrealizedPct), value); }
            /// <summary>
            /// RevalueHoldings never writes this, so it keeps whatever value it was given.
            /// </summary>
            public double Haircut { get => Get<double>(nameof(Haircut)); set => Set(nameof(Haircut), value); }
        }

        /// <summary>
        /// Orders. OrderID is 0 until the server gives one, so it is no key; ClientOrderID ties a
        /// local row to the server's acknowledgement.
        /// </summary>
        public class OrderDataTable : S21Table<OrderRow>
        {
            /// <summary>
            /// Selected is the only bool column and starts false. Because the table has no key,
            /// duplicate rows are accepted, and a row is located by scanning, for example on
            /// ClientOrderID.
            /// </summary>
            public OrderDataTable()
                : base("Order", b => new OrderRow(b), new string[0],
                      ("OrderID", typeof(long)), ("ClientOrderID", S), ("MarketOrderID", S), ("JATSID", S), ("BoardID", S),
                      ("MarketID", S), ("BuySell", S), ("StockID", S), ("ClientID", S), ("OrderPrice", D), ("OrderLot", D),
                      ("OrderVolume", D), ("DoneLot", D), ("DoneVolume", D), ("OutstandingLot", D), ("OutstandingVolume", D),
                      ("Amount", D), ("OrderStatus", S), ("Selected", typeof(bool)), ("EntryTime", S), ("MatchTime", S),
                      ("Note", S), ("OrderExpire", S), ("ExpireTime", S), ("LotInShare", S), ("InvestorType", S),
                      ("BasketOrder", S), ("LastUpdate", S))
            {
            }
        }

        public class OrderRow : S21Row
        {
            internal OrderRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// This reads through Get&lt;long&gt;, matching the long column, and starts at the
            /// default 0L.
            /// </summary>
            public long OrderID { get => Get<long>(nameof(OrderID)); set => Set(nameof(OrderID), value); }
            public string ClientOrderID { get => Get<string>(nameof(ClientOrderID)); set => Set(nameof(ClientOrderID), value); }
            public string MarketOrderID { get => Get<string>(nameof(MarketOrderID)); set => Set(nameof(MarketOrderID), value); }
            public string JATSID { get => Get<string>(nameof(JATSID)); set => Set(nameof(JATSID), value); }
            public string BoardID { get => Get<string>(nameof(BoardID)); set => Set(nameof(BoardID), value); }
            public string MarketID { get => Get<string>(nameof(MarketID)); set => Set(nameof(MarketID), value); }
            public string BuySell { get => Get<string>(nameof(BuySell)); set => Set(nameof(BuySell), value); }
            public string StockID { get => Get<string>(nameof(StockID)); set => Set(nameof(StockID), value); }
            public string ClientID { get => Get<string>(nameof(ClientID)); set => Set(nameof(ClientID), value); }
            /// <summary>
            /// Prices and quantities are double. Lot and volume columns are stored separately, and
            /// this class derives neither from the other.
            /// </summary>
            public double OrderPrice { get => Get<double>(nameof(OrderPrice)); set => Set(nameof(OrderPrice), value); }
            public double OrderLot { get => Get<double>(nameof(OrderLot)); set => Set(nameof(OrderLot), value); }
            public double OrderVolume { get => Get<double>(nameof(OrderVolume)); set => Set(nameof(OrderVolume), value); }
            public double DoneLot { get => Get<double>(nameof(DoneLot)); set => Set(nameof(DoneLot), value); }
            public double DoneVolume { get => Get<double>(nameof(DoneVolume)); set => Set(nameof(DoneVolume), value); }
            public double OutstandingLot { get => Get<double>(nameof(OutstandingLot)); set => Set(nameof(OutstandingLot), value); }
            public double OutstandingVolume { get => Get<double>(nameof(OutstandingVolume)); set => Set(nameof(OutstandingVolume), value); }
            public double Amount { get => Get<double>(nameof(Amount)); set => Set(nameof(Amount), value); }
            public string OrderStatus { get => Get<string>(nameof(OrderStatus)); set => Set(nameof(OrderStatus), value); }
            /// <summary>
            /// This is the only bool property, and it reads through Get&lt;bool&gt; to match its
            /// column.
            /// </summary>
            public bool Selected { get => Get<bool>(nameof(Selected)); set => Set(nameof(Selected), value); }
            /// <summary>
            /// Times are stored as text, not as DateTime.
            /// </summary>
            public string EntryTime { get => Get<string>(nameof(EntryTime)); set => Set(nameof(EntryTime), value); }
            public string MatchTime { get => Get<string>(nameof(MatchTime)); set => Set(nameof(MatchTime), value); }
            public string Note { get => Get<string>(nameof(Note)); set => Set(nameof(Note), value); }
            public string OrderExpire { get => Get<string>(nameof(OrderExpire)); set => Set(nameof(OrderExpire), value); }
            public string ExpireTime { get => Get<string>(nameof(ExpireTime)); set => Set(nameof(ExpireTime), value); }
            public string LotInShare { get => Get<string>(nameof(LotInShare)); set => Set(nameof(LotInShare), value); }
            public string InvestorType { get => Get<string>(nameof(InvestorType)); set => Set(nameof(InvestorType), value); }
            public string BasketOrder { get => Get<string>(nameof(BasketOrder)); set => Set(nameof(BasketOrder), value); }
            public string LastUpdate { get => Get<string>(nameof(LastUpdate)); set => Set(nameof(LastUpdate), value); }
        }

        public class RT_TradeDataTable : S21Table<RT_TradeRow>
        {
            /// <summary>
            /// There is no key, so identical trade rows are all kept. OrderID is long, like OrderID
            /// in Order.
            /// </summary>
            public RT_TradeDataTable()
                : base("RT_Trade", b => new RT_TradeRow(b), new string[0],
                      ("ClientID", S), ("StockID", S), ("BuySell", S), ("TradePrice", D), ("TradeLot", D), ("OrderTime", S),
                      ("TradeTime", S), ("OrderID", typeof(long)), ("MarketOrderID", S), ("CounterPartBrokerID", S), ("Amount", D))
            {
            }
        }

        public class RT_TradeRow : S21Row
        {
            internal RT_TradeRow(DataRowBuilder builder) : base(builder) { }

            public string ClientID { get => Get<string>(nameof(ClientID)); set => Set(nameof(ClientID), value); }
            public string StockID { get => Get<string>(nameof(StockID)); set => Set(nameof(StockID), value); }
            public string BuySell { get => Get<string>(nameof(BuySell)); set => Set(nameof(BuySell), value); }
            /// <summary>
            /// TradePrice and TradeLot are stored as given, and Amount is a column of its own
            /// rather than computed from them.
            /// </summary>
            public double TradePrice { get => Get<double>(nameof(TradePrice)); set => Set(nameof(TradePrice), value); }
            public double TradeLot { get => Get<double>(nameof(TradeLot)); set => Set(nameof(TradeLot), value); }
            public string OrderTime { get => Get<string>(nameof(OrderTime)); set => Set(nameof(OrderTime), value); }
            public string TradeTime { get => Get<string>(nameof(TradeTime)); set => Set(nameof(TradeTime), value); }
            public long OrderID { get => Get<long>(nameof(OrderID)); set => Set(nameof(OrderID), value); }
            public string MarketOrderID { get => Get<string>(nameof(MarketOrderID)); set => Set(nameof(MarketOrderID), value); }
            public string CounterPartBrokerID { get => Get<string>(nameof(CounterPartBrokerID)); set => Set(nameof(CounterPartBrokerID), value); }
            public double Amount { get => Get<double>(nameof(Amount)); set => Set(nameof(Amount), value); }
        }

        public class RTUserDataTable : S21Table<RTUserRow>
        {
            /// <summary>
            /// Keyed by UserID, so there is one rights row per user, and every column is text.
            /// </summary>
            public RTUserDataTable()
                : base("RTUser", b => new RTUserRow(b), new[] { "UserID" },
                      ("UserID", S), ("AsSales", S), ("AsDealer", S), ("AsController", S), ("AsClient", S),
                      ("OrderEntryBuy", S), ("OrderEntrySell", S), ("AmmendOrderBuy", S), ("WithdrawOrder", S))
            {
            }
        }

        /// <summary>A user's roles ("1"/"0") and order rights.</summary>
        public class RTUserRow : S21Row
        {
            internal RTUserRow(DataRowBuilder builder) : base(builder) { }

            public string UserID { get => Get<string>(nameof(UserID)); set => Set(nameof(UserID), value); }
            /// <summary>
            /// Each role and right is a text flag read as stored, with "" for a new row.
            /// </summary>
            public string AsSales { get => Get<string>(nameof(AsSales)); set => Set(nameof(AsSales), value); }
            public string AsDealer { get => Get<string>(nameof(AsDealer)); set => Set(nameof(AsDealer), value); }
            public string AsController { get => Get<string>(nameof(AsController)); set => Set(nameof(AsController), value); }
            public string AsClient { get => Get<string>(nameof(AsClient)); set => Set(nameof(AsClient), value); }
            public string OrderEntryBuy { get => Get<string>(nameof(OrderEntryBuy)); set => Set(nameof(OrderEntryBuy), value); }
            public string OrderEntrySell { get => Get<string>(nameof(OrderEntrySell)); set => Set(nameof(OrderEntrySell), value); }
            public string AmmendOrderBuy { get => Get<string>(nameof(AmmendOrderBuy)); set => Set(nameof(AmmendOrderBuy), value); }
            public string WithdrawOrder { get => Get<string>(nameof(WithdrawOrder)); set => Set(nameof(WithdrawOrder), value); }
        }

        /// <summary>Tick-size bands, kept in ascending PriceFrom order.</summary>
        public class PriceFraksiDataTable : S21Table<PriceFraksiRow>
        {
            /// <summary>
            /// PriceFrom is the key, so no two bands can start at the same price. Both columns are
            /// double.
            /// </summary>
            public PriceFraksiDataTable()
                : base("PriceFraksi", b => new PriceFraksiRow(b), new[] { "PriceFrom" }, ("PriceFrom", D), ("Fraksi", D))
            {
            }
        }

        public class PriceFraksiRow : S21Row
        {
            internal PriceFraksiRow(DataRowBuilder builder) : base(builder) { }

            public double PriceFrom { get => Get<double>(nameof(PriceFrom)); set => Set(nameof(PriceFrom), value); }
            /// <summary>
            /// This is the tick size that applies from PriceFrom up to the next band's PriceFrom.
            /// </summary>
            public double Fraksi { get => Get<double>(nameof(Fraksi)); set => Set(nameof(Fraksi), value); }
        }

        public class BoardDataTable : S21Table<BoardRow>
        {
            /// <summary>
            /// BoardID is both the only column and the key, so each board appears once.
            /// </summary>
            public BoardDataTable()
                : base("Board", b => new BoardRow(b), new[] { "BoardID" }, ("BoardID", S))
            {
            }
        }

        public class BoardRow : S21Row
        {
            internal BoardRow(DataRowBuilder builder) : base(builder) { }

            public string BoardID { get => Get<string>(nameof(BoardID)); set => Set(nameof(BoardID), value); }
        }

        /// <summary>The broker list that RequestAllBroker fills.</summary>
        public class BrokerDataTable : S21Table<BrokerRow>
        {
            /// <summary>
            /// Keyed by BrokerID; adding a BrokerID that is already present throws
            /// ConstraintException.
            /// </summary>
            public BrokerDataTable()
                : base("Broker", b => new BrokerRow(b), new[] { "BrokerID" }, ("BrokerID", S), ("BrokerName", S))
            {
            }
        }

        public class BrokerRow : S21Row
        {
            internal BrokerRow(DataRowBuilder builder) : base(builder) { }

            public string BrokerID { get => Get<string>(nameof(BrokerID)); set => Set(nameof(BrokerID), value); }
            public string BrokerName { get => Get<string>(nameof(BrokerName)); set => Set(nameof(BrokerName), value); }
        }

        /// <summary>
        /// The latest top-20 list of each type: Rank 1..20 with the entry's code and value.
        /// </summary>
        public class Top20DataTable : S21Table<Top20Row>
        {
            /// <summary>
            /// The key is the pair (Top20Type, Rank). ProcessQueueTop20 removes a type's rows
            /// before adding the new ones so the same ranks can be reused, and ranks may skip
            /// numbers where entries had no code.
            /// </summary>
            public Top20DataTable()
                : base("Top20", b => new Top20Row(b), new[] { "Top20Type", "Rank" },
                      ("Top20Type", S), ("Rank", typeof(int)), ("Code", S), ("Value", D))
            {
            }
        }

        public class Top20Row : S21Row
        {
            internal Top20Row(DataRowBuilder builder) : base(builder) { }

            public string Top20Type { get => Get<string>(nameof(Top20Type)); set => Set(nameof(Top20Type), value); }
            /// <summary>
            /// This is one more than the entry's position in the frame.
            /// </summary>
            public int Rank { get => Get<int>(nameof(Rank)); set => Set(nameof(Rank), value); }
            public string Code { get => Get<string>(nameof(Code)); set => Set(nameof(Code), value); }
            /// <summary>
            /// This is 0 when the entry had no value part.
            /// </summary>
            public double Value { get => Get<double>(nameof(Value)); set => Set(nameof(Value), value); }
        }

        /// <summary>
        /// The best-quote order book of the stocks asked for: one row a price level, Side "B" for
        /// bids and "O" for offers, Level 1 the best.
        /// </summary>
        public class OrderBookDataTable : S21Table<OrderBookRow>
        {
            /// <summary>
            /// The key is the triple (Code, Side, Level). ProcessQueueBestQuoteOrderBook replaces
            /// the rows one code and side at a time, and it stores the frame's order-book type in
            /// Side as given.
            /// </summary>
            public OrderBookDataTable()
                : base("OrderBook", b => new OrderBookRow(b), new[] { "Code", "Side", "Level" },
                      ("Code", S), ("Side", S), ("Level", typeof(int)), ("Price", D), ("Lot", D), ("NumberOfOrders", D))
            {
            }
        }

        public class OrderBookRow : S21Row
        {
            internal OrderBookRow(DataRowBuilder builder) : base(builder) { }

            public string Code { get => Get<string>(nameof(Code)); set => Set(nameof(Code), value); }
            public string Side { get => Get<string>(nameof(Side)); set => Set(nameof(Side), value); }
            /// <summary>
            /// This is the level's position in the frame's list plus one.
            /// </summary>
            public int Level { get => Get<int>(nameof(Level)); set => Set(nameof(Level), value); }
            public double Price { get => Get<double>(nameof(Price)); set => Set(nameof(Price), value); }
            public double Lot { get => Get<double>(nameof(Lot)); set => Set(nameof(Lot), value); }
            /// <summary>
            /// This is stored as double, like Price and Lot.
            /// </summary>
            public double NumberOfOrders { get => Get<double>(nameof(NumberOfOrders)); set => Set(nameof(NumberOfOrders), value); }
        }
    }
}
