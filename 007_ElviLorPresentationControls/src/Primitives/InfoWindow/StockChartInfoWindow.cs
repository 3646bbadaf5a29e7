/*
 * Shows the values of one candlestick bar as a fixed-width, semi-transparent panel of labelled
 * text rows. The constructor builds a vertical stack of rows inside an inner styled border. It
 * adds volume, position and settlement rows only for the future category. UpdateText fills the
 * rows from a bar, and Reset puts back the bare labels with empty values. Both write to row fields
 * that the constructor creates, so it must run first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Interfaces;

namespace ElviLor.Presentation.Controls.Primitives.InfoWindow
{
    /// <summary>
    ///     K线图信息窗
    /// </summary>
    public class StockChartInfoWindow : Border, IInfoWindow
    {
        /// <summary>
        /// Each row is created once in the constructor; the last three stay null unless the
        /// category passed there is the future one.
        /// </summary>
        private readonly TextBlock _timeTextBlock;
        private readonly TextBlock _openTextBlock;
        private readonly TextBlock _lowTextBlock;
        private readonly TextBlock _highTextBlock;
        private readonly TextBlock _closeTextBlock;
        private readonly TextBlock _updownTxtBlock;
        private readonly TextBlock _updownRateTxtBlock;
        private readonly TextBlock _volumeTxtBlock;
        private readonly TextBlock _positionTxtBlock;
        private readonly TextBlock _settlementTxtBlock;

        /// <summary>
        /// Decides whether Reset clears the three future rows; it starts as the constructor's
        /// category, which also decided whether those rows exist.
        /// </summary>
        public BoardCategory Category { get; set; }

        /// <summary>
        ///     更新文本信息
        /// </summary>
        /// <param name="bar"></param>
        /// <param name="timeFormat"></param>
        /// <param name="decimalPlace">小数保留位数</param>
        public void UpdateText(BaseKLineBar bar,string timeFormat,int decimalPlace)
        {
            // Builds a fixed-point format string, so a decimalPlace of 2 gives "F2" and an Open of
            // 3.14159 is shown as 3.14; the time uses the caller's format instead.
            var format = string.Format("F{0}", decimalPlace);
            //时间
            _timeTextBlock.Text = string.Format("时间    {0}", bar.Time.ToString(timeFormat));
            //开盘
            _openTextBlock.Text = string.Format("开盘    {0}", bar.Open.ToString(format));
            //最高
            _highTextBlock.Text = string.Format("最高    {0}", bar.High.ToString(format));
            //最低
            _lowTextBlock.Text = string.Format("最低    {0}", bar.Low.ToString(format));
            //收盘
            _closeTextBlock.Text = string.Format("收盘    {0}", bar.Close.ToString(format));
            //涨跌
            _updownTxtBlock.Text = string.Format("涨跌额    {0}", bar.UpDown);
            // The change amount and change rate are written without the decimal format, and
            // WindowHelper picks their colour from the sign of each value.
            _updownTxtBlock.Foreground =
                WindowHelper.ConvertForegroundBySign(bar.UpDown);
            //涨跌幅
            _updownRateTxtBlock.Text = string.Format("涨跌幅    {0}", bar.UpDownRate);
            _updownRateTxtBlock.Foreground =
                WindowHelper.ConvertForegroundBySign(bar.UpDownRate);
            //成交量
            if (bar is FutureKLineBar)
            {
                // Future rows are written only for a FutureKLineBar; for any other bar they keep
                // whatever text they held before.
                var bar1 = bar as FutureKLineBar;
                _volumeTxtBlock.Text = string.Format("成交量    {0}", bar1.Volume);
                //持仓量
                _positionTxtBlock.Text = string.Format("持仓量    {0}", bar1.Position);
                //结算价
                _settlementTxtBlock.Text = string.Format("结算价    {0}", bar1.SettlementPrice.ToString(format));
            }
        }

        /// <summary>
        /// 重设
        /// </summary>

        public void Reset()
        {
            //时间
            _timeTextBlock.Text = string.Format("时间    {0}", "");
            //开盘
            _openTextBlock.Text = string.Format("开盘    {0}", "");
            //最高
            _highTextBlock.Text = string.Format("最高    {0}", "");
            //最低
            _lowTextBlock.Text = string.Format("最低    {0}", "");
            //收盘
            _closeTextBlock.Text = string.Format("收盘    {0}", "");
            //涨跌
            _updownTxtBlock.Text = string.Format("涨跌额    {0}", "");
            //涨跌幅
            _updownRateTxtBlock.Text = string.Format("涨跌幅    {0}", "");
            //成交量
            if (Category == BoardCategory.Future)
            {
                // The labels stay, so the panel still shows every row heading while it has no
                // values.
                _volumeTxtBlock.Text = string.Format("成交量    {0}", "");
                //持仓量
                _positionTxtBlock.Text = string.Format("持仓量    {0}", "");
                //结算价
                _settlementTxtBlock.Text = string.Format("结算价    {0}", "");
            }
        }

        public StockChartInfoWindow(BoardCategory category)
        {
            Category = category;

            //信息窗Border
            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Vertical
            };
            _timeTextBlock = CreateTextBlock();
            stackPanel.Children.Add(_timeTextBlock);
            _openTextBlock = CreateTextBlock();
            stackPanel.Children.Add(_openTextBlock);
            _highTextBlock = CreateTextBlock();
            stackPanel.Children.Add(_highTextBlock);
            _lowTextBlock = CreateTextBlock();
            stackPanel.Children.Add(_lowTextBlock);
            _closeTextBlock = CreateTextBlock();
            stackPanel.Children.Add(_closeTextBlock);
            _updownTxtBlock = CreateTextBlock();
            stackPanel.Children.Add(_updownTxtBlock);
            _updownRateTxtBlock = CreateTextBlock();
            stackPanel.Children.Add(_updownRateTxtBlock);

            // The order of adding rows fixes the display order: time, open, high, low, close,
            // change, change rate, then the future rows.
            if (category == BoardCategory.Future)
            {
                _volumeTxtBlock = CreateTextBlock();
                stackPanel.Children.Add(_volumeTxtBlock);
                _positionTxtBlock = CreateTextBlock();
                stackPanel.Children.Add(_positionTxtBlock);
                _settlementTxtBlock = CreateTextBlock();
                stackPanel.Children.Add(_settlementTxtBlock);
            }

            // The inner border carries the padding and the looked-up style, while the outer
            // control keeps a transparent background.
            _textblocksBorder = new Border
            {
                Child = stackPanel,
                Padding = new Thickness(10)
            };
            // TryFindResource returns null when the key is not found, so a missing style leaves
            // the default look instead of throwing.
            _textblocksBorder.Style = (Style)Application.Current.TryFindResource("InfoWindowBorderStyle");

            Name = "InfoWindow";
            // Mouse input passes through the panel to whatever lies beneath it.
            IsHitTestVisible = false;
            BorderThickness = new Thickness(0);
            Background =
                new SolidColorBrush(Colors.Transparent);
            CornerRadius = new CornerRadius(5);
            Opacity = 0.9;
            Width = 160;
            Child = _textblocksBorder;
        }

        /// <summary>
        /// Every row gets the same style, looked up from application resources each time a row is
        /// made.
        /// </summary>
        private TextBlock CreateTextBlock()
        {
            var txtStyle = (Style)Application.Current.TryFindResource("InfoWindowTxtBlockStyle");
            return new TextBlock()
            {
                Style = txtStyle
            };
        }

        /// <summary>
        /// Assigned in the constructor and set as the only child of this border.
        /// </summary>
        private Border _textblocksBorder;
    }
}
