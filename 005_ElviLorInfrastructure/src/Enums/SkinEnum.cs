namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 皮肤枚举
    /// </summary>
    public enum SkinEnum
    {
        /// <summary>
        /// 黑色皮肤
        /// </summary>
        BlackSkin=0,
        /// <summary>
        /// 白色皮肤
        /// </summary>
        WhiteSkin=1,
    }
}
