/*
 * Adds an optional guard against re-entry to CommandBase. With isAutoClearCanExecute, Execute sets
 * _isExecuting around Run, which makes CanExecute return false and raises CanExecuteChanged before
 * and after, so bound controls disable and then re-enable. Without the flag both methods behave as
 * in CommandBase.
 */
using System;

namespace ElviLor.Infrastructure.Commands
{
    /// <summary>
    /// 普通 command
    /// </summary>
    public class Command : CommandBase
    {
        private readonly bool _isAutoClearCanExecute;
        private bool _isExecuting;

        /// <summary>
        /// command 构造函数
        /// </summary>
        /// <param name="id">command id</param>
        /// <param name="executeMethod">单参数方法</param>
        /// <param name="canExecuteMethod">确认能否执行该方法，执行前会调用该方法</param>
        /// <param name="isAutoClearCanExecute">执行期间不能再次执行（防止重复点击）</param>
        public Command(string id, Action<object> executeMethod, Func<object, bool> canExecuteMethod = null, bool isAutoClearCanExecute = false)
            : base(id, executeMethod, canExecuteMethod, null)
        {
            _isAutoClearCanExecute = isAutoClearCanExecute;
        }

        /// <summary>
        /// 能否执行；自动清除时，执行期间为 false
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (_isAutoClearCanExecute && _isExecuting)
            {
                return false;
            }
            return base.CanExecute(parameter);
        }

        /// <summary>
        /// 执行
        /// </summary>
        public override void Execute(object parameter)
        {
            // The base path calls this CanExecute and then Run.
            if (!_isAutoClearCanExecute)
            {
                base.Execute(parameter);
                return;
            }
            if (!CanExecute(parameter))
            {
                return;
            }
            _isExecuting = true;
            // Raised after setting the flag so a bound control queries CanExecute and sees false
            // while the method runs.
            RaiseCanExecuteChanged();
            try
            {
                Run(parameter);
            }
            finally
            {
                // The finally resets the flag even when the method throws, so the guard does not
                // leave the command disabled.
                _isExecuting = false;
                RaiseCanExecuteChanged();
            }
        }
    }
}
