using ElviLor.Infrastructure.Enums;

namespace ElviLor.DataManager.Msg.AStock
{
  /// <summary>
  /// 特定市场交易(上交所，深交所，港股)的推送消息.
  /// </summary>
  public interface IAStockMsg
  {
    /// <summary>
    /// 应答类型.
    /// </summary>
    AStockPushMsgType ResponseType { get; set; }

    /// <summary>
    /// 市场.
    /// </summary>
    Market Market { get; set; }

    /// <summary>
    /// 股票名称.
    /// </summary>
    string Symbol { get; set; }
  }
}
