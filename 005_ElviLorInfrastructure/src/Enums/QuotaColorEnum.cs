namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 衡量显示字体颜色枚举
    /// </summary>
    public enum QuotaColorEnum
    {
        /// <summary>
        /// 上涨
        /// </summary>
        Up = 1,

        /// <summary>
        /// 下跌
        /// </summary>
        Down = 2,

        /// <summary>
        /// 持平
        /// </summary>
        Flat = 3
    }
}
