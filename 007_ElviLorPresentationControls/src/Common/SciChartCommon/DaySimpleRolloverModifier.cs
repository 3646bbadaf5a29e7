/*
 * Shows a floating info panel on an intraday day chart while the mouse moves. The panel holds the
 * time, price, average price, change, change rate, position and volume of the bar under the
 * cursor. On each move the panel is created if needed and its text is cleared. Every renderable
 * series is hit-tested, and the first result's X value is matched by time against the grandparent
 * view model's Bars. SetPosition keeps the panel in a top corner and swaps sides when the cursor
 * is over it. The panel is removed when the modifier is disabled or the cursor leaves the data
 * bounds.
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

using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime;
using ElviLor.Presentation.Controls.Primitives.InfoWindow;
using ElviLor.Infrastructure.Interfaces;

using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using MahApps.Metro.Controls;

namespace ElviLor.Presentation.Controls.Common.SciChartCommon
{
    /// <summary>
    /// 日线图 十字 実時間图表  类：在最上面，显示 时间，价格，均价，涨跌，涨跌幅，现手，买卖点  等
    /// </summary>
    public class DaySimpleRolloverModifier : ChartModifierBase
    {

        /// <summary>
        /// 弹出菜单和边际距离
        /// </summary>
        private const double InfoWindowMargin = 5;
        /// <summary>
        /// Created on the first mouse move and then reused; later moves only add it to or remove it
        /// from ModifierSurface.
        /// </summary>
        private UIElement _infoWindow;
        private UIElement _axixXLabel;



        /// <summary>
        /// When disabled, the panel is taken off the surface so it does not stay visible; the
        /// Contains check skips removal when it is not there.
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

            // Nothing is shown unless the DataContext is a RealTimePaneViewModel, and that case
            // returns before the panel is even created.
            RealTimePaneViewModel viewModel = DataContext as RealTimePaneViewModel;
            if (viewModel == null) return;

            if (_infoWindow == null)
            {
                _infoWindow = CreatInfoWindow();
            }

            if (_axixXLabel == null)
            {
                _axixXLabel = new AxisXCursorLabel();
            }

            // Clearing first means a move that finds no matching bar never leaves the previous
            // bar's values on screen.
            ResetText();

            // Produces one hit result per series, but only the first one is read below.
            HitTestInfo[] hitTestData = ParentSurface.RenderableSeries.Select(x => x.VerticalSliceHitTest(point)).ToArray();

            // With no renderable series, the method returns before the panel is added to the
            // surface.
            if (hitTestData.Length < 1)
                return;

            if (!ModifierSurface.Children.Contains(_infoWindow))
            {
                ModifierSurface.Children.Add(_infoWindow);
            }

            SetPosition(point);

            if (hitTestData[0].IsWithinDataBounds)
            {
                Func<IRealTimeBar, bool> GetItem = null;

                // The X axis carries times, so the boxed X value of the first hit is converted to
                // a DateTime for the bar lookup.
                DateTime currentTime = Convert.ToDateTime(hitTestData[0].XValue);

                BaseRealTimeViewModel realTimeViewModel = viewModel.ParentViewModel.ParentViewModel;

                // Without current data the precision stays 0, so a price of 12.3 is shown as "12".
                var decimalPlace = 0;
                if (realTimeViewModel.CurrentRealTimeData != null)
                {
                    decimalPlace = realTimeViewModel.CurrentRealTimeData.DecimalPlace;
                }
                if (realTimeViewModel.Bars != null)
                {
                    var allItems = realTimeViewModel.Bars;

                    if (GetItem == null)
                        GetItem = (x => x.Time == currentTime);

                    // Matches on exact Time equality. An item that is not a RealTimeBar, or no
                    // match at all, gives null and resets the panel.
                    RealTimeBar realTimeBar = allItems.FirstOrDefault(GetItem) as RealTimeBar;

                    var infoWindow = _infoWindow as DayRealTimeChartInfoWindow;
                    if (infoWindow != null)
                    {
                        if (realTimeBar != null)
                        {
                            // "H:mm" shows the hour without a leading zero, so 9:05 stays "9:05".
                            var datatimeText = realTimeBar.Time.ToString("H:mm");
                            // With decimalPlace 2 the format is "f2", so 12.3 becomes "12.30".
                            var priceText = realTimeBar.Price.ToString(string.Format("f{0}", decimalPlace));
                            var volumeText = realTimeBar.Volume.ToString();

                            var upDown = realTimeBar.UpDown;
                            var upDownRate = realTimeBar.UpDownRate;

                            var position = realTimeBar.Position.ToString();
                            // A missing or NaN average price is shown as an empty string instead
                            // of "NaN".
                            string avgText = (!realTimeBar.AveragePrice.HasValue || (double.IsNaN((double)realTimeBar.AveragePrice.Value))) ? "" :       //均价为NaN或者
                                   ((double)realTimeBar.AveragePrice).ToString(string.Format("f{0}", decimalPlace));

                            infoWindow.UpdateText(datatimeText, priceText, avgText, upDown, upDownRate, position, volumeText);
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


        /// <summary>
        /// Keeps the panel at the top margin and moves it to the other top corner when the cursor
        /// is over it. Any exception is logged and not rethrown.
        /// </summary>
        void SetPosition(Point mousePoint)
        {
            try
            {
                double infoWindowLeft = Convert.ToDouble(_infoWindow.GetValue(Canvas.LeftProperty));
                double infoWindowTop = Convert.ToDouble(_infoWindow.GetValue(Canvas.TopProperty));

                // Canvas.Left/Top are NaN until first set, so the first call places the panel at
                // the left margin (5, 5).
                if (double.IsNaN(infoWindowLeft) || double.IsNaN(infoWindowTop))
                {
                    Canvas.SetLeft(_infoWindow, InfoWindowMargin);
                    Canvas.SetTop(_infoWindow, InfoWindowMargin);
                }

                infoWindowLeft = Convert.ToDouble(_infoWindow.GetValue(Canvas.LeftProperty));

                double parentWidth = ModifierSurface.ActualWidth;

                // ActualWidth is 0 before the first layout pass, so the overlap test cannot match
                // on that first call.
                double infoWindowWidth = Convert.ToDouble(_infoWindow.GetValue(FrameworkElement.ActualWidthProperty));

                // Only the horizontal position is tested: the cursor is over the panel when its X
                // lies strictly between the panel's left and right edges.
                if (mousePoint.X > infoWindowLeft && mousePoint.X < (infoWindowLeft + infoWindowWidth))//阴影遮挡
                {
                    if (infoWindowLeft == InfoWindowMargin)
                    {
                        // For example, with a parent width of 800 and a panel width of 200, the
                        // panel moves to left 595, which leaves a 5-pixel right margin.
                        Canvas.SetLeft(_infoWindow, parentWidth - infoWindowWidth - InfoWindowMargin);
                        Canvas.SetTop(_infoWindow, InfoWindowMargin);
                    }
                    else
                    {
                        Canvas.SetLeft(_infoWindow, InfoWindowMargin);
                        Canvas.SetTop(_infoWindow, InfoWindowMargin);
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }


        /// <summary>
        /// Only panels that implement IInfoWindow are reset; any other element is left as it is.
        /// </summary>
        private void ResetText()
        {
            if (_infoWindow != null)
            {
                var iwindow = _infoWindow as IInfoWindow;
                if (iwindow != null)
                    iwindow.Reset();
            }
        }

        private UIElement CreatInfoWindow()
        {
            return new DayRealTimeChartInfoWindow();
        }


        /// <summary>
        /// Clear empties the whole modifier surface, panel included, so the next move adds the
        /// panel again because Contains returns false.
        /// </summary>
        public override void OnMasterMouseLeave(ModifierMouseArgs e)
        {
            base.OnMasterMouseLeave(e);
            ModifierSurface.Clear();
        }
    }
}
