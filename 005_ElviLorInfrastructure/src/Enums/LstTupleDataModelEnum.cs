namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 数据源类型的枚举
    /// </summary>
    public enum LstTupleDataModelEnum
    {
        /// <summary>
        /// 套利走势数据
        /// </summary>
        ArbitrageCommand =1,
        /// <summary>
        /// 套利持仓统计
        /// </summary>
        ArbitrageStatistics =2,
        /// <summary>
        /// 左边数据表格
        /// </summary>
        PosBillLeftGridData = 3,
        /// <summary>
        /// 右边数据表格
        /// </summary>
        PosBillRightGridData = 4,
        /// <summary>
        /// 分价成交
        /// </summary>
        TransactionFenJiaData=5,
        /// <summary>
        /// 分笔成交
        /// </summary>
        TransactionFenCountData=6,
        /// <summary>
        /// 成交统计
        /// </summary>
        TransactionCountData=6,
    }
}
