namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 可折叠的方向
    /// </summary>
    public enum ExpandOrientation
    {
        /// <summary>
        /// HeightOrWidth is 3, the bitwise OR of Height and Width.
        /// </summary>
        None = 0,

        /// <summary>
        /// 高度
        /// </summary>
        Height=1,

        /// <summary>
        /// 宽度
        /// </summary>
        Width=2,

        /// <summary>
        /// 高度或者宽度
        /// </summary>
        HeightOrWidth=3
    }

}
