using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace ElviLor.Presentation.Controls.Converters
{
    /// <summary>
    /// 持仓线标签：Tag 为 "小数位数||open:价;lots:手;profit:盈亏"，
    /// 去掉小数位数前缀，开仓价和盈亏按该位数显示
    /// </summary>
    public class PositionLineLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            int index = text == null ? -1 : text.IndexOf("||", StringComparison.Ordinal);
            int decimalPlace;
            if (index < 0 || !int.TryParse(text.Substring(0, index), out decimalPlace))
            {
                return value;
            }

            return string.Join(" ", text.Substring(index + 2).Split(';').Select(part =>
            {
                var pair = part.Split(':');
                double number;
                return pair.Length == 2 && pair[0] != "lots" && double.TryParse(pair[1], out number)
                    ? pair[0] + ":" + number.ToString("F" + decimalPlace)
                    : part;
            }));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
