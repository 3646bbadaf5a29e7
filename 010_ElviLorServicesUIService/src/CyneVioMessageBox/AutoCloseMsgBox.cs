/*
 * Shows a short message in a small window without a taskbar entry, placed near the bottom-right
 * corner of its owner, and hides it again after 2.5 seconds. ShowBox sets the owner, makes the
 * window visible, fills in the text and starts the timer, whose tick hides the window. Closing is
 * turned into hiding, so one instance can be shown again and again. Each size change places the
 * window again against the owner's current bounds.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Services.UIService.CyneVioMessageBox
{
    /// <summary>
    /// AutoCloseMsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class AutoCloseMsgBox : Window, IWindow
    {
        private DispatcherTimer timer;
        private bool isShow = false;
        public  AutoCloseMsgBox()
	    {
            InitializeComponent();
            ShowInTaskbar = false;

            this.IconImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(IconRepository.GetIconImage(IconEnum.Question)));
            
            Loaded += Window_Loaded;
            timer = new DispatcherTimer();
            // The interval is 2 seconds plus 500 milliseconds, so a shown message stays visible
            // for 2.5 seconds.
            timer.Interval = new TimeSpan(0, 0, 0, 2, 500);
            timer.Tick += TimerTick;

            this.SizeChanged += AutoCloseMsgBox_SizeChanged;
	    }

        void AutoCloseMsgBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The owner falls back to the application's main window. If that is also null, the
            // position is left unchanged.
            if (this.Owner == null)
            {
                this.Owner = Application.Current.MainWindow;
            }

            var owner = this.Owner;

            if (owner != null)
            {
                // The window sits 10 px inside the owner's right edge and 40 px above its bottom.
                // For example, an owner at Left 100 with Width 1000 and a new width of 300 gives
                // Left 790, so the right edge is at 1090.
                this.Left = owner.Width - e.NewSize.Width + owner.Left - 10;
                this.Top = owner.Height - e.NewSize.Height + owner.Top - 40;
            }
        }
        
        /// <summary>
        /// 添加StoryBoard
        /// </summary>
        private void AddStoryBoard()
        {
            //向左移出的动画
            DoubleAnimation AnimSlideAndGrow = new DoubleAnimation()
            {
                FillBehavior = FillBehavior.Stop,
                From = Application.Current.MainWindow.ActualWidth + Application.Current.MainWindow.Left,
                To = Application.Current.MainWindow.ActualWidth - 190 + Application.Current.MainWindow.Left,
                Duration = new Duration(TimeSpan.FromMilliseconds(500))
            };
            Storyboard.SetTargetProperty(AnimSlideAndGrow, new PropertyPath(Window.LeftProperty));
        }

        private void StoryboardCompleted(object sender, EventArgs eventArgs)
        {
            this.Left = Application.Current.MainWindow.Width - 190 + Application.Current.MainWindow.Left;
            this.Top = Application.Current.MainWindow.Height - this.ActualHeight + Application.Current.MainWindow.Top - 40;
        }


        public bool IsShow
        {
            get { return isShow; }
            set { isShow = value; }
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // IsShow becomes true once the window has loaded, and BeforeWindowShow reports this
            // value.
            IsShow = true;
        }

        /// <summary>
        /// The title bar's close button only hides the box, so the cached instance is shown again
        /// by ShowBox.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Visibility = Visibility.Hidden;
            e.Cancel = true;
        }

        #region IWindow 成员

        void IWindow.Close()
        {
            // Hides rather than closes, like OnClosing, so ShowBox can reuse the same instance
            // later.
            this.Visibility = Visibility.Hidden;
        }

        #endregion


        #region IWindow 成员

        public void ShowBox(string msg)
        {
            // The owner is set before the window becomes visible, so the positioning in the
            // SizeChanged handler has bounds to work from.
            if (this.Owner == null)
            {
                this.Owner = Application.Current.MainWindow;
            }

            this.Visibility = Visibility.Visible;
            TxtMsg.Text = msg;
            StartCloseTimer();
        }

        #endregion

        #region IWindow 成员


        public ViewModel ViewModel
        {
            get;
            set;
        }

        public bool BeforeWindowShow()
        {
            return IsShow;
        }

        #endregion

        #region IWindow 成员


        public void GenerateViewModel(object dataContext)
        {
        }

        public void AfterWindowShow()
        {
        }

        #endregion
        private void StartCloseTimer()
        {
            timer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // The timer is stopped first, so each ShowBox call leads to exactly one hide.
            timer.Stop();
            this.Visibility = Visibility.Hidden;
        }
    }
}
