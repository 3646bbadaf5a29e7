using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.UserLogin
{
    /// <summary>
    /// Base of the login, register and reset-password panels: the phone number and password the
    /// user types, and the result of the last request (0 is success).
    /// </summary>
    public class UserLoginBaseViewModel : ViewModel
    {
        private string _userName;
        private string _password;
        private int _errorNo;
        private string _errorInfo;

        /// <summary>
        /// 用户名（手机号码）
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                RaisePropertyChanged(() => UserName);
            }
        }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        /// <summary>
        /// 错误号，0表示成功
        /// </summary>
        public int ErrorNo
        {
            get { return _errorNo; }
            set
            {
                _errorNo = value;
                RaisePropertyChanged(() => ErrorNo);
            }
        }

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
    }
}
