/*
 * Code-behind for a multi-pane stock chart that sizes its visible panes and lets the user drag
 * pane headers to resize them. Pane heights are reset to default ratios whenever the view model's
 * IsAddIndicator flag turns true, through a binding rebuilt on each DataContext change, and
 * whenever the host window resizes. A left-button press on a pane header records the start point
 * and pane heights in fields. Mouse moves then resize that pane and the one above it, and a
 * registered left-button-up message handler clears that state. The code also keeps volume axes
 * starting at zero, opens a day's time-share on double-click and toggles the cross cursor.
 */
using System;
using System.Linq;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart;
using ElviLor.Presentation.ViewModels.Common;
using SciChart.Charting.Visuals.TradeChart;
using ElviLor.Presentation.Controls.Common.SciChartCommon;
using SciChart.Charting.Visuals.Annotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ElviLor.Presentation.Controls.Common;

namespace ElviLor.Presentation.Controls.Views
{
    public partial class MultiPaneStockChart
    {
        /// <summary>
        /// Bound one-way to the view model's IsAddIndicator; only a change to true does work, and
        /// the callback sets the source back to false so the next request is again a change to
        /// true.
        /// </summary>
        public static readonly DependencyProperty IsAddIndicatorProperty = DependencyProperty.Register(
           "IsAddIndicator", typeof(bool), typeof(MultiPaneStockChart),
           new PropertyMetadata(false, OnIsAddIndicatorChanged));

        /// <summary>
        /// Host window, looked up on render; once it is non-null, the window events are already
        /// hooked.
        /// </summary>
        private Window _window;

        /// <summary>
        /// Cached by GetViewModel; stays null until MySciChartGroup's DataContext is a
        /// MultiPaneStockChartsViewModel.
        /// </summary>
        private MultiPaneStockChartsViewModel _viewModel;

        /// <summary>
        /// Position of the dragged pane among the visible panes; set to -1 on mouse-up, which makes
        /// the move handler ignore moves.
        /// </summary>
        private int _currentIndex;

        /// <summary>
        /// Mouse position, relative to this control, where the header drag began; null when no drag
        /// is active.
        /// </summary>
        private Point? _currentPoint;

        private SciChartGroupPane _currentChartPane;

        /// <summary>
        /// Pane directly above the dragged one, kept only when it is not the first pane; otherwise
        /// null and never resized.
        /// </summary>
        private SciChartGroupPane _lastChartPane;

        private static void OnIsAddIndicatorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = (bool)e.NewValue;
            // Resetting the source to false comes back through here; returning early on false
            // keeps that from resizing a second time.
            if (!newValue) return;
            try
            {
                var control = d as MultiPaneStockChart;
                if (control == null)
                {
                    Logger.WriteLineError("OnIsAddIndicatorChanged(): control is null");
                    return;
                }

                var dataContext = control.DataContext as StockChartViewModel;
                if (dataContext == null)
                {
                    Logger.WriteLineError("OnIsAddIndicatorChanged(): context is null");
                    return;
                }

                control.OnAddIndicatorEvent();

                // Clears the source flag so a later request to add an indicator changes it to true
                // again.
                dataContext.MultiPaneChartsViewModel.IsAddIndicator = false;
            }
            catch (System.Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        public MultiPaneStockChart()
        {
            InitializeComponent();
       
//如果 this.DataContext 这个值有域改变 就执行 MultiPaneStockChart_DataContextChanged
            this.DataContextChanged +=
                new DependencyPropertyChangedEventHandler(MultiPaneStockChart_DataContextChanged);
        }

        /// <summary>
        /// The binding source is the nested MultiPaneChartsViewModel, so it is rebuilt for each new
        /// StockChartViewModel; any other DataContext type leaves the previous binding in place.
        /// </summary>
        private void MultiPaneStockChart_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var model = this.DataContext as StockChartViewModel;
            if (model != null)
            {
                System.Windows.Data.Binding myBinding = new System.Windows.Data.Binding("IsAddIndicator");
                myBinding.Mode = System.Windows.Data.BindingMode.OneWay;
                myBinding.Source = model.MultiPaneChartsViewModel;
                this.SetBinding(IsAddIndicatorProperty, myBinding);
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Runs on every render but hooks the window only once; while the control has no
            // window, the lookup is retried on later renders.
            if (_window != null) return;
            _window = Window.GetWindow(this);

            if (_window == null) return;
            _window.SizeChanged += OnWindowsSizeChanged;

            // Each left-button-up message ends any header drag through
            // TopMenuContent_MouseLeftButtonUp.
            WindowHelper.RegisterMessageEvent(WindowsMessageType.WM_MOUSELEFTUP, TopMenuContent_MouseLeftButtonUp);
        }

        private void OnWindowsSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A window resize recomputes pane heights from the default ratios, overwriting heights
            // set by dragging.
            OnAddIndicatorEvent();
        }

