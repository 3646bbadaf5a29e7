/*
 * Backs the sign-up panel on top of UserVerifyCodeViewModel, whose members such as ErrorInfo,
 * ErrorNo, UserName, Password and StartTimer it uses. Building it sends a request for the
 * agreement page, and the callback splits the agreement tip around its link text into head, body
 * and tail for display. Commands request or resend a sign-up verification code, or submit the
 * registration with an invitation code. Another returns to login by writing the parent
 * UserLoginViewModel's visibility flags. Every server callback follows one path: a null model is
 * logged and shown, a nonzero ErrorNo copies the server's ErrorInfo, and only ErrorNo 0 goes on.
 */
using System;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.Models;
using ElviLor.Core;

namespace ElviLor.Presentation.ViewModels.UserLogin
{
    public class UserRegisterViewModel : UserVerifyCodeViewModel
    {
        public bool IsCyneVioFuture { get; set; }

        /// <summary>
        /// The parent passed to the constructor; OnUserRegisterBack and OnLoginCommand dereference
        /// it, so it must not be null when they run.
        /// </summary>
        public UserLoginViewModel UserLoginViewModel { get; set; }

        public Command LoginCommand { get; set; }

        public Command RegisterCommand { get; set; }

        public Command ReSendVerifyCodeCommand { get; set; }

        private string _invitationCode;
        /// <summary>
        /// Sent as the last argument of UserRegister in OnRegisterCommand.
        /// </summary>
        public string InvitationCode
        {
            get
            {
                return _invitationCode;
            }
            set
            {
                _invitationCode = value;
                this.AutoRaisePropertyChanged("InvitationCode");
            }
        }

        #region 注册协议
        /// <summary>
        /// Backing fields for the agreement properties below, filled only by OnQryRegPage.
        /// </summary>
        private string _agreementHead, _agreementBody, _agreementTail, _agreementHerf;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserRegisterViewModel(UserLoginViewModel parent)
        {
            // The parent is stored before the commands and the agreement request are set up, so
            // the reference is in place before any callback can arrive.
            UserLoginViewModel = parent;
            LoginCommand = new Command("注册界面返回登录", OnLoginCommand);
            ReSendVerifyCodeCommand = new Command("注册界面重新发送验证码", OnReSendVerifyCodeCommand);
            RegisterCommand = new Command("注册用户", OnRegisterCommand);

            //获取注册协议
            QryRegPage();
        }

        /// <summary>
        /// 用户注册
        /// </summary>
        /// <param name="obj"></param>
        private void OnRegisterCommand(object obj)
        {
            // The request is sent only when all four checks pass.
            ErrorInfo = "";
            // ErrorInfo is cleared just above so a message from an earlier attempt does not
            // linger; a false result from CheckInput ends the command with no request sent.
            if (!CheckInput("请输入密码"))
            {
                return;
            }
            // Arguments go in the order user name, verification code, password, callback,
            // invitation code; the result comes back in OnUserRegisterBack.
            CommunicationFactory.UserRegister(UserName, UserVerifityCode, Password, OnUserRegisterBack, InvitationCode);
        }

        /// <summary>
        /// 用户注册回调
        /// </summary>
        /// <param name="model"></param>
        private void OnUserRegisterBack(WebResposeBaseModel model)
        {
            // On a null model ErrorNo keeps its previous value; only ErrorInfo and the log receive
            // the message.
            if (model == null)
            {
                string error = "OnUserRegisterBack(): model is null";
                Logger.WriteLineError(error);
                ErrorInfo = error;
                return;
            }

            // ErrorNo is copied before the check so a success also resets it to 0 for the view.
            ErrorNo = model.ErrorNo;
            if (model.ErrorNo != 0)
            {
                ErrorInfo = model.ErrorInfo;
                return;
            }

            //注册成功后自动返回登录界面
            UserLoginViewModel.IsRegisterVisibile = false;
            // Register is hidden first and login shown next; IsResetPwdVisibile is not touched
            // here, unlike in OnLoginCommand.
            UserLoginViewModel.IsLoginInputVisibile = true;
        }

        private void OnReSendVerifyCodeCommand(object obj)
        {
            ErrorInfo = "";
            // Like GetVerifyCode this asks for a sign-up code. The countdown starts only after
            // the server accepts the request.
            CommunicationFactory.GetVerifyCode(VerifyCodeType.RegisterCode, UserName, OnReSendCodeCallBack);
        }

