namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 强势买点K线颜色枚举
    /// </summary>
    public enum QSMDKLineColorEnum
    {
        /// <summary>
        /// 红色实心
        /// </summary>
        RedFill=1,
        /// <summary>
        /// 红色空心
        /// </summary>
        RedEmpty=2,
        /// <summary>
        /// 绿色实心
        /// </summary>
        GreenFill=3,
        /// <summary>
        /// 绿色空心
        /// </summary>
        GreenEmpty=4,
        /// <summary>
        /// 红色半透明
        /// </summary>
        RedWithTransparent = 5,
        /// <summary>
        /// 透明
        /// </summary>
        Transparent = 6,
        /// <summary>
        /// 红线透明
        /// </summary>
        RedLineWithTrans = 7,
    }
}