        /// <summary>
        /// For the volume pane's axis, any minimum other than zero is replaced by 0 and the axis's
        /// current maximum is kept, e.g. 1200..5000 becomes 0..5000.
        /// </summary>
        private void OnVisibleRangeChanged(object sender, SciChart.Charting.Visuals.Events.VisibleRangeChangedEventArgs e)
        {
            var visual = sender as SciChart.Charting.Visuals.Axes.AxisBase;
            if (visual != null && visual.DataContext is VolumePaneViewModel)
            {
                var range = e.NewVisibleRange;
                // Assigning VisibleRange raises this event again; the zero-minimum check ends that
                // second pass.
                if (range.AsDoubleRange().Min == 0) return;
                visual.VisibleRange = new SciChart.Data.Model.DoubleRange(0, visual.VisibleRange.AsDoubleRange().Max);
            }
        }

        /// <summary>
        /// A double-click on a bar of the daily K-line opens that day's time-share.
        /// </summary>
        private void Chart_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var chart = sender as SciStockChart;
            var viewModel = DataContext as StockChartViewModel;
            if (chart == null || viewModel == null || viewModel.CurrentKLineType != MapTypeEnum.Day) return;
            // Only the first renderable series is hit-tested, at the mouse position.
            var hit = chart.RenderableSeries.Select(x => x.VerticalSliceHitTest(e.GetPosition(chart))).FirstOrDefault();
            if (hit.IsWithinDataBounds)
            {
                // The hit's X value is converted to a DateTime and used as the day whose
                // time-share window opens.
                UserCommon.OpenDayRealTimeWin(viewModel.Content, Convert.ToDateTime(hit.XValue));
            }
        }

        private void ChartGourp_OnMouseMove(object sender, MouseEventArgs e)
        {
            ChartUtility.SetCurrentDateTime(sender as SciChartGroup, e);
        }

        /// <summary>
        /// Before the right-click menu opens, enables its commands for index boards only when the
        /// contract is the current trading contract, and disables them for market boards; other
        /// categories and contracts with no info leave the setting unchanged.
        /// </summary>
        private void StockGrid_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as Grid;
            if (grid == null) return;
            var viewModel = grid.DataContext as StockChartViewModel;
            if (viewModel == null) return;

