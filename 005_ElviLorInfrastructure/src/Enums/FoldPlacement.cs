namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 默认折叠位置
    /// </summary>
    public enum FoldPlacement
    {

        /// <summary>
        /// 靠左
        /// </summary>
        Left = 1,

        /// <summary>
        /// 靠右边
        /// </summary>
        Right = 2

    }

}
