/*
 * Holds the state shared by the sign-up and reset-password panels. StartTimer disables the send
 * button and sets CountDown to 60. A one-second DispatcherTimer then lowers CountDown by one on
 * each tick. The CountDown setter rewrites the button label, and when the value reaches zero it
 * stops the timer and re-enables the button. CheckInput validates the typed fields before a
 * request is sent, and OnGetVerifyCodeBack copies a reply's error number and message into the
 * shared error properties.
 */
using System;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Presentation.ViewModels.UserLogin
{
    /// <summary>
    /// Base of the sign-up and reset-password panels: the SMS code, the send button's countdown,
    /// the checks of what the user typed and the reply of a code request.
    /// </summary>
    public class UserVerifyCodeViewModel : UserLoginBaseViewModel
    {
        private int _countDown;
        /// <summary>
        /// Number of seconds the send button stays disabled after a code is requested. StartTimer
        /// copies it into CountDown.
        /// </summary>
        private readonly int DefaultCount = 60;
        private readonly DispatcherTimer _couuntDownTimer;
        private string _btnVerificationContent = "点击发送";
        private bool _btnVerificationIsEnabled = true;

        private string _userVerifityCode;

        public UserVerifyCodeViewModel()
        {
            // A DispatcherTimer raises Tick on the dispatcher of the thread that creates it, so
            // each tick can update properties bound to the view.
            _couuntDownTimer = new DispatcherTimer();
            _couuntDownTimer.Interval = TimeSpan.FromSeconds(1);
            _couuntDownTimer.Tick += _couuntDownTimer_Tick;
            // The timer runs only from StartTimer until CountDown reaches zero.
            _couuntDownTimer.Stop();
        }

        void _couuntDownTimer_Tick(object sender, EventArgs e)
        {
            // The decrement goes through the CountDown setter, so every tick updates the label.
            // Starting from 60, the sixtieth tick sets the value to 0, and the setter then stops
            // the timer and re-enables the button.
            CountDown -= 1;
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, so the user sees only one
        /// message at a time; false when one fails.
        /// </summary>
        protected bool CheckInput(string noPasswordInfo)
        {
            if (string.IsNullOrEmpty(UserName))
            {
                ErrorNo = -1;
                ErrorInfo = "请输入手机号码";
                return false;
            }
            if (string.IsNullOrEmpty(UserVerifityCode))
            {
                ErrorNo = -1;
                ErrorInfo = "请输入验证码";
                return false;
            }
            if (string.IsNullOrEmpty(Password))
            {
                ErrorNo = -1;
                ErrorInfo = noPasswordInfo;
                return false;
            }
            // A password can be non-empty and still be refused here when Utility.IsAlphanumeric
            // returns false.
            if (!Utility.IsAlphanumeric(Password))
            {
                ErrorNo = -1;
                ErrorInfo = "密码格式不正确";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        public void StartTimer()
        {
            BtnVerificationIsEnabled = false;
            // Setting CountDown before starting the timer puts "60秒后重发" on the button at once,
            // before the first tick arrives one second later.
            CountDown = DefaultCount;
            _couuntDownTimer.Start();
        }

        /// <summary>
        /// 查询手机验证码回调
        /// </summary>
        /// <param name="model"></param>
        protected void OnGetVerifyCodeBack(WebResposeBaseModel model)
        {
            if (model == null)
            {
                string error = "return OnGetVerifyCodeBack model is null";
                Logger.WriteLineError(error);
                ErrorInfo = error;
                return;
            }

            // ErrorNo is copied on success as well, so a reply of 0 overwrites an earlier -1.
            // ErrorInfo is written only on failure; the reset panel clears it before each request.
            ErrorNo = model.ErrorNo;
            if (model.ErrorNo != 0)
            {
                ErrorInfo = model.ErrorInfo;
            }
        }

        public string UserVerifityCode
        {
            get
            {
                return _userVerifityCode;
            }
            set
            {
                _userVerifityCode = value;
                RaisePropertyChanged("UserVerifityCode");
            }
        }

        public int CountDown
        {
            get
            {
                return _countDown;
            }
            set
            {
                _countDown = value; //不要去掉
                // Any value of 0 or below takes the else branch. For example, a value of 3 shows
                // "3秒后重发", while 0 stops the timer and shows "点击重新发送".
                if (_countDown > 0)
                {
                    BtnVerificationContent = string.Format("{0}秒后重发", _countDown);
                }
                else
                {
                    _couuntDownTimer.Stop();
                    BtnVerificationIsEnabled = true;
                    BtnVerificationContent = "点击重新发送";
                }
                RaisePropertyChanged(() => CountDown);
            }
        }

        public string BtnVerificationContent
        {
            get
            {
                return _btnVerificationContent;
            }
            set
            {
                _btnVerificationContent = value;
                RaisePropertyChanged("BtnVerificationContent");
            }
        }

        public bool BtnVerificationIsEnabled
        {
            get
            {
                return _btnVerificationIsEnabled;
            }
            set
            {
                _btnVerificationIsEnabled = value;
                RaisePropertyChanged("BtnVerificationIsEnabled");
            }
        }
    }
}
