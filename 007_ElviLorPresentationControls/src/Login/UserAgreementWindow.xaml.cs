/*
 * Shows an agreement page in an embedded WinForms web browser, hosted in a modal WPF window that
 * has no taskbar entry. ShowEx creates the browser overlay on BdBrowser and starts navigation. It
 * then blocks in ShowDialog until the close button closes the window. Pressing the left button on
 * the designated area lets the user drag the window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.Presentation.Controls.UserControls;

namespace ElviLor.Presentation.Controls.Login
{
    /// <summary>
    /// 用户协议，使用webbrowser实现
    /// </summary>
    public partial class UserAgreementWindow 
    {
        WebBrowserOverlay wbo;
        System.Windows.Forms.WebBrowser fwb;

        public UserAgreementWindow()
        {
            InitializeComponent();
            ShowInTaskbar = false;
        }

        public void ShowEx(string url)
        { 
            try
            {
                wbo = new WebBrowserOverlay(BdBrowser);
                fwb = wbo.WebBrowser;
                // new Uri throws UriFormatException on a relative or malformed url; the catch then
                // logs it and the dialog is never shown.
                fwb.Navigate(new Uri(url));
                ShowDialog();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
