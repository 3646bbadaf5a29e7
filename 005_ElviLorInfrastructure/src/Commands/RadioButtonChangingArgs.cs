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
        }
    }
}
