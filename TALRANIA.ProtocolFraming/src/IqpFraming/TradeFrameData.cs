/*
 * Holds one parsed or to-be-written trade line: a status and code, plus a TradeUnitData with the
 * twelve ';'-separated values. Clear resets every value to "" so the parser's appends start empty.
 * Clone builds an independent copy that event handlers can keep after the parsing object is reset.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    /// <summary>
    /// Plain holder for the twelve values that follow the code, in the order the parser fills them
    /// and CreateFrame writes them.
    /// </summary>
    public class TradeUnitData
    {
        private string _Date;
        private string _Time;
        private string _TradeNumber;
        private string _TradeCommand;
        private string _Price;
        private string _Volume;
        private string _Buyer;
        private string _BuyerType;
        private string _Seller;
        private string _SellerType;
        private string _Change;
        private string _AveragePrice;

        public string Date
        {
            get { return _Date; }
            set { _Date = value; }
        }
        public string Time
        {
            get { return _Time; }
            set { _Time = value; }
        }
        public string TradeNumber
        {
            get { return _TradeNumber; }
            set { _TradeNumber = value; }
        }
        public string TradeCommand
        {
            get { return _TradeCommand; }
            set { _TradeCommand = value; }
        }
        public string Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        public string Volume
        {
            get { return _Volume; }
            set { _Volume = value; }
        }
        public string Buyer
        {
            get { return _Buyer; }
            set { _Buyer = value; }
        }
        public string BuyerType
        {
            get { return _BuyerType; }
            set { _BuyerType = value; }
        }
        public string Seller
        {
            get { return _Seller; }
            set { _Seller = value; }
        }
        public string SellerType
        {
            get { return _SellerType; }
            set { _SellerType = value; }
        }
        public string Change
        {
            get { return _Change; }
            set { _Change = value; }
        }
        public string AveragePrice
        {
            get { return _AveragePrice; }
            set { _AveragePrice = value; }
        }

        /// <summary>
        /// Copies each of the twelve values; strings are immutable, so the copy is unaffected by
        /// later assignments on the source.
        /// </summary>
        public TradeUnitData(TradeUnitData source)
        {
            Date = source.Date;
            Time = source.Time;
            TradeNumber = source.TradeNumber;
            TradeCommand = source.TradeCommand;
            Price = source.Price;
            Volume = source.Volume;
            Buyer = source.Buyer;
            BuyerType = source.BuyerType;
            Seller = source.Seller;
            SellerType = source.SellerType;
            Change = source.Change;
            AveragePrice = source.AveragePrice;

        }

        // For cloning process
        public TradeUnitData()
        {
        }
    }

    // Set of trade data
    public class TradeFrameData : IFramingData
    {
        #region CLASS CONSTANTS
        /// <summary>
        /// Equals the prefix that IqpFramingTrade.CreateFrame writes as a literal.
        /// </summary>
        public const string Header = "IQP|2";
        #endregion

        private string _Status;
        private string _Code;
        #region PROPERTIES
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        /// <summary>
        /// The setter replaces the whole object, so a TradeUnitData shared with another frame is
        /// changed through either frame.
        /// </summary>
        public TradeUnitData TradeData
        {
            get { return _TradeData; }
            set { _TradeData = value; }
        }
        #endregion

		#region INTERNAL FUNCTIONS
        /// <summary>
        /// Created with the frame, so TradeData is non-null from the start and Clear can set its
        /// members directly.
        /// </summary>
        TradeUnitData _TradeData = new TradeUnitData();

		/// <summary>
		/// Keeps the same TradeUnitData and overwrites its values, so any other holder of that
		/// object sees them emptied; Clone avoids that.
		/// </summary>
		public void Clear ()
		{
            Status = "";
            Code = "";
            TradeData.Date = "";
            TradeData.Time = "";
            TradeData.TradeNumber = "";
            TradeData.TradeCommand = "";
            TradeData.Price = "";
            TradeData.Volume = "";
            TradeData.Buyer = "";
            TradeData.BuyerType = "";
            TradeData.Seller = "";
            TradeData.SellerType = "";
            TradeData.Change = "";
            TradeData.AveragePrice = "";
		}
		#endregion

        public TradeFrameData Clone()
        {
            // Makes a new TradeUnitData through the copying constructor instead of sharing
            // TradeData, so clearing this frame leaves the clone's values in place.
            var clonedata = new TradeFrameData();
            clonedata.Code = Code;
            clonedata.Status = Status;
            clonedata.TradeData = new TradeUnitData(TradeData);
            return clonedata;
        }
    }
}
