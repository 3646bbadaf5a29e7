/*
 * A modal trading login dialog that hides instead of closing, so one instance is reused each time
 * IWindow.Show is called. The constructor parents it to the application's main window.
 * GenerateViewModel sets the data context, and a lazily created address-selection window takes its
 * data context from that view model. Showing is allowed only once the trade API reports that the
 * futures company list has loaded.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.Controls.Trade
{
    /// <summary>
    ///     TradeLogin.xaml 的交互逻辑
    /// </summary>
    public partial class TradeLogin : Window, IWindow
    {
        /// <summary>
        /// Stays null until AddrWindow is first read.
        /// </summary>
        private Window _addrWindow;
        private ViewModel ip;

        public TradeLogin()
        {
            InitializeComponent();
            try
            {
                // Owner keeps the dialog above the main window. A failure here is logged instead
                // of thrown, so construction still finishes.
                Owner = Application.Current.MainWindow;
                ShowInTaskbar = false;
                UserName.Focus();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("TradeLogin():" + ex);
            }
        }

        #region IWindow

        public bool BeforeWindowShow()
        {
            // The caller can check this result before showing the dialog.
            return DataManager.Apis.TradeApi.IsLoadFutureCompaySuccess;
        }

        void IWindow.Show()
        {
            // ShowDialog blocks the caller until the window is hidden.
            ShowDialog();
        }

        void IWindow.Close()
        {
            // Hiding keeps the instance alive for the next Show.
            Visibility = Visibility.Hidden;
        }

        event DependencyPropertyChangedEventHandler IWindow.DataContextChanged
        {
            add { DataContextChanged += value; }
            remove { DataContextChanged -= value; }
        }

        /// <summary>
        ///     vm对象
        /// </summary>
        public ViewModel ViewModel
        {
            get { return ip; }
            set { ip = value; }
        }

        public void GenerateViewModel(object dataContext)
        {
            if (dataContext != null)
            {
                DataContext = dataContext;
                // If dataContext is not a TradeLoginViewModel, ViewModel becomes null while
                // DataContext still holds the object.
                ViewModel = dataContext as ViewModels.Trade.TradeLoginViewModel;
            }
        }

        #endregion

        public void AfterWindowShow()
        {
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Visibility = Visibility.Hidden;
            // Cancelling turns every close request, including BtnClose, into a hide, so ShowDialog
            // returns and the window can be shown again.
            e.Cancel = true;
        }

        #region Event

        /// <summary>
        ///     窗体移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Top_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        public Window AddrWindow
        {
            get
            {
                if (_addrWindow == null)
                {
                    // This window is built once and reused, and it is owned by the login window.
                    _addrWindow = new TradeAddrSelect {Owner = this};
                    var main = DataContext as ViewModels.Trade.TradeLoginViewModel;
                    // The data context is read only on first access, so later DataContext changes
                    // don't reach this window.
                    _addrWindow.DataContext = main != null ? main.AddrSelectViewModel : DataContext;
                }
                return _addrWindow;
            }
        }

        private void ButtonAddrSelect_OnClick(object sender, RoutedEventArgs e)
        {
            var info = AddrWindow;
            if (info != null)
            {
                //如果打开了，就不要再次打开
                if (!(info.Visibility == Visibility.Visible))
                {
                    // ShowDialog throws on a visible window, so it runs only while hidden.
                    // Afterwards the window is activated if it is not active.
                    info.ShowDialog();
                }

                //如果没有 激活 就激活窗口
                if (!info.IsActive) info.Activate();
            }
        }
    }
}
