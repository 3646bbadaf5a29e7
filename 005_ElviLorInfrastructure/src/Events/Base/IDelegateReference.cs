using System;

namespace ElviLor.Infrastructure.Events.Base
{
    /// <summary>
    /// 代理接口
    /// </summary>
    public interface IDelegateReference
    {
        /// <summary>
        /// 获取引用的委托
        /// </summary>
        Delegate Target { get; }
    }
}
