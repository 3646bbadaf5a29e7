/*
 * Shows the fields of one real-time bar as a stack of text lines inside a rounded,
 * semi-transparent border. The category passed to the constructor decides which lines exist:
 * futures add change amount and open interest, A-shares add turnover. Reset and UpdateText touch
 * those extra lines only under the same category checks, because the text blocks for the other
 * category are never created. The constructor must build the inner border before it is styled and
 * attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Interfaces;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;

namespace ElviLor.Presentation.Controls.Primitives.InfoWindow
{
    /// <summary>
    ///     分时图信息框
    /// </summary>
    public sealed class RealTimeChartInfoWindow : Border,IInfoWindow
    {
        private TextBlock _timeTb;//时间
        private TextBlock _priceTb;//价格
        private TextBlock _averageTb;//均价
        /// <summary>
        /// Created only for BoardCategory.Future; stays null for any other category.
        /// </summary>
        private TextBlock _updownTb;//涨跌额
        private TextBlock _updownRateTb;//涨跌幅
        private TextBlock _positionTb;//持仓
        private TextBlock _volumeTb;//成交量
        /// <summary>
        /// Inner border that holds the stack panel; it becomes this control's Child and carries the
        /// resource style.
        /// </summary>
        private Border _textblocksBorder;
        /// <summary>
        /// Created only for BoardCategory.AStock; stays null otherwise.
        /// </summary>
        private TextBlock _valueTb;//成交额

        public void Reset()
        {
            _timeTb.Text = string.Empty;
            _priceTb.Text = string.Empty;
            _averageTb.Text = string.Empty;
            _updownRateTb.Text = string.Empty;
            _volumeTb.Text = string.Empty;

            // Checked again because the category-specific text blocks exist only for the matching
            // category.
            if (Category == BoardCategory.Future)
            {
                _updownTb.Text = string.Empty;
                _positionTb.Text = string.Empty;
            }
            else if (Category == BoardCategory.AStock)
            {
                _valueTb.Text = string.Empty;
            }
        }

        /// <summary>
        /// 板块分类
        /// </summary>
        public BoardCategory Category { get; set; }

        /// <summary>
        /// 初始化一个<see cref="RealTimeChartInfoWindow"/>类的新实例
        /// </summary>
        public RealTimeChartInfoWindow(BoardCategory category)
        {
            // Must be set before CreateInnerBorder, which branches on Category to choose the extra
            // text blocks.
            Category = category;
            CreateInnerBorder();

            // _textblocksBorder is assigned inside CreateInnerBorder, so this line must come after
            // that call. TryFindResource returns null when the key is missing, which leaves the
            // default style.
            _textblocksBorder.Style = (Style)Application.Current.TryFindResource("InfoWindowBorderStyle");
            Background = new SolidColorBrush(Colors.Transparent);
            CornerRadius = new CornerRadius(4);
            Opacity = 0.9; //信息透明度
            MinWidth = 116;
            Child = _textblocksBorder;
        }

        private void CreateInnerBorder()
        {
            //1.内部信息TextBlocks
            _timeTb = CreateTextBlock();
            _priceTb = CreateTextBlock();
            _averageTb = CreateTextBlock();
            _updownRateTb = CreateTextBlock();
            _volumeTb = CreateTextBlock();

            //2.内部子StackPanel
            var stackPanel = new StackPanel();
            // The order of adding sets the display order from top to bottom. Category-specific
            // lines are appended below these five.
            stackPanel.Children.Add(_timeTb);
            stackPanel.Children.Add(_priceTb);
            stackPanel.Children.Add(_averageTb);
            stackPanel.Children.Add(_updownRateTb);
            stackPanel.Children.Add(_volumeTb);

            if (Category == BoardCategory.Future)
            {
                _updownTb = CreateTextBlock();
                _positionTb = CreateTextBlock();

                stackPanel.Children.Add(_updownTb);
                stackPanel.Children.Add(_positionTb);
            }
            else if (Category == BoardCategory.AStock)
            {
                _valueTb = CreateTextBlock();
                stackPanel.Children.Add(_valueTb);
            }

            //3.Border 1
            _textblocksBorder = new Border
            {
                Child = stackPanel,
                Padding = new Thickness(10)
            };
        }

        public void UpdateText(IRealTimeBar ibar, int decimalPlace, VolumeUnit volumeUnit)
        {
            _timeTb.Text = $"时间: {ibar.Time.ToString("H:mm")}";
            _priceTb.Text = $"价格: {Math.Round(ibar.Price, decimalPlace)}";
            // A missing or NaN average is shown as 0. Otherwise it is rounded like the price, e.g.
            // 3.14159 with decimalPlace 2 becomes 3.14.
            _averageTb.Text = $"均价: {(ibar.AveragePrice.HasValue && !double.IsNaN(ibar.AveragePrice.Value) ? Math.Round(ibar.AveragePrice.Value, decimalPlace):0)}";
            _updownRateTb.Text = $"涨跌幅: {ibar.UpDownRate}";
            _updownRateTb.Foreground = WindowHelper.ConvertForeground(ibar.UpDownRate);

            if (Category == BoardCategory.Future)
            {
                // If the bar is not a RealTimeBar, the change amount, open interest and volume
                // lines keep their previous text.
                if (ibar is RealTimeBar)
                {
                    var realtimeBar = (RealTimeBar)ibar;
                    _updownTb.Text = $"涨跌额: {realtimeBar.UpDown}";
                    _updownTb.Foreground = WindowHelper.ConvertForeground(realtimeBar.UpDown);
                    _positionTb.Text = $"持仓: {realtimeBar.Position}";
                    _volumeTb.Text = $"成交量: {ibar.Volume}手";
                }
            }
            else if (Category == BoardCategory.AStock)
            {
                if (ibar is AStockRealTimeBar)
                {
                    var realtimeBar = (AStockRealTimeBar)ibar;

                    switch (volumeUnit)
                    {
                        // For VolumeUnit.One the volume line is not written, so it keeps whatever
                        // text it already had.
                        case VolumeUnit.One:
                            break;
                        case VolumeUnit.Hand:
                            _volumeTb.Text = $"成交量: {ibar.Volume}手";
                            break;
                        case VolumeUnit.TenThousand:
                        case VolumeUnit.Billion:
                            // The unit's description is placed between the volume number and the
                            // hand suffix.
                            var unit = volumeUnit.Description();
                            _volumeTb.Text = $"成交量: {ibar.Volume}{unit}手";
                            break;
                    }

                    // Turnover is scaled to 亿 above 100,000,000 and to 万 above 10,000, with two
                    // decimals. For example, 300,000,000 shows as 3亿 and 50,000 as 5万. A value of
                    // exactly 100,000,000 falls into the 万 branch.
                    if (realtimeBar.Value > 100000000)
                    {
                        _valueTb.Text = $"成交额: {Math.Round(realtimeBar.Value / 100000000, 2)}亿";
                    }
                    else if (realtimeBar.Value > 10000)
                    {
                        _valueTb.Text = $"成交额: {Math.Round(realtimeBar.Value / 10000, 2)}万";
                    }
                    else
                    {
                        _valueTb.Text = $"成交额: {realtimeBar.Value}";
                    }
                    // Price and average are both colored by comparing the current price with the
                    // previous close, not by the average itself.
                    _priceTb.Foreground = WindowHelper.ConvertForeground(realtimeBar.Price, realtimeBar.PreClose);
                    _averageTb.Foreground= WindowHelper.ConvertForeground(realtimeBar.Price, realtimeBar.PreClose);
                }
            }
        }

        /// <summary>
        /// Looks up the shared text style from application resources on each call. If the style is
        /// not found, the block keeps the default TextBlock style.
        /// </summary>
        private TextBlock CreateTextBlock()
        {
            Style txtStyle = (Style)Application.Current.TryFindResource("InfoWindowTxtBlockStyle");
            return new TextBlock
            {
                Style = txtStyle
            };
        }
    }
}
