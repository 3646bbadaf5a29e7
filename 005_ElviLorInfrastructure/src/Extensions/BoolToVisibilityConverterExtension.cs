/*
 * Converts bool to Visibility and back for WPF bindings, with options read from the converter
 * parameter. As a markup extension it can be used inline in XAML, where ProvideValue returns a
 * shared converter instead of the extension object itself.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ElviLor.Infrastructure.Extensions
{
    /// <summary>
    /// bool 与 Visibility 互转；参数为 BoolToVisibilityEnums：Revert 反转，InvisibleHidden 用 Hidden 代替 Collapsed
    /// </summary>
    public class BoolToVisibilityConverterExtension : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// ThreadStatic gives every thread its own cached converter, which Converter creates on
        /// first use on that thread.
        /// </summary>
        [ThreadStatic]
        private static BoolToVisibilityConverterExtension _converter;

        public static BoolToVisibilityConverterExtension Converter => _converter ?? (_converter = new BoolToVisibilityConverterExtension());

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Converter;
        }

        private static BoolToVisibilityEnums GetOptions(object parameter)
        {
            if (parameter is BoolToVisibilityEnums)
            {
                return (BoolToVisibilityEnums)parameter;
            }
            BoolToVisibilityEnums options;
            // Strings such as "revert" parse case-insensitively, and a comma list like "Revert,
            // InvisibleHidden" combines both flags. Anything else, or null, means no options.
            if (parameter != null && Enum.TryParse(parameter.ToString(), true, out options))
            {
                return options;
            }
            return BoolToVisibilityEnums.None;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var options = GetOptions(parameter);
            // Null or non-bool values count as false. Example: true with "Revert,InvisibleHidden"
            // flips to false and returns Hidden.
            bool visible = value is bool && (bool)value;
            if ((options & BoolToVisibilityEnums.Revert) != 0)
            {
                visible = !visible;
            }
            if (visible)
            {
                return Visibility.Visible;
            }
            return (options & BoolToVisibilityEnums.InvisibleHidden) != 0 ? Visibility.Hidden : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both map to false; the InvisibleHidden option is ignored on the
            // way back.
            bool visible = value is Visibility && (Visibility)value == Visibility.Visible;
            if ((GetOptions(parameter) & BoolToVisibilityEnums.Revert) != 0)
            {
                visible = !visible;
            }
            return visible;
        }
    }
}
