namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    /// <summary>
    /// Every field here, including time, volume and price, is a string and needs parsing before
    /// use.
    /// </summary>
    public class AStockTranscationEntity
    {
        /// <summary>
        /// 时间
        /// </summary>
        public string Time { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string Vol { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public string Price { get; set; }

        /// <summary>
        /// 买卖
        /// </summary>
        public string Bs { get; set; }
    }
}
