using ElviLor.DataManager.TCP;

namespace ElviLor.DataManager.Msg
{
  /// <summary>
  /// 行情接口.
  /// </summary>
  public interface IQuoteMsg : IMsg
  {
    /// <summary>
    /// 页面ID,区分不同页面的请求.
    /// </summary>
    PageID PageID { get; set; }

    /// <summary>
    /// 合约ID.
    /// </summary>
    int ContractId { get; set; }
  }
}
