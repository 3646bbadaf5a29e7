using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using System;

namespace ElviLor.DataManager.Msg.AStock
{
    /// <summary>
    /// Quote fields plus one trade record in AStockTransaction. All prices are strings and must be
    /// parsed before arithmetic. Inside this class the string property DateTime hides
    /// System.DateTime, so added code must write System.DateTime to use the type.
    /// </summary>
    public class AStockDetailMsg : IAStockMsg
    {
        /// <summary>
        /// 返回消息类型
        /// </summary>
        public AStockPushMsgType ResponseType { get; set; }
        /// <summary>
        /// 市场代码
        /// </summary>
        public Market Market { get; set; }
        /// <summary>
        /// 股票代码
        /// </summary>
        public string Symbol { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public string DateTime { get; set; }
        /// <summary>
        /// 最新价
        /// </summary>
        public string LastPx { get; set; }
        /// <summary>
        /// 总手
        /// </summary>
        public string LiTotalVolume { get; set; }
        /// <summary>
        /// 开盘价
        /// </summary>
        public string OpenP { get; set; }
        /// <summary>
        /// 最高价
        /// </summary>
        public string HighP { get; set; }
        /// <summary>
        /// 最低价
        /// </summary>
        public string LowP { get; set; }
        /// <summary>
        /// 收盘价
        /// </summary>
        public string PreClose { get; set; }
        /// <summary>
        /// 涨跌额
        /// </summary>
        public string Updown { get; set; }
        /// <summary>
        /// 涨跌幅
        /// </summary>
        public string UpdownRate { get; set; }
        /// <summary>
        /// 逐笔成交对象，nType为0时为逐笔成交
        /// </summary>
        public AStockTranscationModel AStockTransaction { get; set; }
    }
}
