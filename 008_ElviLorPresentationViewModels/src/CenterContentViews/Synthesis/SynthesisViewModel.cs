/*
 * View model for a quotation screen that lists sectors, shows a chart and a news page for the
 * selected sector, and switches between a main contract list and two watch lists. `InitData` fills
 * `ObsPlate`, either from the shared cache in `UserCommon` or through an asynchronous request
 * whose callback runs on the UI thread. Choosing a sector through `SelectPlate` reloads the chart
 * and restarts the news list. Incoming push quotes are matched by contract id against `ObsPlate`
 * and `MainViewModel.ObsData`, and those objects are updated in place. `StartRefreshData` and
 * `StopRefreshData` start and stop the chart's refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Msg;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Synthesis;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Synthesis
{
    public class SynthesisViewModel : ViewModel
    {
        #region 字段
        /// <summary>
        /// UI服务
        /// </summary>
        private static IUiService uiService;
        /// <summary>
        /// 板块新闻分页：ObsNews is its list.
        /// </summary>
        private readonly NewsPageViewModel newsPage = new NewsPageViewModel();
        /// <summary>
        /// Format template with three placeholders: the current skin, a fresh GUID and the pack
        /// type from `ApiUrls`. Both the constructor and the skin-change handler fill it in.
        /// </summary>
        private static string SevenNews_Url = "https://h5.newsflash.example/future/zixun24/index.html?skin={0}&userless={1}&packType={2}";
        #endregion

        #region 属性
        /// <summary>
        /// Its own `Parent` is cast to `QuotationsViewModel` in the constructor to reach the two
        /// watch-list view models.
        /// </summary>
        public FuturesQuotationsViewModel Parent { get; set; }
        /// <summary>
        /// 7*24快讯 Url
        /// </summary>
        private string _informationUrl;
        /// <summary>
        /// Raises change notification on each set, so the bound view sees every rebuilt address.
        /// </summary>
        public string InformationUri
        {
            get
            {
                return this._informationUrl;
            }
            set
            {
                this._informationUrl = value;
                this.AutoRaisePropertyChanged("InformationUri");
            }
        }

        /// <summary>
        /// 是否为CyneVio资管
        /// </summary>
        public bool IsCyneVioGeneral { get; set; }

        private ObservableCollection<SynIndustryData> _obsPlate;
        public ObservableCollection<SynIndustryData> ObsPlate
        {
            get
            {
                return this._obsPlate;
            }
            set
            {
                this._obsPlate = value;
                this.AutoRaisePropertyChanged("ObsPlate");
            }
        }

        /// <summary>
        /// Initial header text of the sort column before any other value is set.
        /// </summary>
        private string _sortHeaderName = "主力合约";
        public string SortHeaderName
        {
            get
            {
                return this._sortHeaderName;
            }
            set
            {
                this._sortHeaderName = value;
                this.AutoRaisePropertyChanged("SortHeaderName");
            }
        }

        private SynIndustryData _selectPlate;
        public SynIndustryData SelectPlate
        {
            get
            {
                return this._selectPlate;
            }
            set
            {
                // The field is stored before the reloads because `GetChartData` and `GetNewsList`
                // both read `SelectPlate`. Assigning null only clears the selection and notifies,
                // without reloading anything.
                _selectPlate = value;
                if (value != null)
                {
                    GetChartData();
                    GetNewsList();
                }
                this.AutoRaisePropertyChanged("SelectPlate");
            }
        }

        public SynthesisMainViewModel MainViewModel { get; set; }

        private ObservableCollection<Tuple<string, string, string>> _obsNews;
        /// <summary>
        /// Starts as the same collection instance that `newsPage` fills. Assigning another
        /// collection here does not change what `newsPage` writes to.
        /// </summary>
        public ObservableCollection<Tuple<string, string, string>> ObsNews
        {
            get { return _obsNews; }
            set
            {
                _obsNews = value;
                AutoRaisePropertyChanged("ObsNews");
            }
        }

        private SynthesisMultiPaneChartViewModel _chartViewModel;
        public SynthesisMultiPaneChartViewModel ChartViewModel
        {
            get
            {
                return _chartViewModel;
            }
            set
            {
                // No change notification is raised, so the binding only sees the instance present
                // when the view first reads it.
                _chartViewModel = value;
            }
        }


        /// <summary>
        /// 期货自选ViewModel
        /// </summary>
        private UserSelectionViewModel _futureUserSelectionViewModel;
        public UserSelectionViewModel FutureUserSelectionViewModel
        {
            get
            {
                return _futureUserSelectionViewModel;
            }
            set
            {
                _futureUserSelectionViewModel = value;
            }
        }

        /// <summary>
        /// A股自选ViewModel
        /// </summary>
        private AStockUserSelectionViewModel _aStockUserSelectionViewModel;
        public AStockUserSelectionViewModel AStockUserSelectionViewModel
        {
            get
            {
                return _aStockUserSelectionViewModel;
            }
            set
            {
                _aStockUserSelectionViewModel = value;
            }
        }

        private bool _isMianSelected;

        private bool _isUserFutureSelected;
        private bool _isUserAStockSelected;

        public bool HasInitData { get; set; }

        /// <summary>
        /// Only true has an effect: `MainViewModel` publishes its selected item. Setting false just
        /// stores the value and notifies.
        /// </summary>
        public bool IsMainSelected
        {
            get
            {
                return this._isMianSelected;
            }

            set
            {
                this._isMianSelected = value;
                if (value)
                {
                    MainViewModel.PublishSelectItem();
                }
                this.AutoRaisePropertyChanged("IsMainSelected");
            }
        }

        public bool IsUserFutureSelected
        {
            get
            {
                return this._isUserFutureSelected;
            }

            set
            {
                // Each set acts even if the value is unchanged: true loads the futures watch list,
                // false calls its unsubscribe method. The setter needs
                // `FutureUserSelectionViewModel` assigned, which happens only when the parent's
                // parent is a `QuotationsViewModel`.
                this._isUserFutureSelected = value;
                if (value)
                {

                    FutureUserSelectionViewModel.SynthesisGetSelection();
                }
                else
                {
                    FutureUserSelectionViewModel.SynthesisUnScubrice();
                }
                this.AutoRaisePropertyChanged("IsUserFutureSelected");

            }
        }

        public bool IsUserAStockSelected
        {
            get
            {
                return _isUserAStockSelected;
            }
            set
            {
                // Mirrors the futures toggle: true refreshes the A-share watch list, false
                // unsubscribes its quotes. It likewise needs `AStockUserSelectionViewModel` to be
                // set.
                _isUserAStockSelected = value;
                if (value)
                {
                    this.AStockUserSelectionViewModel.RefreshData();
                }
                else
                {
                    this.AStockUserSelectionViewModel.UnSubAStockQuote();
                }
                this.AutoRaisePropertyChanged("IsUserAStockSelected");
            }
        }

        #endregion

        #region 命令
        /// <summary>
        /// 右击新闻弹出框
        /// </summary>
        public Command SelectNewsItemCommand { get; set; }
        #endregion

        #region 构造函数
        /// <summary>
        /// Order matters here. `MainViewModel` must exist before `IsMainSelected = true` at the
        /// end, because that setter calls `MainViewModel.PublishSelectItem`.
        /// </summary>
        public SynthesisViewModel(FuturesQuotationsViewModel parent)
        {
            this.Parent = parent;
            MainViewModel = new SynthesisMainViewModel(this);
            uiService = ServiceManager.Instance.GetService<IUiService>();

            // A new GUID on each formatting gives the address a different value even when the skin
            // and pack type are unchanged.
            InformationUri = string.Format(SevenNews_Url, ClientConfig.CurrThemeSkin, Guid.NewGuid().ToString(), ApiUrls.GetPackType());
            SelectNewsItemCommand = new Command("新闻单击", OnSelectNewsItemCommand);
            var quotesViewmodel = Parent.Parent as QuotationsViewModel;
            // Assigned through the backing field, so no change notification is raised while the
            // object is still being built.
            this._obsPlate = new ObservableCollection<SynIndustryData>();
            this._obsNews = newsPage.ObsNews;
            ChartViewModel = new SynthesisMultiPaneChartViewModel(this);

            if (quotesViewmodel != null)
            {
                //期货自选赋值
                FutureUserSelectionViewModel = quotesViewmodel.UserSelectionTabViewModel.UserSelectionViewModel;
                //A股自选赋值
                AStockUserSelectionViewModel = quotesViewmodel.UserSelectionTabViewModel.AStockUserSelectionViewModel;

            }

            IsMainSelected = true;

            //订阅换皮肤事件
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Subscribe(OnSetSkinChangeEvent);
            // These are static events, so the handlers run for pushes that any code subscribes
            // through `PushQuoteSubscriber`.
            PushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
            PushQuoteSubscriber.OnError += OnPushError;
        }
        /// <summary>
        /// On a skin change, clears the chart series and requests the chart again. Without a
        /// selected sector this does nothing. It then rebuilds the news-flash address with the new
        /// skin.
        /// </summary>
        private void OnSetSkinChangeEvent(int obj)
        {
            ChartViewModel.ClearSeries();
            GetChartData();
            InformationUri = string.Format(SevenNews_Url, ClientConfig.CurrThemeSkin, Guid.NewGuid().ToString(), ApiUrls.GetPackType());
        }
        #endregion

        #region 方法
        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData()
        {
            // Plate loading may finish later through the callback, so when the flag below is set
            // the sectors are not necessarily filled yet.
            GetPlateData();
            // Checks the first sort command, making it the active sort when data is first
            // initialised.
            MainViewModel.SortCommandList.FirstOrDefault().IsChecked = true;
            HasInitData = true;
        }
        #endregion

        #region 事件
        /// <summary>
        /// 推送失败
        /// </summary>
        /// <param name="obj"></param>
        private void OnPushError(Exception obj)
        {
            Logger.WriteLineError(obj.ToString());
        }

        /// <summary>
        /// 数据推送订阅消息
        /// </summary>
        /// <param name="obj">推送消息</param>
        private void OnQuoteSubscribed(IMsg obj)
        {
            // Messages that are not `IQuoteMsg` are dropped. The remaining ones are matched by
            // contract id and update objects already bound to the view, so no collection is
            // replaced.
            var pushQuoteMsg = obj as IQuoteMsg;
            if (pushQuoteMsg == null)
                return;
            // Sector pushes update only the price and change rate of a sector already in ObsPlate,
            // or of a row of the main list (subscribed under CommodityClass); other ids are ignored.
            if (pushQuoteMsg is NavitagionQuoteMsg)//版块数据推送
            {
                var hq = obj as NavitagionQuoteMsg;
                var model = ObsPlate.FirstOrDefault(x => x.ContractId == hq.ContractId);
                if (model != null)
                {
                    model.NowV = hq.LastPx;
                    model.UpDownRate = hq.UpdownRate;
                }
                var row = MainViewModel.ObsData.FirstOrDefault(x => x.ContractId == hq.ContractId);
                if (row != null)
                {
                    row.LastPrice = hq.LastPx;
                    row.UpDownRate = hq.UpdownRate;
                }
            }
            else if (pushQuoteMsg is HqUserTQuoteMsg)//合约行情数据推送
            {
                var hq = obj as HqUserTQuoteMsg;
                if (hq != null)
                {
                    ContractInfoModel model = MainViewModel.ObsData.FirstOrDefault(x => x.ContractId == hq.ContractId);
                    // A push whose current hands convert to zero is ignored entirely, as is one
                    // whose contract is not in the main list, so none of the row's other fields
                    // change.
                    var shares = Convert.ToInt32(hq.CurrHands);
                    if (model != null && shares != 0)
                    {
                        // Keeps only the size by stripping the sign characters from the text form.
                        // For example, current hands of -12 become "12" and then 12.
                        model.Shares = Convert.ToInt32(hq.CurrHands.ToString().Replace("+", "").Replace("-", ""));//现手
                        model.BuyQuantity = Convert.ToInt32(hq.BidVol1);//买数量（卖一量）
                        model.SellQuantity = Convert.ToInt32(hq.AskVol1);//卖数量（买一量）
                        model.Volume = Convert.ToInt32(hq.TotalVolume);//成交量
                        model.BuildUpPerDay = Convert.ToInt32(hq.Masukura);//仓量
                        model.OpenPrice = hq.OpenPx;//开盘价
                        model.UpDown = hq.Updown;//涨跌 
                        model.LastPrice = hq.LastPx;//最新价
                        model.AskPx1 = hq.AskPx1;//买一价
                        model.BidPx1 = hq.BidPx1;//卖一价
                        model.Position = hq.OpenInterest;//持仓
                        model.UpDownRate = hq.UpdownRate;//涨跌幅
                        model.HighPrice = hq.HighPx;//最高价
                        model.LowPrice = hq.LowPx;//最低价
                    }
                }
            }
        }
        #endregion

        #region 订阅行情
        /// <summary>
        /// 订阅导航菜单商品行情
        /// </summary>
        private void Subcribe()
        {
            // Sectors are subscribed under `BreedMenuTick` with every id in `ObsPlate`.
            if (ObsPlate != null && ObsPlate.Count > 0)
            {
                long[] contractIds = ObsPlate.Select(x => (long)x.ContractId).ToArray();
                PushQuoteSubscriber.Subscribe(
                    uiService.LoginToken,
                    PageID.BreedMenuTick,
                    contractIds);
            }

            if (MainViewModel.ObsData.Count > 0)
            {
                List<long> contractIds = new List<long>();

                // Caps the main-list subscription at the first 35 rows. With 50 rows, ids 0 to 34
                // are sent; with 10 rows, all 10 are sent.
                int count = MainViewModel.ObsData.Count < 35 ? MainViewModel.ObsData.Count : 35;

                for (int i = 0; i < count; i++)
                {
                    var item = MainViewModel.ObsData[i];
                    contractIds.Add(item.ContractId);
                }

                PushQuoteSubscriber.Subscribe(
                  uiService.LoginToken,
                  PageID.Quote,
                  contractIds.ToArray());
            }
        }
        #endregion

        #region 新闻列表

        /// <summary>
        /// Static handler for the news command. The argument must be the news tuple, and anything
        /// else is ignored. It appends the current skin to `Item3`, so `Item3` is expected to
        /// already carry a query string, then opens a pop-up web window with `Item2` as the first
        /// argument.
        /// </summary>
        internal static void OnSelectNewsItemCommand(object obj)
        {
            var val = obj as Tuple<string, string, string>;
            if (val != null)
            {
                var webUrl = string.Format("{0}&skin={1}", val.Item3, ClientConfig.CurrThemeSkin);
                UserCommon.CreatePopWebPageWindow(val.Item2, webUrl);
            }
        }

        /// <summary>
        ///获取板块数据
        /// </summary>
        private void GetPlateData()
        {
            // A non-empty shared cache is used directly with no request. An existing selection is
            // kept, and only a missing one is set to the first sector, which triggers the chart
            // and news loads.
            if (UserCommon.LstPlateData.Count > 0)
            {
                ObsPlate.Clear();
                ObsPlate.AddRange(UserCommon.LstPlateData);
                if (SelectPlate == null)
                {
                    SelectPlate = ObsPlate.FirstOrDefault();
                }
            }
            else
            {
                UserCommon.GetPlateData(OnGetSynPlateDataBack);
            }
        }

        /// <summary>
        /// 获取板块数据回调
        /// </summary>
        /// <param name="model">板块数据</param>
        private void OnGetSynPlateDataBack(SynthesisDataModel model)
        {
            // `Invoke` runs the body synchronously on the UI thread, which is needed because
            // `ObsPlate` is bound to the view and the callback may arrive on another thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // On a non-zero error number, the message is shown and the current sectors and
                // cache are left unchanged.
                if (model.ErrorNo != 0)
                    TradeApi.uiService.ShowEx(model.ErrorInfo);
                else
                {
                    // Fills the shared cache and its id list, so later `GetPlateData` calls from
                    // any instance read the cache instead of sending another request.
                    UserCommon.LstPlateData = model.IndusData;
                    UserCommon.LstPlateContractId = model.IndusData.Select(x => (long)x.ContractId).ToList();
                    ObsPlate.Clear();
                    ObsPlate.AddRange(model.IndusData);
                    if (SelectPlate == null)
                    {
                        SelectPlate = ObsPlate.FirstOrDefault();
                    }
                }
            }));
        }

        /// <summary>
        /// 获取图表数据
        /// </summary>
        private void GetChartData()
        {
            if (SelectPlate != null)
            {
                // The request takes no sector argument. It only goes out when a sector is
                // selected, which the guard above ensures.
                ChartViewModel.RequestRealTimeDataWithOutCache(null);
            }
        }

        /// <summary>
        /// 获取新闻列表
        /// </summary>
        private void GetNewsList()
        {
            if (SelectPlate != null)
            {
                // Empties the list and requests page one of the selected sector's news.
                newsPage.LoadNews(SelectPlate.ContractId);
            }
        }

        /// <summary>
        /// 加载更多新闻
        /// </summary>
        public void LoadMoreNews()
        {
            // Paging state lives in `newsPage`, which was last pointed at a sector by
            // `GetNewsList`.
            newsPage.LoadMore();
        }
        #endregion


        /// <summary>
        /// 开始刷新数据
        /// </summary>
        public void StartRefreshData()
        {
            // Only one watch list is resubscribed. If both flags are true, the futures list wins
            // and the A-share list is skipped. The A-share case calls `SubAstockQuote` rather than
            // the `RefreshData` call used by its toggle.
            ChartViewModel.StartRefresh();
            //此处关联几个Tab中的自选是否刷新数据
            if (IsUserFutureSelected)
            {
                FutureUserSelectionViewModel.SynthesisGetSelection();
            }
            else if (IsUserAStockSelected)
            {
                this.AStockUserSelectionViewModel.SubAstockQuote();
            }

        }
        /// <summary>
        /// 停止刷新数据
        /// </summary>
        public void StopRefreshData()
        {
            // Stops only the chart's refresh. Watch-list and push-quote subscriptions are not
            // touched here.
            ChartViewModel.StopRefresh();
        }
    }
}
