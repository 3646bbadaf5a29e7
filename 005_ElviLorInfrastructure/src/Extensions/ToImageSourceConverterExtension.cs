/*
 * Turns a binding value into an icon image from IconRepository. As a markup extension it can be
 * written directly in XAML, where it supplies the calling thread's shared instance. The value may
 * be an IconEnum, an IIconHost, or a string naming an IconEnum member.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Utilities;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ElviLor.Infrastructure.Extensions
{
    /// <summary>
    ///图标路径转换类
    /// </summary>
    public class ToImageSourceConverterExtension : MarkupExtension, IValueConverter
    {
        [ThreadStatic]
        private static ToImageSourceConverterExtension _converter;

        public static ToImageSourceConverterExtension Converter => _converter ?? (_converter = new ToImageSourceConverterExtension());

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Converter;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IconEnum icon = IconEnum.None;
            IIconHost iconHost = value as IIconHost;
            // The checks run in order: a direct enum first, then an icon host, then a string.
            if (value is IconEnum)
            {
                icon = (IconEnum)value;
            }
            else if (iconHost != null)
            {
                icon = iconHost.Icon;
            }
            else if (value is string)
            {
                string enumStr;
                if (parameter is string)
                {
                    // A string parameter is appended as a suffix, so value "Close" with parameter
                    // "Hover" parses "CloseHover", case-insensitively.
                    enumStr = string.Format("{0}{1}", value, parameter);
                }
                else
                {
                    enumStr = string.Format("{0}", value);
                }
                Enum.TryParse(enumStr, true, out icon);
            }
            // UnsetValue makes the binding use its fallback value when no icon resolves to
            // anything other than None.
            if (icon != IconEnum.None) return IconRepository.GetIconImage(icon);
            return DependencyProperty.UnsetValue;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
