using ElviLor.Infrastructure.Models.WebResposeModels.Trend;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    /// <summary>
    /// Chart model for A-share stocks; every field is kept as the raw server string, so callers
    /// must parse before doing arithmetic.
    /// </summary>
    public class AStockKLineModel : BaseKLineModel
    {
        public AStockKLineModel()
        {
            // Prices for this market are shown to two decimal places, so the base class default is
            // overridden here.
            DecimalPlace = 2;
        }
        /// <summary>
        /// 开盘状态
        /// </summary>
        public string OpenStatus { get; set; }
        /// <summary>
        /// 开盘状态
        /// </summary>
        public string OpenStatusText { get; set; }
        /// <summary>
        /// 停牌状态
        /// </summary>
        public string Suspend { get; set; }
        /// <summary>
        /// 交易所
        /// </summary>
        public string Market { get; set; }
        /// <summary>
        /// 价格方向
        /// </summary>
        public string UpDown { get; set; }
        /// <summary>
        /// 当前总成交量
        /// </summary>
        public string LiTotalVolumeTrade { get; set; }
        /// <summary>
        /// 当前时间
        /// </summary>
        public string CurTime { get; set; }
        /// <summary>
        /// 换手率
        /// </summary>
        public string TurnOverRate { get; set; }
        /// <summary>
        /// 沪股通
        /// </summary>
        public string Hugangtong { get; set; }
        /// <summary>
        /// 深股通
        /// </summary>
        public string Shengangtong { get; set; }
    }
}
