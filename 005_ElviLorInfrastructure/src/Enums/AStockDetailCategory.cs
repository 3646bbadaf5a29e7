using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// A股的二级分类
    /// </summary>
    public enum AStockDetailCategory
    {
        /// <summary>
        /// 未知
        /// </summary>
        [Description("未知")]
        None = 0b_0000_0000,

        /// <summary>
        /// 沪市股票
        /// </summary>
        [Description("沪市股票")]
        ShanghaiStock = 0b_0000_0001,

        /// <summary>
        /// 深市股票
        /// </summary>
        [Description("深市股票")]
        ShenzhenStock = 0b_0000_0010,

        /// <summary>
        /// 沪市指数
        /// </summary>
        [Description("沪市指数")]
        ShanghaiIndex = 0b_0000_0011,

        /// <summary>
        /// 深市指数
        /// </summary>
        [Description("深市指数")]
        ShenzhenIndex = 0b_0000_0100,

        /// <summary>
        /// 香港股票
        /// </summary>
        [Description("香港股票")]
        XianggangStock = 0b_0000_0101,

        /// <summary>
        /// 香港指数
        /// </summary>
        [Description("香港指数")]
        XianggangIndex = 0b_0000_0110,

        /// <summary>
        /// 美国股票
        /// </summary>
        [Description("美国股票")]
        MeiguoStock = 0b_0000_0111,

        /// <summary>
        /// 美国指数
        /// </summary>
        [Description("美国指数")]
        MeiguoIndex = 0b_0000_0111,


        /// <summary>
        /// 环球指数
        /// </summary>
        [Description("环球指数")]
        HuanqiuIndex = 0b_0000_1000


   
    }
}
