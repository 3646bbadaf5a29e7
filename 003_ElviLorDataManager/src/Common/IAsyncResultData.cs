using System.Net;

namespace ElviLor.DataManager.Common
{
  /// <summary>
  /// 异步回调.
  /// </summary>
  public interface IAsyncResultData
  {
    /// <summary>
    /// 网路请求对象.
    /// </summary>
    HttpWebRequest WebRequest { get; set; }

    /// <summary>
    /// 附加的数据.
    /// </summary>
    object Tag { get; set; }
  }
}
