/*
 * Stateless extension helpers used by the UI layer. They cover parsing with defaults, mapping keys
 * to characters, looking up enum Description text, bulk adds into observable collections, division
 * with a default, converting between GDI+ Bitmap and WPF BitmapSource, formatting time values, and
 * a scroll test for loading the next page. None of the methods depend on each other, apart from
 * converters calling Description.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ElviLor.Infrastructure.Times;

namespace ElviLor.Infrastructure.Extensions
{
    public static class Extension
    {
        /// <summary>
        /// 返回UTF-8编码的byte数组
        /// </summary>
        public static byte[] GetBytesUtf8(this string s)
        {
            return Encoding.UTF8.GetBytes(s);
        }
        /// <summary>
        /// 将Key键转换为char字段，仅支持0-9、A-Z
        /// </summary>
        public static char InputKeyToChar(this Key key)
        {
            // Keys outside A–Z, D0–D9 and NumPad0–NumPad9 return '\0'. Letters come out lowercase,
            // for example Key.C gives 'a' + 2 = 'c', and NumPad5 gives '5'.
            char c = (char)0;
            if (key >= Key.A && key <= Key.Z)
            {
                c = (char)((int)'a' + (key - Key.A));
            }
            else if (key >= Key.D0 && key <= Key.D9)
            {
                c = (char)((int)'0' + (key - Key.D0));
            }
            else if (key >= Key.NumPad0 && key <= Key.NumPad9)
            {
                c = (char)((int)'0' + (key - Key.NumPad0));
            }
            return c;
        }
        /// <summary>
        /// 将字符串转为整数
        /// </summary>
        public static int ToInt(this string s, int defaultValue = 0)
        {
            int value = 0;
            // Any parse failure, including null or "12a", returns defaultValue.
            return int.TryParse(s, out value) ? value : defaultValue;
        }
        public static double ToDouble(this string s, double defaultValue)
        {
            double value;
            return double.TryParse(s, out value) ? value : defaultValue;
        }
        /// <summary>
        /// 将枚举的Description返回
        /// </summary>
        public static string Description(this Enum e)
        {
            var enumType = e.GetType();
            // Finds the field whose name matches the value. A value with no defined name, such as
            // a flags combination or an undefined integer cast, makes GetName return null, so the
            // result is "". A member without a DescriptionAttribute also gives "".
            var info = enumType.GetFields().FirstOrDefault(a => a.Name == Enum.GetName(enumType, e));
            if (info == null) return "";
            var attributes = info.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length == 0) return "";
            var attriubte = (DescriptionAttribute)attributes[0];
            return attriubte.Description;
        }

        /// <summary>
        /// 对ObservableCollection进行AddRange操作
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            // Items are materialized first, then added one at a time, so each raises its own
            // CollectionChanged notification.
            items.ToList().ForEach(collection.Add);
        }

        /// <summary>
        /// 除, 并添加默认值
        /// </summary>
        public static double Divide(this double dividend, double divisor, double defaultValue = 0)
        {
            // Only an exact zero divisor returns the default; for example 6.Divide(0, -1) gives
            // -1, and 6.Divide(3) gives 2.
            return divisor == 0 ? defaultValue : dividend / divisor;
        }

        public static BitmapSource ToBitmapSource(this Bitmap bitmap, bool freeze = true, BitmapCacheOption cacheOption = BitmapCacheOption.OnLoad)
        {
            // The bitmap is encoded as BMP into memory and rewound so the decoder reads it from
            // the start. With the OnLoad default the whole stream is decoded during EndInit.
            // Freezing makes the image usable from other threads.
            MemoryStream ms = new MemoryStream();
            bitmap.Save(ms, ImageFormat.Bmp);
            ms.Position = 0;
            var bitmapImage = new BitmapImage()
            {
                CacheOption = cacheOption,
                DecodePixelWidth = bitmap.Width,
                DecodePixelHeight = bitmap.Height
            };
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = ms;
            bitmapImage.EndInit();
            if (freeze && bitmapImage.CanFreeze) bitmapImage.Freeze();
            return bitmapImage;
        }

        public static Bitmap ToBitmap(this BitmapSource source)
        {
            // Allocates a 32bpp RGB bitmap of the same size and locks its buffer for writing.
            // Int32Rect.Empty copies the entire source using the bitmap's stride, so the source is
            // expected to have 32 bits per pixel.
            Bitmap bitmap = new Bitmap(source.PixelWidth,
                source.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            System.Drawing.Imaging.BitmapData data =
                bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            source.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            bitmap.UnlockBits(data);
            return bitmap;
        }

        public static string GetStrTime(this TimeEditorValue timeValue)
        {
            // Each part is left-padded with zeros to two characters: hour 9, minute 5 and second 7
            // give "090507".
            return $"{timeValue.Hour.PadLeft(2, '0')}{timeValue.Minute.PadLeft(2, '0')}{timeValue.Second.PadLeft(2, '0')}";
        }

        public static string GetStrSplitTime(this TimeEditorValue timeValue)
        {
            // No padding here, so the same time gives "9:5:7".
            return $"{timeValue.Hour}:{timeValue.Minute}:{timeValue.Second}";
        }

        public static bool NeedLoadNextPage(this ScrollChangedEventArgs e, bool vertical = true)
        {
            if (e == null) return false;
            if (vertical)
            {
                // True when scrolled down and the viewport bottom exactly meets the extent; for
                // example, viewport 300 plus offset 700 equals extent 1000. It is also true when
                // the viewport just grew and now holds the whole content. The inequality excludes
                // the case where the whole viewport height is the change, as on a first layout
                // from zero. The comparisons are exact double equality.
                if (((e.VerticalOffset > 0 && (e.ViewportHeight + e.VerticalOffset) == e.ExtentHeight))
                    || ((e.ViewportHeightChange > 0) && (e.ViewportHeightChange != e.ViewportHeight) && (e.ViewportHeight == e.ExtentHeight)))
                {
                    return true;
                }
            }
            else
            {
                if (((e.HorizontalOffset > 0 && (e.ViewportWidth + e.HorizontalOffset) == e.ExtentWidth))
                      || ((e.ViewportWidthChange > 0) && (e.ViewportWidthChange != e.ViewportWidth) && (e.ViewportWidth == e.ExtentWidth)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
