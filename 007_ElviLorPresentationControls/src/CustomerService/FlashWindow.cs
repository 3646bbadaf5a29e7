using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace ElviLor.Presentation.Controls.CustomerService
{
    /// <summary>
    /// Flashes a window's task bar button (FlashWindowEx) until it is stopped or the window comes
    /// to the foreground.
    /// </summary>
    public static class FlashWindow
    {
        private const uint FLASHW_STOP = 0;
        private const uint FLASHW_ALL = 3;
        private const uint FLASHW_TIMERNOFG = 12;

        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

        /// <summary>
        /// 开始闪烁
        /// </summary>
        public static void Start(Window window)
        {
            Flash(window, FLASHW_ALL | FLASHW_TIMERNOFG);
        }

        /// <summary>
        /// 停止闪烁
        /// </summary>
        public static void Stop(Window window)
        {
            Flash(window, FLASHW_STOP);
        }

        private static void Flash(Window window, uint flags)
        {
            if (window == null)
            {
                return;
            }

            var handle = new WindowInteropHelper(window).Handle;
            if (handle == IntPtr.Zero)
            {
                return;
            }

            var info = new FLASHWINFO
            {
                hwnd = handle,
                dwFlags = flags,
                uCount = uint.MaxValue,
                dwTimeout = 0
            };
            info.cbSize = Convert.ToUInt32(Marshal.SizeOf(info));
            FlashWindowEx(ref info);
        }
    }
}
