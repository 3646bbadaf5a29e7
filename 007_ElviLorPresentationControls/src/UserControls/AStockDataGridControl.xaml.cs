/*
 * Wires a stock quotation grid to its view model: Page Up/Down scroll the grid, Enter runs the
 * view model's double-click command on the selected row, row headers show 1-based numbers, and
 * scrolling can trigger loading of the next page. Scroll and visibility changes both go through
 * Subscribe, which keeps the view model's quote subscriptions matched to the ids
 * WindowHelper.GetInViewIds reports for the grid. _lastIdList is the shared state between calls:
 * it holds the ids subscribed last time, so each call only sends the difference.
 */
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ElviLor.Presentation.Controls.UserControls
{
    /// <summary>
    /// AStockDataGridControl.xaml 的交互逻辑
    /// </summary>
    public partial class AStockDataGridControl
    {
        private ScrollViewer _scrollViewer;

        private AStockQuotationsViewModel _viewModel;

        public AStockQuotationsViewModel ViewModel
        {
            // The view model is read from DataContext on first access and cached, so a DataContext
            // replaced later is not seen through this property.
            get { return _viewModel ?? (_viewModel = this.DataContext as AStockQuotationsViewModel); }
        }

        /// <summary>
        /// Ids subscribed by the previous Subscribe call; stays null until the first non-clearing
        /// call.
        /// </summary>
        private List<long> _lastIdList = null;

        public AStockDataGridControl()
        {
            InitializeComponent();
        }

        #region 事件处理

        /// <summary>
        /// 表格按键处理：上下翻页、回车打开所选行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataGridPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The inner ScrollViewer is looked up once, on the first key press, and reused after
            // that.
            if (_scrollViewer == null)
            {
                _scrollViewer = Utility.FindVisualChild<ScrollViewer>(sender as Visual);
            }
            if (_scrollViewer == null)
                return;
            //上翻页
            if (e.Key == Key.Prior)
            {
                _scrollViewer.PageUp();
            }
            //下翻页
            if (e.Key == Key.Next)
            {
                _scrollViewer.PageDown();
            }
            //回车
            if (e.Key == Key.Return)
            {
                var dataGrid = sender as DataGrid;
                var viewModel = this.DataContext as AStockQuotationsViewModel;
                if (viewModel != null && dataGrid != null)
                {
                    // Enter reuses the double-click command, so both gestures open a row the same
                    // way; SelectedItem is null when no row is selected.
                    viewModel.MouseDoubleClickCommand.Execute(dataGrid.SelectedItem);
                }
            }
        }

        private void DataGrid_OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 滚动条滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (!this.IsLoaded)
                return;

            var viewModel = this.DataContext as AStockQuotationsViewModel;
            if (viewModel == null)
            {
                return;
            }
            // NeedLoadNextPage decides from the scroll event whether more data is needed before
            // the visible ids are resubscribed.
            if (e.NeedLoadNextPage(true))
            {
                viewModel.LoadDataNextPage();
            }

            Subscribe(sender as DataGrid, false);
        }

        private void DataGrid_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            // Hiding the grid drops every subscription; showing it subscribes the visible rows.
            if (dataGrid != null) Subscribe(dataGrid, !dataGrid.IsVisible);
        }

        /// <summary>
        /// 订阅行情
        /// </summary>
        /// <param name="view">表格视图</param>
        /// <param name="clear">清除所有订阅标志</param>
        void Subscribe(DataGrid view, bool clear)
        {
            // The lock serializes calls made for the same grid, so two calls cannot interleave
            // their updates to _lastIdList.
            lock (view)
            {
                if (clear)
                {
                    if (_lastIdList == null || _lastIdList.Count <= 0)
                        return;                                       

                    // Unsubscribes everything, and the list is then cleared so the next call
                    // subscribes from scratch.
                    SubscribeManager(ViewModel, false, _lastIdList.ToArray());

                    // 清空上次引用
                    _lastIdList.Clear();
                }
                else
                {
                    //订阅可见行
                    var idList = WindowHelper.GetInViewIds(view);
                    if (idList.Count > 0)
                    {                        
                        if (_lastIdList == null || _lastIdList.Count == 0)
                        {
                            SubscribeManager(ViewModel, true, idList.ToArray());
                        }
                        else 
                        {
                            // Diff against the previous set: with last ids {1,2,3} and visible ids
                            // {2,3,4}, only 4 is subscribed here and only 1 is unsubscribed below.
                            long[] negative = idList.Except(_lastIdList).ToArray();
                            if (negative.Length > 0)
                            {                               
                                SubscribeManager(ViewModel, true, negative);
                            }

                            long[] positive = _lastIdList.Except(idList).ToArray();
                            if (positive.Length > 0)
                            {
                                SubscribeManager(ViewModel, false, positive);
                            }
                        }
                    }
                    else if (_lastIdList != null && _lastIdList.Count > 0)
                    {
                        // No rows in view, so every id subscribed earlier is dropped.
                        SubscribeManager(ViewModel, false, _lastIdList.ToArray());
                    }

                    // 清空上次引用，增加此句防止订阅有误
                    if (_lastIdList != null && _lastIdList.Count > 0)
                    {
                        _lastIdList.Clear();                       
                    }
                    
                    // The new list becomes the baseline for the next diff.
                    _lastIdList = idList;
                }
            }
        }

        private static void SubscribeManager(AStockQuotationsViewModel vm, bool subscribe, params long[] ids)
        {
            // Calls with no view model or no ids are skipped, so the view model never receives an
            // empty request.
            if (vm != null && ids != null && ids.Length > 0)
            {
                vm.SubscribeManager(subscribe, ids);
            }
        }

        #endregion 事件处理
    }
}
