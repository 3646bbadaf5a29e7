using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// 虚拟账户
    /// </summary>
    public class VirtualAccount
    {
        /// <summary>
        /// token
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// 数据来源
        /// </summary>
        public int Source { get; set; }

        /// <summary>
        /// 交易账号
        /// </summary>
        public string AccountID { get; set; }

        /// <summary>
        /// 经纪商类型(99:板块数据统计（模拟交易）)
        /// </summary>
        public TradeRealOrVir BrokerType
        {
            // The value is fixed and there is no setter, so every VirtualAccount reports the same
            // broker type and a deserializer cannot change it. Account below stores BrokerType as
            // a plain int instead of this enum.
            get { return TradeRealOrVir.CyneVioVirtual; }
        }
    }

    /// <summary>
    /// 账户
    /// </summary>
    public class Account
    {
        /// <summary>
        /// 经纪商类型(99:板块数据统计（模拟交易）)
        /// </summary>
        public int BrokerType { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string AccountID { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string PassWord { get; set; }

        /// <summary>
        /// 记住密码
        /// </summary>
        public int RememberPwd { get; set; }

        /// <summary>
        /// token
        /// </summary>
        public string TradeToken { get; set; }

        /// <summary>
        /// 交易商前置机通道
        /// </summary>
        public int CounterID { get; set; }

        /// <summary>
        /// 交易商前置机通道地址
        /// </summary>
        public string CounterAddr { get; set; }

        /// <summary>
        /// 交易通道
        /// </summary>
        public int TradeAccount { get; set; }

        /// <summary>
        /// 软件账号Id
        /// </summary>
        public int ApiInfoId { get; set; }

        /// <summary>
        /// 多终端类
        /// </summary>
        public SuperviseInfo SupInfo { get; set; }

        /// <summary>
        /// SupInfo starts as a new SuperviseInfo, so code reading it on a freshly built Account
        /// does not meet null.
        /// </summary>
        public Account()
        {
            SupInfo=new SuperviseInfo();
        }

        
    }
}
