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
        Index = 3
    }
}
