namespace ElviLor.Infrastructure.Models.WebResposeModels.Users
{
    /// <summary>
    /// 用户地址信息模型
    /// </summary>
    public class UserAddressInfoModel : WebResposeBaseModel
    {
        /// <summary>
        /// 获取或设置 在线服务地址
        /// </summary>
        public string OnLineSrvUrl { get; set; }

        /// <summary>
        /// 获取或设置 帮助中心地址
        /// </summary>
        public string HelpCenterUrl { get; set; }
    }
}
