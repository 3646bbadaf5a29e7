/*
 * Trend view code-behind that reacts to keyboard shortcuts from a shared hot-key service. The
 * constructor subscribes to the service's PreviewKeyDown. The handler ignores a key when the
 * search box has focus, the view is hidden, the key is repeating, the DataContext is not a
 * TrendViewModel, or the multi-map mode is on. Escape first closes the top sub-window; otherwise
 * what it does depends on which panel has focus. Return toggles between RealTimeCommand and
 * StockChartPerDayCommand on the view model's top function bar.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;


namespace ElviLor.Presentation.Controls.Views
{
    /// <summary>
    /// 分时视图
    /// </summary>
    public partial class TrendView  : IView
    {

        private ActivableViewModel _viewModel;
        /// <summary>
        /// 视图依附的数据
        /// </summary>
        public ActivableViewModel ViewModel
        {
            get { return _viewModel; }
            private set { _viewModel = value; }
        }

        public TrendView()
        {
            InitializeComponent();

            // The handler is attached only if the service is registered; without it this view
            // receives no shortcuts.
            var hotKeyService =  ServiceManager.Instance.GetService<IHotKeyService>();
            if (null != hotKeyService)
            {
                hotKeyService.PreviewKeyDown += ServiceOnPreviewKeyDown;
            }
        }

        void ServiceOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Typing in the title-bar search box must not switch charts, so that check comes
            // before any other.
            if (TitleBarViewModel.IsSerachBoxFocus)
            {
                return;
            }

            // Every view's handler gets the shared service's events, so only a visible view
            // responds.
            if(!IsVisible)
            {
                return;
            }

            // A held key is ignored, so holding Return does not keep toggling the chart.
            if (e.IsRepeat)
            {
                return;
            }

            var vm = DataContext as TrendViewModel;
            if (null == vm)
                return;

            //如果在多图界面就忽略
            if (vm.IsShowMultiMap)
                return;

            if (e.Key == Key.Escape)
            {
                //子窗口可以按esc
                var topSubWindow = WindowHelper.GetTopSubWindow(this) as IWindow;
                // Each press closes at most one sub-window and then stops, so closing a window
                // never also switches the chart.
                if (null != topSubWindow)
                {
                    topSubWindow.Close();
                    return;
                }

                if (Utility.ElementIsFocus(TrendNavigation))
                {
                    // With TrendNavigation focused, LastTimeCommmand runs only when it is not
                    // already checked. IsChecked is set before Execute so the button state matches
                    // the command that just ran.
                    var lastTimeCommmand = QuotationsViewModel.LastTimeCommmand;
                    if (null != lastTimeCommmand && !lastTimeCommmand.IsChecked)
                    {
                        lastTimeCommmand.IsChecked = true;
                        lastTimeCommmand.Execute();
                    }
                }
                else if (Utility.ElementIsFocus(ChatGroupPanel))
                {
                    var funCommandBars = vm.TopFunctionBarViewModel;
                    if (null == funCommandBars)
                        return;

                    var realTimeCommand = funCommandBars.RealTimeCommand;
                    var stockChartPerDayCommand = funCommandBars.StockChartPerDayCommand;
                    // When the chart group has focus and the per-day chart is shown, Escape
                    // returns to the real-time chart and keeps focus on the group. Otherwise focus
                    // moves to TrendNavigation.
                    if (null != realTimeCommand && null != stockChartPerDayCommand && stockChartPerDayCommand.IsChecked)
                    {
                        realTimeCommand.IsChecked = true;
                        realTimeCommand.Execute();
                        ChatGroupPanel.Focus();
                    }
                    else
                    {
                        TrendNavigation.Focus();
                    }
                }
 
            }
            else if (e.Key == Key.Return)
            {
                var funCommandBars = vm.TopFunctionBarViewModel;
                if (null == funCommandBars)
                    return;
                var realTimeCommand = funCommandBars.RealTimeCommand;
                var stockChartPerDayCommand = funCommandBars.StockChartPerDayCommand;
                //分时图或技术指标
                if (null == realTimeCommand || null == stockChartPerDayCommand)
                    return;
                // Focus is read before the commands run, because both branches below move focus to
                // ChatGroupPanel.
                bool isFocusNVGroup = Utility.ElementIsFocus(TrendNavigation);

                // This toggles the chart: if RealTimeCommand is checked, Return selects
                // StockChartPerDayCommand; in any other case it selects RealTimeCommand.
                if (realTimeCommand.IsChecked)
                {
                    stockChartPerDayCommand.IsChecked = true;
                    stockChartPerDayCommand.Execute();
                    ChatGroupPanel.Focus();
                }
                else
                {
                    realTimeCommand.IsChecked = true;
                    realTimeCommand.Execute();
                    ChatGroupPanel.Focus();
                }
                // If Return was pressed while TrendNavigation had focus, focus goes back to it
                // after the chart switch.
                if (isFocusNVGroup)
                {
                    TrendNavigation.Focus();
                }
            }
        }

    }
}
