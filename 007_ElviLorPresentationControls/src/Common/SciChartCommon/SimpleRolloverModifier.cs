/*
 * Shows a floating info panel for two pane kinds, a K-line price pane and an intraday real-time
 * pane, chosen by the DataContext type. A mouse move converts the point to modifier-surface
 * coordinates and passes it to the public SetModifierPoint. That method hit-tests every series and
 * fills the panel from the bar whose time matches the first hit. The panel class is picked in
 * CreatInfoWindow from the view model of the enclosing chart control. If no panel can be built the
 * field stays null, both regions return early, and creation is retried on the next call.
 * SetPosition pins the panel top-left and moves it top-right while the cursor is over it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using ElviLor.Core;
using SciChart.Core.Framework;
using SciChart.Core.Utility.Mouse;
using SciChart.Charting.Utility;
using SciChart.Charting.Numerics.TickProviders;
using SciChart.Charting.Numerics.TextFormatting;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using ElviLor.Presentation.Controls.Interfaces;
using ElviLor.Presentation.Controls.Primitives;
using SciChart.Charting.ChartModifiers;
using ElviLor.Presentation.Controls.Views;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime;
using ElviLor.Presentation.Controls.Primitives.InfoWindow;
using ElviLor.Infrastructure.Interfaces;

using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using MahApps.Metro.Controls;

namespace ElviLor.Presentation.Controls.Common.SciChartCommon
{
    public class SimpleRolloverModifier : ChartModifierBase
    {
        /// <summary>
        /// The top margin is 5, while the left and right margins use _infoWindowMargin, which is
        /// 10.
        /// </summary>
        private const double InfoWindowMargin = 5;
        private UIElement _infoWindow = null;
        private UIElement _axixXLabel = null;
        private double _infoWindowMargin = 10;

		/// <summary>
		/// Returns null when there are no series; otherwise it returns the first series' X value at
		/// the point as a DateTime.
		/// </summary>
		public DateTime? GetCurrentHitTestXDateTime(Point point)
		{
			Point pt = this.GetPointRelativeTo(point, this.ModifierSurface);

			HitTestInfo[] hitTestData = ParentSurface.RenderableSeries.Select(x => x.VerticalSliceHitTest(pt)).ToArray();
			if (hitTestData.Length < 1)
			{
				return null;
			}
			return Convert.ToDateTime(hitTestData[0].XValue);
		}

		/// <summary>
		/// On disable the panel is taken off the surface if it is currently there.
		/// </summary>
		protected override void OnIsEnabledChanged()
        {
            base.OnIsEnabledChanged();

            if (!IsEnabled && _infoWindow != null)
            {
                if (ModifierSurface.Children.Contains(_infoWindow))
                {
                    ModifierSurface.Children.Remove(_infoWindow);
                }
            }
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            base.OnModifierMouseMove(e);
            
            Point point = this.GetPointRelativeTo(e.MousePoint, this.ModifierSurface);
            // SetModifierPoint expects a point already relative to ModifierSurface, so the
            // conversion is done here.
            SetModifierPoint(point);
        }

        /// <summary>
        /// 设置鼠标的位置
        /// </summary>
        /// <param name="pt"></param>
        public void SetModifierPoint(Point pt)
        {
            // May stay null when no matching parent chart or view model is found; it is retried on
            // every call.
            if (_infoWindow == null)
            {
                _infoWindow = CreatInfoWindow();
            }

            if (_axixXLabel == null)
            {
                _axixXLabel = new AxisXCursorLabel();
            }

            // With no renderable series the method returns before any text is reset or the panel
            // is shown.
            HitTestInfo[] hitTestData = ParentSurface.RenderableSeries.Select(x => x.VerticalSliceHitTest(pt)).ToArray();
            if (hitTestData.Length < 1)
                return;

            var pricePaneViewModel = DataContext as PricePaneViewModel;
            var realTimePaneViewModel = DataContext as RealTimePaneViewModel;

            #region 股价图

            if (pricePaneViewModel != null)
            {
                if (_infoWindow == null)
                    return;

                ResetText();

                if (!ModifierSurface.Children.Contains(_infoWindow))
                {
                    ModifierSurface.Children.Add(_infoWindow);
                }

                SetPosition(pt);
                if (hitTestData[0].IsWithinDataBounds)
                {
                    var infoWindow = _infoWindow as StockChartInfoWindow;
                    if (infoWindow != null)
                    {
                        DateTime currentTime = Convert.ToDateTime(hitTestData[0].XValue);

                        // The bar is looked up by the hit time; if none is found the panel keeps
                        // the text cleared by ResetText.
                        var klineBar = pricePaneViewModel.Parent.ParentViewModel.CurrentKLineModel.PriceSeries.GetKLineBarByTime(currentTime);
                        if (klineBar != null)
                        {
                            // The X axis text formatting and the K-line model's decimal places
                            // decide how the bar's values are printed.
                            infoWindow.UpdateText(klineBar, ParentSurface.XAxis.TextFormatting,pricePaneViewModel.Parent.ParentViewModel.CurrentKLineModel.DecimalPlace);
                        }
                    }
                }
                else
                {
                    ModifierSurface.Children.Remove(_infoWindow);
                }
            }

            #endregion

            #region 分时图

            if (realTimePaneViewModel != null)
            {
                Func<IRealTimeBar, bool> GetItem = null;

                if (_infoWindow == null)
                    return;

                DateTime currentTime = Convert.ToDateTime(hitTestData[0].XValue);
                MultiPaneRealTimeChartsViewModel multiPaneViewModel = realTimePaneViewModel.ParentViewModel;

                // The hit time is turned into an index in the average-line series, and the visible
                // range is compared against that index. If the time is absent or outside the
                // visible range, the method returns before resetting or moving the panel, so the
                // panel keeps its previous contents.
                int index = realTimePaneViewModel.RealTimeAverageLineSeries.XValues.IndexOf(currentTime);
                if (!multiPaneViewModel.XVisibleRange.IsValueWithinRange(index))
                {
                    return;
                }

                ResetText();

                if (!ModifierSurface.Children.Contains(_infoWindow))
                {
                    ModifierSurface.Children.Add(_infoWindow);
                }

                SetPosition(pt);
                if (hitTestData[0].IsWithinDataBounds)
                {
                    BaseRealTimeViewModel realTimeViewModel = multiPaneViewModel.ParentViewModel;
                    // At this point the panel is already cleared and shown, so missing data leaves
                    // an empty panel on the surface.
                    if (realTimeViewModel.CurrentRealTimeData == null || realTimeViewModel.CurrentRealTimeData.RealTimerBars == null)
                    {
                        return;
                    }
                    var decimalPlace = realTimeViewModel.CurrentRealTimeData.DecimalPlace;

                    var infoWindow = _infoWindow as RealTimeChartInfoWindow;

                    // Only a RealTimeViewModel fills the panel; any other BaseRealTimeViewModel
                    // leaves it reset.
                    if (realTimeViewModel is RealTimeViewModel) //详情里面的分时时间才有可能小于09:30
                    {
                        if (infoWindow != null)
                        {
                            IList<IRealTimeBar> allItems = realTimeViewModel.CurrentRealTimeData.RealTimerBars;

                            if (GetItem == null)
                                GetItem = (x => x.Time == currentTime);

                            // Exact time equality picks the bar; no match resets the panel.
                            IRealTimeBar realTimeBar = allItems.FirstOrDefault(GetItem);

                            if (realTimeBar != null)
                            {
                                // The volume unit comes from the volume pane's view model so the
                                // displayed volume matches that pane.
                                infoWindow.UpdateText(realTimeBar, decimalPlace, multiPaneViewModel.RealTimeVolumePaneViewModel.VolumeUnit);
                            }
                            else
                            {
                                infoWindow.Reset();
                            }
                        }
                    }
                }
                else
                {
                    ModifierSurface.Children.Remove(_infoWindow);
                }
            }
            #endregion
        }

        /// <summary>
        /// Left is reset to 10 at the start of every call, so the panel returns to the left as soon
        /// as the cursor leaves that slot. Exceptions are logged and not rethrown.
        /// </summary>
        void SetPosition(Point mousePoint)
        {
            try
            {
                Canvas.SetLeft(_infoWindow, _infoWindowMargin);
                Canvas.SetTop(_infoWindow, InfoWindowMargin);


                double infoWindowLeft = Convert.ToDouble(_infoWindow.GetValue(Canvas.LeftProperty));
                double parentWidth = ModifierSurface.ActualWidth;
                double infoWindowWidth = Convert.ToDouble(_infoWindow.GetValue(FrameworkElement.ActualWidthProperty));

                //p如果将InfoWindowMargin 的话无法正确判断，因为鼠标位置有3像素的误差(又看不出来)， 所以改成 infoWindowWidth 大小判断
                if (mousePoint.X > infoWindowLeft && mousePoint.X < (infoWindowLeft + infoWindowWidth))//阴影遮挡
                {
                    if (infoWindowLeft == _infoWindowMargin)
                    {
                        // For example, with a parent width of 900 and a panel width of 220, left
                        // becomes 670, which leaves a 10-pixel right margin.
                        double left = parentWidth - infoWindowWidth - _infoWindowMargin;
                        Canvas.SetLeft(_infoWindow, left);
                        Canvas.SetTop(_infoWindow, InfoWindowMargin);
                    }
                    else
                    {
                        Canvas.SetLeft(_infoWindow, _infoWindowMargin);
                        Canvas.SetTop(_infoWindow, InfoWindowMargin);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private void ResetText()
        {
            if (_infoWindow != null)
            {
                var iwindow = _infoWindow as IInfoWindow;
                if (iwindow != null)
                    iwindow.Reset();
            }
        }

        /// <summary>
        /// Builds the panel class that matches the DataContext and passes it the board category of
        /// the enclosing chart's view model. It returns null when the parent chart, its view model
        /// or a known DataContext type is missing.
        /// </summary>
        private UIElement CreatInfoWindow()
        {
            if (DataContext is PricePaneViewModel)
            {
                MultiPaneStockChart chart = this.TryFindParent<MultiPaneStockChart>();
                if (chart == null)
                    return null;
                StockChartViewModel chartViewModel = chart.DataContext as StockChartViewModel;
                if (chartViewModel == null)
                    return null;
                return new StockChartInfoWindow(chartViewModel.Content.BoardCategory);
            }
            else if (DataContext is RealTimePaneViewModel)
            {
                RealTimeChartControl chart = this.TryFindParent<RealTimeChartControl>();
                if (chart == null)
                    return null;
                RealTimeViewModel chartViewModel = chart.DataContext as RealTimeViewModel;
                if (chartViewModel == null)
                    return null;
                return new RealTimeChartInfoWindow(chartViewModel.Content.BoardCategory);
            }
            return null;
        }


        /// <summary>
        /// Clear removes every child of the surface, including the panel; SetModifierPoint adds the
        /// panel again on the next move.
        /// </summary>
        public override void OnMasterMouseLeave(ModifierMouseArgs e)
        {
            base.OnMasterMouseLeave(e);
            ModifierSurface.Clear();
        }
    }
}
