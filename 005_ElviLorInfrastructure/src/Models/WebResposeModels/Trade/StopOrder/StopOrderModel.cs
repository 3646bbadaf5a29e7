using ElviLor.Infrastructure.Enums;
using System.Collections.Generic;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder
{
    /// <summary>
    /// 止损止盈单返回实体
    /// </summary>
    public class StopOrderTriggerDetailModel : WebResposeBaseModel
    {
        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// 合约名称
        /// </summary>       
        public string ContractName { get; set; }

        /// <summary>
        /// 买卖方向
        /// </summary>
        public int PosSide { get; set; }

        /// <summary>
        /// 止盈价格
        /// </summary>        
        public double StopProfitPx { get; set; }
        /// <summary>
        /// 止盈触发类型
        /// </summary>
        public string StopProfitType { get; set; }
        /// <summary>
        ///止损价格
        /// </summary>
        public double StopLossPx { get; set; }
        /// <summary>
        /// 止损触发类型
        /// </summary>
        public string StopLossType { get; set; }
        /// <summary>
        /// 止损状态
        /// 条件类型
        /// 0: 本地止损止盈
        /// 1: ETrade 止损止盈
        /// 2: 本地移动止损
        /// </summary>
        public int StopType { get; set; }
        /// <summary>
        /// 触发时间
        /// </summary>
        public string TriggerTime { get; set; }
        /// <summary>
        /// 最后更新时间
        /// </summary>       
        public string LastUpdateTime { get; set; }
        /// <summary>
        /// 止损止番委托价格
        /// </summary>
        public double OrderPrice { get; set; }
        /// <summary>
        /// 手数
        /// </summary>
        public int Quantity { get; set; }
        /// <summary>
        /// 触发异常状态码
        /// </summary>
        public int TirggerErrorNo { get; set; }
        /// <summary>
        /// 触发结果
        /// </summary>
        public string Result { get; set; }
    }
    /// <summary>
    /// 止损止盈单未触发实体
    /// </summary>
    public class StopOrderNotTriggerModel : WebResposeBaseModel
    {
        /// <summary>
        /// 止损止盈单未触发实体
        /// </summary>
        public StopOrderNotTriggerModel()
        {
            // Starts as an empty list so readers of Data never meet null when the response has no
            // Data field. A deserializer that reuses existing collections will add items to this
            // same list.
            Data = new List<StopOrderNotTrigger>();
        }

        /// <summary>
        /// Pending stop orders. Total is set separately and is never computed from Data.Count, so
        /// an empty list with a nonzero Total is possible.
        /// </summary>
        public List<StopOrderNotTrigger> Data { get; set; }
        /// <summary>
        /// 刷新频率
        /// </summary>
        private int refreshInterval = 30;
        public int Total { get; set; }
        /// <summary>
        /// 温馨提示 
        /// </summary>
        public string WarmTip { get; set; }
        /// <summary>
        /// Defaults to 30 when the response leaves it unset. The setter stores any value as is,
        /// with no range check. Zero or a negative number passes through, so code that uses it as a
        /// timer period must guard against that.
        /// </summary>
        public int RefreshInterval
        {
            get
            {
                return refreshInterval;
            }
            set
            {
                refreshInterval = value;
            }
        }
    }
    /// <summary>
    /// 已触发实体
    /// </summary>
    public class StopOrderHasTrigger
    {
        /// <summary>
        /// 止损id
        /// </summary>
        public long StopId { get; set; }

        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol { get; set; }
        /// <summary>
        /// 合约名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 买卖方向
        /// </summary>
        public PosSide PosSide { get; set; }
        /// <summary>
        /// 买卖方向描述
        /// </summary>
        public string PosSideStr { get; set; }
        /// <summary>
        /// 触发类型描述
        /// </summary>
        public string StopTypeStr { get; set; }
        /// <summary>
        /// 触发价格
        /// </summary>
        public string TriggerPrice { get; set; }
        /// <summary>
        /// 下单方向描述
        /// </summary>
        public string OrderSideStr { get; set; }
        /// <summary>
        /// 开平仓描述
        /// </summary>
        public string OffSetStr { get; set; }
        /// <summary>
        /// 委托类型描述
        /// </summary>
        public string OrderTypeStr { get; set; }
        /// <summary>
        /// 触发时间
        /// </summary>
        public string TriggerTimeStr { get; set; }
        /// <summary>
        /// 交易量
        /// </summary>
        public int Quantity { get; set; }
        /// <summary>
        /// 错误号
        /// </summary>
        public int ErrorNo { get; set; }
        /// <summary>
        /// 报单消息
        /// </summary>
        public string EntrustResult { get; set; }
        /// <summary>
        /// 不允许报单原因
        /// </summary>
        public string ErrorInfo { get; set; }
    }
}
