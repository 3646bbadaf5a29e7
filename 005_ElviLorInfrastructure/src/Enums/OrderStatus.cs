namespace ElviLor.Infrastructure.Enums
{
    using System.ComponentModel;
    /// <summary>
    /// 委托状态
    /// </summary>
///委托退化状态
    public enum OrderStatus
    {
        /// <summary>
        /// 未知
        /// </summary>
        [Description("未知")]
        UnKnown = -1,


        /// <summary>
        /// 未发
        /// </summary>
        [Description("未发")]
        NotSend = 0,

        /// <summary>
        /// 已发
        /// </summary>
        [Description("已发")]
        Send = 1,

        /// <summary>
        /// 交易所已接收
        /// </summary>
        [Description("交易所已接收")]
        SendExchange = 2,

        /// <summary>
        /// 部分成交
        /// </summary>
        [Description("部分成交")]
        PartDone = 3,

        /// <summary>
        /// 已撤单
        /// </summary>
        [Description("已撤单")]
        CancelOrder = 4,

        /// <summary>
        /// 全部成交
        /// </summary>
        [Description("全部成交")]
        AllDone = 5,

        /// <summary>
        /// 拒绝
        /// </summary>
        [Description("拒绝")]
        Refuse = 6,

        /// <summary>
        /// 待撤
        /// </summary>
        [Description("待撤")]
        WaitCancel = 7
    }
}
