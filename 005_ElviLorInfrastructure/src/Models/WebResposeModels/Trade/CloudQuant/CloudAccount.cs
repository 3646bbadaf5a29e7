namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant
{
    /// <summary>
    /// 云量化账户
    /// </summary>
    public class CloudAccount : NotificationObject
    {
        /// <summary>
        /// 账户名称
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// 总资产
        /// </summary>
        public string Total { get; set; }

        /// <summary>
        /// 占用保证金
        /// </summary>
        public string Margin { get; set; }

        /// <summary>
        /// 可用保证金
        /// </summary>
        public string Available { get; set; }

        /// <summary>
        /// 风险度
        /// </summary>
        public string RiskRate { get; set; }

        /// <summary>
        /// Only StopLosss and Copies raise change notifications.
        /// </summary>
        private string _stopLosss;
        /// <summary>
        /// 止损线
        /// </summary>
        public string StopLosss
        {
            // Views bound to other properties will not refresh when those properties are
            // reassigned.
            get { return _stopLosss; }
            // The notification name must match the property name exactly, or bound views will not
            // update.
            set { _stopLosss = value; RaisePropertyChanged("StopLosss"); }
        }

        /// <summary>
        /// 收益
        /// </summary>
        public string Profit { get; set; }

        /// <summary>
        /// 收益率
        /// </summary>
        public string ProfitRatio { get; set; }

        /// <summary>
        /// 跟投账户
        /// </summary>
        public string FollowAccount { get; set; }

        /// <summary>
        /// 0 免费试用  1 跟投  2预定 3 套利
        /// </summary>
        public int AccountType { get; set; }


        /// <summary>
        /// Copies notifies on every set, including a set to the same value.
        /// </summary>
        private int _copies;
        /// <summary>
        /// 代投数
        /// </summary>
        public int Copies
        {
            get { return _copies; }
            set { _copies = value; RaisePropertyChanged("Copies"); }
        }

        /// <summary>
        /// 云量化策略账户
        /// </summary>
        public string StrategyId { get; set; }
    }
}
