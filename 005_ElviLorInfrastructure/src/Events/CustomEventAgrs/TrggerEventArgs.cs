/*
 * Carries which function-bar function was triggered; the constructor fixes the value and other
 * classes cannot change it.
 */
using System;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Events.CustomEventAgrs
{
    /// <summary>
    /// 功能栏触发参数
    /// </summary>
    public class TrggerEventArgs : EventArgs
    {
        public TrggerEventArgs(FunctionEnums functionType)
        {
            FunctionType = functionType;
        }

        /// <summary>
        /// 触发的功能
        /// </summary>
        public FunctionEnums FunctionType { get; private set; }
    }
}
