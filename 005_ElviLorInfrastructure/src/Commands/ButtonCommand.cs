using System;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Commands
{
    /// <summary>
    /// 按钮 command
    /// </summary>
    public class ButtonCommand : CommandBase
    {
        private readonly Action<object, object> _multiParaExecuteMethod;

        /// <summary>
        /// 按钮 command 构造函数
        /// </summary>
        /// <param name="id">command id</param>
        /// <param name="description">tip 提示</param>
        public ButtonCommand(string id, string description = null) : base(id, null, null, description)
        {
        }

        /// <summary>
        /// 按钮 command 构造函数
        /// </summary>
        /// <param name="id">command id</param>
        /// <param name="executeMethod">单参数方法</param>
        /// <param name="multiParaExucuteMethod">多参数方法</param>
        /// <param name="canExecuteMethod">确认能否执行该方法，执行前会调用该方法</param>
        /// <param name="description">tip 提示</param>
        /// <param name="icon">图标</param>
        public ButtonCommand(string id, Action<object> executeMethod, Action<object, object> multiParaExucuteMethod = null, Func<object, bool> canExecuteMethod = null, string description = null, IconEnum icon = IconEnum.None)
            : base(id, executeMethod, canExecuteMethod, description)
        {
            _multiParaExecuteMethod = multiParaExucuteMethod;
            Icon = icon;
        }

        bool _isVisible = true;
        /// <summary>
        /// 是否可见
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }
        }

        /// <summary>
        /// 执行：单参数方法，以及以 (command, 参数) 调用的多参数方法
        /// </summary>
        public override void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                Run(parameter);
                if (_multiParaExecuteMethod != null)
                {
                    _multiParaExecuteMethod(this, parameter);
                }
            }
        }
    }
}
