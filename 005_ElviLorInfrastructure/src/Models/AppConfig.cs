namespace ElviLor.Infrastructure.Models
{
    /// <summary>
    /// 配置类
    /// </summary>
    public class AppConfig
    {
        /// <summary>
        /// 是否显示K线指引
        /// </summary>
        public bool IsKLineGuideShow { get; set; }
    }
}
