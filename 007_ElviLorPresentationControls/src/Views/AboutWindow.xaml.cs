/*
 * Fills in the product name, version text and logo when the About window is built, then starts an
 * AboutUs request with the login token once the window is loaded. OnAboutUsBack receives the reply
 * and queues UI work on the application dispatcher. On success that work fills in the company
 * name, the phone and the hyperlink target; on failure it shows a message through the UI service.
 * The hyperlink click opens whatever target was set, and a left press on the title bar drags the
 * window.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.Controls.Common;

namespace ElviLor.Presentation.Controls.Views
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow 
    {
        public AboutWindow()
        {
            InitializeComponent();
            ProductNameLabel.Content = Utility.ProductName;
            var version = "版本号："+ WindowHelper.GetDisplayVersion();
            LblVersion.Text = version;
            // new Uri(string) needs an absolute URI string, so the constructor throws if the icon
            // repository returns anything else.
            Logo.Source = new BitmapImage(new Uri(IconRepository.GetIconImage(IconEnum.Logo)));

            // Hide the window from the taskbar
            this.ShowInTaskbar = false;

            //绑定关于我们数据

            Loaded+= AboutWindow_Loaded;
        }

        /// <summary>
        /// This runs each time Loaded fires, so each load sends a new request; the reply goes to
        /// OnAboutUsBack.
        /// </summary>
        private void AboutWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var uisevice = ServiceManager.Instance.GetService<IUiService>();
            CommunicationFactory.AboutUs(uisevice.LoginToken,OnAboutUsBack);
        }

        private void OnAboutUsBack(AboutUs model)
        {
            // ErrorNo 0 is treated as success; any other value leaves the text blocks and the link
            // as they were.
            if (model.ErrorNo == 0)
            {                
                // BeginInvoke queues the update on the UI thread and returns at once, so the
                // controls are never set directly from the callback.
                Application.Current.Dispatcher.BeginInvoke((Action) (() =>
                {
                    TxtCompayName.Text = model.CompanyName;
                    TxtPhone.Text = model.CustomerPhonte;
                    // Only an absolute Website value is assigned to the link.
                    Uri website;
                    // A relative, empty or null Website makes TryCreate fail, which leaves
                    // NavigateUri null; Hyperlink_OnClick then treats that as nothing to open.
                    if (Uri.TryCreate(model.Website, UriKind.Absolute, out website))
                    {
                        TxtHyperlink.NavigateUri = website;
                    }
                }));
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke((Action) (() =>
                {
                    var uisevice = ServiceManager.Instance.GetService<IUiService>();
                    // If no UI service is registered, the failure is dropped without any message.
                    if (uisevice != null)
                    {
                        var error = string.Format("查询关于我们失败,失败原因为:{0}", model.ErrorInfo);
                        uisevice.ShowEx(error, CyneVioMessageBoxButton.OK);
                    }
                }));
            }
        }

        private void OnWindowClose(object sender, RoutedEventArgs e)
        {          
            Close();
        }

        /// <summary>
        /// NavigateUri is null until the AboutUs call succeeds, so clicking before then does nothing.
        /// </summary>
        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            var linkTxt = sender as Hyperlink;
            if (linkTxt == null || linkTxt.NavigateUri == null)
            {
                return;
            }
            // The absolute URL string is passed as the process file name, leaving the system to
            // pick what opens it.
            var sInfo = new ProcessStartInfo(linkTxt.NavigateUri.AbsoluteUri);
            Process.Start(sInfo);
        }

        private void TitilBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // DragMove throws InvalidOperationException if the left button is no longer
                    // down, so the check and the catch keep such errors logged.
                    DragMove();
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLineError(exception.ToString());
            }
        }
    }
}
