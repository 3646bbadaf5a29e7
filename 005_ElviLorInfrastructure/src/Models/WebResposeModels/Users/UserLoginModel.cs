namespace ElviLor.Infrastructure.Models.WebResposeModels.Users
{
    /// <summary>
    /// 用户登录返回
    /// </summary>
    public class UserLoginModel : WebResposeBaseModel
    {
        /// <summary>
        /// 是否需要设置密码
        /// </summary>
        public bool IsNeedSetPassword { get; set; }

        /// <summary>
        /// 用户 token
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// 直播 token
        /// </summary>
        public string LiveToken { get; set; }
    }
}
