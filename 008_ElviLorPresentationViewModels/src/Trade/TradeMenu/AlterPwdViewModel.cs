/*
 * Backs a popup that changes either the trade password or the fund password. The constructor sets
 * the window title and explanatory text from the PwdType it receives. OkCommand checks the three
 * entry fields in order and stops at the first problem, putting a message in ErrorInfo. Only when
 * all checks pass does it send the reset request, and the reply comes back through OnResetPwdBack,
 * which either shows the server's error or closes the window.
 */
using System;
using System.Windows;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Trade.TradeMenu
{
    public class AlterPwdViewModel : PopWinViewModel
    {
        /// <summary>
        /// Set once in the constructor. It decides both the wording shown and the type code sent
        /// with the reset request.
        /// </summary>
        private readonly PwdType pwdType;//1为交易密码 2为资金密码

        public Command OkCommand { get; set; }

        private string _initialPwd;
        public string InitialPwd
        {
            get
            {
                return _initialPwd;
            }
            set
            {
                _initialPwd = value;
                RaisePropertyChanged(() => InitialPwd);
            }
        }

        private string _newPwd;
        public string NewPwd
        {
            get
            {
                return _newPwd;
            }
            set
            {
                _newPwd = value;
                RaisePropertyChanged(() => NewPwd);
            }
        }

        private string _repeatNewPwd;
        public string RepeatNewPwd
        {
            get { return _repeatNewPwd; }
            set
            {
                _repeatNewPwd = value;
                RaisePropertyChanged(() => RepeatNewPwd);
            }
        }

        /// <summary>
        /// DescHead and DescBody are assigned only in the constructor and raise no change
        /// notification, so changing them later would not update a bound view.
        /// </summary>
        public string DescHead { get; set; }

        public string DescBody { get; set; }

        public AlterPwdViewModel(PwdType pwdType)
        {
            // Any value other than Trade gets the fund password wording.
            this.pwdType = pwdType;
            if (pwdType == PwdType.Trade)
            {
                WinTitle = "修改交易密码";
                this.DescHead = "交易密码:";
                this.DescBody = "是登录期货账号时所用密码,开户后默认为身份证后6位(不包括最后一位字母);可与资金密码不同";
            }
            else
            {
                WinTitle = "修改资金密码";
                this.DescHead = "资金密码:";
                this.DescBody = "是出金、查询余额、银期签约时所用密码,建议为6位数字。开户后默认为身份证后6位(不包括最后一位字母);可与交易密码不同";
            }
            OkCommand = new Command("确定", OnOkCommand);
        }


        private void OnOkCommand(object obj)
        {
            ResetErrorEmpty();

            // Checks run in field order, so with all three fields empty only the first message
            // shows. The mismatch test runs last and compares the strings ordinally.
            if (String.IsNullOrEmpty(InitialPwd))
            {
                ErrorInfo = "请输入初始密码";
                return;
            }
            if (String.IsNullOrEmpty(NewPwd))
            {
                ErrorInfo = "请输入新密码";
                return;
            }
            if (String.IsNullOrEmpty(RepeatNewPwd))
            {
                ErrorInfo = "请再次输入新密码";
                return;
            }
            if (RepeatNewPwd != NewPwd)
            {
                ErrorInfo = "两次输入的新密码不一致";
                return;
            }

            // The cast sends the enum's underlying integer as the type code. The outcome arrives
            // later through OnResetPwdBack, not as a return value.
            CommunicationFactory.TradeRetsetPwd((int)pwdType, InitialPwd, NewPwd, OnResetPwdBack);
        }


        private void OnResetPwdBack(WebResposeBaseModel model)
        {
            // BeginInvoke queues the handling on the application dispatcher, so ErrorInfo and
            // CloseAction are touched on the UI thread whichever thread delivers the reply. A
            // nonzero ErrorNo keeps the window open and shows the server's message.
            Application.Current.Dispatcher.BeginInvoke((Action) (() =>
            {
                if (model.ErrorNo != 0)
                {
                    this.ErrorInfo = model.ErrorInfo;
                    return;
                }
                CloseAction.Invoke();
            }));
        }
    }
}
