using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.News;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Synthesis;

namespace ElviLor.Presentation.ViewModels.CenterContentViews
{
    /// <summary>
    /// 分页新闻列表。
    /// News of one contract (0 = the platform's recommended news), 20 to a page: the first page is
    /// loaded when the contract is set, and LoadMore appends the next page while the server says
    /// there are more.
    /// </summary>
    public class NewsPageViewModel : ActivableViewModel
    {
        public const int PageSize = 20;

        private ObservableCollection<Tuple<string, string, string>> _obsNews =
            new ObservableCollection<Tuple<string, string, string>>();

        private int _newsContractId = -1;
        private int _pageIndex = 1;
        private int _total;
        private bool _isLoading;

        /// <summary>
        /// 新闻列表：Item1 时间，Item2 标题，Item3 地址
        /// </summary>
        public ObservableCollection<Tuple<string, string, string>> ObsNews
        {
            get { return _obsNews; }
            set
            {
                _obsNews = value;
                RaisePropertyChanged(() => ObsNews);
            }
        }

        /// <summary>
        /// 打开新闻：参数为新闻项，其地址（Item3）在网页弹窗中打开，同综合页的新闻列表
        /// </summary>
        public Command OpenNewsCommand { get; private set; }

        public NewsPageViewModel()
        {
            OpenNewsCommand = new Command("打开新闻", SynthesisViewModel.OnSelectNewsItemCommand);
        }

        /// <summary>
        /// 新闻总数（服务端）
        /// </summary>
        public int Total
        {
            get { return _total; }
            private set
            {
                _total = value;
                RaisePropertyChanged(() => Total);
            }
        }

        /// <summary>
        /// Empties the list and loads page one of the news of a contract.
        /// </summary>
        public void LoadNews(int contractId)
        {
            _newsContractId = contractId;
            _pageIndex = 1;
            Total = 0;
            ObsNews.Clear();
            RequestPage();
        }

        /// <summary>
        /// 加载下一页新闻
        /// </summary>
        public void LoadMore()
        {
            // Nothing is asked while a page is on its way or every item is shown, which is also
            // the case before the first reply has given the total.
            if (_isLoading || _newsContractId < 0 || ObsNews.Count >= Total)
                return;
            _pageIndex++;
            RequestPage();
        }

        private void RequestPage()
        {
            _isLoading = true;
            var contractId = _newsContractId;
            var pageIndex = _pageIndex;
            if (!CommunicationFactory.GetNewsList(model => OnGetNewsBack(contractId, pageIndex, model), contractId, pageIndex, PageSize))
            {
                OnGetNewsBack(contractId, pageIndex, null);
            }
        }

        private void OnGetNewsBack(int contractId, int pageIndex, NewsListModel model)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                // A reply for a contract that is no longer shown is dropped.
                if (contractId != _newsContractId || pageIndex != _pageIndex)
                    return;
                _isLoading = false;
                // The news service reports success with 1.
                if (model != null && model.ErrorNo == 1)
                {
                    Total = model.Total;
                    ObsNews.AddRange(model.NewList);
                }
                else
                {
                    // The list stays as it was, and the same page is asked again next time.
                    Logger.WriteLineError("NewsPageViewModel.OnGetNewsBack():" + (model == null ? "request failed" : model.ErrorInfo));
                    if (_pageIndex > 1)
                    {
                        _pageIndex--;
                    }
                }
            }));
        }
    }
}
