namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 模拟盘委托状态：模拟服务器的 orderStatus 数值与实盘（OrderStatus）含义不同，
    /// 按原数值保存；其各值的含义不在源码中，故未列出成员
    /// </summary>
    public enum VirtualOrderStatus
    {
    }
}
