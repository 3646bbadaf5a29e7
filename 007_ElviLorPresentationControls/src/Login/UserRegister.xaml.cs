/*
 * Registration form code that filters and steers keyboard input and opens the agreement page. The
 * key-up handlers watch the length of the text. An 11-character user name asks the view model for
 * a verification code, and a 4-character verification code moves focus to the password box.
 * Clicking the agreement text builds the page address from the view model and shows it in a modal
 * UserAgreementWindow.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.Presentation.ViewModels.UserLogin;

namespace ElviLor.Presentation.Controls.Login
{
    /// <summary>
    /// UserRegister.xaml 的交互逻辑
    /// </summary>
    public partial class UserRegister 
    {
        public UserRegister()
        {
            InitializeComponent();
            this.Loaded += UserRegister_Loaded;
        }

        void UserRegister_Loaded(object sender, RoutedEventArgs e)
        {
            TxtVeritify.Focus();
        }

        private void Txt_PreviewInput(object sender, TextCompositionEventArgs e)
        {
            // Any typed text containing a character other than a digit, '.' or '-' is rejected as
            // a whole; for example "12a" is blocked and "3.5" passes.
            Regex re = new Regex("[^0-9.-]+");
            e.Handled = re.IsMatch(e.Text);//输入非手写拼音输入
        }

        private void OnVerificationPreviewKeyUp(object sender, KeyEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }

            string mobileNo = tb.Text.Trim();
            // Focus moves only when the DataContext is a UserRegisterViewModel; no member of the
            // view model is used here.
            if (mobileNo.Length == 4)
            {
                var vm = DataContext as UserRegisterViewModel;
                if (vm != null)
                {
                    TxtPwd.Focus();
                }
            }
        }

        private void OnUserNameKeyUp(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;
            if (txt == null)
            {
                return;
            }
            string name = txt.Text.Trim();

            var vm = DataContext as UserRegisterViewModel;
            if (vm == null)
            {
                return;
            }
            else if (name.Length == 11)
            {
                // This runs on every key release, so any key released while the trimmed text is 11
                // characters long requests a code again. Any other length clears the error text.
                vm.GetVerifyCode();
                TxtPwd.Focus();
            }
            else
            {
                vm.ResetErrorInfo();
            }
        }

        private void UserAgreeTxt_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ShowWindow(DataContext);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }     
        }

        void ShowWindow(object v)
        {
            try
            {
                var dc = v as UserRegisterViewModel;
                if (dc == null)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(dc.AgreementHerf))
                {
                    // The agreement address and ApiUrls.H5PostFix are joined with no separator.
                    // ShowEx blocks here until the agreement window closes.
                    string url = string.Format("{0}{1}", dc.AgreementHerf, ApiUrls.H5PostFix);

                    var uaw = new UserAgreementWindow();
                    uaw.ShowEx(url);
                }
            }
            catch (Exception e)
            {
                Logger.WriteLineError(e.ToString());
            }
        }
    }
}
