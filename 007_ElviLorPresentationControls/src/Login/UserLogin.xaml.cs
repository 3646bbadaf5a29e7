/*
 * Login window that passes the login view model's result to whoever is waiting for it.
 * GenerateViewModel must run first: it installs the DataContext, captures the input view model
 * that UpdateProgress writes to, and subscribes to LoginStatusChanged. When that event fires, a
 * waiting thread is released through AutoResetEvent if one was supplied. Otherwise the dialog is
 * closed with DialogResult true on the main dispatcher. The same AutoResetEvent choice decides how
 * the close button or Alt+F4 ends the process, and closing the window always stops the shared
 * progress timer.
 */
using System;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Presentation.ViewModels.UserLogin;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Core;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Presentation.Controls.Login
{
    /// <summary>
    /// UserLogin.xaml 的交互逻辑
    /// </summary>
    public partial class UserLogin : Window, IWindow
    {
        private UserLoginInputViewModel inputViewModel;

        public UserLogin()
        {
            InitializeComponent();
            var productIcon = new BitmapImage(new Uri(IconRepository.GetIconImage(IconEnum.TaskBarLogo))); 
            Title = Utility.ProductName;
            TxtProduct.Text = Utility.ProductName;
            Icon = productIcon;

            PreviewKeyDown += LoginWindow_PreviewKeyDown;
        }

        public AutoResetEvent AutoResetEvent { get; set; }
        public ViewModel ViewModel { get; set; }

        void LoginWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 is intercepted so the window never closes the normal way: with no
            // AutoResetEvent the application shuts down, otherwise the process exits with code -1.
            // The modifier test is an equality, so it matches Alt alone and not Alt+Shift+F4.
            if ((e.KeyStates == Keyboard.GetKeyStates(Key.F4)) && (Keyboard.Modifiers == ModifierKeys.Alt))
            {
                e.Handled = true;
                if (AutoResetEvent == null)
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    Environment.Exit(-1);
                }
            }
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // Setting Topmost on and then off brings the newly rendered window in front of other
            // windows without leaving it pinned above them.
            Topmost = true;
            Activate();
            Focus();
            Topmost = false;
        }

        public void UpdateProgress(int value)
        {
            // inputViewModel stays null until GenerateViewModel receives a UserLoginViewModel, so
            // progress updates sent before then are dropped.
            if (inputViewModel != null)
            {
                inputViewModel.LoginProgressValue = value;
            }
        }

        public void StopProgressTimer()
        {
            // The timer is static on UserLoginInputViewModel, so stopping it here stops the one
            // instance shared by that type.
            var timer = UserLoginInputViewModel.Timer;
            timer.Close();
            timer.Stop();
            timer.Dispose();
        }

        public void GenerateViewModel(object dataContext)
        {
            DataContext = dataContext;
            var viewModel = DataContext as UserLoginViewModel;
            ViewModel = viewModel;
            if (viewModel != null)
            {
                inputViewModel = viewModel.InputViewModel;
                viewModel.InputViewModel.Initialize();
                // Each call adds another handler, so calling GenerateViewModel twice makes
                // OnLoginSuccess run twice per event.
                viewModel.LoginStatusChanged += OnLoginSuccess;
            }
        }

        void OnLoginSuccess(object sender, EventArgs e)
        {
            try
            {
                Logger.WriteLineInfo("AutoReset Set!");
                if (AutoResetEvent != null)
                {
                    AutoResetEvent.Set();
                }
                else
                {
                    // The work is queued on the main dispatcher at Render priority. Setting
                    // DialogResult to true closes a window shown with ShowDialog and makes that
                    // call return true.
                    ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Render, new Action(() =>
                    {
                        var viewModel = DataContext as UserLoginViewModel;
                        ViewModel = viewModel;
                        DialogResult = true;
                    }));
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OnLoginSuccess():" + ex.ToString());
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            StopProgressTimer();
            base.OnClosed(e);
        }

        public void AfterWindowShow()
        {
            //nothing to do
        }

        public bool BeforeWindowShow()
        {
            return true;
        }

        void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("UserLogin->TitleBar_MouseDown():" + ex.ToString());
            }
        }


        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            if (AutoResetEvent == null)
            {
                Application.Current.Shutdown();
            }
            else
            {
                Environment.Exit(-1);
            }
         }


    }


}
