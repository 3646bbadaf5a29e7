using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 交易所页签枚举
    /// </summary>
    public enum ExchangeTabs
    {
        /// <summary>
        /// 啥都不是
        /// </summary>
        None = -1,

        /// <summary>
        /// 主力合约
        /// </summary>
        [Description("主力合约")]
        Dominant = 11,

        

        /// <summary>
        /// 行业分类
        /// </summary>
        [Description("行业分类")]
        Industy = 0,

        /// <summary>
        /// 中金所
        /// </summary>
        [Description("中金所")]
        CFFEX = 3,

        /// <summary>
        /// 上期所
        /// </summary>
        [Description("上期所")]
        SHFE = 4,
        /// <summary>
        /// 大商所
        /// </summary>
        [Description("大商所")]
        DCE = 5,
        /// <summary>
        /// 郑商所
        /// </summary>
        [Description("郑商所")]
        CZCE = 6,


        /// <summary>
        /// 上能所
        /// </summary>
        [Description("上能所")]
        INE = 15,

        /// <summary>
        /// 指数合约
        /// </summary>
        [Description("指数合约")]
        Index=102,

        /// <summary>
        /// 夜盘
        /// </summary>
        [Description("夜盘")]
        NightPlate = 12,

        /// <summary>
        /// 环球
        /// </summary>
        [Description("环球")]
        Foreign = 13,

        /// <summary>
        /// 综合类
        /// </summary>
        [Description("综合")]
        Synthesis = 50,

        /// <summary>
        /// 仓单类
        /// </summary>
        [Description("仓单")]
        PosBill = 51,

        /// <summary>
        /// 持仓分析类
        /// </summary>
        [Description("持仓排行")]
        PosRanking = 52,

       /// <summary>
        /// 套利类
        /// </summary>
        [Description("套利")]
        Arbitrage = 53,
        /// <summary>
        /// 全部
        /// </summary>
        [Description("全部")]
        All = 100,
    }
}
