namespace ElviLor.Infrastructure.Enums
{
    using System.ComponentModel;

    /// <summary>
    /// 软件类型枚举
    /// </summary>
    public enum Software
    {

        /// <summary>
        /// 期海社区
        /// </summary>
        [Description("期海社区")]
        CyneVioCloud = 1002,
        /// <summary>
        /// 期货淘金者
        /// </summary>
        [Description("期货淘金者")]
        CyneVioGeneral = 1008,
        /// <summary>
        /// 财经版
        /// </summary>
        [Description("启明财经")]
        CyneVioFuture = 1005,
    }
}
