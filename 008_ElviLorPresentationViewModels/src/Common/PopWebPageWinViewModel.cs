using System.Collections.Generic;

namespace ElviLor.Presentation.ViewModels.Common
{
    /// <summary>
    /// The one web-page pop-up window's view model: the page to show, the script functions the
    /// page may call and the object that answers them, and the window size.
    /// </summary>
    public class PopWebPageWinViewModel : PopWinViewModel
    {
        private static PopWebPageWinViewModel _instance;
        private static readonly object InstanceLocker = new object();

        private string _pageUrl;
        private double _winWidth;
        private double _winHeight;

        private PopWebPageWinViewModel()
        {
        }

        /// <summary>
        /// The window is reused, so its view model is one instance too.
        /// </summary>
        public static PopWebPageWinViewModel GetInstance()
        {
            lock (InstanceLocker)
            {
                return _instance ?? (_instance = new PopWebPageWinViewModel());
            }
        }

        /// <summary>
        /// 网页地址
        /// </summary>
        public string PageUrl
        {
            get { return _pageUrl; }
            set
            {
                _pageUrl = value;
                RaisePropertyChanged(() => PageUrl);
            }
        }

        /// <summary>
        /// 网页可调用的方法名
        /// </summary>
        public List<string> JsActionName { get; set; }

        /// <summary>
        /// 响应网页调用的对象
        /// </summary>
        public object ClassInstance { get; set; }

        public double WinWidth
        {
            get { return _winWidth; }
            set
            {
                _winWidth = value;
                RaisePropertyChanged(() => WinWidth);
            }
        }

        public double WinHeight
        {
            get { return _winHeight; }
            set
            {
                _winHeight = value;
                RaisePropertyChanged(() => WinHeight);
            }
        }
    }
}
