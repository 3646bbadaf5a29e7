/*
 * Copies an account's supervision fields into a JSON request's parameters.
 */
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.DataManager.Common
{
    /// <summary>
    /// 穿透式监管信息
    /// </summary>
    public static class SupervisionHelper
    {
        /// <summary>
        /// 把账户的监管信息写入请求参数（与条件单、止损单请求的字段相同）；没有监管信息时不写
        /// </summary>
        public static void SetInfo(SuperviseInfo info, JsonString param)
        {
            // With either argument null, the request is left as it is and no error is raised.
            if (info == null || param == null)
                return;
            // The key names are the ones used by the conditional-order and stop-loss requests, so
            // they must stay spelled exactly like this.
            param.Set("sysInfo", info.SysInfo);
            param.Set("sysInfoIntegrity", info.SysInfoIntegrity);
            param.Set("encrypKeyVersion", info.EncrypKeyVersion);
            param.Set("exceptionType", info.ExceptionType);
        }
    }
}
