/*
 * Models a checkable radio-button command on top of ButtonCommand, adding a group name and a
 * checked state. Changing IsChecked runs a fixed sequence: the changing event with old and new
 * values, then the stored flag, then the changed event, then the property-change notification.
 * Setting the current value again raises nothing. RadioGroup raises a property-change notification
 * on every set, even when the value is unchanged.
 */
using System;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Commands
{
    /// <summary>
    /// 单选按钮 command
    /// </summary>
    public class RadioButtonCommand : ButtonCommand, IIsCheckedAware,IIsRadioGroup
    {
        /// <summary>
        /// 单选按钮 command 构造函数
        /// </summary>
        /// <param name="id">command id</param>
        /// <param name="executeMethod">单参数方法</param>
        /// <param name="multiParaExucuteMethod">多参数方法</param>
        /// <param name="canExecuteMethod">确认能否执行该方法，执行前会调用该方法</param>
        /// <param name="description">tip 提示</param>
        /// <param name="icon">图标</param>
        /// <param name="radioGroup">group name</param>
        public RadioButtonCommand(string id, Action<object> executeMethod, Action<object, object> multiParaExucuteMethod = null, Func<object, bool> canExecuteMethod = null, string description = null, IconEnum icon = IconEnum.None, string radioGroup = null) : base(id, executeMethod, multiParaExucuteMethod, canExecuteMethod, description, IconEnum.None)
        {
            // The base constructor is given IconEnum.None, so the caller's icon only takes effect
            // through this assignment after the base has run.
            Icon = icon;
            RadioGroup = radioGroup;
        }

        /// <summary>
        /// 单选按钮 command 构造函数
        /// </summary>
        /// <param name="id">command id</param>
        /// <param name="description">tip 提示</param>
        public RadioButtonCommand(string id, string description = null) : base(id, description)
        {

        }

        /// <summary>
        /// 选中、未选中状态改变事件
        /// </summary>
        public event EventHandler IsCheckedChanging;

        /// <summary>
        /// 选中、未选中事件
        /// </summary>
        public event EventHandler IsCheckedChanged;

        bool _isChecked = false;

        /// <summary>
        /// 选中、未选中
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // Equal values return early, so assigning true to an already checked command fires
                // no events.
                if (_isChecked != value)
                {
                    // Handlers run while the old value is still stored and cannot cancel the
                    // change; the new value is assigned afterwards regardless.
                    OnIsCheckedChanging(_isChecked, value);
                    _isChecked = value;
                    OnIsCheckedChanged();
                    RaisePropertyChanged(() => IsChecked);
                }

            }
        }

        string _radioGroup;
        /// <summary>
        /// group name
        /// </summary>
        public string RadioGroup
        {
            get
            {
                return _radioGroup;
            }
            set
            {
                _radioGroup = value;
                RaisePropertyChanged(() => RadioGroup);
            }
        }

        private void OnIsCheckedChanged()
        {
            // Copying the delegate to a local keeps an unsubscribe between the null check and the
            // call from turning it null.
            EventHandler handler = IsCheckedChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void OnIsCheckedChanging(bool oldValue, bool newValue)
        {
            EventHandler handler = IsCheckedChanging;
            // The event is typed EventHandler, so handlers must cast e to RadioButtonChangingArgs
            // to read the old and new values, for example false and true when checking.
            if (handler != null)
                handler(this, new RadioButtonChangingArgs(oldValue, newValue));
        }


    }
}
