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
    /// <summary>
    /// 用户自选（与PcUserStock同一页面）.
    /// </summary>
    USERSELECT = PcUserStock,
    /// <summary>
    /// 综合页行情（与PcHq同一页面）.
    /// </summary>
    Quote = PcHq,
    /// <summary>
    /// 底部板块导航.
    /// </summary>
    Navigation2 = 8,
    /// <summary>
    /// 走势页导航（金十分类）.
    /// </summary>
    News_JinshiCategory = 9,
    /// <summary>
    /// 止损止盈修改.
    /// </summary>
    BuySellModify = 10,
    /// <summary>
    /// 交易持仓.
    /// </summary>
    Trade_Position = 11,
    /// <summary>
    /// 综合页商品分类.
    /// </summary>
    CommodityClass = 12,
    /// <summary>
    /// 综合页品种菜单.
    /// </summary>
    BreedMenuTick = 13,
    /// <summary>
    /// 交易下单.
    /// </summary>
    Trade = 14,
  }
}
