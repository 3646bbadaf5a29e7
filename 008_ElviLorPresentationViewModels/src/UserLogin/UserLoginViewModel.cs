/*
 * Coordinates the login window's three panels. It builds the login-input, register and
 * reset-password child view models and hands each of them this object, so they can flip its
 * visibility flags. Two commands switch between the panels, and three boolean properties decide
 * which panel shows, with only login input true at start. It also listens for UserLoginEvent: a
 * result with ErrorNo 0 and no password to set raises LoginStatusChanged, then stores the
 * LiveToken on the IUiService got from ServiceManager. Background, logo and welcome image paths
 * are read from IconRepository once, in the constructor.
 */
using System;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.Enums;
using ElviLor.Core;
using ElviLor.Infrastructure.Interfaces.Services;

namespace ElviLor.Presentation.ViewModels.UserLogin
{
    /// <summary>
    /// 登录UserControl的ViewModel
    /// 包括 登录、注册、重置密码三个主类型用户控件
    /// </summary>
    public class UserLoginViewModel : ViewModel
    {
        #region 变量定义
        private UserLoginInputViewModel _inputViewModel;
        private UserRegisterViewModel _registerViewModel;
        private UserResetPwdViewModel _resetPwdViewModel;
        private bool _isRegisterVisibile;
        private bool _isResetPwdVisibile;

        /// <summary>
        /// Starts true while the register and reset flags default to false, so the login-input
        /// panel is the one shown first.
        /// </summary>
        private bool _isLoginInputVisibile = true;
        #endregion

        #region 行为定义
        /// <summary>
        /// 登录状态发生改变
        /// </summary>
        public event System.EventHandler LoginStatusChanged;

        /// <summary>
        /// Both commands are set once in the constructor and run OnBackLoginCommand and
        /// OnRegeisterCommand.
        /// </summary>
        public Command BackLoginCommand { get; set; }
        public Command RegisterCommand { get; set; }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserLoginViewModel()
        {
            // Each child receives this instance; UserRegisterViewModel keeps it and writes
            // IsLoginInputVisibile and IsRegisterVisibile on it. Its constructor also sends the
            // agreement request, so that request starts as soon as this object is built.
            InputViewModel = new UserLoginInputViewModel(this);
            RegisterViewModel = new UserRegisterViewModel(this);
            ResetPwdViewModel = new UserResetPwdViewModel(this);
            
            // OnUserLogin is removed and then added back, so the constructor ends with the handler
            // subscribed to UserLoginEvent whether or not it was there before.
            EventAggregator.Instance.GetEvent<UserLoginEvent>().Unsubscribe(OnUserLogin);
            EventAggregator.Instance.GetEvent<UserLoginEvent>().Subscribe(OnUserLogin);
            //行为初始化
            BackLoginCommand = new Command("返回登录", OnBackLoginCommand);
            RegisterCommand = new Command("用户注册", OnRegeisterCommand);

            // The image paths are auto-properties with no change notification, so they must be
            // filled here, before the view binds; a later assignment would not refresh the view.
            InitImage();
        }

        #region 介绍部分界面
        private void InitImage()
        {
            MainImageSouce = IconRepository.GetIconImage(IconEnum.LoginBackground);
            LogoImageSouce = IconRepository.GetIconImage(IconEnum.Logo);
            WelcomeImagesouce = IconRepository.GetIconImage(IconEnum.Welcome);
        }

        /// <summary>
        /// 左边玩命加载中图片
        /// </summary>
        public string MainImageSouce
        {
            get;
            set;
        }

        /// <summary>
        /// 底部Log
        /// </summary>
        public string LogoImageSouce
        {
            get;
            set;
        }

        /// <summary>
        /// 右边欢迎界面图片
        /// </summary>
        public string WelcomeImagesouce
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// 响应传递过来的注册界面按钮
        /// </summary>
        /// <param name="obj"></param>
        private void OnRegeisterCommand(object obj)
        {       
            //从登录界面跳转到注册界面
            if (IsLoginInputVisibile)
            {
                // Each setter raises PropertyChanged even for an unchanged value, so these guards
                // only skip notifications for flags already false; the end state is always
                // register shown and the other two hidden.
                IsLoginInputVisibile = false;
            }

            //从重置密码界面跳转到注册界面
            if (IsResetPwdVisibile)
            {
                IsResetPwdVisibile = false;
            }

            IsRegisterVisibile = true;
        }

