using System;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.Common
{
    /// <summary>
    /// Base of the view models shown in a pop-up window. The window sets CloseAction when the view
    /// model becomes its DataContext, and calls UnInitialize once it is closed.
    /// </summary>
    public class PopWinViewModel : ViewModel
    {
        private string _winTitle;
        private string _errorInfo;
        private string _description;
        private bool? _dialogResult;

        /// <summary>
        /// 窗口标题
        /// </summary>
        public string WinTitle
        {
            get { return _winTitle; }
            set
            {
                _winTitle = value;
                RaisePropertyChanged(() => WinTitle);
            }
        }

        /// <summary>
        /// 关闭窗口的方法，由承载窗口设置
        /// </summary>
        public Action CloseAction { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorInfo
        {
            get { return _errorInfo; }
            set
            {
                _errorInfo = value;
                RaisePropertyChanged(() => ErrorInfo);
            }
        }

        /// <summary>
        /// 说明文字
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// 对话框结果，关闭前设置，调用方在窗口关闭后读取
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                RaisePropertyChanged(() => DialogResult);
            }
        }

        /// <summary>
        /// 清空错误信息
        /// </summary>
        public void ResetErrorEmpty()
        {
            ErrorInfo = string.Empty;
        }

        /// <summary>
        /// Releases what the view model subscribed to. The base holds no subscription; the derived
        /// view models override it and call the base.
        /// </summary>
        public virtual void UnInitialize()
        {
        }
    }
}
