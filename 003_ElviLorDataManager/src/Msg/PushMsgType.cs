namespace ElviLor.DataManager.Msg
{
  /// <summary>
  /// 消息类型, 子消息类型目前只有在二进制数据推送中使用.
  /// </summary>
  public enum PushMsgType
  {
    /// <summary>
    /// 心跳消息类型.
    /// </summary>
    HeartBeatType = 0,

    /// <summary>
    /// 选股推送子类型.
    /// </summary>
    StrategySubType = 4,

    /// <summary>
    /// 交易推送子类型.
    /// </summary>
    TradeSubType = 5,

    /// <summary>
    /// 行情预警推送子类型.
    /// </summary>
    MarketEarlyWarnType = 7,

    /// <summary>
    /// 综合子类型.
    /// </summary>
    SubGeneralType = 8,

    /// <summary>
    /// 系统通知类消息类型.
    /// </summary>
    SystemType = 9,

    /// <summary>
    /// 行情推送.
    /// </summary>
    QuoteMsgType = 99,

    /// <summary>
    /// 云端策略.
    /// </summary>
    CloudStrategyType = 105,

    /// <summary>
    /// 实时策略.
    /// </summary>
    LiveStrategyType = 106,

    /// <summary>
    /// 挂单触发通知类型.
    /// </summary>
    StopOrderType = 102,

    /// <summary>
    /// 成交回报通知类型.
    /// </summary>
    ExecutionReportType = 103,

    /// <summary>
    /// 云端推送.
    /// </summary>
    CloudPushType = 104,

    /// <summary>
    /// 挂单触发类型.
    /// </summary>
    ConOrderTriggerType = 107,

    /// <summary>
    /// 虚拟交易回报通知类型.
    /// </summary>
    VirtualReportType = 108,

    /// <summary>
    /// 成交回报日志通知类型.
    /// </summary>
    TradeLogType = 109,
    /// <summary>
    /// 撮合角色过期（忽略）.
    /// </summary>
    MatchRoleExpired = 110,
    /// <summary>
    /// 撮合角色已执行（忽略）.
    /// </summary>
    MatchRoleExcuted = 111,
  }
}
