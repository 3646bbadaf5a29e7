/*
 * View model with an activation flag that, on each real change, runs overridable hooks, raises
 * IsActiveChanged and notifies bindings of IsActive.
 */
using System;

namespace ElviLor.Infrastructure.ViewModels
{
    using System.Linq.Expressions;


    /// <summary>
    /// 插件化的viewmodel，用于主窗口的激活和非激活状态的设置
    /// 主窗口中的tab都会继承该基类型，以实现对窗口的操作
    /// </summary>
    public class ActivableViewModel : ViewModel, IActiveAware
    {
        ///是否激活
        private  bool _isActive;

        /// <summary>
        ///状态值改变的事件
        /// </summary>
        public event EventHandler IsActiveChanged;

        /// <summary>
        /// 是否激活
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                // Assigning the current value does nothing: no hooks, event or notification.
                if (_isActive != value)
                {
                    // Runs before the field changes, so an override still reads the old IsActive
                    // and gets the new value as its argument.
                    OnIsActiveChanging(value);
                    _isActive = value;
                    OnIsActiveChanged();
                    OnIsActiveChanged(EventArgs.Empty);
                    this.RaisePropertyChanged(() => IsActive);
                }
            }
        }

        protected virtual void OnIsActiveChanged()
        {

        }
        /// <summary>
        /// 触发值改变的事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnIsActiveChanged(EventArgs e)
        {
            // Copied to a local so a handler removed between the check and the call cannot leave a
            // null to invoke.
            var handler = IsActiveChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// 值改变
        /// </summary>
        /// <param name="newValue"></param>
        protected virtual void OnIsActiveChanging(bool newValue)
        {
        }

    }
}