        /// <summary>
        /// Starts the countdown only for ErrorNo 0; a null or failed response leaves the timer
        /// untouched.
        /// </summary>
        private void OnReSendCodeCallBack(WebResposeBaseModel model)
        {
            if (model == null)
            {
                string error = "OnReSendCodeCallBack() model is null";
                Logger.WriteLineError("UserRegisterViewModel->" + error);
                ErrorInfo = error;
                return;
            }

            ErrorNo = model.ErrorNo;
            if (model.ErrorNo != 0)
            {
                ErrorInfo = model.ErrorInfo;
                return;
            }

            StartTimer();
        }

        /// <summary>
        /// Only normalizes an empty message to null: for ErrorInfo "" it becomes null, while a
        /// non-empty message such as a server error is kept.
        /// </summary>
        public void ResetErrorInfo()
        {
            if (string.IsNullOrEmpty(ErrorInfo))
            {
                ErrorInfo = null;
            }
        }

        /// <summary>
        /// Returns at once while BtnVerificationIsEnabled is false, so no request is sent then.
        /// Unlike OnReSendVerifyCodeCommand, the timer starts before the request goes out, and the
        /// inherited OnGetVerifyCodeBack handles the reply.
        /// </summary>
        public void GetVerifyCode()
        {
            if (!BtnVerificationIsEnabled)
            {
                return;
            }
            StartTimer();
            CommunicationFactory.GetVerifyCode(VerifyCodeType.RegisterCode, UserName, OnGetVerifyCodeBack);
        }

        #endregion

        /// <summary>
        /// Ends in the same state as UserLoginViewModel's back command: login input true, register
        /// and reset false; the guards only skip notifications for flags already false.
        /// </summary>
        private void OnLoginCommand(object obj)
        {
            UserLoginViewModel.IsLoginInputVisibile = true;
            if (UserLoginViewModel.IsRegisterVisibile)
            {
                UserLoginViewModel.IsRegisterVisibile = false;
            }
            if (UserLoginViewModel.IsResetPwdVisibile)
            {
                UserLoginViewModel.IsResetPwdVisibile = false;
            }
        }

        #region 注册协议

        /// <summary>
        /// 获取注册协议
        /// </summary>
        public void QryRegPage()
        {
            // Public, so it can be called again to refresh the agreement; each call's result lands
            // in OnQryRegPage.
            CommunicationFactory.GetUserRegisterPage(OnQryRegPage);
        }

        private void OnQryRegPage(UserRegisterPageModel model)
        {
            if (model == null)
            {
                string error = "UserRegisterPageModel() model is null";
                Logger.WriteLineError("UserRegisterViewModel->" + error);
                ErrorInfo = error;
                return;
            }

            //首先检查错误信息
            ErrorNo = model.ErrorNo;
            if (model.ErrorNo != 0)
            {
                ErrorInfo = model.ErrorInfo;
                return;
            }
             
             
            // Both strings must be non-empty; otherwise head, body and tail keep their previous
            // values and only AgreementHerf below is updated.
            if (!string.IsNullOrEmpty(model.AgreementTip)
                && !string.IsNullOrEmpty(model.AgreementHerfText))
            {
                // Example: tip "Read A and agree" with link text "A" splits to ["Read ", " and
                // agree"], giving head "Read ", body "A", tail " and agree". If the link text
                // occurs twice, as in "x A y A z", there are three parts and the middle " y " is
                // dropped; if it is absent, the single part fails the length check and nothing
                // changes.
                string[] arrayText = model.AgreementTip.Split(new[] { model.AgreementHerfText }, StringSplitOptions.None);
                if (arrayText.Length > 1)
                {
                    string strHead = arrayText[0];
                    string strTail = arrayText[arrayText.Length - 1];
                    AgreementHead = strHead;
                    AgreementBody = model.AgreementHerfText;
                    AgreementTail = strTail;
                }
            }
            // Set for every successful response, even when the tip could not be split.
            AgreementHerf = model.AgreementHerf;       
        }

        /// <summary>
        /// Head, body and tail together rebuild the agreement sentence with the link text in the
        /// middle; each setter notifies on every assignment.
        /// </summary>
        public string AgreementHead
        {
            get { return _agreementHead; }
            set
            {
                _agreementHead = value;
                RaisePropertyChanged("AgreementHead");
            }
        }

        public string AgreementBody
        {
            get { return _agreementBody; }
            set
            {
                _agreementBody = value;
                RaisePropertyChanged("AgreementBody");
            }
        }

        public string AgreementTail
        {
            get { return _agreementTail; }
            set
            {
                _agreementTail = value;
                RaisePropertyChanged("AgreementTail");
            }
        }

        public string AgreementHerf
        {
            get { return _agreementHerf; }
            set
            {
                _agreementHerf = value;
                RaisePropertyChanged("AgreementHerf");
            }
        }
        #endregion
    }
}
