using System;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Interfaces.Services;

namespace ElviLor.Presentation.ViewModels.Commands
{
    /// <summary>
    /// 可撤销的单选按钮命令。
    /// A tab command that, when clicked, records itself on the UI service's undo stack, so "back"
    /// can return to the tab: UIClickCommand checks the tab and runs its action again without
    /// recording it a second time.
    /// </summary>
    public class UnDoRadioCommand : RadioButtonCommand, IUnDoAware
    {
        private readonly Action<object> _executeMethod;

        /// <param name="id">command id, also the name on the undo stack</param>
        /// <param name="executeMethod">单参数方法</param>
        /// <param name="isUnDo">whether a click is recorded on the undo stack</param>
        public UnDoRadioCommand(string id, Action<object> executeMethod, bool isUnDo = true)
            : base(id, executeMethod)
        {
            _executeMethod = executeMethod;
            IsUnDo = isUnDo;
            UIClickCommand = new Command(id, OnUIClick);
        }

        /// <summary>
        /// 是否记录到撤销堆栈
        /// </summary>
        public bool IsUnDo { get; private set; }

        public bool IsEnable
        {
            get { return IsVisible && CanExecute(null); }
        }

        public ICommand UIClickCommand { get; private set; }

        public string Name
        {
            get { return Id; }
        }

        public override void Execute(object parameter)
        {
            if (IsUnDo && CanExecute(parameter))
            {
                var uiService = ServiceManager.Instance.GetService<IUiService>();
                if (uiService != null)
                {
                    uiService.PushAction(this);
                }
            }
            base.Execute(parameter);
        }

        /// <summary>
        /// Going back to this tab: it is checked and its action runs, nothing is pushed.
        /// </summary>
        private void OnUIClick(object parameter)
        {
            IsChecked = true;
            if (_executeMethod != null && CanExecute(parameter))
            {
                _executeMethod(parameter);
            }
        }
    }
}
