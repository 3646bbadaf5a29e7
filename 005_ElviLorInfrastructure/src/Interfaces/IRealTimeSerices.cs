/*
 * Holds a replaceable IList of IRealTimeBar entries, read-write so that callers can assign the
 * whole list at once.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Interfaces
{
    /// <summary>
    /// 接口用于APP业务层在初始化时，动态把实时K线传递给图控当前九个通用模块
    ///     如果模块需要成交的实时K线，模块的设置对象请实现此接口
    /// </summary>
    public interface IRealTimeSerices
    {
        IList<IRealTimeBar> RealTimeBars { get; set; }
    }
}
