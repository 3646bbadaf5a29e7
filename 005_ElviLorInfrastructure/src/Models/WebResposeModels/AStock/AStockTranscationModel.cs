using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    /// <summary>
    /// Order-book snapshot with five ask and five bid levels, plus the list of individual trades.
    /// </summary>
    public class AStockTranscationModel : WebResposeBaseModel
    {
        public AStockTranscationModel()
        {
            // Starts with an empty list so callers can iterate without a null check when the
            // response has no trades.
            Data = new List<AStockTranscationEntity>();
        }
        /// <summary>
        /// 成交时间
        /// </summary>
        public string Time { get; set; }
        /// <summary>
        /// 卖1价格
        /// </summary>
        public string Ask1P { get; set; }
        /// <summary>
        /// 卖1量
        /// </summary>
        public string Ask1V { get; set; }
        /// <summary>
        /// 卖2价格
        /// </summary>
        public string Ask2P { get; set; }
        /// <summary>
        /// 卖2量
        /// </summary>
        public string Ask2V { get; set; }
        /// <summary>
        /// 卖3价格
        /// </summary>
        public string Ask3P { get; set; }
        /// <summary>
        /// 卖3量
        /// </summary>
        public string Ask3V { get; set; }
        /// <summary>
        /// 卖4价格
        /// </summary>
        public string Ask4P { get; set; }
        /// <summary>
        /// 卖4量
        /// </summary>
        public string Ask4V { get; set; }
        /// <summary>
        /// 卖5价格
        /// </summary>
        public string Ask5P { get; set; }
        /// <summary>
        /// 卖5量
        /// </summary>
        public string Ask5V { get; set; }
        /// <summary>
        /// 买1价格
        /// </summary>
        public string Bid1P { get; set; }
        /// <summary>
        /// 买1量
        /// </summary>
        public string Bid1V { get; set; }
        /// <summary>
        /// 买2价格
        /// </summary>
        public string Bid2P { get; set; }
        /// <summary>
        /// 买2量
        /// </summary>
        public string Bid2V { get; set; }
        /// <summary>
        /// 买3价格
        /// </summary>
        public string Bid3P { get; set; }
        /// <summary>
        /// 买3量
        /// </summary>
        public string Bid3V { get; set; }
        /// <summary>
        /// 买4价格
        /// </summary>
        public string Bid4P { get; set; }
        /// <summary>
        /// 买4量
        /// </summary>
        public string Bid4V { get; set; }
        /// <summary>
        /// 买5价格
        /// </summary>
        public string Bid5P { get; set; }
        /// <summary>
        /// 买5量
        /// </summary>
        public string Bid5V { get; set; }
        /// <summary>
        /// 委差
        /// </summary>
        public string Wc { get; set; }
        /// <summary>
        /// 内盘
        /// </summary>
        public string InnerVol { get; set; }
        /// <summary>
        /// 外盘
        /// </summary>
        public string OuterVol { get; set; }
        /// <summary>
        /// 总成交量
        /// </summary>
        public string LiTotalVolumeTrade { get; set; }

        /// <summary>
        /// Per-trade rows; an empty list means no trades were returned, not a failure.
        /// </summary>
        public List<AStockTranscationEntity> Data { get; set; }
    }
}
