namespace ElviLor.Infrastructure.Enums
{
    using System.ComponentModel;

    /// <summary>
    /// A股类别
    /// </summary>
///A股一级分类
    public enum AStockCategory
    {
        /// <summary>
        /// 未知
        /// </summary>
        [Description("未知")]
        None = -1,

        /// <summary>
        ///     沪市主板
        /// </summary>
        [Description("沪市主板")]
        ShanghaiBoard = 1,

        /// <summary>
        ///     深市主板
        /// </summary>
        [Description("深市主板")]
        ShenzhenBoard = 2,

        /// <summary>
        ///     中小板
        /// </summary>
        [Description("中小板")]
        IPOBoard = 3,
        
        /// <summary>
        ///     创业板
        /// </summary>
        [Description("创业板")]
        GEMBorad = 4,

        /// <summary>
        /// 指数
        /// </summary>
        [Description("沪深指数")]
        IFIndexBoard = 5
    }
}
