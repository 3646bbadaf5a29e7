namespace ElviLor.Infrastructure.Interfaces
{
    /// <summary>
    /// web Api 数据模型
    /// </summary>
    public interface IWebResposeBase
    {
        /// <summary>
        /// 错误号
        /// </summary>
        int ErrorNo { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        string ErrorInfo { get; set; }
    }
}
