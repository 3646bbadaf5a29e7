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
    /// <summary>
    /// 选股策略消息类型（同Strategy）.
    /// </summary>
    STRATEGY = Strategy,
    /// <summary>
    /// 发送消息类型（同Transmit）.
    /// </summary>
    TRANSMIT = Transmit,
    /// <summary>
    /// 策略（同Strategy）.
    /// </summary>
    策略 = Strategy,
    /// <summary>
    /// 专题（同Transmit）.
    /// </summary>
    专题 = Transmit,
  }
}
