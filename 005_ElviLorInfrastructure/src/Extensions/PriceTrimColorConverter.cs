/*
 * Turns signed price text into either display text or a colour resource, depending on whether the
 * parameter starts with "Color". The base class trims the sign and colours by it. The two
 * subclasses override GetColorKey and TrimSign so a column can keep white text, with or without
 * the sign.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ElviLor.Infrastructure.Extensions
{
    /// <summary>
    /// 带符号价格转换器：价格文字以 "+"（高于昨收）或 "-"（低于昨收）开头。
    /// "Color..." 参数按符号给红/绿/白色，其它参数显示去掉符号的价格
    /// </summary>
    public class PriceTrimColorConverter : IValueConverter
    {
        /// <summary>
        /// 是否去掉符号显示
        /// </summary>
        protected virtual bool TrimSign
        {
            get { return true; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value == null ? null : value.ToString();
            // The colour check comes before the empty check, so a null value with a Color
            // parameter still yields FontWhiteColor.
            if (parameter != null && parameter.ToString().StartsWith("Color"))
            {
                return Application.Current.FindResource(GetColorKey(text));
            }
            if (string.IsNullOrEmpty(text))
            {
                // Empty or null prices display as a placeholder instead of blank.
                return "--";
            }
            // TrimStart removes every leading plus or minus sign: "+12.5" shows as "12.5", and
            // "-3" shows as "3".
            return TrimSign ? text.TrimStart('+', '-') : text;
        }

        /// <summary>
        /// 颜色资源名
        /// </summary>
        protected virtual string GetColorKey(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                if (text.StartsWith("+"))
                {
                    return "RedColor";
                }
                if (text.StartsWith("-"))
                {
                    return "GreenColor";
                }
            }
            // Empty text or text without a leading sign, such as "0", gets the neutral colour.
            return "FontWhiteColor";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 去掉符号显示价格，颜色总是白色
    /// </summary>
    public class WhitePriceTrimColorConverter : PriceTrimColorConverter
    {
        protected override string GetColorKey(string text)
        {
            return "FontWhiteColor";
        }
    }

    /// <summary>
    /// 原样显示价格，颜色总是白色
    /// </summary>
    public class WhitePriceNotTrimColorConverter : WhitePriceTrimColorConverter
    {
        /// <summary>
        /// This class still gets white from its parent but shows "+12.5" as given.
        /// </summary>
        protected override bool TrimSign
        {
            get { return false; }
        }
    }
}
