/*
 * Supplies the styling pieces for basis and spread sub-charts. The palette provider colors each
 * point by the sign of a value held in its own list. The Y-axis label provider rounds values and
 * either replaces them with a volume-unit text or appends it. The palette's list must be filled
 * through AddOrUpdate in the same order as the chart points, because drawing looks values up by
 * the point index SciChart passes in.
 */
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Charting.Visuals.PaletteProviders;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage
{
    /// <summary>
    /// 基础调色板：用于基差、价差子图的调色板渲染
    /// </summary>
    public class ArbitrageBasicPaletteProvier : DependencyObject, IFillPaletteProvider, IStrokePaletteProvider
    {
        /// <summary>
        /// 集合单位指标值
        /// </summary>
        private readonly List<double> values = new List<double>();

        /// <summary>
        /// 渲染系列
        /// </summary>
        /// <param name="series"></param>
        public void OnBeginSeriesDraw(IRenderableSeries series)
        {
        }

        /// <summary>
        /// 渲染多头/空头
        /// </summary>
        public Brush OverrideFillBrush(IRenderableSeries rSeries, int index, IPointMetadata metadata)
        {
            // Each point's brush comes from values[index]. An empty list returns null, so that
            // point gets no fill override. An index past the list's end throws, is logged in the
            // catch and also yields null.
            try
            {
                if (values.Count <= 0)
                {
                    return null;
                }

                // Zero falls into the red branch: for example, -0.5 gives green, while 0 and 0.5
                // give red.
                var value = values[index];
                //如果是负数选择多头（绿色）
                if (value < 0)
                {
                    // Brushes are looked up in the application resources on every call, so
                    // whatever those keys hold at draw time is used.
                    var color = Application.Current.TryFindResource("TimeLineVolGreenColor") as SolidColorBrush;
                    return color;
                }

                var redColor = Application.Current.TryFindResource("TimeLineVolRedColor") as SolidColorBrush;
                return redColor;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 渲染多头/空头
        /// </summary>
        /// <param name="rSeries"></param>
        /// <param name="index"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public Color? OverrideStrokeColor(IRenderableSeries rSeries, int index, IPointMetadata metadata)
        {
            // Mirrors OverrideFillBrush so a point's stroke and fill share one color; it returns
            // the brush's Color, and any failure during lookup ends in the catch and returns null.
            try
            {
                if (values.Count <= 0)
                {
                    return null;
                }

                var value = values[index];
                //如果是负数选择多头（绿色）
                if (value < 0)
                {
                    var color = Application.Current.TryFindResource("TimeLineVolGreenColor") as SolidColorBrush;
                    return color.Color;
                }

                var redColor = Application.Current.TryFindResource("TimeLineVolRedColor") as SolidColorBrush;
                return redColor.Color;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 添加指标值
        /// </summary>
        /// <param name="value"></param>
        public void AddOrUpdate(double value)
        {
            // Only appends, so the n-th call supplies the sign for point n. Indexes stay aligned
            // with the series only while values are added in the same order as its points.
            values.Add(value);
        }
    }

    /// <summary>
    /// 基差、价差Y轴标签格式化类
    /// </summary>
    public class BasicYLabelProvider : NumericLabelProvider
    {
        /// <summary>
        /// Only TenThousand and Billion get the unit treatment in the label methods; every other
        /// unit goes straight to rounding.
        /// </summary>
        public VolumeUnit VolumeUnit { get; set; }

        /// <summary>
        /// 小数点后保留位数
        /// </summary>
        public int DecimalPlace { get; set; }

        public BasicYLabelProvider(VolumeUnit volumeUnit, int decimalPlace)
        {
            VolumeUnit = volumeUnit;
            DecimalPlace = decimalPlace;
        }

        /// <summary>
        /// For axis labels with TenThousand or Billion, a tick whose value rounds to 0.00 shows
        /// only the unit's Description() text; for example, 0.004 is shown as that text. Every
        /// other value is rounded to DecimalPlace and then formatted by the base provider.
        /// </summary>
        public override string FormatLabel(IComparable dataValue)
        {
            if (dataValue != null)
            {
                switch (VolumeUnit)
                {
                    case VolumeUnit.TenThousand:
                    case VolumeUnit.Billion:
                        double dvalue;
                        if (double.TryParse(dataValue.ToString(), out dvalue))
                        {
                            if (Math.Round(dvalue, 2) == 0)
                            {
                                return VolumeUnit.Description();
                            }
                        }
                        break;
                }

                // The value must convert to double here; with DecimalPlace 2, 3.14159 becomes 3.14
                // before the base formats it.
                dataValue = Math.Round(Convert.ToDouble(dataValue), DecimalPlace);
            }
            return base.FormatLabel(dataValue);
        }

        /// <summary>
        /// For cursor labels with TenThousand or Billion, a value that rounds to a non-zero
        /// two-decimal number is shown with the unit text appended; for example, 12.346 becomes
        /// 12.35 followed by Description(). A value that rounds to zero, and every other unit,
        /// falls through to rounding to DecimalPlace.
        /// </summary>
        public override string FormatCursorLabel(IComparable dataValue)
        {
            if (dataValue != null)
            {
                switch (VolumeUnit)
                {
                    case VolumeUnit.TenThousand:
                    case VolumeUnit.Billion:
                        double dvalue;
                        if (double.TryParse(dataValue.ToString(), out dvalue))
                        {
                            dvalue = Math.Round(dvalue, 2);
                            if (dvalue != 0)
                            {
                                return dvalue + VolumeUnit.Description();
                            }
                        }
                        break;
                }

                dataValue = Math.Round(Convert.ToDouble(dataValue), DecimalPlace);
            }


            // The fallback goes through the base axis-label formatting, the same path FormatLabel
            // ends on.
            return base.FormatLabel(dataValue);
        }
    }
}
