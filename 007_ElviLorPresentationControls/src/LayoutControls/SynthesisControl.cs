/*
 * Ties a composite market view to its view models. It moves and restyles the main grid's sorted
 * column when the view model raises IsSortChange, and passes row load and unload events to the
 * main view model. It asks for more news when a scroll viewer reaches its bottom. It also
 * subscribes or unsubscribes push quotes for the contract ids in view in the main grid,
 * remembering the last visible set in _lastIdList so that the same ids are released when the grid
 * is hidden. OnDataContextChanged must bind IsSortChangeProperty to a SynthesisViewModel's
 * MainViewModel before any sort handling can run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Core;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Synthesis;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Common.SciChartCommon;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using ElviLor.Presentation.ViewModels.CenterContentViews.Synthesis;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.Controls.LayoutControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// SynthesisControl.xaml 的交互逻辑
    /// </summary>
    public partial class SynthesisControl : UserControl
    {
        #region Fields

        /// <summary>
        /// 上次的IDS
        /// </summary>
        private List<long> _lastIdList;
        /// <summary>
        /// Starts at -1; it is passed by reference to WindowHelper on a left press in the grid and
        /// read back when an item is dropped.
        /// </summary>
        private int _rowIndex = -1;
        #endregion fields

        #region attibute

        /// Using a DependencyProperty as the backing store for OnIsSortChanged.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsSortChangeProperty =
            DependencyProperty.Register("IsSortChange", typeof(bool), typeof(SynthesisControl), new PropertyMetadata(false, OnIsSortChanged));

        /// <summary>
        /// Static and reassigned by each instance's constructor; TryFindResource returns null for a
        /// missing key, which leaves the header with no style when applied.
        /// </summary>
        private static Style columnHeaderUpStyle;
        private static Style columnHeaderDownStyle;
        private static Style columnHeaderNormalStyle;

        private static void OnIsSortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool isSort = (bool)e.NewValue;

            // Only a change to true is acted on. The handler later writes false back to
            // MainViewModel.IsSortChange, and that change flows back through the one-way binding
            // and returns here, so the next request arrives as a fresh change to true.
            if (!isSort)
            {
                return;
            }

            try
            {
                SynthesisControl control = d as SynthesisControl;
                if (control == null)
                {
                    Logger.WriteLineError("OnIsSortChanged(): control is null");
                    return;
                }

                SynthesisViewModel synthesisViewModel = control.DataContext as SynthesisViewModel;
                if (synthesisViewModel != null)
                {
                    SynthesisMainViewModel mainViewModel = synthesisViewModel.MainViewModel;
                    var columns = control.MainDataGrid.Columns;
                    var checkedSortCmd = mainViewModel.SortCommandList.FirstOrDefault(x => x.IsChecked);
                    string header = checkedSortCmd.Description;
                    int direction = checkedSortCmd.Tag;
                    // Tag 0 picks the up header style; any other value picks the down style.
                    Style headerStyle = direction == 0 ? columnHeaderUpStyle : columnHeaderDownStyle;
                    DataGridColumn column = null;
                    // Paired rising and falling sort descriptions both point at one combined
                    // column: for example, either 涨幅 or 跌幅 finds the column headed 涨跌幅. Any other
                    // description has to equal a header exactly, or no column is moved.
                    if (header.Equals("涨幅") || header.Equals("跌幅"))
                    {
                        column = columns.FirstOrDefault(x => x.Header.ToString() == "涨跌幅");
                    }
                    else if (header.Equals("1分钟涨幅") || header.Equals("1分钟跌幅"))
                    {
                        column = columns.FirstOrDefault(x => x.Header.ToString() == "1分钟涨跌幅");
                    }
                    else if (header.Equals("增仓") || header.Equals("减仓"))
                    {
                        column = columns.FirstOrDefault(x => x.Header.ToString() == "日增仓");
                    }
                    else if (header.Equals("资金流入") || header.Equals("资金流出"))
                    {
                        column = columns.FirstOrDefault(x => x.Header.ToString() == "资金流向");
                    }
                    else
                    {
                        column = columns.FirstOrDefault(x => x.Header.ToString().Equals(header));
                    }

                    if (column != null)
                    {
                        //loaction,set previous location column normal style
                        var previousColumn = columns.FirstOrDefault(x => x.DisplayIndex == 2);
                        // Whichever column now sits at display index 2 is reset to the normal
                        // header style before the sorted column is moved into that slot.
                        if (previousColumn != null)
                        {
                            previousColumn.HeaderStyle = columnHeaderNormalStyle;
                        }

                        //reloaction
                        column.DisplayIndex = 2;

                        //set style
                        column.HeaderStyle = headerStyle;
                    }

                    // Resetting the flag also happens when no matching column was found, so an
                    // unmatched sort does not stay pending.
                    mainViewModel.IsSortChange = false;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OnIsSortChanged():" + ex);
            }
        }

        #endregion

        /// <summary>Initializes a new instance of the <see cref="SynthesisControl"/> class.
        /// 构造函数
        /// </summary>
        public SynthesisControl()
        {
            this.InitializeComponent();
            this.DataContextChanged += this.OnDataContextChanged;

            columnHeaderUpStyle = (Style)this.TryFindResource("DataGridHeaderUpStyle");
            columnHeaderDownStyle = (Style)this.TryFindResource("DataGridHeaderDownStyle");
            columnHeaderNormalStyle = (Style)this.TryFindResource("PosRankColumnHeaderstyle");
        }

        /// <summary>
        /// Charts the group_ on mouse move.
        /// 滑动事件
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ChartGroup_OnMouseMove(object sender, MouseEventArgs e)
        {
            ChartUtility.SetCurrentDateTime(sender as SciChart.Charting.Visuals.TradeChart.SciChartGroup, e);
        }

        /// <summary>
        /// Scrolls the viewer1_ on scroll changed.
        /// 内容滑动
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ScrollViewer1_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // OriginalSource is used because ScrollChanged bubbles, so the viewer that actually
            // scrolled may be nested inside sender.
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            if (scrollViewer != null)
            {
                // True only when scrolled fully to the bottom; the two zero checks rule out a
                // viewer with nothing to scroll and one resting at the top.
                if (scrollViewer.ScrollableHeight <= scrollViewer.VerticalOffset
                    && scrollViewer.ScrollableHeight != 0
                    && scrollViewer.VerticalOffset != 0)
                {
                    SynthesisViewModel viewModel = this.DataContext as SynthesisViewModel;
                    if (viewModel != null)
                    {
                        viewModel.LoadMoreNews();
                    }
                }
            }
        }

        /// <summary>
        /// A股明细-添加索引
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void AStockDataGrid_OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is headed 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 加行
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">事件参数</param>
        private void MainGrid_OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            var viewModel = this.MainDataGrid.DataContext as SynthesisMainViewModel;
            var contract = e.Row.Item as ContractInfoModel;
            if (viewModel != null && contract != null)
            {
                viewModel.LoadingRowCommand(contract);
            }
        }

        /// <summary>
        /// 减行
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">事件参数</param>
        private void MainGrid_OnUnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Rows unloaded while the grid is hidden are not passed to the view model.
            if (this.MainDataGrid.IsVisible)
            {
                var viewModel = this.MainDataGrid.DataContext as SynthesisMainViewModel;
                var contract = e.Row.Item as ContractInfoModel;
                if (viewModel != null && contract != null)
                {
                    viewModel.UnLoadingRowCommand(contract);
                }
            }
        }

        /// <summary>
        /// Called when [data context changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The sort binding's source is the nested MainViewModel, not the DataContext itself; a
            // DataContext of any other type leaves the previous binding in place.
            SynthesisViewModel model = this.DataContext as SynthesisViewModel;
            if (model == null)
            {
                return;
            }

            Binding binding = new Binding("IsSortChange")
            {
                Mode = BindingMode.OneWay,
                Source = model.MainViewModel
            };

            this.SetBinding(IsSortChangeProperty, binding);
        }

        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var listBox = sender as ListBox;
            SynthesisViewModel wm = listBox.DataContext as SynthesisViewModel;
            if (wm != null)
            {
                var palte = wm.SelectPlate;
                QuotationsViewModel pwm = wm.Parent.Parent as QuotationsViewModel;
                if (pwm != null && palte != null)
                {
                    // Only the Future board's cached contracts are searched, matching on the
                    // selected plate's ContractId; without a match nothing opens.
                    var contract = ElviLor.DataManager.DataCache.DataCache.ContractList[BoardCategory.Future].FirstOrDefault(x => x.ContractId == palte.ContractId);
                    if (contract != null)
                    {
                        // The parent's UserSelectionTabCommand is saved in the static
                        // LastTimeCommmand before the real-time page is opened.
                        QuotationsViewModel.LastTimeCommmand = pwm.UserSelectionTabCommand;
                        UserCommon.OpenRealTimePage(contract);
                    }
                }
            }
        }

        private void ScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null)
                return;

            // Scroll events raised before the grid has loaded are ignored and do not overwrite the
            // remembered ids.
            if (!dataGrid.IsLoaded)
            {
                return;
            }
            // The ids in view after each scroll replace the remembered set that is later
            // unsubscribed when the grid is hidden.
            _lastIdList = Controls.Common.WindowHelper.GetInViewIds(dataGrid);
        }

        private void MainGrid_OnIsVisibileChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null)
                return;

            // Ids are read in both branches but used only when visible; on hiding, the set
            // remembered from the last scroll or show is unsubscribed instead.
            var ids = Controls.Common.WindowHelper.GetInViewIds(dataGrid);
            if (dataGrid.IsVisible)
            {
                _lastIdList = ids;
                this.SubscribeHq(ids.ToArray());
            }
            else
            {
                this.UnSubscribeHq(_lastIdList.ToArray());

            }
        }

        /// <summary>
        /// Empty input returns before the UI service is fetched; a null login token is sent as an
        /// empty string, and the CommodityClass page id is the same one UnSubscribeHq uses.
        /// </summary>
        public void SubscribeHq(IEnumerable<long> data)
        {
            if (!data.Any())
                return;

            var uiService = ServiceManager.Instance.GetService<IUiService>();

            PushQuoteSubscriber.Subscribe(uiService.LoginToken ?? "", PageID.CommodityClass, data.ToArray());

        }

        /// <summary>
        /// Mirrors SubscribeHq with the same token handling and page id, so the ids released match
        /// those subscribed.
        /// </summary>
        public void UnSubscribeHq(IEnumerable<long> data)
        {
            if (!data.Any())
                return;

            var uiService = ServiceManager.Instance.GetService<IUiService>();

            PushQuoteSubscriber.Unsubscribe(uiService.LoginToken ?? "", PageID.CommodityClass, data.ToArray());

        }

        private void FutrueGrid_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes _rowIndex by reference so WindowHelper can record the pressed row for the
            // drop that follows.
            Controls.Common.WindowHelper.ItemsControlMouseLeftButtonDown(sender, e, ref _rowIndex);

        }

        private void FutrueGrid_Drop(object sender, DragEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null) return;
            // The row index recorded on the earlier press is handed to WindowHelper along with the
            // drop.
            var draggedItem = Controls.Common.WindowHelper.ItemControl_Drop(sender, e, _rowIndex);
            if (draggedItem != null)
            {
                var datagrid = sender as DataGrid;
                if (datagrid != null)
                {
                    var datacontext = datagrid.DataContext;
                    // Only a UserSelectionViewModel has SetUserStockSeq called after a successful
                    // drop; other data contexts get no further step.
                    if (datacontext is UserSelectionViewModel)
                    {

                        var viewModel = datacontext as UserSelectionViewModel;
                        viewModel.SetUserStockSeq();
                    }
                }

            }
        }
    }
}
