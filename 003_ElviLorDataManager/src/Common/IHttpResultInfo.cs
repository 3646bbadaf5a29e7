using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.DataManager.Common
{
  /// <summary>
  /// 请求结果的数据及信息.
  /// </summary>
  public interface IHttpResultInfo
  {
    /// <summary>
    /// Gets the JSON response.
    /// </summary>
    JsonString JsonResponse { get; }

    /// <summary>
    /// Gets the type of the API.
    /// </summary>
    HttpApiType ApiType { get; }
  }
}
