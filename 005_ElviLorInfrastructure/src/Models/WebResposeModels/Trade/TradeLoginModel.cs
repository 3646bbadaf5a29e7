namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// 期货交易登录返回
    /// </summary>
    public class TradeLoginModel : WebResposeBaseModel
    {
        private readonly TradeLoginInfo _tradeLoginInfo = new TradeLoginInfo();

        /// <summary>
        /// 登录信息，构造后即有值
        /// </summary>
        public TradeLoginInfo TradeLoginInfo
        {
            get { return _tradeLoginInfo; }
        }
    }

    /// <summary>
    /// 期货交易登录信息
    /// </summary>
    public class TradeLoginInfo
    {
        /// <summary>
        /// 交易 token
        /// </summary>
        public string TradeToken { get; set; }

        /// <summary>
        /// 是否已签约
        /// </summary>
        public bool IsSigned { get; set; }

        /// <summary>
        /// 签约页地址
        /// </summary>
        public string H5Url { get; set; }

        /// <summary>
        /// 签约说明
        /// </summary>
        public string SignDesc { get; set; }

        /// <summary>
        /// 签约图片
        /// </summary>
        public string SignImg { get; set; }

        /// <summary>
        /// 首次登录，须修改初始交易密码
        /// </summary>
        public bool IsFirstLogin { get; set; }
    }
}
