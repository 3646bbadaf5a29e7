/*
 * Base for the ICommand implementations: holds an execute delegate and an optional can-execute
 * delegate plus the id, tooltip text and icon. Execute asks the virtual CanExecute first and then
 * calls Run, so subclass overrides of CanExecute also gate it. Run calls the delegate with no
 * check and is what subclasses use after their own checks. CanExecuteChanged fires only when
 * RaiseCanExecuteChanged is called.
 */
using System;
using System.Windows.Input;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models;

namespace ElviLor.Infrastructure.Commands
{
    /// <summary>
    /// command 基类
    /// </summary>
    public abstract class CommandBase : NotificationObject, ICommand, IIconHost
    {
        private readonly Action<object> _executeMethod;
        private readonly Func<object, bool> _canExecuteMethod;

        /// <summary>
        /// command 基类构造函数
        /// </summary>
        /// <param name="id">command id</param>
        /// <param name="executeMethod">单参数方法</param>
        /// <param name="canExecuteMethod">确认能否执行该方法，为空时总能执行</param>
        /// <param name="description">tip 提示</param>
        protected CommandBase(string id, Action<object> executeMethod, Func<object, bool> canExecuteMethod, string description)
        {
            Id = id;
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
            Description = description;
        }

        /// <summary>
        /// 能否执行改变事件
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// command id
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// tip 提示
        /// </summary>
        public string Description { get; protected set; }

        IconEnum _icon;
        /// <summary>
        /// 图标
        /// </summary>
        public IconEnum Icon
        {
            get { return _icon; }
            protected set
            {
                // No equality check: every assignment raises PropertyChanged for Icon.
                _icon = value;
                RaisePropertyChanged(() => Icon);
            }
        }

        /// <summary>
        /// 能否执行
        /// </summary>
        public virtual bool CanExecute(object parameter)
        {
            // A null predicate means the command can always execute.
            return _canExecuteMethod == null || _canExecuteMethod(parameter);
        }

        /// <summary>
        /// 执行，不能执行时什么也不做
        /// </summary>
        public virtual void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                Run(parameter);
            }
        }

        /// <summary>
        /// 直接执行方法，不再检查能否执行
        /// </summary>
        protected void Run(object parameter)
        {
            // A null execute delegate makes Run a no-op, e.g. for a ButtonCommand built with only
            // an id.
            if (_executeMethod != null)
            {
                _executeMethod(parameter);
            }
        }

        /// <summary>
        /// 不带参数执行
        /// </summary>
        public void Execute()
        {
            // Same check-then-run path with a null parameter; overrides of Execute(object) apply.
            Execute(null);
        }

        /// <summary>
        /// 通知界面重新查询能否执行
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // Copied to a local so a concurrent unsubscribe cannot null the handler after the
            // check.
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public override string ToString()
        {
            // ToString returns the id, so anything that formats the command as text shows its id.
            return Id;
        }
    }
}
