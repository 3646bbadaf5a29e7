/*
 * Code-behind for a positions grid. Left clicks on a row publish the clicked position as the
 * selected one, and a double click selects it and runs the close-position command. Right clicks
 * turn the grid's row commands on or off depending on whether a row was actually hit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.ViewModels.Trade;
using ElviLor.Presentation.ViewModels.Trade.Position;

namespace ElviLor.Presentation.Controls.Trade.CloudQuant
{
    /// <summary>
    /// ManualAccountRightControl.xaml 的交互逻辑
    /// </summary>
    public partial class ManualAccountRightControl
    {
        public ManualAccountRightControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Single click publishes the clicked position (the grid's SelectedItem binding makes it the
        /// selection). Double click makes it the selection and closes it.
        /// </summary>
        private void PosGridRow_MouseLeftDown(object sender, MouseButtonEventArgs e)
        {
            // A null sender passes the cast and is caught by the null check below.
            var clickRow = (DataGridRow)sender;
            var viewModel = PosGrid.DataContext as PositionViewModel;
            if (clickRow == null || viewModel == null)
                return;

            var model = clickRow.Item as PositionInfo;
            if (model == null) return;

            // A double click also delivers a ClickCount of 1 first, so the position has already
            // been published before the ClickCount 2 branch runs.
            if (e.ClickCount == 1)
            {
                // An existing selection is not overwritten here; the publish below happens on
                // every single click either way.
                if (viewModel.CurrentSelctedPositionInfo == null)
                {
                    viewModel.CurrentSelctedPositionInfo = model;
                }
                
                EventAggregator.Instance.GetEvent<PositionInfoSelectedChangedEvent>().Publish(model);
            }
            else if(e.ClickCount == 2)
            {
                // The selection is overwritten before closing, so the close command acts on the
                // double-clicked row rather than any earlier selection.
                viewModel.CurrentSelctedPositionInfo = model;
                viewModel.OnClosePosCommand(null);
            }
        }

        private void DataGrid_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var clickDatagrid = sender as DataGrid;
                if (clickDatagrid == null)
                {
                    return;
                }
                var viewModel = clickDatagrid.DataContext as GridCommonViewModel;
                if (viewModel == null)
                {
                    return;
                }
                // A null result means the right click landed outside any row.
                var clickedRow = WindowHelper.GetIsClickRow(clickDatagrid, e);

                // For example, right-clicking blank space below the last row sets this to false,
                // disabling row commands until a later right click hits a row.
                viewModel.RowCommandEnabled = clickedRow != null;
                if (viewModel is PositionViewModel)
                {
                    (viewModel as PositionViewModel).ClosePosCommandEnable = clickedRow != null;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so a failed right click leaves the
                // previous enabled flags as they were.
                Logger.WriteLineError(ex.ToString());
            }

        }
    }
}
