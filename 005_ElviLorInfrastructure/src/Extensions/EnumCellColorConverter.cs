/*
 * Shows enum cells either as their Description() text or, with a parameter starting "Color", as a
 * colour resource picked by trade direction. It only converts one way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Extensions
{
    /// <summary>
    /// 枚举转Str并着色：买/多为红色，卖/空为绿色，其它为 LightWhiteColor
    /// </summary>
    public class EnumCellColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter != null && parameter.ToString().StartsWith("Color"))
            {
                string key = "LightWhiteColor";
                // Equals on boxed enums needs the same enum type, so a plain integer never matches
                // Buy or Long.
                if (Equals(value, OrderSide.Buy) || Equals(value, PosSide.Long))
                {
                    key = "RedColor";
                }
                else if (Equals(value, OrderSide.Sell) || Equals(value, PosSide.Short))
                {
                    key = "GreenColor";
                }
                // FindResource throws if the application has no resource with that key.
                return Application.Current.FindResource(key);
            }
            Enum eValue = value as Enum;
            // Non-enum values, including null, pass through unchanged.
            return eValue != null ? eValue.Description() : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
