namespace ElviLor.DataManager.Msg.AStock
{
  /// <summary>
  /// AStock消息推送类型.
  /// </summary>
  public enum AStockPushMsgType
  {
    /// <summary>
    /// 错误消息.
    /// </summary>
    Error = -1,

    /// <summary>
    /// 心跳消息类型.
    /// </summary>
    HeartBeatType = 0,

    /// <summary>
    /// Bar消息类型.
    /// </summary>
    Bar = 1,

    /// <summary>
    /// 富途请求消息类型.
    /// </summary>
    Util = 2,

    /// <summary>
    /// 实时行情消息类型.
    /// </summary>
    RealTimePage = 101,

    /// <summary>
    /// 交易消息类型.
    /// </summary>
    TradePage = 102,

    /// <summary>
    /// 实时行情.
    /// </summary>
    IndexPage = 103,

    /// <summary>
    /// 实时行情.
    /// </summary>
    RealTimePageEx = 104,

    /// <summary>
    /// 交易消息类型.
    /// </summary>
    TradePageEx = 105,

    /// <summary>
    /// 自选股行情消息类型.
    /// </summary>
    UserSelection = 106,

    /// <summary>
    /// Master给ListQuoteService推送的.
    /// </summary>
    MasterListQuote = 108,
    /// <summary>
    /// 行情列表实时报价（MasterListQuote推送）.
    /// </summary>
    RealTimeQuotations = MasterListQuote,
    /// <summary>
    /// 实时成交明细（RealTimePageEx推送）.
    /// </summary>
    RealTimeTransactionData = RealTimePageEx,
    /// <summary>
    /// 走势导航（RealTimePageEx推送）.
    /// </summary>
    TrendNavigation = RealTimePageEx,
  }
}
