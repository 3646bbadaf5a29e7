using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Models;
using ElviLor.DataManager.SQLiteMap;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.UserLogin
{
    /// <summary>
    /// View model of the login panel. It offers the remembered accounts, sends the login, stores
    /// the session and the account on success and publishes UserLoginEvent, which lets the login
    /// window hand over to the main window. While App loads its data beside the login window it
    /// sets LoginProgressStep, and the progress bar runs up to that step after the login.
    /// </summary>
    public class UserLoginInputViewModel : UserLoginBaseViewModel
    {
        /// <summary>
        /// App's last step (5) fills the progress bar.
        /// </summary>
        private const int LastProgressStep = 5;
        private const int MaxProgressValue = 100;
        private const int ProgressPerTick = 5;

        /// <summary>
        /// 登录进度条的计时器，登录窗口关闭时释放
        /// </summary>
        public static Timer Timer = new Timer(100);

        /// <summary>
        /// 启动数据的加载步骤，由App设置
        /// </summary>
        public static int LoginProgressStep { get; set; }

        private int _loginProgressValue;
        private bool _isShowProgress;
        private bool _isLogining;
        private bool _isRememberPwd;
        private UserAccount _selectedAccount;

        public UserLoginInputViewModel(UserLoginViewModel parent)
        {
            UserLoginViewModel = parent;
            LoginCommand = new Command("用户登录", OnLoginCommand);
            ForgetPwdCommand = new Command("忘记密码", OnForgetPwdCommand);
            Timer.Elapsed += OnProgressTimerElapsed;
        }

        #region 属性
        public UserLoginViewModel UserLoginViewModel { get; set; }

        /// <summary>
        /// 代理设置，第一次打开代理窗口时创建
        /// </summary>
        public ProxyAddrSelectViewModel ProxyViewModel { get; set; }

        public Command LoginCommand { get; set; }

        public Command ForgetPwdCommand { get; set; }

        /// <summary>
        /// 记住的账户，最近登录的在前
        /// </summary>
        public ObservableCollection<UserAccount> AccountList { get; } = new ObservableCollection<UserAccount>();

        /// <summary>
        /// Choosing a remembered account fills its name, and its password when it was remembered.
        /// </summary>
        public UserAccount SelectedAccount
        {
            get { return _selectedAccount; }
            set
            {
                _selectedAccount = value;
                if (value != null)
                {
                    UserName = value.UserName;
                    IsRememberPwd = value.RememberPwd == 1;
                    Password = IsRememberPwd ? value.Password : string.Empty;
                }
                RaisePropertyChanged(() => SelectedAccount);
            }
        }

        /// <summary>
        /// 是否记住密码
        /// </summary>
        public bool IsRememberPwd
        {
            get { return _isRememberPwd; }
            set
            {
                _isRememberPwd = value;
                RaisePropertyChanged(() => IsRememberPwd);
            }
        }

        /// <summary>
        /// 登录请求已发出，尚未返回
        /// </summary>
        public bool IsLogining
        {
            get { return _isLogining; }
            set
            {
                _isLogining = value;
                RaisePropertyChanged(() => IsLogining);
            }
        }

        /// <summary>
        /// 登录成功后显示进度条
        /// </summary>
        public bool IsShowProgress
        {
            get { return _isShowProgress; }
            set
            {
                _isShowProgress = value;
                RaisePropertyChanged(() => IsShowProgress);
            }
        }

        /// <summary>
        /// 进度条的值（0-100）
        /// </summary>
        public int LoginProgressValue
        {
            get { return _loginProgressValue; }
            set
            {
                _loginProgressValue = value;
                RaisePropertyChanged(() => LoginProgressValue);
            }
        }
        #endregion

        /// <summary>
        /// Called by the login window once it has this view model: loads the remembered accounts
        /// and preselects the most recent one.
        /// </summary>
        public void Initialize()
        {
            AccountList.Clear();
            AccountList.AddRange(UserAccountMap.GetAllAccount());
            SelectedAccount = AccountList.FirstOrDefault();
        }

        private void OnLoginCommand(object obj)
        {
            ErrorInfo = string.Empty;
            if (string.IsNullOrEmpty(UserName))
            {
                ErrorNo = -1;
                ErrorInfo = "请输入手机号码";
                return;
            }
            if (string.IsNullOrEmpty(Password))
            {
                ErrorNo = -1;
                ErrorInfo = "请输入密码";
                return;
            }

            IsLogining = true;
            string errorInfo;
            // A request that cannot be sent comes back at once with the reason; otherwise the
            // reply arrives in OnUserLoginBack.
            if (!CommunicationFactory.UserLogin(UserName, Password, OnUserLoginBack, out errorInfo))
            {
                IsLogining = false;
                ErrorNo = -1;
                ErrorInfo = errorInfo;
            }
        }

        /// <summary>
        /// 登录回调
        /// </summary>
        private void OnUserLoginBack(UserLoginModel model)
        {
            IsLogining = false;
            if (model == null)
            {
                string error = "OnUserLoginBack(): model is null";
                Logger.WriteLineError("UserLoginInputViewModel->" + error);
                ErrorInfo = error;
                return;
            }

            ErrorNo = model.ErrorNo;
            if (model.ErrorNo != 0)
            {
                ErrorInfo = model.ErrorInfo;
            }
            else if (model.IsNeedSetPassword)
            {
                // The account has no login password yet: it is set through the reset panel.
                OnForgetPwdCommand(null);
            }
            else
            {
                var uiService = ServiceManager.Instance.GetService<IUiService>();
                uiService.SetUserInfo(model.UserToken, UserName);
                UserCommon.OnUserLoginSuccess(uiService, Password, IsRememberPwd);
                UserCommon.AddUserLoginInfo(model.UserToken, UserName, "[用户登录]");

                IsShowProgress = true;
                Timer.Start();
            }

            EventAggregator.Instance.GetEvent<UserLoginEvent>().Publish(model);
        }

        /// <summary>
        /// Each tick moves the bar towards the share of App's loading steps done so far, and the
        /// timer stops once the bar is full.
        /// </summary>
        private void OnProgressTimerElapsed(object sender, ElapsedEventArgs e)
        {
            var target = LoginProgressStep * MaxProgressValue / LastProgressStep;
            if (LoginProgressValue < target)
            {
                LoginProgressValue = Math.Min(target, LoginProgressValue + ProgressPerTick);
            }
            if (LoginProgressValue >= MaxProgressValue)
            {
                Timer.Stop();
            }
        }

        private void OnForgetPwdCommand(object obj)
        {
            UserLoginViewModel.ResetPwdViewModel.UserName = UserName;
            UserLoginViewModel.IsLoginInputVisibile = false;
            UserLoginViewModel.IsResetPwdVisibile = true;
        }
    }
}
