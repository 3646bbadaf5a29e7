using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder
{
    /// <summary>
    /// StopType and OrderType are raw integers, each paired with a ready-made display string.
    /// PosSide uses the enum instead. LastUpdateTime stays an unparsed string, and TriggerPrice is
    /// a double, so compare prices with a tolerance rather than exact equality.
    /// </summary>
    public class StopOrderNotTrigger
    {
        /// <summary>
        /// 条件单ID
        /// </summary>
        public long StopId { get; set; }
        /// <summary>
        /// 合约名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 合约ID
        /// </summary>
        public string Symbol { get; set; }
        /// <summary>
        /// 停损类型
        /// </summary>
        public int StopType { get; set; }
        /// <summary>
        /// 停损类型显示值
        /// </summary>
        public string StopTypeStr { get; set; }
        /// <summary>
        /// 手数
        /// </summary>
        public int Quantity { get; set; }
        /// <summary>
        /// 开平方向
        /// </summary>
        public PosSide PosSide { get; set; }
        /// <summary>
        /// 开平方向显示值
        /// </summary>
        public string PosSideStr { get; set; }
        /// <summary>
        /// 价格类型
        /// </summary>
        public int OrderType { get; set; }

        /// <summary>
        /// 价格类型显示值
        /// </summary>
        public string OrderTypeStr { get; set; }
        /// <summary>
        /// 停损触发价位
        /// </summary>
        public double TriggerPrice { get; set; }
        /// <summary>
        /// 状态显示值
        /// </summary>
        public string StatusStr { get; set; }
        /// <summary>
        /// 停损单委托时间
        /// </summary>
        public string LastUpdateTime { get; set; }
    }
}
