/*
 * Loads the picture for an image chat message and reports progress to a bound view. The
 * constructor takes the attachment's remote URL and a local file path, then starts loading at
 * once. Download decodes the local file if it exists. Otherwise it fetches the URL with WebClient,
 * writes the bytes to that path and decodes them. IsLoading, Source, ErrorInfo and ShowError carry
 * the loading state, image and failure text, and an optional callback receives whether an image
 * was obtained.
 */
using ElviLor.Infrastructure.ViewModels;
using System;
using System.IO;
using System.Net;
using System.Windows.Media;

namespace ElviLor.Presentation.ViewModels.CustomerService
{
    public class NIMImageMessageViewModel : ViewModel
    {
        private ImageSource source = null;
        public ImageSource Source
        {
            get { return source; }
            set
            {
                source = value;
                RaisePropertyChanged(() => Source);
            }
        }

        /// <summary>
        /// Starts true so the view shows loading from the start; once loading finishes it is set to
        /// null rather than false.
        /// </summary>
        bool? isLoading = true;
        public bool? IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public readonly string LocalPath = null;
        public readonly string Url = null;

        string errorInfo = null;
        public string ErrorInfo
        {
            get { return errorInfo; }
            set
            {
                errorInfo = value;
                RaisePropertyChanged(() => ErrorInfo);
            }
        }

        /// <summary>
        /// Null means there is nothing to show; it becomes true only when a download ends with an
        /// error text.
        /// </summary>
        bool? showError = null;
        public bool? ShowError
        {
            get { return showError; }
            set
            {
                showError = value;
                RaisePropertyChanged(() => ShowError);
            }
        }

        readonly ImageSourceConverter ImageConverter = new ImageSourceConverter();
        public NIMImageMessageViewModel(NIM.NIMImageMessage msg)
        {
            NIM.NIMImageAttachment att = msg.ImageAttachment;
            Url = att.RemoteUrl;
            string attPath = NIM.TalkAPI.GetAttachmentPathFromMsg(msg);
            // The message's own LocalFilePath wins, and the path from the attachment is used only
            // when that is null.
            LocalPath = msg.LocalFilePath ?? attPath;

            // Called with no callback, so the image shows or the download begins as soon as the
            // view model is built.
            Download(null);
        }

        /// <summary>
        /// Chooses one of three cases by LocalPath. An empty path clears Source and reports false.
        /// An existing file is decoded at once and reports true. A missing file is downloaded from
        /// Url to that path. If the file is missing and Url is empty, no property changes and
        /// action is never called.
        /// </summary>
        public void Download(Action<bool> action)
        {
            try
            {
                string path = LocalPath;
                if (string.IsNullOrEmpty(path))
                {
                    IsLoading = null;
                    this.Source = null;
                    if (action != null)
                    {
                        action(false);
                    }
                }
                else if (File.Exists(path))
                {
                    IsLoading = null;
                    // ReadAllBytes has already closed the file, so the converter decodes from
                    // memory without holding the file.
                    MemoryStream ms = new MemoryStream(File.ReadAllBytes(path));
                    this.Source = ImageConverter.ConvertFrom(ms) as ImageSource;
                    if (action != null)
                    {
                        action(true);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(Url))
                    {
                        WebClient webClient = null;
                        DownloadDataCompletedEventHandler handler = null;
                        webClient = new WebClient();
                        // Runs when the transfer ends. Cancellation is checked first, then a
                        // transport error, then a null result. Only the last case writes and
                        // decodes, and each failure sets a fixed error text.
                        webClient.DownloadDataCompleted += handler = (o, args) =>
                        {
                            string error = string.Empty;
                            if (args.Cancelled)
                            {
                                error = "下载超时";
                            }
                            else if (args.Error != null)
                            {
                                error = "下载异常";
                            }
                            else if (args.Result == null)
                            {
                                error = "下载出错";
                            }
                            else
                            {
                                try
                                {
                                    // Saving before decoding means a later Download call finds the
                                    // file and takes the local branch. A failure while writing or
                                    // decoding is logged and treated as a download error.
                                    File.WriteAllBytes(path, args.Result);
                                    MemoryStream ms = new MemoryStream(File.ReadAllBytes(path));
                                    this.Source = ImageConverter.ConvertFrom(ms) as ImageSource;
                                }
                                catch (Exception ex)
                                {
                                    Core.Logger.WriteLineError("NIMImageMessageViewModel.Download():" + ex.ToString());
                                    error = "下载出错";
                                }
                            }

                            if (action != null)
                            {
                                // True only when no error text was set. The callback runs before
                                // IsLoading, ErrorInfo and ShowError are updated.
                                action(string.IsNullOrEmpty(error));
                            }

                            IsLoading = null;
                            ErrorInfo = error;
                            if (string.IsNullOrEmpty(error))
                            {
                                ShowError = null;
                            }
                            else
                            {
                                ShowError = true;
                            }
                        };
                        // Set before the asynchronous start, and the completion handler later sets
                        // it back to null.
                        IsLoading = true;
                        webClient.DownloadDataAsync(new Uri(Url));
                    }
                }
            }
            catch (Exception xe)
            {
                // Synchronous failures end up here, for example a malformed Url rejected by new
                // Uri or an unreadable local file. They are only logged, and action is not called.
                Core.Logger.WriteLineError("NIMImageMessageViewModel.Download():" + xe.ToString());
            }
        }
    }
}
