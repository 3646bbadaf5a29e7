/*
 * Code-behind for a password reset form. It focuses the verification box on load, runs the view
 * model's code check once four characters are entered and then moves focus to the new-password
 * box, and filters typed text for the boxes that use Txt_PreviewInput.
 */
using ElviLor.Presentation.ViewModels.UserLogin;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace ElviLor.Presentation.Controls.Login
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public partial class UserResetPwd
    {
        /// <summary>
        /// 修改密码
        /// </summary>
        public UserResetPwd()
        {
            InitializeComponent();
            Loaded += UserResetPwd_Loaded;
        }

        private void UserResetPwd_Loaded(object sender, RoutedEventArgs e)
        {
            TxtVeritify.Focus();
        }

        private void OnVerificationPreviewKeyUp(object sender, KeyEventArgs e)
        {
            var box = sender as TextBox;
            if (box == null) return;

            var veryCode = box.Text.Trim();
            // Runs on every key-up while the trimmed text is exactly four characters, so extra
            // keys at that length repeat the check.
            if (veryCode.Length == 4)
            {
                var viewModel = DataContext as UserResetPwdViewModel;
                if (viewModel != null)
                {
                    viewModel.CheckVerifyCode();
                    TxtNewPwd.Focus();
                }
            }
        }

        private void Txt_PreviewInput(object sender, TextCompositionEventArgs e)
        {
            // Any character other than a digit, '.' or '-' blocks the typed text by marking the
            // event handled, so "a" is rejected and "5" passes.
            var regEx = new Regex("[^0-9.-]+");
            e.Handled = regEx.IsMatch(e.Text);
        }      
    }
}
