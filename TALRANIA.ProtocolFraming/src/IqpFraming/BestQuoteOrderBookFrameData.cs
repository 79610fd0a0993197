/*
 * Holds one best-quote order book frame, either parsed or about to be sent: three header text
 * fields plus an ordered list of price levels, each with a price, lot and order count kept as raw
 * text. The parser fills it by appending characters and adding levels. Clone gives event
 * subscribers an independent copy, and Clear readies the object for the next frame.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TALRANIA.ProtocolFraming.IqpFraming
{
    public class OrderBookUnitData
    {
        private string _Price;

        public string Price
        {
            get { return _Price; }
            set { _Price = value; }
        }

        private string _Lot;

        public string Lot
        {
            get { return _Lot; }
            set { _Lot = value; }
        }
        private string _NumberOfOrders;

        public string NumberOfOrders
        {
            get { return _NumberOfOrders; }
            set { _NumberOfOrders = value; }
        }

        public OrderBookUnitData()
        {
        }

        /// <summary>
        /// Copies the three strings, so the new unit shares no mutable state with source; a null
        /// source throws NullReferenceException.
        /// </summary>
        public OrderBookUnitData(OrderBookUnitData source)
        {
            Price = source.Price;
            Lot = source.Lot;
            NumberOfOrders = source.NumberOfOrders;
        }
    }

    public class BestQuoteOrderBookFrameData : IFramingData
    {
        private string _Status;
        private string _Code;
        private string _OrderBookType;

        List<OrderBookUnitData> _BestQuoteOrderBookData = new List<OrderBookUnitData>();

        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
            }
        }

        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                _Code = value;
            }
        }

        public string OrderBookType
        {
            get
            {
                return _OrderBookType;
            }
            set
            {
                _OrderBookType = value;
            }
        }

        /// <summary>
        /// Each read builds a new Collection wrapper around the same private list rather than a
        /// copy, so Add and Clear through it change this object's levels; Clone and Clear both
        /// depend on that.
        /// </summary>
        public Collection<OrderBookUnitData> BestQuoteOrderBookData
        {
            get
            {
                return new Collection<OrderBookUnitData>(_BestQuoteOrderBookData);
            }
        }
        
        /// <summary>
        /// Header fields start as empty strings, the same values Clear restores.
        /// </summary>
        public BestQuoteOrderBookFrameData()
        {
            Status = "";
            Code = "";
            OrderBookType = "";
        }

        /// <summary>
        /// Deep copy: each level is copied through the OrderBookUnitData copy constructor, so later
        /// appends to this object's levels, or a Clear, do not reach the copy. For example, two
        /// levels give a clone with two new units holding the same strings.
        /// </summary>
        public BestQuoteOrderBookFrameData Clone()
        {

            BestQuoteOrderBookFrameData tmpData = new BestQuoteOrderBookFrameData();

            tmpData.Code = this.Code;
            tmpData.Status = this.Status;
            tmpData.OrderBookType = this.OrderBookType;
            
            for (int i = 0; i < BestQuoteOrderBookData.Count; i++)
            {
                tmpData.BestQuoteOrderBookData.Add(new OrderBookUnitData(BestQuoteOrderBookData[i]));
            }
            
            return tmpData;
        }


        public void Clear()
        {
            Status = "";
            Code = "";
            OrderBookType = "";
            BestQuoteOrderBookData.Clear();
        }
    }

}
