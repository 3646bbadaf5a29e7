namespace ElviLor.DataManager.TCP
{
  /// <summary>
  /// 终端页面ID.
  /// </summary>
  public enum PageID
  {
    /// <summary>
    /// 默认页面.
    /// </summary>
    Default = 0,

    /// <summary>
    /// 合约详情.
    /// </summary>
    ContractDetail = 1,

    /// <summary>
    /// 用户自选股.
    /// </summary>
    PcUserStock = 3,

    /// <summary>
    /// pc行情表格.
    /// </summary>
    PcHq = 5,

    /// <summary>
    /// 右下角导航数据.
    /// </summary>
    Navigation = 7,
  }
}
