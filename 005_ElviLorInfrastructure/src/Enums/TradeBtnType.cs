using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{

    /// <summary>
    /// 交易窗体点击按钮的类型
    /// </summary>
    public enum TradeBtnType
    {
        /// <summary>
        /// 买多
        /// </summary>
        [Description("买多")]
        BuyMore=1,
        /// <summary>
        /// 卖空
        /// </summary>
        [Description("卖空")]
        SellEmpty=2,
        /// <summary>
        /// 加多
        /// </summary>
        [Description("加多")]
        AddMore=3,
        /// <summary>
        /// 加空
        /// </summary>
        [Description("加空")]
        AddEmpty=4,
        /// <summary>
        /// 锁仓
        /// </summary>
        [Description("锁仓")]
        LockPos=5,
        /// <summary>
        /// 平多仓
        /// </summary>
        [Description("平多仓")]
        CloseMorePos=6,
        /// <summary>
        /// 平空仓
        /// </summary>
        [Description("平空仓")]
        CloseEmptyPos=7,
        /// <summary>
        /// 平今多仓
        /// </summary>
        [Description("平今多仓")]
        CloseTodayMorePos=8,
        /// <summary>
        /// 平今空仓
        /// </summary>
        [Description("平今空仓")]
        CloseToayEmptyPos=9
    }
    
}
