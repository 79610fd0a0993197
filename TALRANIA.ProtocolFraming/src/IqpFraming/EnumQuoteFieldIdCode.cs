namespace TALRANIA.ProtocolFraming.IqpFraming
{
    /// <summary>
    /// Quote field ids as they travel in subscription and quote frames. Each value is an index of
    /// QuoteFrameData.FullQuoteData (0..127); 0 is the stock code. The best bid (24), best offer
    /// (39) and last price (56) ids are the ones App.GetQuote names in its rule operands.
    /// </summary>
    public enum EnumQuoteFieldIdCode
    {
        ET_COL_STOCK_CODE = 0,
        ET_COL_STOCK_NAME = 1,
        ET_COL_OPENING_PRICE = 2,
        ET_COL_HIGH_PRICE = 3,
        ET_COL_LOW_PRICE = 4,
        ET_COL_CLOSE_PRICE = 5,
        ET_COL_VALUE = 6,
        ET_COL_PREVIOUS = 7,
        ET_COL_CHANGE = 8,
        ET_COL_PERCENT_CHANGE = 9,
        ET_COL_DONE_TIME = 10,
        ET_COL_VOLUME = 11,
        ET_COL_FREQUENCY = 12,
        ET_COL_BID_VOLUME = 13,
        ET_COL_OFFER_VOLUME = 14,
        ET_COL_BID_ORDER_NUM = 15,
        ET_COL_OFFER_ORDER_NUM = 16,
        ET_COL_ACQUISITION = 17,
        ET_COL_DISTRIBUTION = 18,
        ET_COL_MOVINGAVRG50 = 19,
        ET_COL_MOVINGAVRG200 = 20,
        ET_COL_STOCK_ID = 21,
        ET_COL_FOREIGN_NETBUY_FREQUENCY = 22,
        ET_COL_BOARD_MARKETID = 23,
        ET_COL_BID_PRICE = 24,
        ET_COL_O_BEST_PRICE = 25,
        ET_COL_STOCK_NAME_DET = 26,
        ET_COL_TRADING_BOARD = 27,
        ET_COL_PREV_BOARD = 28,
        ET_COL_RG_INDEX_PREV_CLOSE = 29,
        ET_COL_TICK_SIZE = 30,
        ET_COL_LIQUIDITY_VALUE = 31,
        ET_COL_STR_SUSPEND = 32,
        ET_COL_STR_MARGIN = 33,
        ET_COL_FINANCIAL = 34,
        ET_COL_OFFER_VOLUME_TOTAL = 35,
        ET_COL_BID_VOLUME_TOTAL = 36,
        ET_COL_BID_DEPTH = 37,
        ET_COL_OFFER_DEPTH = 38,
        ET_COL_OFFER_PRICE = 39,
        ET_COL_DAILY_VWAP = 40,
        ET_COL_SHARE_LISTED = 41,
        ET_COL_FOREIGN_SELL_VOLUME = 43,
        ET_COL_FOREIGN_SELL_FREQUENCY = 44,
        ET_COL_FOREIGN_BUY_VOLUME = 45,
        ET_COL_FOREIGN_BUY_FREQUENCY = 46,
        ET_COL_LAST_TRADE_TIME = 47,
        ET_COL_OPEN = 48,
        ET_COL_HIGH = 49,
        ET_COL_LOW = 50,
        ET_COL_CLOSE_PREV_PRICE = 51,
        ET_COL_LOT_SIZE = 52,
        ET_COL_RG_PREV_SHARE_LISTED = 53,
        ET_COL_BEST_DEPTH_QUOTE_UPDATE = 54,
        ET_COL_COUNTER = 55,
        ET_COL_LAST = 56
    }

    /// <summary>
    /// Top-20 list types of the regular board. The value is the character that a request frame
    /// carries.
    /// </summary>
    public enum EnumTop20Type
    {
        Top20FrequecyRG = 'F',
        Top20VolumeRG = 'V',
        Top20ValueRG = 'A',
        Top20GainerRG = 'G',
        Top20LoserRG = 'L',
        Top20BrokerRG = 'B'
    }
}
