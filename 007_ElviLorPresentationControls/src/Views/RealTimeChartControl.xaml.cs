/*
 * Provides the code-behind for a real-time chart made of a SciChart group of panes. A right-button
 * preview sets the parent view model's RightCommandEnabled flag from the cached contract data.
 * Each render of the volume chart sizes its Y-axis tick count to the chart height. Once the
 * control is loaded, resizes of its host window set the height of the first visible pane. A menu
 * item toggles the cross cursor, and the mouse wheel calls paging methods on RealTimeViewModel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.DataManager.DataCache;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Common.SciChartCommon;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using SciChart.Charting.Visuals.TradeChart;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime;

namespace ElviLor.Presentation.Controls.Views
{
    /// <summary>
    /// Interaction logic for RealTimeChartControl.xaml
    /// </summary>
    public partial class RealTimeChartControl
    {
        public RealTimeChartControl()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// The preview event tunnels, so the flag is worked out again on every right press before
        /// child elements handle the click.
        /// </summary>
        private void RealTimeGrid_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as Grid;
            if (grid != null)
            {
                var vm = grid.DataContext as RealTimeViewModel;
                if (vm != null)
                {
                    var parentVm = vm.Parent;
                    //只有选择的合约为股指期货，且当前合约为当月合约，才允许切换合约
                    if (parentVm.CurrentContract.BoardCategory == BoardCategory.Future)
                    {
                        // The current contract is looked up by id in the cached future list. A
                        // contract missing from the cache disables the command, and so does any
                        // category other than Future.
                        var contractList = DataCache.ContractList[BoardCategory.Future];
                        var iniContract = contractList.FirstOrDefault(x => x.ContractId == parentVm.CurrentContract.ContractId);
                        if (iniContract != null)
                        {
                            vm.Parent.RightCommandEnabled = iniContract.ContractType == ContractTypeEnum.CURRENT_TRADING_CONTRACT;
                        }
                        else
                        {
                            vm.Parent.RightCommandEnabled = false;
                        }                            
                    }
                    else
                    {
                        vm.Parent.RightCommandEnabled = false;
                    }
                }
            }
        }

        private void OnChartRendered(object sender, EventArgs e)
        {
            var chart = sender as SciStockChart;
            if (chart == null) return;
            var vm = chart.DataContext as RealTimeVolumePaneViewModel;
            if (vm == null) return;

            var tickProvider = vm.AxisYTickProvider as CommonTickProvider;
            if (tickProvider == null) return;
            // Allows one tick for each 30 px of height, truncated. For example, 95 px gives 3.17,
            // which becomes 3; a 20 px chart gives 0, which Math.Max raises to 1.
            tickProvider.TickCount = Math.Max((int) (chart.ActualHeight/30), 1);
        }       

        private Window _window;
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Because _window is set only once, repeated Loaded events don't add a second
            // SizeChanged handler. If GetWindow returns null, the next Loaded tries again.
            if (_window != null) return;
            _window = Window.GetWindow(this);
            if (_window == null) return;
            _window.SizeChanged += OnWindowsSizeChanged;           
        }

        private void OnWindowsSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var pans = WindowHelper.GetChildObjects<SciChartGroupPane>(SciChartGroup);
            if (pans == null || !pans.Any()) return;
            var firstVisiablePane =
                pans.Where(x => x.IsVisible).ToArray();
            if (firstVisiablePane.Length <= 0) return;
            // The first visible pane is given 20% of this control's height, so 500 px gives 100
            // px. This happens only when the window is resized, not on the first load.
            firstVisiablePane[0].Height = ActualHeight*0.20;
        }

        private void CrossMenu_OnClick(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            if(menu==null)return;
            var vm = menu.DataContext as TrendViewModel;
            if(vm==null)return;
            // Passing the inverse of IsShowCross makes each click toggle the cross cursor for the
            // group's panes.
            if (vm.IsShowCross)
            {
                ChartUtility.SetCursorIsCross(SciChartGroup.Panes, vm, false); ;
            }
            else
            {
               ChartUtility.SetCursorIsCross(SciChartGroup.Panes, vm, true); ;
            }
        }

        private void SciChartGroup_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var vm = DataContext as RealTimeViewModel;
            if(vm==null)return;
            // Currency contracts ignore the wheel completely.
            if (vm.Parent.CurrentContract.BoardCategory == BoardCategory.CURRENCY)
            {
                return;
            }
            // Wheel up (positive Delta) calls ReduceMoreShares. Wheel down calls
            // GetFutureMoreShares, but only while CanRequestFront is true; otherwise it does
            // nothing.
            if (e.Delta > 0)
            {
                vm.ReduceMoreShares();
            }
            else
            {
                if (vm.CanRequestFront)
                {
                    vm.GetFutureMoreShares();
                }
            }
        }
    }
}
