/*
 * Pop-up window that sits at the bottom-right corner of the work area without taking focus. Each
 * show slides it in from the right edge over 300 ms and holds it opaque for most of 10 seconds. It
 * then fades to transparent and hides itself. Closing is cancelled and turned into hiding, so one
 * instance is reused, and a stop-order view model has its message count cleared on close.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Core;
using ElviLor.Presentation.ViewModels.Trade.StopOrder;

namespace ElviLor.Presentation.Controls.Trade
{
    /// <summary>
    /// RightBottomBox.xaml
    /// </summary>
    public partial class RightBottomBox : IWindow
    {
        /// <summary>
        /// Only stored and returned through the ViewModel property; nothing in this class reads it.
        /// </summary>
        private ViewModel _viewModel;

        private readonly Storyboard storyboard = new Storyboard();

        public RightBottomBox()
        {
            InitializeComponent();

            ShowInTaskbar = false;
            
            // Relies on Width and Height already set by InitializeComponent. Subtracting them puts
            // the window flush against the work area's right and bottom edges.
            Left = SystemParameters.WorkArea.Width - Width;
            Top = SystemParameters.WorkArea.Height - Height;
            TxtProduct.Text = Utility.ProductName;
            ImageProduct.Source = new BitmapImage(new Uri(IconRepository.GetIconImage(IconEnum.Normal)));

            // Not activated on show but kept topmost, so it appears above other windows without
            // stealing keyboard focus.
            ShowActivated = false;
            Topmost = true;

            // Starts at the work area's right edge, fully off screen, and slides to the Left
            // computed above, which is captured at construction time.
            var sb1 = new DoubleAnimation
            {
                FillBehavior = FillBehavior.HoldEnd,
                From = SystemParameters.WorkArea.Width,
                To = Left,
                Duration = new Duration(TimeSpan.FromMilliseconds(300))
            };
            Storyboard.SetTargetProperty(sb1, new PropertyPath(LeftProperty));
            storyboard.Children.Add(sb1);

            // Opacity stays 1 from 0 s to 9.5 s (95% of 10 s), then drops to 0 by 10 s. This
            // 10-second track is the longest child, so it sets when Completed fires.
            var sb2 = new DoubleAnimationUsingKeyFrames
            {
                FillBehavior = FillBehavior.HoldEnd,
                Duration = new Duration(TimeSpan.FromSeconds(10))
            };
            var keyFrame = new EasingDoubleKeyFrame
            {
                KeyTime = KeyTime.FromPercent(0),
                Value = 1
            };
            sb2.KeyFrames.Add(keyFrame);
            keyFrame = new EasingDoubleKeyFrame
            {
                KeyTime = KeyTime.FromPercent(0.95),
                Value = 1
            };
            sb2.KeyFrames.Add(keyFrame);
            keyFrame = new EasingDoubleKeyFrame
            {
                KeyTime = KeyTime.FromPercent(1),
                Value = 0
            };
            sb2.KeyFrames.Add(keyFrame);
            Storyboard.SetTargetProperty(sb2, new PropertyPath(OpacityProperty));
            storyboard.Children.Add(sb2);
            // HoldEnd leaves opacity at 0 after completion; hiding here keeps the invisible window
            // from lingering on screen.
            storyboard.Completed += Storyboard_Completed;
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            Visibility = Visibility.Hidden;
        }

        public bool BeforeWindowShow()
        {
            return true;
        }

        /// <summary>
        /// Setting Visibility to Visible displays the window. Restarting the storyboard resets Left
        /// and opacity, so repeated shows replay the full animation.
        /// </summary>
        void IWindow.Show()
        {
            if (Visibility == Visibility.Collapsed || Visibility == Visibility.Hidden)
            {
                Visibility = Visibility.Visible;
            }
            BeginStoryboard(storyboard);
        }

        public void GenerateViewModel(object dataContext)
        {
            // A null argument keeps whatever DataContext was already set.
            if (dataContext != null)
            {
                DataContext = dataContext;
            }
        }

        public void AfterWindowShow()
        {
        }

        public ViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
            }
        }

        private void ButtonBase_OnClick(object sender, MouseButtonEventArgs e)
        {
            // Close goes through OnClosing below, which cancels it, so the window is only hidden.
            Close();
        }
        /// <summary>
        /// 标题拖动事件
        /// </summary>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is down, hence the check and the catch.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    //移动窗体
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(@"RightBottomBox->TitleBar_MouseDown():" + ex);
            }
        }
        
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Hides the window and cancels the close, so the same instance can be shown again
            // through IWindow.Show.
            Visibility = Visibility.Hidden;
            if (DataContext is StopOrderMsgBoxViewModel)
            {
                var viewModel = DataContext as StopOrderMsgBoxViewModel;

                //点x直接清空消息队列
                viewModel.PushMsgCount = 0;
                // Runs on every close, whether from the title-bar button or any other Close call.
                viewModel.AddNoTipContract();
            }
            e.Cancel = true;
        }
    }
}
