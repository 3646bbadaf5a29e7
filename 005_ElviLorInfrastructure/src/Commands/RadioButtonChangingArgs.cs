/*
 * Event data for a change of a radio button's checked state, holding the value before and after;
 * both are set once in the constructor.
 */
using System;

namespace ElviLor.Infrastructure.Commands
{
    /// <summary>
    /// 单选按钮选中状态改变参数
    /// </summary>
    public class RadioButtonChangingArgs : EventArgs
    {
        public RadioButtonChangingArgs(bool oldValue, bool newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public bool OldValue { get; private set; }

        public bool NewValue { get; private set; }
    }
}
