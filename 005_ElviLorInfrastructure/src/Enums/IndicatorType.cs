namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 指标类型
    /// </summary>
    public enum IndicatorType
    {
        /// <summary>
        /// 指标类型
        /// </summary>
        MA = 0x0000,
        /// <summary>
        /// 成交量MA
        /// </summary>
        VolMA = 0x0001,

        /// <summary>
        /// 布林指标
        /// </summary>
        BOLL = 0x0002,
        /// <summary>
        /// 成交量
        /// </summary>
        VOL = 0x0003,
        /// <summary>
        /// KJD指标
        /// </summary>
        KDJ = 0x0004,
        /// <summary>
        /// RSI指标
        /// </summary>
        RSI = 0x0005,
        /// <summary>
        /// MACD指标
        /// </summary>
        MACD = 0x0006,
        /// <summary>
        /// WR指标
        /// </summary>
        WR = 0x0007,
        /// <summary>
        /// BIAS指标
        /// </summary>
        BIAS = 0x0008,
        /// <summary>
        /// DMI指标
        /// </summary>
        DMI = 0x0009,
        /// <summary>
        /// CCI指标
        /// </summary>
        CCI = 0x000A,
        /// <summary>
        /// ARBR指标
        /// </summary>
        ARBR = 0x000B,
        /// <summary>
        /// ENV指标
        /// </summary>
        ENV = 0x000C,
        /// <summary>
        /// OBV指标
        /// </summary>
        OBV = 0x000D,

        /// <summary>
        /// CR指标
        /// </summary>
        CR = 0x000E,

        /// <summary>
        /// PSY指标
        /// </summary>
        PSY = 0x000F,

        /// <summary>
        /// TRIX指标
        /// </summary>
        TRIX = 0x0010,

        /// <summary>
        /// DKX多空线
        /// </summary>
        DKX = 0x0011,

        /// <summary>
        /// ROC变动率指标
        /// </summary>
        ROC = 0x0012,

        /// <summary>
        /// DKBY多空波浪
        /// </summary>
        DKBY = 0x0013,

        /// <summary>
        /// 强势买点
        /// </summary>
        QSPD = 0x0014,

        /// <summary>
        /// 连环阴空
        /// </summary>
        LHSK = 0x0015,

        /// <summary>
        /// 强势卖点
        /// </summary>
        QSMD = 0x0016,

        /// <summary>
        /// 资金卖点
        /// </summary>
        ZJMD = 0x0017,

        /// <summary>
        /// 顶底拐点
        /// </summary>
        ZDJC = 0x0018,
        /// <summary>
        /// 指数移动平均
        /// </summary>
        EMA = 0x0019,
        /// <summary>
        /// 简单移动平均
        /// </summary>
        SMA = 0x001A,
        /// <summary>
        /// 自适应移动平均
        /// </summary>
        AMA = 0x001B,
        /// <summary>
        /// 价格
        /// </summary>
        Price = 0x001C,
        /// <summary>
        /// 通用
        /// </summary>
        Common = 0x001D,
    }
}
