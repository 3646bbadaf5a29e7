/*
 * Code-behind for an owned window that hosts a SciChart chart group and is hidden and shown again
 * rather than destroyed. The constructor places it at a fixed left offset, with its top set from
 * the owner's height, and it does not take focus when it appears. IWindow.Show only makes it
 * visible. Every close path (the close button, IWindow.Close and OnClosing) runs CloseWindow,
 * which restores normal size, resets the shared last trading day and hides the window. The
 * maximize button also resizes the second chart pane, and mouse moves over the chart group are
 * forwarded to ChartUtility.
 */
using System;
using System.Windows;
using ElviLor.Presentation.Controls.Common.SciChartCommon;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.ViewModels;
using SciChart.Charting.Visuals.TradeChart;
using Window = System.Windows.Window;

namespace ElviLor.Presentation.Controls.Views
{
    /// <summary>
    /// DayRealTime.xaml 的交互逻辑
    /// </summary>
    public partial class DayRealTime : Window,IWindow
    {
        public DayRealTime()
        {
            InitializeComponent();
            ShowInTaskbar = false;
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = 210;
            // Top is the owner's height minus this window's height, so an owner 900 high and a
            // window 300 high give Top 600. The manual startup location makes WPF keep these Left
            // and Top values.
            Top = Owner.Height - Height;
          ShowActivated = false;
        }

        #region IWindow

        void IWindow.Show()
        {       
            if (Visibility != Visibility.Visible)
            {
                this.Visibility = Visibility.Visible;
            }
        }

        void IWindow.Close()
        {      
            CloseWindow();
        }

        public ViewModel ViewModel { get; set; }

        public bool BeforeWindowShow()
        {
            return true;
        }

        public void GenerateViewModel(object dataContext)
        {
            if (dataContext != null)
            {
                DataContext = dataContext;
            }
        }

        public void AfterWindowShow()
        {
           
        }
        #endregion
        private void Title_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void CloseWindow()
        {
            // Restoring Normal before hiding means the next show brings the window back at normal
            // size.
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }

            // LastTradingDay is static, so this reset is seen by every DayRealTimeViewModel, not
            // only by this window's data context.
            DayRealTimeViewModel.LastTradingDay = DateTime.MinValue;
           
            Visibility = Visibility.Hidden;            
        }

        /// <summary>
        /// A close from the keyboard (Alt+F4) hides too, so the cached window can be shown again.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            CloseWindow();
            e.Cancel = true;
        }

        private void Btn_MaxClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState == WindowState.Normal
                   ? WindowState.Maximized
                   : WindowState.Normal;

            var panes = SciChartGroup.Panes;
            if (panes != null && panes.Count == 2)
            {               
                // With exactly two panes, the second pane is set to a quarter of the group height,
                // so 800 gives 200. Any other pane count is left untouched.
                panes[1].PaneElement.Height = SciChartGroup.ActualHeight * 0.25;
            }
        }
        private void ChartGroup_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ChartUtility.SetCurrentDateTime(sender as SciChartGroup,e);
        }
    }
}
