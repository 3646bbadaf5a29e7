namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// Keys of the windows that IUiService.CreateOrGetWindow builds (the TypeKey entries of the
    /// client's WindowTypeConfiguration.xml); callers pass the member name.
    /// </summary>
    public enum Windows
    {
        /// <summary>
        /// 画线工具
        /// </summary>
        DrawLineToolView,
        /// <summary>
        /// 弹出窗口，内容由视图模型的模板决定
        /// </summary>
        PopWindow,
        /// <summary>
        /// 弹出网页窗口
        /// </summary>
        PopWebPageWindow,
        /// <summary>
        /// 创建/修改条件单
        /// </summary>
        ModifierConOrder,
    }
}
