/*
 * Gathers independent static helpers used across the client: system and network information,
 * enum-to-list conversion for combo boxes, WPF visual-tree searches, screen capture and cropping,
 * and small text and trading calculations. The methods do not depend on any call order, and
 * several read process-wide settings from ClientConfig and ServiceManager. The only shared mutable
 * state is the Random instance, which GetRandomList locks while using it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.ContractModels;

namespace ElviLor.Infrastructure.Utilities
{
    /// <summary>
    /// 通用帮助类
    /// </summary>
    public static class Utility
    {
        #region 加密与编码

        /// <summary>
        /// 推送服务消息编码。推送服务的编码方式不在源码中，消息按原文（JSON）发送。
        /// </summary>
        public static string EncodeResponse(string message)
        {
            return message;
        }

        /// <summary>
        /// 字节转不换行的 Base64 字符串
        /// </summary>
        public static string GetBase64TrimString(byte[] data)
        {
            return Convert.ToBase64String(data, Base64FormattingOptions.None);
        }

        #endregion

        #region 系统信息

        /// <summary>
        /// 产品名称
        /// </summary>
        public static string ProductName
        {
            get { return ClientConfig.ClientSoftware.Description(); }
        }

        /// <summary>
        /// 按产品取值：云版、通用版、财经版
        /// </summary>
        public static string GetCurrentString(string cloud, string general, string future)
        {
            // Any other software value falls through to the cloud text.
            switch (ClientConfig.ClientSoftware)
            {
                case Software.CyneVioGeneral:
                    return general;
                case Software.CyneVioFuture:
                    return future;
                default:
                    return cloud;
            }
        }

        /// <summary>
        /// 本机正在使用的网卡的 MAC 地址，如 00-1A-2B-3C-4D-5E；没有时为空串
        /// </summary>
        public static string GetCurrentMacAddress()
        {
            // Loopback adapters and adapters without a six-byte physical address are skipped.
            // Ordering by the Up flag puts running adapters first, but a down adapter is still
            // returned when no adapter is up.
            var nic = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6)
                .OrderByDescending(n => n.OperationalStatus == OperationalStatus.Up)
                .FirstOrDefault();
            if (nic == null)
            {
                return string.Empty;
            }
            return string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// 设备标识用的 MAC 地址
        /// </summary>
        public static string GetMacByIpConfig()
        {
            return GetCurrentMacAddress();
        }

        /// <summary>
        /// 操作系统名称，如 Windows 7
        /// </summary>
        public static string GetOsType()
        {
            Version version = Environment.OSVersion.Version;
            // Non-NT platforms return only the PlatformID name, e.g. Win32Windows.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return Environment.OSVersion.Platform.ToString();
            }
            // Major 5 with minor 0 gives Windows 2000 and any other minor gives XP. Under major 6,
            // minors 0 to 2 map to Vista, 7 and 8, and anything higher maps to 8.1. Any other
            // major is printed as a number, so 10.0 gives Windows 10.
            switch (version.Major)
            {
                case 5:
                    return version.Minor == 0 ? "Windows 2000" : "Windows XP";
                case 6:
                    switch (version.Minor)
                    {
                        case 0:
                            return "Windows Vista";
                        case 1:
                            return "Windows 7";
                        case 2:
                            return "Windows 8";
                        default:
                            return "Windows 8.1";
                    }
                default:
                    return "Windows " + version.Major;
            }
        }

        /// <summary>
        /// 操作系统名称与位数，如 Windows 7 64bit
        /// </summary>
        public static string GetSystemName()
        {
            return string.Format("{0} {1}bit", GetOsType(), Environment.Is64BitOperatingSystem ? 64 : 32);
        }

        /// <summary>
        /// 操作系统版本信息
        /// </summary>
        public static string GetSystemInfo()
        {
            return Environment.OSVersion.VersionString;
        }

        /// <summary>
        /// 交易终端的 AppID，取自配置项 AppID
        /// </summary>
        public static string GetAppId()
        {
            return ServiceManager.AppSettings("AppID", string.Empty);
        }

        /// <summary>
        /// 屏幕缩放比例（当前 DPI / 基准 DPI），X、Y 各一
        /// </summary>
        public static System.Windows.Point GetSystemDpi(int baseDpi)
        {
            // A window handle of zero gives a Graphics for the screen, which is disposed once the
            // DPI values are read.
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                // DpiX is a float, so this is not integer division: 144 dpi over a base of 96
                // gives 1.5, and a base of 0 gives infinity instead of throwing.
                return new System.Windows.Point(graphics.DpiX / baseDpi, graphics.DpiY / baseDpi);
            }
        }

        /// <summary>
        /// 能否 ping 通主机
        /// </summary>
        public static bool CheckInternetAvailable(string host)
        {
            try
            {
                using (var ping = new Ping())
                {
                    // Waits at most 3000 ms. Any exception, such as an unresolvable host name, is
                    // logged and reported as false.
                    return ping.Send(host, 3000).Status == IPStatus.Success;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("CheckInternetAvailable({0}):{1}", host, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 以管理员身份启动程序
        /// </summary>
        public static void ProcessAppAdmin(string fileName, string arguments)
        {
            // The runas verb works only through the shell, hence UseShellExecute. If the user
            // refuses the elevation prompt, Process.Start throws and the exception reaches the
            // caller.
            var startInfo = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = true,
                Verb = "runas"
            };
            Process.Start(startInfo);
        }

        /// <summary>
        /// 打开文件所在目录并选中该文件
        /// </summary>
        public static void OpenDirectorySelectFile(string path)
        {
            // The path is quoted so that folder names with spaces stay one argument.
            Process.Start("explorer.exe", string.Format("/select,\"{0}\"", path));
        }

        #endregion

        #region 枚举

        /// <summary>
        /// 枚举的下拉列表（Text 为 Description，Value 为数值，Tag 为名称），去掉 except 中的值
        /// </summary>
        public static List<EnumCombox> GetEnumTypeListExcept<T>(List<Enum> except = null) where T : struct
        {
            // except is matched with boxed Enum equality, so its entries must be values of T
            // itself to be removed.
            return Enum.GetValues(typeof(T)).Cast<Enum>()
                .Where(e => except == null || !except.Contains(e))
                .Select(e => new EnumCombox(e.Description(), Convert.ToInt32(e), e.ToString()))
                .ToList();
        }

        /// <summary>
        /// 枚举的所有值
        /// </summary>
        public static List<T> GetEnumValues<T>() where T : struct
        {
            return Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        /// <summary>
        /// 带 MultiAttribute 的枚举的下拉列表（Text 为描述，Value 为数值，Tag 为图标）
        /// </summary>
        public static List<EnumCombox> GetMultiEnumList<T>() where T : struct
        {
            var list = new List<EnumCombox>();
            // The public static fields of an enum are exactly its members; members without
            // MultiAttribute are left out of the list.
            foreach (var field in typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                var multi = (MultiAttribute)Attribute.GetCustomAttribute(field, typeof(MultiAttribute));
                if (multi != null)
                {
                    list.Add(new EnumCombox(multi.Des, Convert.ToInt32(field.GetValue(null)), multi.Icon));
                }
            }
            return list;
        }

        /// <summary>
        /// 解析枚举，失败时返回默认值
        /// </summary>
        public static T ParseEnum<T>(string value, T defaultValue, bool ignoreCase) where T : struct
        {
            T result;
            // Enum.TryParse also accepts numeric text, so "99" succeeds even when no member has
            // that value; null or unmatched text gives defaultValue.
            return Enum.TryParse(value, ignoreCase, out result) ? result : defaultValue;
        }

        #endregion

        #region 可视树

        /// <summary>
        /// 找第一个 T 类型的子元素（深度优先）
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // Checks the child itself before its descendants and finishes one child's whole
                // subtree before the next sibling, so the result is the first match in depth-first
                // pre-order. Only the visual tree is walked.
                var result = child as T ?? FindVisualChild<T>(child);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// 找最近的 T 类型的父元素
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            // Starts from the parent, so child is never returned even when it is a T; reaching the
            // root without a match gives null.
            var parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }

        /// <summary>
        /// 按名称找 T 类型的子元素；名称为空时找第一个 T
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var typed = child as T;
                if (typed != null)
                {
                    var element = child as FrameworkElement;
                    // A non-empty name can match only a FrameworkElement. A T whose name differs
                    // is not returned, but its children are still searched below.
                    if (string.IsNullOrEmpty(childName) || (element != null && element.Name == childName))
                    {
                        return typed;
                    }
                }
                var found = FindChild<T>(child, childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// 元素或其子元素有键盘焦点
        /// </summary>
        public static bool ElementIsFocus(UIElement element)
        {
            return element != null && element.IsKeyboardFocusWithin;
        }

        /// <summary>
        /// Win32 GetSystemMetrics; ScreenShot uses its four results as the capture origin and size.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int index);

        /// <summary>
        /// 截取整个虚拟屏幕
        /// </summary>
        public static Bitmap ScreenShot()
        {
            int left = GetSystemMetrics(76), top = GetSystemMetrics(77);
            int width = GetSystemMetrics(78), height = GetSystemMetrics(79);
            // The caller owns the returned Bitmap and must dispose it; only the Graphics used for
            // copying is disposed here.
            var bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                // Copies from the screen point (left, top) into pixel 0,0 of the bitmap.
                graphics.CopyFromScreen(left, top, 0, 0, new System.Drawing.Size(width, height));
            }
            return bitmap;
        }

        /// <summary>
        /// 从图片中截取一块（像素）
        /// </summary>
        public static BitmapSource CutImage(BitmapSource source, Rect rect)
        {
            // Casting to int drops fractions, so an X of 10.7 starts the crop at pixel 10 and a
            // Width of 20.9 gives 20 pixels.
            var cut = new Int32Rect((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            return new CroppedBitmap(source, cut);
        }

        #endregion

        #region 文字与交易

        /// <summary>
        /// 价格按与昨收比较加上符号：高于为 "+"，低于为 "-"，相等或无法比较时原样
        /// </summary>
        public static string GetColorString(string value, string preClose)
        {
            double price, close;
            if (!double.TryParse(value, out price) || !double.TryParse(preClose, out close))
            {
                return value;
            }
            // Example: with preClose 3500, a value of 3520 gives +3520 and 3480 gives -3480. Both
            // texts parse with the current culture.
            if (price > close)
            {
                return "+" + value;
            }
            if (price < close)
            {
                return "-" + value;
            }
            return value;
        }

        /// <summary>
        /// 非空且不以 c 结尾时在末尾加上 c
        /// </summary>
        public static string CheckOrAppendChar(string value, string c)
        {
            // Example: "a/b" with "/" gives "a/b/", while "a/b/" is returned unchanged.
            if (string.IsNullOrEmpty(value) || value.EndsWith(c))
            {
                return value;
            }
            return value + c;
        }

        /// <summary>
        /// 去掉前面的符号和后面的 % 后转为数值，无法转换时为 0
        /// </summary>
        public static double GetDoubleTrim(string value)
        {
            double result;
            // TrimStart drops every leading + and - character, so "-1.25%" gives 1.25, not -1.25.
            // Null text and text that still fails to parse both give 0.
            if (value == null || !double.TryParse(value.TrimStart('+', '-').TrimEnd('%'), out result))
            {
                return 0;
            }
            return result;
        }

        /// <summary>
        /// 只含字母和数字
        /// </summary>
        public static bool IsAlphanumeric(string value)
        {
            // Only ASCII ranges are accepted, so Chinese characters and full-width digits make the
            // result false; empty text is false too.
            return !string.IsNullOrEmpty(value) && value.All(c => (c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'));
        }

        /// <summary>
        /// 是自然数（只含数字）
        /// </summary>
        public static bool IsNatural_Number(string value)
        {
            // No sign or decimal point is allowed, and empty text is false.
            return !string.IsNullOrEmpty(value) && value.All(c => c >= '0' && c <= '9');
        }

        /// <summary>
        /// 时间文字分成时、分、秒：接受 "09:30:00" 或 "093000"（不足六位前面补 0）
        /// </summary>
        public static string[] GetHHmmssArr(string time)
        {
            var parts = (time ?? string.Empty).Trim().Split(':');
            // The colon form is returned as split, without padding, so "9:30:0" gives 9, 30 and 0.
            if (parts.Length == 3)
            {
                return parts;
            }
            // The digit form is left-padded to six characters: "93000" becomes "093000" and splits
            // into 09, 30, 00. Null gives 00, 00, 00. Text longer than six keeps only its first
            // six characters.
            var digits = (time ?? string.Empty).Trim().PadLeft(6, '0');
            return new[] { digits.Substring(0, 2), digits.Substring(2, 2), digits.Substring(4, 2) };
        }

        /// <summary>
        /// 止盈止损单按触发价成交时的预计盈亏：(价格 - 均价) × 方向 × 合约乘数 × 手数，
        /// 多仓方向为 1，空仓为 -1
        /// </summary>
        public static double CalcStopPredictValue(int stopType, int posSide, double price, double avgPx, double priceStep, int lots, int quantity)
        {
            // Example: a long position with avgPx 3500, triggered at 3550 with lots 10 and
            // quantity 2, gives 50 × 1 × 10 × 2 = 1000; the same short position gives -1000. The
            // result is rounded to two decimals.
            int direction = posSide == (int)PosSide.Short ? -1 : 1;
            return Math.Round((price - avgPx) * direction * lots * quantity, 2);
        }

        /// <summary>
        /// A股细分类别对应的市场
        /// </summary>
        public static Market GetMarket(AStockDetailCategory category)
        {
            // The stock and index categories of the same exchange share one Market; every other
            // category maps to Market.Others.
            switch (category)
            {
                case AStockDetailCategory.ShanghaiStock:
                case AStockDetailCategory.ShanghaiIndex:
                    return Market.SH;
                case AStockDetailCategory.ShenzhenStock:
                case AStockDetailCategory.ShenzhenIndex:
                    return Market.SZ;
                case AStockDetailCategory.XianggangStock:
                case AStockDetailCategory.XianggangIndex:
                    return Market.HK;
                case AStockDetailCategory.MeiguoStock:
                    return Market.US;
                default:
                    return Market.Others;
            }
        }

        /// <summary>
        /// 是否同一个合约（同板块同合约ID）；都为空时相同
        /// </summary>
        public static bool IsEqualContent(IContent content1, IContent content2)
        {
            if (content1 == null || content2 == null)
            {
                // One null against a non-null content is never equal.
                return content1 == null && content2 == null;
            }
            return content1.ContractId == content2.ContractId && content1.BoardCategory == content2.BoardCategory;
        }

        /// <summary>
        /// System.Random is not thread-safe, so every use goes through lock (Random).
        /// </summary>
        private static readonly Random Random = new Random();

        /// <summary>
        /// 打乱顺序后的新列表
        /// </summary>
        public static List<T> GetRandomList<T>(List<T> list)
        {
            lock (Random)
            {
                // OrderBy computes one random key per element and sorts by it, leaving the input
                // list unchanged; a null list throws ArgumentNullException.
                return list.OrderBy(x => Random.Next()).ToList();
            }
        }

        #endregion
    }
}