            var content = viewModel.Content;
            if (content.BoardCategory == BoardCategory.Index)
            {         
                var indexInfo = UserCommon.GetContractInfo(content.ContractId, content.BoardCategory);
                if (indexInfo != null)
                {
                    viewModel.Parent.RightCommandEnabled = indexInfo.ContractType == ContractTypeEnum.CURRENT_TRADING_CONTRACT;
                }
            }
            else if (content.BoardCategory == BoardCategory.Market)
            {
                viewModel.Parent.RightCommandEnabled = false;
            }
        }

        #region StockChart

        /// <summary>
        ///获取ViewModel
        /// </summary>
        /// <returns></returns>
        private MultiPaneStockChartsViewModel GetViewModel()
        {
            // Cached on first success; a later DataContext change on MySciChartGroup is not picked
            // up.
            if (_viewModel == null) _viewModel = MySciChartGroup.DataContext as MultiPaneStockChartsViewModel;

            return _viewModel;
        }

        private void TopMenuContent_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var visual = sender as FrameworkElement;
            if (visual == null) return;
            // The price pane's header does not start a drag.
            if (visual.DataContext is PricePaneViewModel) return;

            var parent = WindowHelper.GetParent<SciChartGroupPane>(visual);
            if (parent == null) return;

            // Indices below are positions among visible panes, the same indices later written to
            // MinHeightRotate.
            var panes = MySciChartGroup.Panes.Where(x => x.PaneElement.IsVisible).ToArray();
            if (!panes.Any()) return;

            //获取选择的SciChartGroup的colum pane

            var currentIndex = Array.IndexOf(panes, parent.DataContext);

            // IndexOf compares the pane's DataContext with the Panes entries and gives -1 if
            // absent, which the move handler treats as no drag. The pane above is tracked only
            // from index 2 on; at index 1 the pane above is the first pane, whose height is only
            // checked through _lastMainHeight.
            _lastChartPane = currentIndex > 1 ? panes[currentIndex - 1].PaneElement as SciChartGroupPane : null;

            _currentIndex = currentIndex;

            // Start heights are captured here so each move computes sizes from them plus the total
            // offset, not incrementally.
            _currentPoint = e.GetPosition(this);

            _currentChartPane = parent;

            _currentHeight = parent.ActualHeight;

            if (_lastChartPane != null) _lastHeight = _lastChartPane.ActualHeight;

            _lastMainHeight = MySciChartGroup.Panes[0].PaneElement.ActualHeight;
        }

        /// <summary>
        /// Dragging down 40 pixels with start heights 150 above and 200 current gives 190 and 160;
        /// the two panes' combined height stays the same.
        /// </summary>
        private void ChartPanel_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed) return;
            if (_currentIndex < 0 || _currentPoint == null || _currentChartPane == null) return;
            var vector = e.GetPosition(this) - _currentPoint.Value;

            double last, current;
            if (!NeedReSetHeight(vector.Y, out last, out current)) return;
            ReSetHeight(_lastChartPane, _currentIndex - 1, last);
            ReSetHeight(_currentChartPane, _currentIndex, current);
        }

        /// <summary>
        /// Sets the pixel height, then for a non-negative index stores the element's share of the
        /// group height, clamped to 0..1, in MinHeightRotate; e.g. 160 of 800 stores 0.2. A null
        /// element does nothing.
        /// </summary>
        private void ReSetHeight(FrameworkElement element, int inx, double height)
        {
            if (element == null) return;
            element.Height = height;
            if (inx < 0) return;

            var viewModel = GetViewModel();
            var total = MySciChartGroup.ActualHeight;
            if (viewModel == null || total <= 0) return;

            var rotate = height/total;
            viewModel.MinHeightRotate[inx] = Math.Max(Math.Min(rotate, 1), 0);
        }
   
        private double _currentHeight;

        private double _lastHeight;

        private double _lastMainHeight;

        /// <summary>
        /// Rejects a zero offset and any offset that would leave the first pane (when dragging
        /// index 1), the tracked pane above, or the dragged pane at 30 pixels or less; otherwise
        /// returns the new heights through the out values.
        /// </summary>
        private bool NeedReSetHeight(double ptr, out double last, out double current)
        {
            last = 0;
            current = 0;
            if (ptr == 0) return false;

            if (_currentIndex == 1 && (_lastMainHeight + ptr) <= 30) return false;

            var lastHeight = _lastHeight + ptr;
            if (_lastChartPane != null && lastHeight <= 30) return false;

            // A positive offset moves the border down, shrinking the dragged pane by as much as
            // the pane above grows.
            var currentHeight = _currentHeight - ptr;
            if (currentHeight <= 30) return false;

            last = lastHeight;
            current = currentHeight;

            return true;
        }

        /// <summary>
        /// Clears all drag state; with index -1 and a null point the move handler returns at once.
        /// </summary>
        private void TopMenuContent_MouseLeftButtonUp()
        {
            _currentPoint = null;
            _currentChartPane = null;
            _currentHeight = 0.0;
            _lastChartPane = null;
            _lastHeight = 0.0;
            _lastMainHeight = 0.0;
            _currentIndex = -1;
        }

        /// <summary>
        ///自动调整高度
        /// </summary>
        private void OnAddIndicatorEvent()
        {
            // Ratios come from the static defaults, not MinHeightRotate, so dragged shares are not
            // reapplied here.
            var rotates = MultiPaneStockChartsViewModel.DefaultHeightRotate;

            var groups = WindowHelper.GetChildObjects<SciChartGroupPane>(MySciChartGroup);
            if (groups == null || !groups.Any()) return;
            var visibles = groups.Where(x => x.IsVisible).ToArray();
            if (!visibles.Any()) return;
            for (var i = 0; i < visibles.Length; i++)
            {
                var pane = visibles[i];
                // Visible pane i takes ratio i+1, so the defaults need at least one more entry
                // than there are visible panes; e.g. a height of 800 at 0.25 gives 190 after the
                // 10-pixel margin.
                var rotate = rotates[i + 1];
                pane.Height = Math.Max((MySciChartGroup.ActualHeight * rotate) - 10, 0);
            }
        }
    
        private void CrossMenu_OnClick(object sender, RoutedEventArgs e)
        {
            var visual = sender as MenuItem;
            if (visual == null) return;

            var viewModel = visual.DataContext as TrendViewModel;
            if (viewModel == null) return;

            // Passes the opposite of IsShowCross, turning the cross cursor off when it is shown
            // and on when it is hidden.
            if (viewModel.IsShowCross)
            {
                ChartUtility.SetCursorIsCross(MySciChartGroup.Panes, viewModel, false);
            }
            else
            {
                ChartUtility.SetCursorIsCross(MySciChartGroup.Panes, viewModel, true);
            }
        }

        #endregion
    }
}
