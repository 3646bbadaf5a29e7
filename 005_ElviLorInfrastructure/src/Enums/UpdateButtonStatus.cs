namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 登录页面“检查更新”光标提示
    /// </summary>
    public enum UpdateButtonStatus
    {
        /// <summary>
        /// Only None and Checking share their meaning with the same numbers in UpdaterStatus.
        /// </summary>
        None = 0,
        Checking = 1,
        Checked = 2,
        Updating = 3,
        /// <summary>
        /// 有新版本
        /// </summary>
        NewUpdate = 4,
        /// <summary>
        /// 强制更新
        /// </summary>
        ForceUpdate = 5,
    }

}
