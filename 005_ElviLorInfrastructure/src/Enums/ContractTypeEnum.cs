namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 合约类型枚举
    /// </summary>
    public enum ContractTypeEnum
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0,
        /// <summary>
        /// 普通合约
        /// </summary>
        General = 1,
        /// <summary>
        /// 主力合约切换
        /// </summary>
        Main = 2,
        /// <summary>
        /// 指数合约
        /// </summary>
        Index = 3,
        /// <summary>
        /// 股票
        /// </summary>
        Stock = 4,
        /// <summary>
        /// 用户自选
        /// </summary>
        User = 5,
        /// <summary>
        /// 板块
        /// </summary>
        BLOCK = 6,
        /// <summary>
        /// 当前交易合约
        /// </summary>
        CURRENT_TRADING_CONTRACT = 7,
        /// <summary>
        /// 现货价格
        /// </summary>
        Price = 8,
    }
}
