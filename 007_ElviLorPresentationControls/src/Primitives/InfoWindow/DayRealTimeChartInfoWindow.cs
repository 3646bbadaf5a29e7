/*
 * Builds a hover panel for an intraday chart: seven styled text blocks stacked in a padded inner
 * border, each showing one labelled value of a bar. Reset blanks all seven, and UpdateText fills
 * them from strings the caller has already formatted, adding a label before each value and a unit
 * after the volume. The text style and the inner border style come from application resources by
 * key, so the look follows the loaded theme.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Interfaces;

namespace ElviLor.Presentation.Controls.Primitives.InfoWindow
{
    /// <summary>
    ///     日内分时图信息框
    /// </summary>
    public sealed class DayRealTimeChartInfoWindow : Border, IInfoWindow
    {
        private readonly TextBlock _timeTb;//时间
        private readonly TextBlock _priceTb;//价格
        private readonly TextBlock _averageTb;//均价
        private readonly TextBlock _updownTb;//涨跌额
        private readonly TextBlock _updownRateTb;//涨跌幅
        private readonly TextBlock _positionTb;//持仓
        private readonly TextBlock _volumeTb;//成交量

        /// <summary>
        /// 初始化一个<see cref="DayRealTimeChartInfoWindow"/>类的新实例
        /// </summary>
        public DayRealTimeChartInfoWindow()
        {
            // Each block gets its style from CreateTextBlock; the order in which they are added to
            // the stack panel below is the top-to-bottom order of the lines.
            _timeTb = CreateTextBlock();
            _priceTb = CreateTextBlock();
            _averageTb = CreateTextBlock();
            _updownTb = CreateTextBlock();
            _updownRateTb = CreateTextBlock();
            _positionTb = CreateTextBlock();
            _volumeTb = CreateTextBlock();

            var stackPanel = new StackPanel();
            stackPanel.Children.Add(_timeTb);
            stackPanel.Children.Add(_priceTb);
            stackPanel.Children.Add(_averageTb);
            stackPanel.Children.Add(_updownTb);
            stackPanel.Children.Add(_updownRateTb);
            stackPanel.Children.Add(_positionTb);
            stackPanel.Children.Add(_volumeTb);

            // The same look as RealTimeChartInfoWindow.
            var textblocksBorder = new Border
            {
                Child = stackPanel,
                Padding = new Thickness(10),
                Style = (Style)Application.Current.TryFindResource("InfoWindowBorderStyle")
            };
            // The outer border is a transparent, rounded frame; Opacity 0.9 lets the chart show
            // faintly through the whole panel, and MinWidth keeps it from shrinking to its
            // shortest line.
            Background = new SolidColorBrush(Colors.Transparent);
            CornerRadius = new CornerRadius(4);
            Opacity = 0.9; //信息透明度
            MinWidth = 116;
            Child = textblocksBorder;
        }

        public void Reset()
        {
            // Blanking keeps the up/down foregrounds from the last UpdateText; the next UpdateText
            // sets them anew.
            _timeTb.Text = string.Empty;
            _priceTb.Text = string.Empty;
            _averageTb.Text = string.Empty;
            _updownTb.Text = string.Empty;
            _updownRateTb.Text = string.Empty;
            _positionTb.Text = string.Empty;
            _volumeTb.Text = string.Empty;
        }

        /// <summary>
        /// Shows one bar's values, already formatted by the caller; the up/down values are
        /// coloured by their sign.
        /// </summary>
        public void UpdateText(string time, string price, string avg, string upDown, string upDownRate, string position, string volume)
        {
            _timeTb.Text = $"时间: {time}";
            _priceTb.Text = $"价格: {price}";
            _averageTb.Text = $"均价: {avg}";
            _updownTb.Text = $"涨跌额: {upDown}";
            // The colour is chosen from the raw value text, not from the labelled text.
            _updownTb.Foreground = WindowHelper.ConvertForeground(upDown);
            _updownRateTb.Text = $"涨跌幅: {upDownRate}";
            _updownRateTb.Foreground = WindowHelper.ConvertForeground(upDownRate);
            _positionTb.Text = $"持仓: {position}";
            _volumeTb.Text = $"成交量: {volume}手";
        }

        private static TextBlock CreateTextBlock()
        {
            // TryFindResource gives null when the key is not in the application resources, and the
            // block then keeps the default TextBlock look.
            return new TextBlock
            {
                Style = (Style)Application.Current.TryFindResource("InfoWindowTxtBlockStyle")
            };
        }
    }
}
