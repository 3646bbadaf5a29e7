namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 用户统计点事件类型（UserCountPoint.EventType：1：退出，2：登录）
    /// </summary>
    public enum UserCountPointEnum
    {
        /// <summary>
        /// 退出
        /// </summary>
        Exit = 1,
        /// <summary>
        /// 登录
        /// </summary>
        Login = 2
    }
}
