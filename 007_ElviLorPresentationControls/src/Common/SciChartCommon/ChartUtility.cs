/*
 * Helpers for the SciChart stock charts. ActivatedSciChart turns off drop shadows and sets the
 * runtime license key through static SciChart members. SetCursorIsCross finds each pane's
 * SciStockChart, looks for a SimpleCursorModifier inside its ModifierGroup, shows or hides the
 * cursor, and records the choice on the trend view model. SetCurrentDateTime hit-tests the mouse
 * position against each pane's cursor modifier and passes any X date/time found to that pane's
 * view model.
 */
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Common.MarkupExtensions;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.TradeChart;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using ElviLor.Core;

namespace ElviLor.Presentation.Controls.Common.SciChartCommon
{
    public class ChartUtility
    {
        #region Const
        const string DefaultLicenseKey = "YOUR_SCICHART_LICENSE_KEY";
        #endregion

        /// <summary>
        /// 激活 SciChart
        /// </summary>
        public static void ActivatedSciChart()
        {
            EffectManager.Instance.EnableDropShadows = false;
            SciChartSurface.SetRuntimeLicenseKey(DefaultLicenseKey);
        }

        /// <summary>
        /// Returns at once on a null or empty list; panes without a SciStockChart, a ModifierGroup
        /// or a SimpleCursorModifier are skipped.
        /// </summary>
        public static void SetCursorIsCross(List<ItemPane> panes, TrendViewModel tvm,bool isShowCross = false)
        {
            if(panes == null || panes.Count == 0)
                return;

            foreach (var pane in panes)
            {
                var sicChart = Utility.FindVisualChild<SciStockChart>(pane.PaneElement);
                if (sicChart == null)
                {
                    continue;
                }

                // Only a ModifierGroup is searched, so a chart whose ChartModifier is a single
                // modifier is left unchanged.
                var group = sicChart.ChartModifier as ModifierGroup;
                if (group != null && group.ChildModifiers != null)
                {
                    var cursorModifier = group.ChildModifiers.FirstOrDefault(x => x is SimpleCursorModifier) as SimpleCursorModifier;

                    // 隐藏光标
                    if (cursorModifier != null)
                    {
                        cursorModifier.DisplayCursor(isShowCross);                        
                    }
                }
            }

            if(tvm != null)
            {
                // The flag is set even when no pane had a cursor modifier to change.
                tvm.IsShowCross = isShowCross;
            }
        }


        public static void SetCurrentDateTime(SciChartGroup group,MouseEventArgs e)
        {
            if (group == null)
            {
                return;
            }

            // The position is measured relative to the group once and reused for each pane's hit
            // test.
            var pointInGroup = e.GetPosition(group);

            foreach (var pane in group.Panes)
            {
                var sicChart = Utility.FindVisualChild<SciStockChart>(pane.PaneElement);
                if (sicChart == null)
                {
                    continue;
                }
                // Panes whose DataContext is not a BaseChartPaneViewModel are skipped.
                BaseChartPaneViewModel  dataContext = sicChart.DataContext as BaseChartPaneViewModel;
                if(dataContext == null)
                {
                    continue;
                }

                var modifier = sicChart.ChartModifier as ModifierGroup;
                if (modifier != null && modifier.ChildModifiers != null)
                {
                    var cursorModifier = modifier.ChildModifiers.FirstOrDefault(x => x is SimpleCursorModifier) as SimpleCursorModifier;
                    if (cursorModifier != null)
                    {
                       var f=cursorModifier.GetCurrentHitTestXDateTime(pointInGroup);
                        // When the hit test finds no X time, that pane's view model is not
                        // updated.
                        if (f.HasValue)
                        {
                            dataContext.SetCurrentDateTimeAxisX(f.Value);
                        }
                    }
                }
            }
        }
    }
}
