/*
 * Handles input on a futures quote DataGrid. It covers keyboard paging, Enter acting as a
 * double-click, and right-click deciding whether row commands are enabled. It also handles header
 * sorting through the view model, drag-and-drop through WindowHelper, and scroll requests
 * published as ScrollIndexEvent. The grid's inner ScrollViewer is searched for lazily and cached,
 * and both the keyboard path and the scroll-event path share it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Primitives;
using ElviLor.Presentation.ViewModels.CenterContentViews;


namespace ElviLor.Presentation.Controls.UserControls
{
    /// <summary>
    ///     期货行情控件
    /// </summary>
    public partial class FuturesQuotationsControl
    {
        #region 私有变量

        /// <summary>
        /// This is looked up in the visual tree the first time it is needed and kept once found.
        /// </summary>
        private ScrollViewer _scrollViewer;

        #endregion

        /// <summary>
        /// 控件对应的ViewModel
        /// </summary>
        public ActivableViewModel ViewModel { get; private set; }

        /// <summary>
        /// −1 means no row has been pressed yet. WindowHelper updates it by ref on left button
        /// down, and the drop handler reads it.
        /// </summary>
        private int _rowIndex = -1;

        #region 构造函数

        public FuturesQuotationsControl()
        {

            InitializeComponent();

            //期货滚动到某个位置的事件
            EventAggregator.Instance.GetEvent<ScrollIndexEvent>().Subscribe(ScrollToIndex);
        }

        #endregion

        #region 事件

        /// <summary>
        ///     在DataGrid上鼠标右键单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dataGird = sender as DataGrid;
                if (dataGird == null)
                {
                    return;
                }

                var viewModel = dataGird.DataContext as FuturesQuotationsViewModel;
                if (viewModel == null)
                {
                    return;
                }

                // GetIsClickRow returns null when the click did not land on a row.
                DataGridRow row = (sender as DataGrid).
                    GetIsClickRow(e);

                //不是点击合约，则对行选择命令失效
                if (row == null)
                {
                    viewModel.RowCommandEnabled = false;
                    return;
                }

                // The clicked row is selected before CurrentSelectItem is read. Row commands stay
                // enabled only for the General contract type.
                row.IsSelected = true;

                //判断选中行合约是否期货合约
                viewModel.RowCommandEnabled = (viewModel.CurrentSelectItem.ContractType ==
                                               ContractTypeEnum.General);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// 期货数据表控件上的键盘事件-
        /// 期货翻页、分页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFuturesDataGridPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The search starts from the grid that raised the key event.
            if (_scrollViewer == null)
            {
                //查找ScrollViewer对象
                _scrollViewer = (sender as Visual).FindVisualChild<ScrollViewer>();
            }


            if (_scrollViewer == null) return;

            // The Prior and Next keys page the grid up and down. The event is not marked handled,
            // so the grid also receives these keys.
            if (e.Key == Key.Prior)
            {
                _scrollViewer.PageUp();
            }

            if (e.Key == Key.Next)
            {
                _scrollViewer.PageDown();
            }

            // Enter runs the double-click command with the selected item. It uses the control's
            // own QuotationsViewModel, not the grid's FuturesQuotationsViewModel.
            if (e.Key == Key.Return)
            {
                var dataGrid = sender as CustomDataGrid;
                var viewModel = DataContext as QuotationsViewModel;
                
                //回车行情双击
                if (viewModel != null && dataGrid != null)
                {
                    //触发双击事件
                    viewModel.FuturesQuotationViewModel.MouseDoubleClickCommand
                        .Execute(dataGrid.SelectedItem);
                }
            }
        }

        /// <summary>
        /// 滚动到某行
        /// </summary>
        /// <param name="index"></param>
        private void ScrollToIndex(int index)
        {
            // If the grid has no ScrollViewer yet, for example before it is loaded, the request is
            // dropped.
            if (_scrollViewer == null)
            {
                //查找ScrollViewer对象
                _scrollViewer = QuoteDataGrid.FindVisualChild<ScrollViewer>();
                if (_scrollViewer != null)
                {
                    // The index is passed as the vertical offset, which equals a row index when
                    // the grid scrolls by item.
                    _scrollViewer.ScrollToVerticalOffset(index);
                }

            }
            else
            {
                _scrollViewer.ScrollToVerticalOffset(index);
            }
        }

        /// <summary>
        /// A header click sorts through the view model, which re-orders the list itself.
        /// </summary>
        private void DataGrid_OnSorting(object sender, DataGridSortingEventArgs e)
        {
            // Marking the event handled stops the grid's built-in sort. The column's
            // SortMemberPath is passed to the view model.
            e.Handled = true;
            var viewModel = ((DataGrid)sender).DataContext as FuturesQuotationsViewModel;
            viewModel?.SortCommand.Execute(e.Column.SortMemberPath);
        }

        /// <summary>
        /// 在DataGrid上鼠标左键键按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passing by ref lets the helper record which row was pressed, for the drop that
            // follows.
            WindowHelper.ItemsControlMouseLeftButtonDown(sender, e, ref _rowIndex);
        }


        /// <summary>
        /// 在DataGrid上鼠标左键放开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_Drop(object sender, DragEventArgs e)
        {
            // The drop uses the row index recorded on mouse down as the item being moved.
            WindowHelper.ItemControl_Drop(sender, e, _rowIndex);
        }
        #endregion
    }
}
