/*
 * Code-behind for a grid of contracts bound to a UserSelectionViewModel. Loading and unloading
 * rows are forwarded to the view model's row commands. A right-click selects the clicked row and
 * decides whether row commands apply. Enter from the hot-key service runs the view model's
 * double-click command on the current item. Dragging reorders rows and then asks the view model to
 * update the sequence, with the drag's start row passed from the left-button handler to the drop
 * handler through _rowIndex.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Primitives;

namespace ElviLor.Presentation.Controls.UserControls
{
    /// <summary>
    /// UserSelectionDataGrid.xaml 的交互逻辑
    /// </summary>
    public partial class UserSelectionDataGrid
    {
        public UserSelectionDataGrid()
        {
            InitializeComponent();

            // Key presses arrive through the hot-key service, not through this control's own key
            // events, so the handler filters by visibility and focus itself. If the service is not
            // registered, Enter does nothing here.
            var service = ServiceManager.Instance.GetService<IHotKeyService>();
            if (service != null)
            {
                service.PreviewKeyDown += ServiceOnPreviewKeyDown;
            }
        }

        /// <summary>
        /// 创建新行
        /// </summary>
        private void CustomGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // 鼠标右键选中,解决多选情况
            e.Row.MouseRightButtonDown += (s, a) =>
                {
                    // Marking the right-click handled stops any further handling of it. The
                    // clicked row is then made the selected index and given focus.
                    a.Handled = true;
                    // Find the relevant objects: The CustomGrid in which the items are being created. The Row being created. The index of the Row in the custom collection.
                    CustomDataGrid grid = sender as CustomDataGrid;
                    var r = s as DataGridRow;
                    if (grid == null || r == null)
                    {
                        return;
                    }
                    grid.SelectedIndex = r.GetIndex();
                    r.Focus();
                };  
            // A row shown subscribes its contract's pushed quotes; UnloadingRow lets them go.
            var vm = DataContext as UserSelectionViewModel;
            vm?.LoadedRowCommand.Execute(e.Row.Item);
        }

        private void CustomGrid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            var vm = DataContext as UserSelectionViewModel;
            vm?.UnLoadedRowCommand.Execute(e.Row.Item);
        }

        private void DataGrid_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var grid = sender as DataGrid;
                if (grid == null)
                {
                    return;
                }
                var vm = grid.DataContext as UserSelectionViewModel;
                if (vm == null)
                {
                    return;
                }

                // A click on no row turns row commands off, so nothing row-specific stays enabled
                // for a click on empty space.
                var row = WindowHelper.GetIsClickRow(grid, e);
                if (row == null)
                {
                    vm.RowCommandEnabled = false;
                    return;
                }

                row.IsSelected = true;
                // Row commands are enabled only when the current item, cast to ContractInfo, has
                // the User contract type. Any exception in this handler is logged, not rethrown.
                vm.RowCommandEnabled = ((ContractInfo)vm.CurrentSelectItem).ContractType == Infrastructure.Enums.ContractTypeEnum.User;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private void ServiceOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only while this grid is visible and focused and the key is Enter. With a
            // current item, it runs MouseDoubleClickCommand on that item.
            if (!IsVisible || !Utility.ElementIsFocus(this)) return;

            if (e.Key != Key.Return) return;

            var vm = DataContext as UserSelectionViewModel;
            if (vm != null && vm.CurrentSelectItem != null) vm.MouseDoubleClickCommand.Execute(vm.CurrentSelectItem);
        }

        private void DataGrid_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // _rowIndex is passed by reference so the helper can record the row where a drag
            // begins, and DataGrid_Drop then uses it.
            WindowHelper.ItemsControlMouseLeftButtonDown(sender, e, ref _rowIndex);
        }

        /// <summary>
        /// 获取拖动时的当前行所在索引
        /// </summary>
        private int _rowIndex = -1;  

        /// <summary>
        /// 放下事件,动态设定排序
        /// </summary>
        private void DataGrid_Drop(object sender, DragEventArgs e)
        {
            //修改位置
            var items = WindowHelper.ItemControl_Drop(sender, e, _rowIndex);
            // A null result from the drop helper skips the sequence update.
            if (items != null)
            {
                var vm = DataContext as UserSelectionViewModel;
                vm.SetUserStockSeq();
            }
        }
    }
}
