/*
 * A draggable dialog that hides instead of closing, so the same instance can be shown again. Each
 * time it becomes visible, or Refresh is clicked, it asks its ProxyAddrSelectViewModel to check
 * pings. OK hides the window only when the view model reports that the proxy choice was saved.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Presentation.ViewModels.UserLogin;

namespace ElviLor.Presentation.Controls.Login
{
    /// <summary>
    /// ProxyAddrSelect.xaml 的交互逻辑
    /// </summary>
    public partial class ProxyAddrSelect : Window
    {
        public ProxyAddrSelect()
        {
            InitializeComponent();
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(OnIsVisibleChanged);
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Cancelling the close and hiding the window keeps the object usable for later Show calls;
        /// Close from the buttons therefore only hides it.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Visibility = Visibility.Hidden;
            e.Cancel = true;
        }
        private void ButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonOk_OnClick(object sender, RoutedEventArgs e)
        {
            var viewmodel = DataContext as ProxyAddrSelectViewModel;
            // If saving fails, or DataContext is not a ProxyAddrSelectViewModel, the window stays
            // open.
            if (viewmodel != null && viewmodel.SaveProxyToLocal())
            {
                Close();
            }
        }

        private void ElementMove_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // DragMove throws if the left button is no longer down when it runs, so the
                    // exception is caught and written to the console.
                    this.DragMove();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void ButtonRefresh_OnClick(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            // IsVisibleChanged fires on hide as well as show, so this check limits pinging to when
            // the window is shown; the null list is passed typed as List<ProxyData>.
            if (this.Visibility == Visibility.Visible)
            {
                var viewmodel = DataContext as ProxyAddrSelectViewModel;
                viewmodel?.CheckPing((List<ProxyData>)null);
            }
        }
    }
}
