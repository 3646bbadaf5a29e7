namespace ElviLor.Presentation.ViewModels.AutoUpdate
{
    /// <summary>
    /// The tabs of the update window, in their order: AutoUpdateWinViewModel.SelectedIndex holds
    /// one of these.
    /// </summary>
    public enum MenuItem
    {
        /// <summary>
        /// 发现新版本
        /// </summary>
        FindNewVersion = 0,

        /// <summary>
        /// 更新进度
        /// </summary>
        Progress = 1,

        /// <summary>
        /// 更新完成，立即重启或暂不重启
        /// </summary>
        AfterUpdate = 2,

        /// <summary>
        /// 已是最新版本
        /// </summary>
        IsNewVersion = 3,
    }
}
