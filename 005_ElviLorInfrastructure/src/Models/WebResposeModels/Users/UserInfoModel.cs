using ElviLor.Infrastructure.Models;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Users
{
    /// <summary>
    /// Reply shape for the signed-in user's profile; all three fields stay null when the reply
    /// leaves them out.
    /// </summary>
    public class UserInfoModel : WebResposeBaseModel
    {
        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName { get; set; }
        /// <summary>
        /// 头像URl
        /// </summary>
        public string HeadPicUrl { get; set; }
    }
}
