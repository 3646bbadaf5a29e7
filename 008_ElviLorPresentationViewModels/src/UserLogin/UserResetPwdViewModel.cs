using ElviLor.DataManager;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;

namespace ElviLor.Presentation.ViewModels.UserLogin
{
    /// <summary>
    /// View model of the reset-password panel: an SMS code is sent to the phone number, checked as
    /// soon as its four digits are typed, and the new password is sent with it. The send button
    /// waits out a one-second countdown as on the sign-up panel.
    /// </summary>
    public class UserResetPwdViewModel : UserVerifyCodeViewModel
    {
        public UserResetPwdViewModel(UserLoginViewModel parent)
        {
            UserLoginViewModel = parent;
            GetVerifyCodeCommand = new Command("重置密码发送验证码", OnGetVerifyCodeCommand);
            ResetPwdCommand = new Command("重置密码", OnResetPwdCommand);
        }

        #region 属性
        public UserLoginViewModel UserLoginViewModel { get; set; }

        public Command GetVerifyCodeCommand { get; set; }

        public Command ResetPwdCommand { get; set; }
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
            StartTimer();
            CommunicationFactory.GetVerifyCode(VerifyCodeType.ResetPasswordCode, UserName, OnGetVerifyCodeBack);
        }

        /// <summary>
        /// Checks the typed code against the phone number it was sent to; the view calls this once
        /// four digits are in.
        /// </summary>
        public void CheckVerifyCode()
        {
            ErrorInfo = string.Empty;
            CommunicationFactory.CheckVerifyCode(VerifyCodeType.ResetPasswordCode, UserName, UserVerifityCode, OnGetVerifyCodeBack);
        }

        /// <summary>
        /// 提交新密码
        /// </summary>
        private void OnResetPwdCommand(object obj)
        {
            ErrorInfo = string.Empty;
            if (!CheckInput("请输入新密码"))
            {
                return;
            }
            // The checked code vouches for the phone number in the reset request.
            CommunicationFactory.FogotSetPassword(UserVerifityCode, UserName, Password, OnResetPwdBack);
        }

        /// <summary>
        /// After a successful reset the login panel comes back with this phone number filled in.
        /// </summary>
        private void OnResetPwdBack(WebResposeBaseModel model)
        {
            OnGetVerifyCodeBack(model);
            if (model == null || model.ErrorNo != 0)
            {
                return;
            }
            UserLoginViewModel.InputViewModel.UserName = UserName;
            UserLoginViewModel.InputViewModel.Password = string.Empty;
            UserLoginViewModel.IsResetPwdVisibile = false;
            UserLoginViewModel.IsLoginInputVisibile = true;
        }
    }
}
