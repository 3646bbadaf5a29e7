namespace  ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 指标枚举
    /// </summary>
    public enum IndicatorEnum
    {
        /// <summary>
        /// 强势买点
        /// </summary>
        QSPD=0x0003,

        /// <summary>
        /// 强势卖点
        /// </summary>
        QSMD=0x0004,

        /// <summary>
        /// 资金卖点
        /// </summary>
        ZJMD=0x0005,

        /// <summary>
        /// 顶底拐点
        /// </summary>
        ZDJC=0x0006
    }
}
