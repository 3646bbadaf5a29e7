using ElviLor.Infrastructure.Models.WebResposeModels.Trade;



namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{

    /// <summary>
    /// 可以进行银期转账的银行信息
    /// </summary>
    public class BankInfo
    {
        /// <summary>
        /// BankText is stored on its own and is not rebuilt from BankName and BankAccount, so
        /// whoever sets one of those must also keep BankText in step.
        /// </summary>
        public string BankId { get; set; }
        /// <summary>
        /// 银行名称
        /// </summary>
        public string BankName { get; set; }

        /// <summary>
        /// 银行账户
        /// </summary>
        public string BankAccount { get; set; }
        /// <summary>
        /// 银行名称 + 银行账户格式的字符串
        /// </summary>
        public string BankText { get; set; }


    }
}
