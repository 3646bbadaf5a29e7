namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 验证码提示信息
    /// </summary>
    public enum VerifyCodeType
    {
        /// <summary>
        /// 无效
        /// </summary>
        None = -1,
        /// <summary>
        /// 重置密码
        /// </summary>
        ResetPasswordCode = 2,
        /// <summary>
        /// 注册验证码
        /// </summary>
        RegisterCode = 4
    }
}
