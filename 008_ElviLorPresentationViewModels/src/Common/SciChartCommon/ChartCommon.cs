/*
 * Computes y-axis tick positions and their labels for charts, builds a dashed vertical divider
 * annotation, and builds numeric format strings. Both axis methods pad the data range by a
 * twentieth above and below, then place intervalCount evenly spaced ticks between the padded top
 * and bottom. Results are keyed by value, so ticks that round to the same number appear once.
 * CalculateAxisY clamps the bottom at zero and CalculateVolumeAxisY does not.
 */
using System;
using SciChart.Charting.Visuals.Annotations;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows;

namespace ElviLor.Presentation.ViewModels.Common.SciChartCommon
{
    public class ChartCommon
    {
        /// <summary>
        /// 纵轴所返回的坐标和文本
        /// </summary>
        public static Dictionary<double, string> CalculateAxisY(double minValue, double maxValue, int decimalPlace, int intervalCount = 3)
        {
            var ret = new Dictionary<double, string>();

            // The padding is the range divided by 20; if that rounds to zero, the whole range is
            // used. For example, min 10, max 30 and 2 decimals give unit 1, top 31, bottom 9, step
            // 5.5, ticks 25.5, 20, 14.5 and a baseline of 9.
            double unit = Math.Round((maxValue - minValue) / DeltaMargin, decimalPlace);
            if (unit == 0)
            {
                unit = Math.Round(maxValue - minValue, decimalPlace);
            }
            // When min equals max, the unit stays 0. Top and bottom then coincide and the
            // duplicate checks leave a single entry.
            var yTopValue = maxValue + unit;


            // Labels use the default double ToString, not decimalPlace formatting.
            ret.Add(yTopValue, yTopValue.ToString());
            //y轴的下限
            var minYValue = minValue - unit;
            // For example, min 0.5 with unit 1 gives -0.5, which is clamped to 0.
            if (minYValue <= 0)
            {
                minYValue = 0;
            }

            // The padded span is split into intervalCount+1 steps, so intervalCount inner ticks
            // sit between top and bottom.
            var realUnit = Math.Round((yTopValue - minYValue) / (intervalCount + 1), decimalPlace);

            if (intervalCount == 1)
            {
                var middleYValue = Math.Round(yTopValue - realUnit, decimalPlace);
                if (!ret.ContainsKey(middleYValue))
                {
                    ret.Add(middleYValue, middleYValue.ToString());
                }
            }
            else
            {
                for (var i= 1; i <= intervalCount; i++)
                {
                    var middleYValue = Math.Round(yTopValue - i * realUnit, decimalPlace);
                    if (!ret.ContainsKey(middleYValue))
                    {
                        ret.Add(middleYValue, middleYValue.ToString());
                    }
                }
            }
            

            //基线
            if (!ret.ContainsKey(minYValue))
            {
                ret.Add(minYValue, minYValue.ToString());
            }

            return ret;
        }

        //加上适当的空间增加视觉美感
        private const double DeltaMargin = 20; 

        /// <summary>
        /// Same as CalculateAxisY, but the bottom is not clamped. For example, min 0 and max 100
        /// give unit 5 and a bottom of -5.
        /// </summary>
        public static Dictionary<double, string> CalculateVolumeAxisY(double minValue, double maxValue, int decimalPlace, int intervalCount = 3)
        {
            var ret = new Dictionary<double, string>();

            double unit = Math.Round((maxValue - minValue) / DeltaMargin, decimalPlace);
            if (unit == 0)
            {
                unit = Math.Round(maxValue - minValue, decimalPlace);
            }
            var yTopValue = maxValue + unit;
            
            ret.Add(yTopValue, yTopValue.ToString());

            //y轴的下限
            var minYValue = minValue - unit;

            var realUnit = Math.Round((yTopValue - minYValue) / (intervalCount + 1), decimalPlace);
            if (intervalCount == 1)
            {
                var middleYValue = Math.Round(yTopValue - realUnit , decimalPlace);
                if (!ret.ContainsKey(middleYValue))
                {
                    ret.Add(middleYValue, middleYValue.ToString());
                }
            }
            else
            {
                for (var i = 1; i <= intervalCount; i++)
                {
                    var middleYValue = Math.Round(yTopValue - i * realUnit, decimalPlace);
                    if (!ret.ContainsKey(middleYValue))
                    {
                        ret.Add(middleYValue, middleYValue.ToString());
                    }
                }
            }
            

            if (!ret.ContainsKey(minYValue))
            {
                ret.Add(minYValue, minYValue.ToString());
            }

            return ret;
        }

        /// <summary>
        /// 分割线
        /// </summary>
        public static VerticalLineAnnotation GetDividerLineAnnotation(int x1)
        {
            // A one-pixel line dashed 2 on, 2 off, with its brush looked up by key in the
            // application resources.
            var dividerLineAnnotation = new VerticalLineAnnotation()
            {
                StrokeThickness = 1,
                StrokeDashArray = new DoubleCollection(new double[] { 2, 2 }),
                Stroke = (SolidColorBrush)Application.Current.TryFindResource("RealTimeDealLineColor"),
                X1 = x1
            };

            return dividerLineAnnotation;
        }
                
        /// <summary>
        /// Builds "0" followed by a point and decimalPalce zeros. For example, 3 pads "0." to
        /// length 5, giving "0.000", and 0 gives "0".
        /// </summary>
        public static string GetDoubleFormat(int decimalPalce)
        {
            var ret = "0";
            if (decimalPalce != 0)
            {
                ret += ".";
                ret = ret.PadRight(decimalPalce + 2, '0');
            }
            return ret;

        }
    }
}
