namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 升级器状态
    /// </summary>
    public enum  UpdaterStatus
    {

        /// <summary>
        /// 未知
        /// </summary>
        None = 0,
        /// <summary>
        /// 检查中
        /// </summary>
        Checking = 1,

        /// <summary>
        /// 开始
        /// </summary>
        StartUpdate = 2,

        /// <summary>
        /// 下载中
        /// </summary>
        Downloading = 3,

        /// <summary>
        /// 安装中
        /// </summary>
        Installing = 4,

        /// <summary>
        /// 完成
        /// </summary>
        Completed = 5,
        /// <summary>
        /// 错误
        /// </summary>
        Error = 6,
        /// <summary>
        /// 关闭
        /// </summary>
        Closse = 7,

    }
}
