using System;
using System.Collections.Generic;
using System.Linq;
using SciChart.Charting.Visuals.Axes.LabelProviders;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime
{
    /// <summary>
    /// Right axis of the intraday chart: a tick shows the change against the previous price as a
    /// percentage, taken from RightAxisY (built by RealTimeCommon.CalculateAxisY, whose "0.00%" key
    /// is the previous price). The cursor label works the percentage out for any price.
    /// </summary>
    public class RealTimeChartRightAxisYLabelProvider : NumericLabelProvider
    {
        /// <summary>
        /// 价格 → 涨跌幅文字
        /// </summary>
        public Dictionary<double, string> RightAxisY { get; set; }

        /// <summary>
        /// 价格小数位
        /// </summary>
        public int DecimalPlace { get; set; }

        public override string FormatLabel(IComparable dataValue)
        {
            double value;
            if (RightAxisY != null && dataValue != null && double.TryParse(dataValue.ToString(), out value))
            {
                string text;
                if (RightAxisY.TryGetValue(Math.Round(value, DecimalPlace), out text))
                {
                    return text;
                }
                return FormatPercent(value);
            }
            return base.FormatLabel(dataValue);
        }

        public override string FormatCursorLabel(IComparable dataValue)
        {
            double value;
            if (RightAxisY != null && dataValue != null && double.TryParse(dataValue.ToString(), out value))
            {
                return FormatPercent(value);
            }
            return base.FormatCursorLabel(dataValue);
        }

        /// <summary>
        /// The change of value against the previous price, e.g. 10.5 against 10 gives "+5.00%".
        /// Without a previous price the value is shown as a number.
        /// </summary>
        private string FormatPercent(double value)
        {
            var pre = RightAxisY.Where(x => x.Value == "0.00%").Select(x => (double?)x.Key).FirstOrDefault();
            if (pre == null || Math.Abs(pre.Value) < 0.000001)
            {
                return value.ToString("F" + Math.Max(DecimalPlace, 0));
            }
            var rate = (value - pre.Value) / pre.Value * 100;
            return (rate > 0 ? "+" : rate < 0 ? "-" : string.Empty) + Math.Abs(rate).ToString("f2") + "%";
        }
    }
}
