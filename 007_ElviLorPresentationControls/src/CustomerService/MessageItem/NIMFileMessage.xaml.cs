/*
 * Shows a file chat message and lets the user open or fetch its file. If the view model's local
 * path names an existing file, the download button is hidden at construction, and a click reveals
 * the file in its folder. Otherwise a click downloads the URL into that path with a WebClient and
 * shows a loading mask until the download completes. The download button calls the same click
 * handler, so both actions take one path.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElviLor.Presentation.Controls.CustomerService.MessageItem
{
    /// <summary>
    /// 文件类型聊天消息项
    /// </summary>
    public partial class NIMFileMessage : UserControl
    {
        /// <summary>
        /// Set only by the model constructor. The parameterless constructor leaves it null, and
        /// then SetResources and the click handler both return at once.
        /// </summary>
        public readonly ViewModels.CustomerService.NIMFileMessageViewModel ViewModel;

        public NIMFileMessage()
        {
            InitializeComponent();
        }

        public NIMFileMessage(ViewModels.CustomerService.NIMFileMessageViewModel model)
            : this()
        {
            DataContext = model;
            ViewModel = model;
            SetResources();
        }

        private void SetResources()
        {
            try
            {
                if (ViewModel == null) return;

                var path = ViewModel.LocalPath;
                // The button stays visible when the path is empty or the file is absent, so the
                // user can still download the file.
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    BtnDownload.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Core.Logger.WriteLineError("NIMFileMessage.SetResources()" + ex);
            }
        }

        private void NIMFileMessage_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel == null) return;
            var path = ViewModel.LocalPath;
            // With no local path there is nowhere to save, so even a known URL is not fetched.
            if (string.IsNullOrEmpty(path)) return;
            if (File.Exists(path))
            {
                Infrastructure.Utilities.Utility.OpenDirectorySelectFile(path);
            }
            else if (!string.IsNullOrEmpty(ViewModel.Url))
            {
                var wb = new WebClient();
                // Picks one status text, checking cancellation first, then error, then result,
                // then a fallback. A result is written over the local path.
                wb.DownloadDataCompleted += (o, args) =>
                {
                    var maskText = string.Empty;
                    if (args.Cancelled)
                    {
                        maskText = "下载超时";
                    }
                    else if (args.Error != null)
                    {
                        maskText = "下载异常";
                    }
                    else if (args.Result != null)
                    {
                        try
                        {
                            File.WriteAllBytes(path, args.Result);
                            maskText = "已下载";
                            Infrastructure.Utilities.Utility.OpenDirectorySelectFile(path);
                            // Hiding the button goes through Dispatcher.BeginInvoke, and so does
                            // hiding the mask below.
                            Dispatcher.BeginInvoke(new Action(() => BtnDownload.Visibility = Visibility.Collapsed));
                        }
                        catch (Exception ex)
                        {
                            maskText = "下载异常";
                            Core.Logger.WriteLineError("NIMFileMessage.DownloadDataCompleted()" + ex);
                        }
                    }
                    else
                    {
                        maskText = "下载出错";
                    }
                    ViewModel.Status = maskText;
                    Dispatcher.BeginInvoke(new Action(() => MaskLoadingView.Visibility = Visibility.Collapsed));
                };
                // The mask is shown before the request starts, and the completion handler hides it
                // whatever the outcome.
                MaskLoadingView.Visibility = Visibility.Visible;
                wb.DownloadDataAsync(new Uri(ViewModel.Url));
            }
        }

        private void BtnDownload_OnClick(object sender, RoutedEventArgs e)
        {
            // Passes null event args, which the handler never reads.
            NIMFileMessage_OnMouseLeftButtonUp(sender, null);
        }
    }
}
