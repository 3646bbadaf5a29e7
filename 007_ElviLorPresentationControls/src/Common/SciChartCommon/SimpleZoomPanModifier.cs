/*
 * Zooms the X axis of a stock chart's price pane in response to the mouse wheel, the Up/Down hot
 * keys and function-bar buttons, anchoring the zoom on the data X value last hovered by the mouse.
 * OnModifierMouseMove records that anchor. Zoom then reaches the owning StockChartViewModel
 * through the pane's ParentViewModel chain and hands off to ZoomIn or ZoomOut. ZoomOut can also
 * ask the view model for more data. When IsShowCrossHair is set, a 150 ms timer started after a
 * zoom moves the system cursor back onto the anchored point. The static _lastInstance lets a newly
 * attached price-pane modifier unhook the previous instance's handlers before subscribing its own.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEventAgrs;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Presentation.ViewModels;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Charting.Visuals.TradeChart;
using SciChart.Core.Extensions;
using SciChart.Data.Model;

namespace ElviLor.Presentation.Controls.Common.SciChartCommon
{
    public class SimpleZoomPanModifier : ChartModifierBase
    {
        /// <summary>
        /// Price-pane modifier that attached most recently. RemoveEvent uses it to detach that
        /// instance's timer, hot key and function-bar handlers.
        /// </summary>
        private static SimpleZoomPanModifier _lastInstance;

        /// <summary>
        /// Default 0.1. ZoomIn trims roughly this share of the visible span, and ZoomOut passes it
        /// to XAxis.ZoomBy and scales the requested data count by 1 + ZoomFraction.
        /// </summary>
        public static readonly DependencyProperty ZoomFractionProperty = DependencyProperty.Register(
            "ZoomFraction", typeof(double), typeof(SimpleZoomPanModifier), new PropertyMetadata(0.1));

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why _timer_Tick
        /// queues SetCursorPostion on the main dispatcher instead of calling it directly.
        /// </summary>
        private readonly Timer _timer = new Timer();

        /// <summary>
        /// X value of the data point under the mouse, taken from the first series' hit test. ZoomIn
        /// anchors on it and SetCursorPostion returns the cursor to it. It stays null until the
        /// mouse has passed over data.
        /// </summary>
        private IComparable _lastXValue;

        /// <summary>
        /// 是否显示十字光标
        /// </summary>
        public static bool IsShowCrossHair { get; set; }

        /// <summary>
        /// Win32 call that moves the system cursor to absolute screen coordinates.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetCursorPos", SetLastError = true)]
        private static extern int SetCursorPos(int x, int y);


        /// <summary>
        /// The fraction of the visible Xrange by which to zoom in or out
        /// 每次缩放的比例
        /// </summary>
        public double ZoomFraction
        {
            get { return (double)GetValue(ZoomFractionProperty); }
            set { SetValue(ZoomFractionProperty, value); }
        }

        public override void OnModifierMouseMove(SciChart.Core.Utility.Mouse.ModifierMouseArgs e)
        {
            base.OnModifierMouseMove(e);

            if (ParentSurface == null) return;

            // Every series is hit-tested at the mouse position, but only the first series' result
            // is used.
            var pt = GetPointRelativeTo(e.MousePoint,ModifierSurface);
            var vsHitTest = ParentSurface.RenderableSeries
                .Select(x => x.VerticalSliceHitTest(pt)).ToArray();

            if (vsHitTest.Length <= 0) return;
            // Positions outside the data bounds keep the previous anchor rather than clearing it.
            if (vsHitTest[0].IsWithinDataBounds)
            {
                _lastXValue = vsHitTest[0].XValue;
            }
        }


        /// <summary>Called when [modifier mouse wheel].</summary>
        /// <param name="e">
        /// The <see cref="SciChart.Core.Utility.Mouse.ModifierMouseArgs"/>.
        /// </param>
        public override void OnModifierMouseWheel(SciChart.Core.Utility.Mouse.ModifierMouseArgs e)
        {
            // Wheel input is ignored while the title-bar search box has focus, so scrolling there
            // doesn't also zoom the chart.
            if (TitleBarViewModel.IsSerachBoxFocus) return;

            if (ParentSurface == null) return;

            base.OnModifierMouseWheel(e);
            // Positive delta zooms in and negative delta zooms out. A zero delta does nothing.
            if (e.Delta > 0)
            {
                Zoom();
            }
            if (e.Delta < 0)
            {
                Zoom(false);
            }
        }

        /// <summary>
        /// Hot key handler. It only acts on key presses coming from the main window while the mouse
        /// is over this surface's SciChartGroup. Up zooms in and Down zooms out.
        /// </summary>
        private void SciChart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ParentSurface == null) return;
            var window = sender as Window;
            if (window == null || window != Application.Current.MainWindow) return;

            if (TitleBarViewModel.IsSerachBoxFocus)
            {
                return;
            }
            var group = (ParentSurface as SciStockChart).FindVisualParent<SciChartGroup>();
            if (group == null) return;
            if (!group.IsMouseOver)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.Up:
                    Zoom();
                    break;
                case Key.Down:
                    Zoom(false);
                    break;
            }
        }

        /// <summary>
        /// Shrinks the range toward the anchor, taking more from the farther edge. Example: Min
        /// 100, Max 200 (205 after the +5), Diff 100, fraction 0.1, anchor index 150. That gives
        /// maxFraction 0.55 and minFraction 0.50, so the counts are 6 and 5, and the new range is
        /// 105..194.
        /// </summary>
        private void ZoomIn(IRange xVisibleRange, double valueCount)
        {
            if (DataContext is PricePaneViewModel)
            {
                try
                {
                    var fraction = ZoomFraction;
                    // The +5 pads the right edge for the fraction maths and is subtracted again
                    // when maxV is computed.
                    var max = Convert.ToInt32(xVisibleRange.Max) + 5;
                    var min = Convert.ToInt32(xVisibleRange.Min);
                    var valuseRange = Convert.ToInt32(xVisibleRange.Diff);
                    // Zooming in stops once fewer than 20 points are visible, when ZoomFraction is
                    // negative, or before any anchor has been recorded.
                    if (valuseRange < 20 || fraction < 0 || _lastXValue == null)
                    {
                        return;
                    }
                    // Range bounds are treated as point indices here, so the anchor's index in the
                    // first series is compared with them directly.
                    var index = ParentSurface.RenderableSeries[0].DataSeries.XValues.IndexOf(_lastXValue);
                    var maxFraction = (Math.Round(Math.Abs(max - index) * 1.0 / valuseRange, 2));
                    var minFraction = (Math.Round(Math.Abs(min - index) * 1.0 / valuseRange, 2));
                    var doubleZoomCount = (Convert.ToInt32(valuseRange * (fraction) * maxFraction));
                    var minZoomCount = (Convert.ToInt32(valuseRange * (fraction) * minFraction));
                    var minV = (min + minZoomCount);
                    var maxV = (max - doubleZoomCount - 5);
                    xVisibleRange.SetMinMax(minV, maxV);
                }
                catch (Exception exception)
                {
                    Logger.WriteLineError("ZoomIn():" + exception);
                }
            }
        }

        /// <summary>
        /// Zooms out in two steps. First, when the count of points outside the view (valueCount
        /// minus the visible span) is at most UserCommon.MaMaxValue, it calls RequestFrontData.
        /// Then it widens the visible range.
        /// </summary>
        private void ZoomOut(IRange xVisibleRange, int valueCount, StockChartViewModel viewModel)
        {
            if (DataContext is PricePaneViewModel)
            {
                Logger.WriteLineError("ZoomOut");
                var max = Convert.ToInt32(xVisibleRange.Max);
                var min = Convert.ToInt32(xVisibleRange.Min);
                var valuseRange = valueCount - Convert.ToInt32(xVisibleRange.Diff);
                if (valuseRange <= UserCommon.MaMaxValue)
                {
                    // For example, 250 values with fraction 0.1 request 275. Anything from about
                    // 273 values upward is capped at 300.
                    var valueOut = (valueCount *(1 + ZoomFraction));
                    if (valueOut > 300)
                        valueOut = 300;
                    viewModel.RequestFrontData((int)valueOut);
                }
                // While the right edge lies inside the data, both edges are widened directly.
                // Spans under 400 grow by 3 points per side. Otherwise the edges are scaled, so
                // Min 500 and Max 1000 become 475..1050.
                if (max< valueCount)
                {
                    long minValue;
                    long maxValue;
                    if (Convert.ToInt32(xVisibleRange.Diff) < 400)
                    {
                        minValue = min - 3;
                        maxValue = max + 3;
                    }
                    else
                    {
                        minValue = (long)(min*0.95);
                        maxValue = (long)(max*1.05);
                    }
                    // Keeps the left edge from going below the first index.
                    if (minValue < 0) minValue = 0;
                    xVisibleRange.SetMinMax(minValue, maxValue);
                }
                else
                {
                    // Right edge at or past the data. Series with more than 120 values apply the
                    // fraction to the minimum side only. Shorter series grow the maximum side and
                    // pin Min to 0, unless the view already extends more than 50 past the data.
                    if (valueCount > 120)
                    {
                        XAxis.ZoomBy(ZoomFraction, 0);
                    }
                    else
                    {
                        if (max - valueCount > 50) return;
                        XAxis.ZoomBy(0, ZoomFraction);
                        xVisibleRange.Min = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 缩放实现
        /// </summary>
        /// <param name="isZoomIn">是否是放大</param>
        private void Zoom(bool isZoomIn = true)
        {
            // Resolves the StockChartViewModel through DataContext, then its
            // MultiPaneStockChartsViewModel parent, then that parent's ParentViewModel. If any
            // link is missing or of another type, nothing is zoomed.
            StockChartViewModel viewModel = null;
            var temp = DataContext as BaseChartPaneViewModel;
            if (temp != null && temp.ParentViewModel != null)
            {
                MultiPaneStockChartsViewModel tempData1 = temp.ParentViewModel as MultiPaneStockChartsViewModel;

                if (tempData1 != null)
                {
                    viewModel = tempData1.ParentViewModel;
                }
            }

            if (ParentSurface == null || viewModel == null) return;

            try
            {
                // The first series drives zooming. valueCount is the number of its Y values.
                var series = ParentSurface.RenderableSeries.FirstOrDefault();
                var visibleRange = ParentSurface.XAxis.VisibleRange;
                if (series == null || visibleRange == null) return;
                var valueCount = series.DataSeries.YValues.Count;
                if (isZoomIn)
                {
                    ZoomIn(visibleRange, valueCount);
                }
                else
                {
                    ZoomOut(visibleRange, valueCount, viewModel);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            // Reached only when the view model was found and the try block didn't return early. A
            // logged exception still reaches it.
            if (IsShowCrossHair) _timer.Start();
        }


        /// <summary>
        /// Puts the cursor on the first series' point at the anchor. The X pixel comes from the
        /// anchor's X coordinate and the Y pixel from the Y value at its index, and the point is
        /// then converted to screen coordinates. It returns early when the anchor lies left of the
        /// visible range. If the anchor is absent or the axis is missing, index stays 0.
        /// </summary>
        private void SetCursorPostion()
        {
            if (_lastXValue != null)
            {
                var index = 0;
                var series = ParentSurface.RenderableSeries.FirstOrDefault(x => x.DataSeries is OhlcDataSeries<DateTime, double>);
                if (series != null)
                {
                    if (series.DataSeries.XValues.Contains(_lastXValue) &&
                        ParentSurface.XAxis != null && ParentSurface.XAxis.VisibleRange != null)
                    {
                        index = ParentSurface.RenderableSeries[0].DataSeries.XValues.IndexOf(_lastXValue);
                        var visibleRange = ParentSurface.XAxis.VisibleRange;
                        var min = Convert.ToInt32(visibleRange.Min);

                        if (index < min)
                        {
                            return;
                        }
                    }
                    if (index < series.DataSeries.YValues.Count)
                    {
                        var value = ParentSurface.RenderableSeries[0].DataSeries.YValues[index] as IComparable;
                        var x = ParentSurface.RenderableSeries[0].XAxis.GetCoordinate(_lastXValue);
                        var y = ParentSurface.RenderableSeries[0].YAxis.GetCoordinate(value);
                        FrameworkElement ele = ParentSurface.RenderableSeries[0] as FrameworkElement;
                        var point = ele.PointToScreen(new Point(x, y));
                        SetCursorPos((int)point.X, (int)point.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Only price panes subscribe to hot keys, the cursor timer and function-bar events. The
        /// previous instance's handlers are removed first, and this instance then becomes
        /// _lastInstance.
        /// </summary>
        public override void OnAttached()
        {
            base.OnAttached();
            if (DataContext == null) return;
            if (DataContext is PricePaneViewModel)
            {
                //移除所有热键事件
                RemoveEvent();
                _timer.Interval = 150;
                _timer.Elapsed += _timer_Tick;
                var service = ServiceManager.Instance.GetService<IHotKeyService>();
                if (service != null)
                {
                    service.PreviewKeyDown += SciChart_PreviewKeyDown;
                }
                _lastInstance = this;
                EventAggregator.Instance.GetEvent<FunctionBarTriggerEvent>().Subscribe(OnFuntionBarTiggered);
            }
        }

        private void RemoveEvent()
        {
            if (_lastInstance != null)
            {
                EventAggregator.Instance.GetEvent<FunctionBarTriggerEvent>().Unsubscribe(_lastInstance.OnFuntionBarTiggered);
                _lastInstance._timer.Elapsed -= _lastInstance._timer_Tick;
                var service = ServiceManager.Instance.GetService<IHotKeyService>();
                if (service != null)
                {
                    service.PreviewKeyDown -= _lastInstance.SciChart_PreviewKeyDown;
                }
            }
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            // Stopping at once means each started timer moves the cursor a single time.
            _timer.Stop();
            try
            {
                // Queued with VDispatcherPriority.Background so the move happens on the UI thread
                // after the zoom has been applied.
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(SetCursorPostion));
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// MainContent 放大功能按钮点击时触发这个事件
        /// </summary>
        /// <param name="args"></param>
        private void OnFuntionBarTiggered(TrggerEventArgs args)
        {
            // Clearing the static flag stops the timer from starting, so function-bar zooms never
            // move the cursor.
            IsShowCrossHair = false;
            switch (args.FunctionType)
            {
                case Infrastructure.Enums.FunctionEnums.ZoomIn:
                    Zoom();
                    break;
                case Infrastructure.Enums.FunctionEnums.ZoomOut:
                    Zoom(false);
                    break;
            }
        }
    }
}
