namespace ElviLor.Infrastructure.Enums
{
    using System;
    /// <summary>
    /// 数据表格类型枚举
    /// </summary>
    [Flags]
    public enum DataGirdTypeEnums
    {
        /// <summary>
        /// 啥都不是
        /// </summary>
        None=0,
        /// <summary>
        /// 期货行情
        /// </summary>
        FuturesQuotationsGrid=0x00000001,
        /// <summary>
        /// 自选行情
        /// </summary>
        UseSelection=0x00000002,
    }
}
