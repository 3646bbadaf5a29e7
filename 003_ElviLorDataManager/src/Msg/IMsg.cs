namespace ElviLor.DataManager.Msg
{
  /// <summary>
  /// 消息接口.
  /// </summary>
  public interface IMsg
  {
    /// <summary>
    /// 消息类型.
    /// </summary>
    int MsgType { get; set; }
  }
}
