/*
 * Formats volume-axis tick labels and cursor labels for a chart whose volumes are scaled by a
 * VolumeUnit. For the TenThousand and Billion units, a tick near zero shows the unit's
 * Description() text instead of a number, and cursor labels get that text appended. Every other
 * unit, and any null value, falls back to NumericLabelProvider's formatting.
 */
using System;
using System.ComponentModel;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.SciData;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Charting.Visuals.RenderableSeries;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime
{
    public class VolumeLabelProvider : NumericLabelProvider
    {
        #region 属性
        /// <summary>
        /// Settable after construction; each call to FormatLabel or FormatCursorLabel reads the
        /// current value.
        /// </summary>
        public VolumeUnit VolumeUnit { get; set; }
        #endregion

        #region 构造
        public VolumeLabelProvider(VolumeUnit volumeUnit)
        {
            VolumeUnit = volumeUnit;
        }

        #endregion

        #region 方法

        public override string FormatLabel(IComparable dataValue)
        {
            if (dataValue != null)
            {
                switch (VolumeUnit)
                {
                    case VolumeUnit.TenThousand:
                    case VolumeUnit.Billion:
                        double x;
                        if (double.TryParse(dataValue.ToString(), out x))
                        {
                            // Rounding to 2 decimals first means any value below 0.005 in
                            // magnitude counts as zero: 0.004 becomes 0.00 and is labelled with
                            // the unit text alone, while 0.006 becomes 0.01 and gets base
                            // formatting. A string that does not parse also goes to base
                            // formatting.
                            if (Math.Abs(Math.Round(x, 2)) < 0.0001)
                            {
                                return VolumeUnit.Description();
                            }
                        }
                        break;
                }
            }

            return base.FormatLabel(dataValue);
        }

        public override string FormatCursorLabel(IComparable dataValue)
        {
            if (dataValue != null)
            {
                switch (VolumeUnit)
                {
                    case VolumeUnit.TenThousand:
                    case VolumeUnit.Billion:
                        double x;
                        // A value that does not parse leaves x at 0, so it is labelled as 0
                        // followed by the unit text.
                        if (double.TryParse(dataValue.ToString(), out x))
                            x = Math.Round(x, 2);
                        // Only a rounded value of exactly 0.01 or -0.01 skips the suffix and goes
                        // to base formatting; 12.345, for example, rounds to 12.35 and becomes
                        // 12.35 followed by the unit's Description() text.
                        if (Math.Abs(x) != 0.01)
                        {
                            return x + VolumeUnit.Description();
                        }
                        break;
                }
            }

            return base.FormatLabel(dataValue);
        }

        #endregion
    }
}
