namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 一图模式枚举
    /// </summary>
    public enum MultiMapEnum
    {
        /// <summary>
        /// 一图模式 
        /// </summary>
        [Multi("大图模式", "\uE723")]
        OneMap = 1,
        /// <summary>
        /// 四图模式
        /// </summary>
        [Multi("四图模式", "\uE722")]
        FourMap,
        /// <summary>
        /// 六图模式
        /// </summary>
        [Multi("六图模式", "\uE720")]
        SixMap
    }
}
