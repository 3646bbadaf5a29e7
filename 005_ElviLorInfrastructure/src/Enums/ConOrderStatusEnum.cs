namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 条件单状态枚举
    /// </summary>
    public enum ConOrderStatusEnum
    {
        /// <summary>
        /// 开始
        /// </summary>
        Start = 1,
        /// <summary>
        /// 暂停
        /// </summary>
        Pause = 2,
    }
}
