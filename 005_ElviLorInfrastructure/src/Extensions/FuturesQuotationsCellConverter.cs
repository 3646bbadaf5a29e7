/*
 * Formats futures quote cells for WPF bindings in two modes chosen by the converter parameter.
 * "Color" gives a brush from the value's up/down/flat state; other parameters give the value's
 * Description. A null value with a parameter falls back to the white brush or "--". With no
 * parameter, the value is returned as is.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ElviLor.Infrastructure.Extensions
{
    using Enums;
    using Interfaces;

    /// <summary>
    /// 期货行情有-与color的两不个convert
    /// </summary>
    public class FuturesQuotationsCellConverter : IValueConverter
    {
        [ThreadStatic]
        private static FuturesQuotationsCellConverter _converter;

        public static FuturesQuotationsCellConverter Converter => _converter ?? (_converter = new FuturesQuotationsCellConverter());

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This null branch matches any parameter starting with "Color", while the non-null
            // branch below needs exactly "Color". A parameter like "ColorX" therefore gives a
            // brush only when the value is null.
            if (value == null && parameter != null)
            {
                if (parameter.ToString().StartsWith("Color"))
                {
                    return Application.Current.FindResource("FontWhiteColor");
                }
                else
                {
                    return "--";
                }
            }
            else
            {
                if (value != null && parameter != null)
                {
                    string pstr = parameter.ToString();
                    if (pstr == "Color")
                    {
                        IDynamicColor dcValue = value as IDynamicColor;
                        if (dcValue != null)
                        {
                            SolidColorBrush scb = null;
                            // Up maps to RedColor, Down to GreenColor and Flat to FontWhiteColor;
                            // any other state falls through to the white default below.
                            switch (dcValue.QuotaColor)
                            {
                                case QuotaColorEnum.Up:
                                    scb = (SolidColorBrush)Application.Current.FindResource("RedColor");
                                    break;
                                case QuotaColorEnum.Down:
                                    scb = (SolidColorBrush)Application.Current.FindResource("GreenColor");
                                    break;
                                case QuotaColorEnum.Flat:
                                    scb = (SolidColorBrush)Application.Current.FindResource("FontWhiteColor");
                                    break;
                                default:
                                    break;
                            }
                            return scb ?? (SolidColorBrush)Application.Current.FindResource("FontWhiteColor");
                        }
                        else
                        {
                            // A non-null value in color mode that is not an IDynamicColor still
                            // gets the white brush.
                            return Application.Current.FindResource("FontWhiteColor");
                        }
                    }
                    // Any parameter other than exactly "Color" lands here; IDynamicColor values
                    // show their Description, and everything else passes through.
                    IDynamicColor dcValue2 = value as IDynamicColor;
                    if (dcValue2 != null)
                    {
                        return dcValue2.Description;
                    }
                }
                // Also reached when the parameter is null, so a null value with no parameter
                // returns null.
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
