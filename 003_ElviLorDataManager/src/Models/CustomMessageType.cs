namespace ElviLor.DataManager.Models
{
  /// <summary>
  /// 自定义消息类型.
  /// </summary>
  public enum CustomMessageType
  {
    /// <summary>
    /// 选股策略消息类型.
    /// </summary>
    Strategy = 7,

    /// <summary>
    /// 发送消息类型.
    /// </summary>
    Transmit = 9,
  }
}
