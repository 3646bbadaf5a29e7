/*
 * Decides whether a TextBlock's text is wider than the block by measuring the text with the
 * block's own font family, style, weight, stretch, size and flow direction. It returns Visible
 * when that measured width exceeds the block's ActualWidth, and Collapsed otherwise or when no
 * value is given, so a tooltip can be shown only when the text overflows.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace ElviLor.Presentation.Controls.Converters
{
    /// <summary>
    /// 判断TextBlock是否超出可现实范围。
    /// 超出返回Visible。 默认值是Collapsed
    /// </summary>
    public class ToolTipVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            // The value must be the TextBlock itself and not its text; any other type makes this
            // cast throw InvalidCastException.
            TextBlock textblock = (TextBlock)value;

            var b = IsTextTrimmed(textblock);
            if (b)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private bool IsTextTrimmed(TextBlock textBlock)
        {
            Typeface typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            //模拟TextBlock的Text渲染创建一个FormattedText对象
            FormattedText formattedText = new FormattedText(textBlock.Text, Thread.CurrentThread.CurrentCulture, textBlock.FlowDirection, typeface, textBlock.FontSize, textBlock.Foreground);

            //比较格式化文本是否宽于TextBlock的可显示宽度，超出显示ToolTip
            var isTextTrimmed = formattedText.Width > textBlock.ActualWidth;
            // ActualWidth is 0 before the block is laid out, so at that point any text with a
            // positive measured width counts as overflowing.
            return isTextTrimmed;
        }
    }
}
