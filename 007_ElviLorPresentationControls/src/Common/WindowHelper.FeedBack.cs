using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.Parameter;

namespace ElviLor.Presentation.Controls.Common
{
    public static partial class WindowHelper
    {
        /// <summary>
        /// 意见反馈: asks for the feedback text and sends it with a screenshot of the main window
        /// and the newest log file. The window stays open with the error when sending fails.
        /// </summary>
        public static void ShowFeedBackWindow()
        {
            var owner = Application.Current.MainWindow;
            // Taken before the feedback window covers the main window.
            var printScreen = CaptureWindow(owner);

            var contentBox = new TextBox
            {
                AcceptsReturn = true,
                TextWrapping = TextWrapping.Wrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Height = 160
            };
            var tip = new TextBlock { Margin = new Thickness(0, 5, 0, 5) };
            var sendButton = new Button { Content = "发送", HorizontalAlignment = HorizontalAlignment.Right, Padding = new Thickness(15, 2, 15, 2) };
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "请输入您的意见或建议：", Margin = new Thickness(0, 0, 0, 5) });
            panel.Children.Add(contentBox);
            panel.Children.Add(tip);
            panel.Children.Add(sendButton);

            var window = new Window
            {
                Title = "意见反馈",
                Width = 400,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                Content = panel
            };
            if (owner != null && owner.IsVisible)
            {
                window.Owner = owner;
            }

            sendButton.Click += (sender, e) =>
            {
                if (string.IsNullOrWhiteSpace(contentBox.Text))
                {
                    tip.Text = "请输入反馈内容";
                    return;
                }

                var uiService = ServiceManager.Instance.GetService<IUiService>();
                var parameter = new UserFeedBackParameter
                {
                    Token = uiService == null ? string.Empty : uiService.LoginToken ?? string.Empty,
                    Content = contentBox.Text
                };
                if (printScreen != null)
                {
                    parameter.PrintScreenFileName = "PrintScreen.png";
                    parameter.SetPrintScreen(printScreen);
                }
                AddLogData(parameter);

                sendButton.IsEnabled = false;
                tip.Text = "正在发送...";
                Task.Run(() => CommunicationFactory.SendFeedBack(parameter)).ContinueWith(task =>
                {
                    window.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (task.IsFaulted)
                        {
                            Logger.WriteLineError("ShowFeedBackWindow():" + task.Exception);
                            tip.Text = "发送失败";
                        }
                        else if (task.Result == null || task.Result.ErrorNo != 0)
                        {
                            tip.Text = task.Result == null ? "发送失败" : task.Result.ErrorInfo;
                        }
                        else
                        {
                            window.Close();
                            return;
                        }
                        sendButton.IsEnabled = true;
                    }));
                });
            };

            window.ShowDialog();
        }

        /// <summary>
        /// The window as PNG bytes, or null when it is not shown.
        /// </summary>
        private static byte[] CaptureWindow(Window window)
        {
            if (window == null || !window.IsVisible || window.ActualWidth < 1 || window.ActualHeight < 1)
            {
                return null;
            }

            var dpi = VisualTreeHelper.GetDpi(window);
            var bitmap = new RenderTargetBitmap((int)(window.ActualWidth * dpi.DpiScaleX), (int)(window.ActualHeight * dpi.DpiScaleY),
                dpi.PixelsPerInchX, dpi.PixelsPerInchY, PixelFormats.Pbgra32);
            bitmap.Render(window);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Adds the newest log file of the log folder; the logger keeps writing to it, so it is
        /// read shared.
        /// </summary>
        private static void AddLogData(UserFeedBackParameter parameter)
        {
            try
            {
                var folder = Path.GetDirectoryName(Logger.DefaultLogPath ?? string.Empty);
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    return;
                }

                var newest = new DirectoryInfo(folder).GetFiles("*.log").OrderByDescending(x => x.LastWriteTime).FirstOrDefault();
                if (newest == null)
                {
                    return;
                }

                using (var stream = new FileStream(newest.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    parameter.LogDataFileName = newest.Name;
                    parameter.SetLogData(memory.ToArray());
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("AddLogData():" + ex);
            }
        }
    }
}
