/*
 * Code-behind for a login form that filters keystrokes, moves focus to the password box once the
 * trimmed user name reaches 11 characters, selects field text on focus and opens a proxy address
 * dialog. Focus handlers detach OnPreviewMouseDown when a box gains focus and reattach it when the
 * box loses focus. A click into a box that has lost focus therefore only focuses it, and the text
 * selected on focus stays selected. The dialog window is created on first use and then reused.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.ViewModels.UserLogin;

namespace ElviLor.Presentation.Controls.Login
{
    /// <summary>
    /// UserLoginInput.xaml 的交互逻辑
    /// </summary>
    public partial class UserLoginInput
    {
        /// <summary>
        /// Backing field for AddrWindow; it stays null until the first read creates the dialog.
        /// </summary>
        private Window _addrWindow;

        public UserLoginInput()
        {
            InitializeComponent();
        }

        private void Txt_PreviewInput(object sender, TextCompositionEventArgs e)
        {
            // Any character other than digits, '.' or '-' matches, and marking the event handled
            // discards it; for example, "a" is blocked and "7" passes.
            var re = new Regex("[^0-9.-]+");
            e.Handled = re.IsMatch(e.Text);
        }

        private void Phone_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }

        private void OnUserNameKeyUp(object sender, KeyEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;
            var str = tb.Text.Trim();
            // This check runs on every key release, so focus moves again each time a key is
            // released while the trimmed name is 11 characters long.
            if (str.Length == 11)
            {
                UserPwd.Focus();
            }
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = e.Source as TextBox;
            if (textBox == null) return;
            textBox.SelectAll();
            textBox.PreviewMouseDown -= OnPreviewMouseDown;
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var control = e.Source as Control;
            if (control == null)
                return;
            control.Focus();
            // Marking the click handled stops it from placing the caret, so the selection made on
            // focus remains.
            e.Handled = true;
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = e.Source as TextBox;
            if (textBox == null)
                return;
            textBox.PreviewMouseDown += OnPreviewMouseDown;
        }

        private void OnPwdGotFocus(object sender, RoutedEventArgs e)
        {
            var pwd = e.Source as PasswordBox;
            if (pwd == null) return;
            pwd.SelectAll();
            pwd.PreviewMouseDown -= OnPreviewMouseDown;
        }

        private void OnPwdLostFocus(object sender, RoutedEventArgs e)
        {
            var pwd = e.Source as PasswordBox;
            if (pwd == null)
                return;
            pwd.PreviewMouseDown += OnPreviewMouseDown;
        }

        private void SetProxy_Click(object sender, RoutedEventArgs e)
        {
            var model = DataContext as UserLoginInputViewModel;
            if (model == null)
                return;
            // The proxy view model is created once and kept on the login view model, so its values
            // carry over between openings of the dialog.
            if (model.ProxyViewModel == null)
            {
                model.ProxyViewModel = new ProxyAddrSelectViewModel();
            }
            var addrWindow = AddrWindow;
            if (addrWindow != null)
            {
                addrWindow.DataContext = model.ProxyViewModel;
                if (addrWindow.Visibility != Visibility.Visible)
                {
                    addrWindow.ShowDialog();
                }
                if (!addrWindow.IsActive)
                {
                    addrWindow.Activate();
                }
            }
        }

        public Window AddrWindow
        {
            get { return _addrWindow ?? (_addrWindow = new ProxyAddrSelect() { Owner = WindowHelper.GetParent<Window>(this) }); }
        }
    }
}
