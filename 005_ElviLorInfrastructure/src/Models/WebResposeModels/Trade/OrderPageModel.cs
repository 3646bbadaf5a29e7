using System.Collections.Generic;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// 交易页面
    /// </summary>
    public class OrderPageModel : WebResposeBaseModel
    {
        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol { get; set; }
        /// <summary>
        /// 合约名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 交易所
        /// </summary>
        public Exchange Exchange { get; set; }
        /// <summary>
        /// 最小变动价位
        /// </summary>       
        public double PriceStep { get; set; }
        /// <summary>
        /// 最新价
        /// </summary>      
        public double LastPx { get; set; }
        /// <summary>
        /// 跌停板价
        /// </summary>     
        public double LowLimitPx { get; set; }
        /// <summary>
        /// 涨停板价
        /// </summary>        
        public double UpLimitPx { get; set; }
        /// <summary>
        /// 买一价
        /// </summary>       
        public double BidPx { get; set; }
        /// <summary>
        /// 卖一价
        /// </summary>        
        public double AskPx { get; set; }
        /// <summary>
        /// 委托价格类型
        /// </summary>       
        public OrderType OrderPriceType { get; set; }

        /// <summary>
        /// 持仓状态(0: 无持仓，1：有开仓未平仓)
        /// </summary> 
        public int PosStatus { get; set; }

        /// <summary>
        /// 按钮组文本
        /// </summary>
        public List<TradeBtn> BtnList { get; set; }

        /// <summary>
        /// 多头保证金率
        /// </summary>
        public double LongMarginRatio { get; set; }
        /// <summary>
        /// 空头保证金率
        /// </summary>
        public double ShortMarginRatio { get; set; }
    }
}
