namespace ElviLor.DataManager.Models
{
    /// <summary>
    /// 升级日志结果（SendUpdateLog的result）
    /// </summary>
    public enum UpdateLogType
    {
        /// <summary>
        /// 升级成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 获取更新信息失败
        /// </summary>
        RequestUpdateInfoError = 1,
        /// <summary>
        /// 更新包地址为空
        /// </summary>
        UpdateUrlNull = 2,
        /// <summary>
        /// 下载异常
        /// </summary>
        DownloadException = 3,
        /// <summary>
        /// 下载内容为空
        /// </summary>
        DownLoadNull = 4,
        /// <summary>
        /// 更新包文件名错误
        /// </summary>
        FileNameError = 5,
    }
}
