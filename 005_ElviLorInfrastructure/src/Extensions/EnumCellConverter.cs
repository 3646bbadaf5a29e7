/*
 * Shows enum values as their Description text in WPF bindings. A converter parameter starting with
 * "Color" returns a shared brush resource instead. Conversion is one-way.
 */
using ElviLor.Infrastructure.Interfaces;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ElviLor.Infrastructure.Extensions
{
    /// <summary>
    /// 枚举转Str转换器
    /// </summary>
    public class EnumCellConverter : IValueConverter
    {
        /// <summary>
        /// ThreadStatic gives each thread its own instance; the Converter getter creates it on a
        /// thread's first read.
        /// </summary>
        [ThreadStatic]
        private static EnumCellConverter _converter;

        public static EnumCellConverter Converter => _converter ?? (_converter = new EnumCellConverter());

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter != null)
            {
                // The "Color" check comes first and ignores the value entirely; FindResource
                // throws if LightWhiteColor is not found in the application resources.
                if (parameter.ToString().StartsWith("Color"))
                {
                    return Application.Current.FindResource("LightWhiteColor");
                }
                else if (parameter.ToString().StartsWith("Text"))
                {
                    Enum eValue = value as Enum;
                    if (eValue != null)
                    {
                        return eValue.Description();
                    }
                }
            }
            // Reached with no parameter, with any other parameter, or with "Text" and a non-enum
            // value; non-enum values and null pass through unchanged.
            if (value != null)
            {
                Enum eValue = value as Enum;
                if (eValue != null)
                    return eValue.Description();
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
