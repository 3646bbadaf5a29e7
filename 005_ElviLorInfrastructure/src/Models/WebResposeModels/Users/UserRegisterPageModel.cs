namespace ElviLor.Infrastructure.Models.WebResposeModels.Users
{
    /// <summary>
    /// 注册页信息返回
    /// </summary>
    public class UserRegisterPageModel : WebResposeBaseModel
    {
        /// <summary>
        /// 协议提示
        /// </summary>
        public string AgreementTip { get; set; }

        /// <summary>
        /// 协议链接文字
        /// </summary>
        public string AgreementHerfText { get; set; }

        /// <summary>
        /// 协议链接
        /// </summary>
        public string AgreementHerf { get; set; }
    }
}
