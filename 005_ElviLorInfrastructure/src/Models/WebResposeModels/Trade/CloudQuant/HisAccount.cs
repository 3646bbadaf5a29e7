using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant
{
    /// <summary>
    /// FollowAccount is a long here but a string in CloudAccount, so convert it before comparing
    /// the two.
    /// </summary>
    public class HisAccount
    {
        /// <summary>
        /// 跟投账户
        /// </summary>
        public long FollowAccount { get; set; }

        /// <summary>
        /// 收益
        /// </summary>
        public string Profit { get; set; }

        /// <summary>
        /// 策略名称
        /// </summary>
        [ColumnGenerator("策略", null, true, true, true, false, null)]
        public string Strategy { get; set; }

        /// <summary>
        /// 账户昵称
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// 策略LOGO
        /// </summary>
        public string StrategyLogo { get; set; }

        /// <summary>
        /// 收益比
        /// </summary>
        public string ProfitRatio { get; set; }

        /// <summary>
        /// 跟投开始日期
        /// </summary>
        public string Time { get; set; }

        /// <summary>
        /// 跟投结束日期
        /// </summary>
        public string EndTime { get; set; }

        /// <summary>
        /// 策略方案ID
        /// </summary>
        public string StrategyId { get; set; }
    }
}
