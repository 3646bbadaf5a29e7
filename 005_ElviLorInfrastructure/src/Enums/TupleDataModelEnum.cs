using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 验证码类型枚举
    /// </summary>
    public enum TupleDataModelEnum
    {
        /// <summary>
        /// 验证码
        /// </summary>
        [Description("验证码")]
        VerifyCode = 1,
        /// <summary>
        /// 设置头像
        /// </summary>
        [Description("设置用户头像")]
        SetHead =2,

        /// <summary>
        /// 交易日
        /// </summary>
        [Description("获取最近交易日")]
        TradingDay = 3,

        /// <summary>
        /// 银行卡余额
        /// </summary>
        [Description("获取银行卡余额")]
        TradeBankBalance = 4,

        /// <summary>
        /// 期货转银行
        /// </summary>
        [Description("期货转银行")]
        TradeFutureToBank = 5,

        /// <summary>
        /// 保证金监控
        /// </summary>
        [Description("获取保证金监控信息")]
        MarginMonitor = 6,

        /// <summary>
        /// 结算单
        /// </summary>
        [Description("获取结算单")]
        SettleMent = 7,
    }
}
