/*
 * Buffers incoming IQP market frames in thread-safe queues and applies them to the dataset's
 * tables when a ProcessQueue* method drains them. Receive code calls the Enqueue* methods. A later
 * drain empties its queue, writes Quote, Top20 or OrderBook rows, calls AcceptChanges and then
 * raises its event, so handlers see committed rows. A quote drain also revalues the affected
 * Client_Stock holdings through RevalueHoldings before OnQuoteDataChanged fires. Control frames
 * skip the queues and set Session at once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using TALRANIA.Net.Util;
using TALRANIA.ProtocolFraming.IqpFraming;

namespace TALRANIA.Net.Data
{
    /// <summary>
    /// The market-data half of S21DSet: IQP quote, trade, top-20, best-quote order book and
    /// control frames, drained by the ProcessQueue* methods.
    /// </summary>
    public partial class S21DSet
    {
        /// <summary>
        /// These four ConcurrentQueue fields let the Enqueue* methods run on another thread while a
        /// ProcessQueue* method drains. Only the queues are touched by both sides; the tables are
        /// written only by the drains.
        /// </summary>
        private readonly ConcurrentQueue<QuoteFrameData> _quoteQueue = new ConcurrentQueue<QuoteFrameData>();
        private readonly ConcurrentQueue<TradeFrameData> _tradeQueue = new ConcurrentQueue<TradeFrameData>();
        private readonly ConcurrentQueue<Top20FrameData> _top20Queue = new ConcurrentQueue<Top20FrameData>();
        private readonly ConcurrentQueue<BestQuoteOrderBookFrameData> _bookQueue = new ConcurrentQueue<BestQuoteOrderBookFrameData>();

        /// <summary>Which Quote column each IQP quote field fills.</summary>
        private static readonly Dictionary<EnumQuoteFieldIdCode, string> QuoteColumns = new Dictionary<EnumQuoteFieldIdCode, string>
        {
            [EnumQuoteFieldIdCode.ET_COL_STOCK_NAME] = "Name",
            [EnumQuoteFieldIdCode.ET_COL_LAST] = "LastIndex",
            [EnumQuoteFieldIdCode.ET_COL_CHANGE] = "Change",
            [EnumQuoteFieldIdCode.ET_COL_CLOSE_PREV_PRICE] = "CloseIndex",
            [EnumQuoteFieldIdCode.ET_COL_OPEN] = "OpenIndex",
            [EnumQuoteFieldIdCode.ET_COL_HIGH] = "HighIndex",
            [EnumQuoteFieldIdCode.ET_COL_LOW] = "LowIndex",
            [EnumQuoteFieldIdCode.ET_COL_VALUE] = "TradableValue",
            [EnumQuoteFieldIdCode.ET_COL_VOLUME] = "TradableVolume",
            [EnumQuoteFieldIdCode.ET_COL_FREQUENCY] = "TotalFrequency",
            [EnumQuoteFieldIdCode.ET_COL_CLOSE_PRICE] = "LastPrice",
            [EnumQuoteFieldIdCode.ET_COL_PREVIOUS] = "ClosePrice",
            [EnumQuoteFieldIdCode.ET_COL_PERCENT_CHANGE] = "PercentChange",
            [EnumQuoteFieldIdCode.ET_COL_OPENING_PRICE] = "OpenPrice",
            [EnumQuoteFieldIdCode.ET_COL_HIGH_PRICE] = "HighPrice",
            [EnumQuoteFieldIdCode.ET_COL_LOW_PRICE] = "LowPrice",
            [EnumQuoteFieldIdCode.ET_COL_BID_PRICE] = "BestBid",
            [EnumQuoteFieldIdCode.ET_COL_BID_VOLUME] = "BestBidVolume",
            [EnumQuoteFieldIdCode.ET_COL_OFFER_PRICE] = "BestOffer",
            [EnumQuoteFieldIdCode.ET_COL_OFFER_VOLUME] = "BestOfferVolume",
            [EnumQuoteFieldIdCode.ET_COL_LOT_SIZE] = "LotSize",
        };

        /// <summary>The market session, from the IQP control frames ("" until one arrives).</summary>
        public string Session { get; private set; } = "";

        /// <summary>
        /// OnQuoteDataChanged gets each changed code once, in the order first seen in the drain.
        /// OnOneDataLiveTrade gets the whole drained batch, and OnTop20Data is raised once for each
        /// top-20 frame.
        /// </summary>
        public event EventHandler<QuoteDataEventArgs> OnQuoteDataChanged;
        public event EventHandler<LiveTradeEventArgs> OnOneDataLiveTrade;
        public event EventHandler<Top20DataEventArgs> OnTop20Data;
        /// <summary>A stock's best-quote order book rows were replaced; the args carry its code.</summary>
        public event EventHandler<QuoteDataEventArgs> OnBestQuoteOrderBook;

        /// <summary>A batch of live trades, oldest first.</summary>
        public class LiveTradeEventArgs : EventArgs
        {
            /// <summary>
            /// ProcessQueueTrade only builds this with a non-empty array, so FrameCount is at least
            /// 1 for its events.
            /// </summary>
            public LiveTradeEventArgs(TradeFrameData[] frames)
            {
                // The array passed in is kept as it is, not copied.
                FrameData = frames;
            }

            public TradeFrameData[] FrameData { get; }
            public int FrameCount => FrameData.Length;
        }

        // The session needs no queue: it is one string, replaced whole.
        public void EnqueueControl(ControlFrameData frame) => Session = frame.Data;
        /// <summary>
        /// Nothing is applied here; each frame waits until the matching ProcessQueue* call.
        /// </summary>
        public void EnqueueQuote(QuoteFrameData frame) => _quoteQueue.Enqueue(frame);
        public void EnqueueTrade(TradeFrameData frame) => _tradeQueue.Enqueue(frame);
        public void EnqueueTop20(Top20FrameData frame) => _top20Queue.Enqueue(frame);
        public void EnqueueBestQuoteOrderBook(BestQuoteOrderBookFrameData frame) => _bookQueue.Enqueue(frame);

        /// <summary>
        /// Writes the queued quotes into Quote (a new row for a new code), revalues the holdings of
        /// the changed stocks, then raises OnQuoteDataChanged once with the changed codes.
        /// </summary>
        public void ProcessQueueQuote()
        {
            // Each changed code is kept once, in first-seen order, and this list is what
            // RevalueHoldings and the event receive.
            var codes = new List<string>();
            // The loop drains until the queue is empty, so frames enqueued while it runs are
            // applied in the same pass.
            while (_quoteQueue.TryDequeue(out QuoteFrameData frame))
            {
                // A frame without a code can't be matched to a row and is dropped with all its
                // fields.
                if (string.IsNullOrEmpty(frame.Code))
                    continue;
                var row = Quote.FindByCode(frame.Code);
                // A code seen for the first time gets a new row whose columns start at their
                // defaults, so fields never sent read as 0 or "".
                if (row == null)
                {
                    row = Quote.NewQuoteRow();
                    row.Code = frame.Code;
                    Quote.AddQuoteRow(row);
                }
                foreach (QuoteUnitData field in frame.QuoteData)
                {
                    // Fields whose id is not numeric or not in QuoteColumns are skipped. A frame
                    // may carry only some fields, and the rest of the row keeps its earlier
                    // values.
                    if (!int.TryParse(field.FieldId, out int id) || !QuoteColumns.TryGetValue((EnumQuoteFieldIdCode)id, out string column))
                        continue;
                    // Name is stored as text. Every other field is parsed and then converted to
                    // its column's type: double for most, float for ClosePrice.
                    row[column] = column == "Name" ? field.FieldValue : Convert.ChangeType(NumberText.Parse(field.FieldValue), Quote.Columns[column].DataType);
                }
                // IndexChange has no field id of its own and mirrors Change after every frame,
                // whether the row is an index or a stock.
                row.IndexChange = row.Change;
                // This counts the frames applied to the row; a code that arrives in three frames
                // of one drain goes up by 3.
                row.ArrivalSequence++;
                if (!codes.Contains(frame.Code))
                    codes.Add(frame.Code);
            }
            // An empty drain commits nothing, revalues nothing and raises no event.
            if (codes.Count == 0)
                return;
            // Committing before RevalueHoldings and the event lets readers see the rows as
            // Unchanged.
            Quote.AcceptChanges();
            RevalueHoldings(codes);
            OnQuoteDataChanged?.Invoke(this, new QuoteDataEventArgs(codes));
        }

        /// <summary>
        /// Holdings of a stock whose last price changed are valued again at that price, and
        /// OnUpdateClientStock tells the portfolio views.
        /// </summary>
        private void RevalueHoldings(List<string> codes)
        {
            // This flag decides whether Client_Stock is committed and OnUpdateClientStock raised
            // at all.
            bool changed = false;
            foreach (var held in Client_Stock)
            {
                // Only holdings of codes changed in this drain are looked at; all others keep
                // their values.
                var quote = codes.Contains(held.StockID) ? Quote.FindByCode(held.StockID) : null;
                // A missing quote, a LastPrice of 0 or below, or an unchanged price leaves the
                // holding as it was.
                if (quote == null || quote.LastPrice <= 0 || quote.LastPrice == held.MarketPrice)
                    continue;
                held.MarketPrice = quote.LastPrice;
                held.LastPrice = quote.LastPrice;
                // For example, a NetBalance of 1000 at a LastPrice of 520 with a StockVal of
                // 500000 gives MarketVal 520000, Unrealized 20000 and UnrealizedPct 4.
                held.MarketVal = held.NetBalance * quote.LastPrice;
                held.Unrealized = held.MarketVal - held.StockVal;
                // A zero StockVal gives 0 here instead of an infinite or NaN percentage.
                held.UnrealizedPct = held.StockVal == 0 ? 0 : held.Unrealized / held.StockVal * 100;
                // LqValue scales the new MarketVal by the number parsed from the holding's
                // Liquidity text.
                held.LqValue = held.MarketVal * NumberText.Parse(held.Liquidity);
                changed = true;
            }
            if (!changed)
                return;
            Client_Stock.AcceptChanges();
            OnUpdateClientStock?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raises OnOneDataLiveTrade once with every queued trade.</summary>
        public void ProcessQueueTrade()
        {
            // Trades write no table rows; the batch travels only in the event, in dequeue order.
            var trades = new List<TradeFrameData>();
            while (_tradeQueue.TryDequeue(out TradeFrameData frame))
                trades.Add(frame);
            // An empty drain raises nothing.
            if (trades.Count > 0)
                OnOneDataLiveTrade?.Invoke(this, new LiveTradeEventArgs(trades.ToArray()));
        }

        /// <summary>
        /// Each top-20 frame replaces the rows of its type; an entry is "CODE;value".
        /// OnTop20Data carries the new rows.
        /// </summary>
        public void ProcessQueueTop20()
        {
            while (_top20Queue.TryDequeue(out Top20FrameData frame))
            {
                // The matches are copied with ToList first because removing from Rows while
                // enumerating the table throws. Removing them before adding frees the (Top20Type,
                // Rank) keys that the new rows reuse.
                foreach (var old in Top20.Where(r => r.Top20Type == frame.Top20Type).ToList())
                    Top20.Rows.Remove(old);
                var rows = new List<Top20Row>();
                for (int i = 0; i < frame.FullTop20.Count; i++)
                {
                    // A null entry becomes "", and Split always yields at least one element, so
                    // entry[0] can be read. An empty code skips the entry.
                    string[] entry = (frame.FullTop20[i] ?? "").Split(';');
                    if (entry[0] == "")
                        continue;
                    var row = (Top20Row)Top20.NewRow();
                    row.Top20Type = frame.Top20Type;
                    // Rank follows the list position, not the count of rows kept. For example, the
                    // entries "A;5", "" and "B;3" give A rank 1 and B rank 3.
                    row.Rank = i + 1;
                    row.Code = entry[0];
                    // An entry without ';' gets Value 0, and any parts after the second are
                    // ignored.
                    row.Value = entry.Length > 1 ? NumberText.Parse(entry[1]) : 0;
                    Top20.Rows.Add(row);
                    rows.Add(row);
                }
                // Each frame is committed and announced on its own. The event fires even when
                // every entry was empty, and it then carries an empty array.
                Top20.AcceptChanges();
                OnTop20Data?.Invoke(this, new Top20DataEventArgs(frame.Top20Type, rows.ToArray()));
            }
        }

        /// <summary>
        /// Each frame replaces one side of a stock's book in OrderBook, then OnBestQuoteOrderBook
        /// names the stocks whose book changed.
        /// </summary>
        public void ProcessQueueBestQuoteOrderBook()
        {
            var codes = new List<string>();
            while (_bookQueue.TryDequeue(out BestQuoteOrderBookFrameData frame))
            {
                // Only the frame's side of that code is cleared, so a bid frame leaves the offer
                // rows in place. A frame with fewer levels than before also drops the deeper old
                // levels.
                foreach (var old in OrderBook.Where(r => r.Code == frame.Code && r.Side == frame.OrderBookType).ToList())
                    OrderBook.Rows.Remove(old);
                for (int i = 0; i < frame.BestQuoteOrderBookData.Count; i++)
                {
                    var level = frame.BestQuoteOrderBookData[i];
                    var row = (OrderBookRow)OrderBook.NewRow();
                    row.Code = frame.Code;
                    row.Side = frame.OrderBookType;
                    // Level is the position in the frame's list, 1 for the first, which keeps the
                    // (Code, Side, Level) key unique within a frame.
                    row.Level = i + 1;
                    row.Price = NumberText.Parse(level.Price);
                    row.Lot = NumberText.Parse(level.Lot);
                    row.NumberOfOrders = NumberText.Parse(level.NumberOfOrders);
                    OrderBook.Rows.Add(row);
                }
                if (!codes.Contains(frame.Code))
                    codes.Add(frame.Code);
            }
            if (codes.Count == 0)
                return;
            // One commit and one event cover all frames of the drain, with each code named once.
            OrderBook.AcceptChanges();
            OnBestQuoteOrderBook?.Invoke(this, new QuoteDataEventArgs(codes));
        }
    }
}