        /// <summary>
        /// 响应返回登录界面命令
        /// </summary>
        /// <param name="obj"></param>
        private void OnBackLoginCommand(object obj)
        {
            //从注册界面跳转到登录界面
            if (!IsLoginInputVisibile)
            {
                // As with the register command, the guards only avoid redundant PropertyChanged
                // events; afterwards login input is true and register and reset are false,
                // whichever panel was showing.
                IsLoginInputVisibile = true;
            }

            //从注册界面跳转到登录界面
            if (IsRegisterVisibile)
            {
                IsRegisterVisibile = false;
            }

            //从密码重置界面跳转到登录界面
            if (IsResetPwdVisibile)
            {
                IsResetPwdVisibile = false;
            }           
        }

        /// <summary>
        /// 响应登录  设置Ifaceter用的
        /// </summary>
        /// <param name="loginModel"></param>
        private void OnUserLogin(UserLoginModel loginModel)
        {
            // Only a successful result is acted on; a nonzero ErrorNo, or a success that still
            // needs a password set, leaves this view model unchanged.
            if (loginModel.ErrorNo == 0)
            {
                if (!loginModel.IsNeedSetPassword) // 不登录密码
                {
                    //已经登录，转向登陆后界面
                    OnLoginStatusChanged(null);

                    // LoginStatusChanged has already been raised here, so its handlers run before
                    // LiveToken is assigned; reordering these steps changes what those handlers
                    // can read.
                    IUiService cyneVioProxy = ServiceManager.Instance.GetService<IUiService>();
                    cyneVioProxy.LiveToken = loginModel.LiveToken;

                }
 
            }
           
        }

        #region 登录状态改变 刷新界面
        /// <summary>
        /// Raises LoginStatusChanged with a null sender and null arguments, ignoring the sender
        /// parameter; with no subscribers the null check makes it a no-op.
        /// </summary>
        private void OnLoginStatusChanged(object sender)
        {
            if (LoginStatusChanged != null)
            {
                LoginStatusChanged(null, null);
            }
        }
        #endregion

        #region 属性定义
        /// <summary>
        /// 登录输入界面
        /// </summary>
        public UserLoginInputViewModel InputViewModel
        {
            get
            {
                return _inputViewModel;
            }
            set
            {
                _inputViewModel = value;
                // The setter notifies on every assignment, an unchanged value included; the same
                // holds for the other properties in this region.
                RaisePropertyChanged("InputViewModel");
            }
        }

        /// <summary>
        /// 注册界面
        /// </summary>
        public UserRegisterViewModel RegisterViewModel
        {
            get
            {
                return _registerViewModel;
            }
            set
            {
                _registerViewModel = value;
                RaisePropertyChanged("RegisterViewModel");
            }
        }

        /// <summary>
        /// 密码重置界面
        /// </summary>
        public UserResetPwdViewModel ResetPwdViewModel
        {
            get
            {
                return _resetPwdViewModel;
            }
            set
            {
                _resetPwdViewModel = value;
                RaisePropertyChanged("ResetPwdViewModel");
            }
        }

        /// <summary>
        /// 控制登录输入界面可见性
        /// </summary>
        public bool IsLoginInputVisibile
        {
            get
            {
                return _isLoginInputVisibile;
            }
            set
            {
                // The three visibility flags are independent setters with no mutual exclusion; the
                // commands here and in UserRegisterViewModel set one true and clear the others.
                _isLoginInputVisibile = value;
                RaisePropertyChanged("IsLoginInputVisibile");
            }
        }

        /// <summary>
        /// 控制注册界面可见性
        /// </summary>
        public bool IsRegisterVisibile
        {
            get
            {
                return _isRegisterVisibile;
            }
            set
            {
                _isRegisterVisibile = value;
                RaisePropertyChanged("IsRegisterVisibile");
            }
        }

        /// <summary>
        /// 控制重置密码界面可见性
        /// </summary>
        public bool IsResetPwdVisibile
        {
            get
            {
                return _isResetPwdVisibile;
            }
            set
            {
                _isResetPwdVisibile = value;
                RaisePropertyChanged("IsResetPwdVisibile");
            }
        }
        #endregion
    }
}
