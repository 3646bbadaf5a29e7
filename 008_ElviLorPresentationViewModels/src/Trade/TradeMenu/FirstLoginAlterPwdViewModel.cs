/*
 * Backs the password-change popup for the trade password only, taking a trade token and an address
 * at construction. OkCommand validates the three fields in order and stops at the first problem
 * with a message in ErrorInfo. When all checks pass, it sends the reset with type code 1 together
 * with the stored token and address. The reply is handled on the UI dispatcher, where it either
 * shows the server's error or closes the window.
 */
using System;
using System.Windows;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Trade.TradeMenu
{
    public class FirstLoginAlterPwdViewModel : PopWinViewModel
    {
        /// <summary>
        /// Stored only to be passed on with the reset request, because this window has no other
        /// source for them.
        /// </summary>
        private readonly string _tradeToken;
        private readonly string _address;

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

        public FirstLoginAlterPwdViewModel(string tradeToken, string address)
        {
            WinTitle = "修改交易密码";
            _tradeToken = tradeToken;
            _address = address;
            // The window title and button caption are fixed, because this view model has no
            // password-type switch.
            OkCommand = new Command("修改初始交易密码", OnOkCommand);
        }


        private void OnOkCommand(object obj)
        {
            ResetErrorEmpty();

            // The first empty field wins, so the user sees one message at a time. The mismatch
            // check runs only after all three fields are filled.
            if (String.IsNullOrEmpty(InitialPwd))
            {
                ErrorInfo = "请输入初始交易密码";
                return;
            }
            if (String.IsNullOrEmpty(NewPwd))
            {
                ErrorInfo = "请输入新的交易密码";
                return;
            }
            if (String.IsNullOrEmpty(RepeatNewPwd))
            {
                ErrorInfo = "请再次输入交易密码";
                return;
            }
            if (RepeatNewPwd != NewPwd)
            {
                ErrorInfo = "两次输入的新交易密码不一致";
                return;
            }
            // The literal 1 is the type code that the comment on AlterPwdViewModel's pwdType pairs
            // with the trade password. The token and address are the extra arguments that
            // AlterPwdViewModel does not send.
            CommunicationFactory.TradeRetsetPwd(1, InitialPwd, NewPwd, OnResetPwdBack, _tradeToken, _address);
        }


        private void OnResetPwdBack(WebResposeBaseModel model)
        {
            // BeginInvoke moves the reply handling onto the application dispatcher, so ErrorInfo
            // and CloseAction run on the UI thread. The window closes only when ErrorNo is 0.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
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
