namespace ElviLor.Infrastructure.Models.WebResposeModels.MarketEarlyWarn
{
    /// <summary>
    /// Request body that sets one alert condition; lowercase names likely match the server's
    /// expected fields.
    /// </summary>
    public class SetUserEarlyWarnParams
    {
        /// <summary>
        /// 预警项的id
        /// </summary>
        public int conditionID { get; set; }

        /// <summary>
        /// 条件值
        /// </summary>
        public string conditionValue { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }
    }
}
