using System;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Interfaces.Services;

namespace ElviLor.Infrastructure.Commands
{
    /// <summary>
    /// 可撤销的单选按钮 command：执行后把自己压入 IUiService 的撤销堆栈，返回时再次执行
    /// </summary>
    public class UnDoRadioCommand : RadioButtonCommand, IUnDoAware
    {
        private readonly bool _recordUnDo;

        /// <summary>
        /// 可撤销的单选按钮 command 构造函数，执行时记入撤销堆栈
        /// </summary>
        /// <param name="id">command id</param>
        /// <param name="executeMethod">单参数方法</param>
        public UnDoRadioCommand(string id, Action<object> executeMethod) : this(id, executeMethod, true)
        {
        }

        /// <summary>
        /// 可撤销的单选按钮 command 构造函数
        /// </summary>
        /// <param name="id">command id</param>
        /// <param name="executeMethod">单参数方法</param>
        /// <param name="recordUnDo">执行时是否记入撤销堆栈</param>
        public UnDoRadioCommand(string id, Action<object> executeMethod, bool recordUnDo) : base(id, executeMethod)
        {
            _recordUnDo = recordUnDo;
        }

        /// <summary>
        /// 执行，能执行且需要记录时压入撤销堆栈
        /// </summary>
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }
            base.Execute(parameter);
            if (_recordUnDo)
            {
                var uiService = ServiceManager.Instance.GetService<IUiService>();
                if (uiService != null)
                {
                    uiService.PushAction(this);
                }
            }
        }

        /// <summary>
        /// 能否执行
        /// </summary>
        public bool IsEnable
        {
            get { return CanExecute(null); }
        }

        /// <summary>
        /// 返回时执行的 command，即自己
        /// </summary>
        public ICommand UIClickCommand
        {
            get { return this; }
        }

        /// <summary>
        /// 名称，即 command id
        /// </summary>
        public string Name
        {
            get { return Id; }
        }
    }
}
