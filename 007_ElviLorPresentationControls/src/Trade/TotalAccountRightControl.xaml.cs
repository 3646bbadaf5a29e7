/*
 * Handles mouse input on the position, conditional-order and stop-loss grids of a trade account
 * panel. A left click on a position row publishes a selection event, and a double click makes that
 * row current and calls the position view model's close command. Neither happens while the main
 * trade view model reports ExistFollow. Each right-button preview handler finds the row under the
 * cursor and selects it. It then switches command-enable flags on the grid's view model, and logs
 * any exception instead of rethrowing it.
 */
#region using

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.ViewModels.Trade;
using ElviLor.Presentation.ViewModels.Trade.ConditionOrder;
using ElviLor.Presentation.ViewModels.Trade.Position;

#endregion

namespace ElviLor.Presentation.Controls.Trade
{
    /// <summary>
    /// TotalAccountRightControl.xaml 的交互逻辑
    /// </summary>
    public partial class TotalAccountRightControl 
    {
        public TotalAccountRightControl()
        {
            InitializeComponent();
        }

        private void PosGridRow_MouseLeftDown(object sender, MouseButtonEventArgs e)
        {
            // A null sender passes through the cast as null and leads to an early return; a sender
            // of any other type makes the cast throw.
            var row = (DataGridRow)sender;
            if (row == null)
            {
                return;
            }

            var viewModel = PosGrid.DataContext as PositionViewModel;
            if (viewModel == null)
                return;


            var positionInfo = row.Item as PositionInfo;
            if (positionInfo == null)
                return;


            // The main trade window is created or fetched by name. While its view model has
            // ExistFollow set, single and double clicks on position rows are both ignored.
            var mainViewModel = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName, null).ViewModel as TradeViewModel;
            if (mainViewModel.ExistFollow)
            {
                return;
            }

            if (e.ClickCount == 1)
            {
                // A single click fills CurrentSelctedPositionInfo only when nothing is selected
                // yet, so an earlier selection is kept. The clicked row is still published to
                // subscribers either way.
                if (viewModel.CurrentSelctedPositionInfo == null)
                {
                    viewModel.CurrentSelctedPositionInfo = positionInfo;
                }
                // 通过EventAggregator进行,代替直接调用左侧持仓界面的VM方法
                EventAggregator.Instance.GetEvent<PositionInfoSelectedChangedEvent>().Publish(positionInfo);
            }
            else if (e.ClickCount == 2)
            {
                // The selection is overwritten before the command runs so that OnClosePosCommand
                // acts on the double-clicked row, not on an earlier selection.
                viewModel.CurrentSelctedPositionInfo = positionInfo;
                viewModel.OnClosePosCommand(null);
            }

        }
        
        /// <summary>
        /// 持仓列表DataGrid右击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dataGrid = sender as DataGrid;
                if (dataGrid == null)
                {
                    return;
                }

                var viewModel = dataGrid.DataContext as GridCommonViewModel;
                if (viewModel == null)
                {
                    return;
                }


                // A null row means the press landed outside any row, for example on empty grid
                // space, and every row command is then disabled.
                DataGridRow row = WindowHelper.GetIsClickRow(dataGrid, e);

                if (row == null)
                {
                    // Position grids carry an extra ClosePosCommandEnable flag, and it is kept in
                    // step with RowCommandEnabled in each branch below.
                    if (viewModel is PositionViewModel)
                    {
                        (viewModel as PositionViewModel).ClosePosCommandEnable = false;
                    }

                    viewModel.RowCommandEnabled = false;
                    return;
                }
                else
                {
                    row.IsSelected = true;
                }

                // Outside real trading, a position grid enables its commands at once and skips the
                // fund follow check. Other grid view models fall through to that check.
                if (!TradeApi.IsRealTrade)
                {
                    if (viewModel is PositionViewModel)
                    {
                        (viewModel as PositionViewModel).ClosePosCommandEnable = true;
                        viewModel.RowCommandEnabled = true;
                        return;
                    }
                }


                // Without a TradeRightViewModel as this control's DataContext, the method returns
                // and both flags keep their previous values.
                var tradeRightViewModel = this.DataContext as TradeRightViewModel;
                if (tradeRightViewModel == null)
                {
                    return;
                };

                // A fund with ExistFollow equal to 1 disables closing and row commands. Any other
                // value enables them below.
                if (tradeRightViewModel.FundInfo.ExistFollow == 1)
                {
                    if (viewModel is PositionViewModel)
                    {
                        (viewModel as PositionViewModel).ClosePosCommandEnable = false;
                    }
                    viewModel.RowCommandEnabled = false;
                    return;

                }
                if (viewModel is PositionViewModel)
                {
                    (viewModel as PositionViewModel).ClosePosCommandEnable = true;
                }
                viewModel.RowCommandEnabled = true;


            }
            catch (Exception exception)
            {
                // On an exception, flags already changed before the failure stay as they were set.
                Logger.WriteLineError(exception.ToString());
            }



        }

        /// <summary>
        /// 条件单列表DataGrid右击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConOrderDataGrid_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {

                var dataGrid = sender as DataGrid;
                if (dataGrid == null)
                {
                    return;
                }

                var viewModel = dataGrid.DataContext as ConOrderViewModel;
                if (viewModel == null)
                {
                    return;
                }

                // Clicking outside any row clears all three flags, so row, pause and start
                // commands are all off.
                DataGridRow row = WindowHelper.GetIsClickRow(dataGrid, e);
                if (row == null)
                {

                    viewModel.RowCommandEnabled = false;
                    viewModel.CanPausetEnabled = false;
                    viewModel.CanStartEnabled = false;
                    return;
                }
                else
                {
                    row.IsSelected = true;
                    viewModel.RowCommandEnabled = true;
                    // Status 2 enables start and disables pause; any other status value gives the
                    // reverse, for example status 1 enables pause only.
                    if (viewModel.SelectInfo.Status == 2)
                    {
                        viewModel.CanPausetEnabled = false;
                        viewModel.CanStartEnabled = true;
                    }
                    else
                    {
                        viewModel.CanPausetEnabled = true;
                        viewModel.CanStartEnabled = false;
                    }
                }

            }
            catch (Exception exception)
            {
                // The exception is only logged, so the view model may keep a partial flag state.
                Logger.WriteLineError(exception.ToString());
            }
        }

        /// <summary>
        /// 停损列表DataGrid右击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StopGrid_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dataGrid = sender as DataGrid;
                if (dataGrid == null)
                {
                    return;
                }

                var viewModel = dataGrid.DataContext as GridCommonViewModel;
                if (viewModel == null)
                {
                    return;
                }

                // The stop-loss grid uses only the shared RowCommandEnabled flag. Its enabling
                // does not depend on the trade mode or the follow state, unlike the position grid.
                DataGridRow row = WindowHelper.GetIsClickRow(dataGrid, e);
                if (row == null)
                {
                    viewModel.RowCommandEnabled = false;
                    return;
                }
                else
                {
                    row.IsSelected = true;
                    viewModel.RowCommandEnabled = true;
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLineError(exception.ToString());
            }
        }
    }
}
