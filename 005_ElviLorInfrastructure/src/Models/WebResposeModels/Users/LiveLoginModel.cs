namespace ElviLor.Infrastructure.Models.WebResposeModels.Users
{
    /// <summary>
    /// 直播登录返回
    /// </summary>
    public class LiveLoginModel : WebResposeBaseModel
    {
        /// <summary>
        /// 直播 token
        /// </summary>
        public string LiveToken { get; set; }

        /// <summary>
        /// 模拟盘还是实盘 1为实盘，2为模拟盘
        /// </summary>
        public int LiveType { get; set; }

        /// <summary>
        /// 经纪人
        /// </summary>
        public int AgentID { get; set; }
    }
}
