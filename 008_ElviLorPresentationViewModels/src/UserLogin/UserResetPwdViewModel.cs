using System;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Presentation.ViewModels.UserLogin
{
    /// <summary>
    /// View model of the reset-password panel: an SMS code is sent to the phone number, checked as
    /// soon as its four digits are typed, and the new password is sent with it. The send button
    /// waits out a one-second countdown as on the sign-up panel.
    /// </summary>
    public class UserResetPwdViewModel : UserLoginBaseViewModel
    {
        private const int DefaultCount = 60;
        private readonly DispatcherTimer _countDownTimer;
        private int _countDown;
        private string _userVerifityCode;
        private string _btnVerificationContent = "点击发送";
        private bool _btnVerificationIsEnabled = true;

        public UserResetPwdViewModel(UserLoginViewModel parent)
        {
            UserLoginViewModel = parent;
            GetVerifyCodeCommand = new Command("重置密码发送验证码", OnGetVerifyCodeCommand);
            ResetPwdCommand = new Command("重置密码", OnResetPwdCommand);
            BackLoginCommand = new Command("重置密码界面返回登录", OnBackLoginCommand);

            _countDownTimer = new DispatcherTimer();
            _countDownTimer.Interval = TimeSpan.FromSeconds(1);
            _countDownTimer.Tick += (sender, e) => CountDown -= 1;
        }

        #region 属性
        public UserLoginViewModel UserLoginViewModel { get; set; }

        public Command GetVerifyCodeCommand { get; set; }

        public Command ResetPwdCommand { get; set; }

        public Command BackLoginCommand { get; set; }

        /// <summary>
        /// 短信验证码
        /// </summary>
        public string UserVerifityCode
        {
            get { return _userVerifityCode; }
            set
            {
                _userVerifityCode = value;
                RaisePropertyChanged(() => UserVerifityCode);
            }
        }

        /// <summary>
        /// Seconds left before the code can be sent again. At zero or below the timer stops and
        /// the send button comes back.
        /// </summary>
        public int CountDown
        {
            get { return _countDown; }
            set
            {
                _countDown = value;
                if (_countDown > 0)
                {
                    BtnVerificationContent = string.Format("{0}秒后重发", _countDown);
                }
                else
                {
                    _countDownTimer.Stop();
                    BtnVerificationIsEnabled = true;
                    BtnVerificationContent = "点击重新发送";
                }
                RaisePropertyChanged(() => CountDown);
            }
        }

        public string BtnVerificationContent
        {
            get { return _btnVerificationContent; }
            set
            {
                _btnVerificationContent = value;
                RaisePropertyChanged(() => BtnVerificationContent);
            }
        }

        public bool BtnVerificationIsEnabled
        {
            get { return _btnVerificationIsEnabled; }
            set
            {
                _btnVerificationIsEnabled = value;
                RaisePropertyChanged(() => BtnVerificationIsEnabled);
            }
        }
        #endregion

        /// <summary>
        /// 发送验证码
        /// </summary>
        private void OnGetVerifyCodeCommand(object obj)
        {
            ErrorInfo = string.Empty;
            if (string.IsNullOrEmpty(UserName))
            {
                ErrorNo = -1;
                ErrorInfo = "请输入手机号码";
                return;
            }
            BtnVerificationIsEnabled = false;
            CountDown = DefaultCount;
            _countDownTimer.Start();
            CommunicationFactory.GetVerifyCode(VerifyCodeType.ResetPasswordCode, UserName, OnRequestBack);
        }

        /// <summary>
        /// Checks the typed code against the phone number it was sent to; the view calls this once
        /// four digits are in.
        /// </summary>
        public void CheckVerifyCode()
        {
            ErrorInfo = string.Empty;
            CommunicationFactory.CheckVerifyCode(VerifyCodeType.ResetPasswordCode, UserName, UserVerifityCode, OnRequestBack);
        }

        /// <summary>
        /// 提交新密码
        /// </summary>
        private void OnResetPwdCommand(object obj)
        {
            ErrorInfo = string.Empty;
            if (string.IsNullOrEmpty(UserName))
            {
                ErrorNo = -1;
                ErrorInfo = "请输入手机号码";
                return;
            }
            if (string.IsNullOrEmpty(UserVerifityCode))
            {
                ErrorNo = -1;
                ErrorInfo = "请输入验证码";
                return;
            }
            if (string.IsNullOrEmpty(Password))
            {
                ErrorNo = -1;
                ErrorInfo = "请输入新密码";
                return;
            }
            if (!Utility.IsAlphanumeric(Password))
            {
                ErrorNo = -1;
                ErrorInfo = "密码格式不正确";
                return;
            }
            // The checked code vouches for the phone number in the reset request.
            CommunicationFactory.FogotSetPassword(UserVerifityCode, UserName, Password, OnResetPwdBack);
        }

        /// <summary>
        /// Reply of the code request and of the code check: only a failure is shown.
        /// </summary>
        private void OnRequestBack(WebResposeBaseModel model)
        {
            if (model == null)
            {
                string error = "OnRequestBack(): model is null";
                Logger.WriteLineError("UserResetPwdViewModel->" + error);
                ErrorInfo = error;
                return;
            }

            ErrorNo = model.ErrorNo;
            if (model.ErrorNo != 0)
            {
                ErrorInfo = model.ErrorInfo;
            }
        }

        /// <summary>
        /// After a successful reset the login panel comes back with this phone number filled in.
        /// </summary>
        private void OnResetPwdBack(WebResposeBaseModel model)
        {
            OnRequestBack(model);
            if (model == null || model.ErrorNo != 0)
            {
                return;
            }
            UserLoginViewModel.InputViewModel.UserName = UserName;
            UserLoginViewModel.InputViewModel.Password = string.Empty;
            OnBackLoginCommand(null);
        }

        private void OnBackLoginCommand(object obj)
        {
            UserLoginViewModel.IsResetPwdVisibile = false;
            UserLoginViewModel.IsLoginInputVisibile = true;
        }
    }
}
