/*
 * Shows A-share stock lists by board and keeps them current from three sources. A board switch
 * sets the shared static CurrentCategory and then either reuses a cached list from TabDatas or
 * fetches one. Scrolling appends pages after the last shown contract. While the view is active, a
 * timer re-fetches the current board and pushed real-time quotes update matching rows in place.
 * Results come back off the UI thread and are marshalled to the dispatcher before any bound
 * collection is touched. Activation attaches the timer and quote handlers; deactivation detaches
 * them, stops the timer and drops every quote subscription.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Msg.AStock;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Collections;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;
using System.Timers;
using ElviLor.Infrastructure.Models.WebResposeModels;
using System.Reflection;
using Timer = System.Timers.Timer;

namespace ElviLor.Presentation.ViewModels.CenterContentViews
{
    public class AStockQuotationsViewModel : ActivableViewModel
    {
        private readonly ActivableViewModel Parent;
        private readonly Timer Timer;
        /// <summary>
        /// Timer period in milliseconds, so the list is re-fetched every 50 seconds while the timer
        /// runs.
        /// </summary>
        private readonly int DefaultInterval = 50000;
        /// <summary>
        /// Set while a next-page request is outstanding so repeated scroll triggers send only one
        /// request.
        /// </summary>
        private bool _loadNextPage;
        private bool _isShowLoading;
        private bool _rowCommandEnabled;
        private ObservableCollection<AStockEntity> _obsAStock;
        private AStockEntity _currentSelectItem;
        public RadioButtonCommand ShanghaiBoardCommand { get; set; }

        public RadioButtonCommand ShenzhenBoardCommand { get; set; }

        public RadioButtonCommand IPOCommand { get; set; }

        public RadioButtonCommand GEOCommand { get; set; }

        public RadioButtonCommand IFIndexCommand { get; set; }

        public bool IsShowLoading
        {
            get
            {
                return _isShowLoading;
            }

            set
            {
                _isShowLoading = value;
                RaisePropertyChanged("IsShowLoading");
            }
        }

        public bool RowCommandEnabled
        {
            get
            {
                return _rowCommandEnabled;
            }

            set
            {
                _rowCommandEnabled = value;
                RaisePropertyChanged("RowCommandEnabled");
            }
        }

        public UserSelectionGroupList UserSelectionGroupList { get; set; }
        /// <summary>
        /// Per-board cache keyed by the integer value of AStockCategory; ObsAStock points at one of
        /// these collections, so appending to the cached list also updates the grid.
        /// </summary>
        public ObservableDictionary<int, ObservableCollection<AStockEntity>> TabDatas { get; private set; }

        public Command UseSelectionCommand { get; set; }
        public string UserSelectionText { get; set; }

        /// <summary>
        /// Static, so every instance shares the selected board; response callbacks compare their
        /// key with it to decide whether to display.
        /// </summary>
        public static AStockCategory CurrentCategory { get; set; }

        public Command MouseDoubleClickCommand { get; private set; }


        public ObservableCollection<AStockEntity> ObsAStock
        {
            get
            {
                return _obsAStock;
            }

            set
            {
                if (_obsAStock != value)
                {
                    _obsAStock = value;
                    RaisePropertyChanged(() => ObsAStock);
                }
            }
        }

        public AStockEntity CurrentSelectItem
        {
            get
            {
                return _currentSelectItem;
            }
            set
            {
                // Null is ignored, so the previous selection stays; SetGirdDefaultSelectedItem
                // relies on this when the selected contract is no longer in the list.
                if (value == null)
                    return;

                _currentSelectItem = value;
                // Every accepted selection is published, including re-selecting the same row after
                // a refresh.
                EventAggregator.Instance.GetEvent<ContractSelectedChangedEvent>().Publish(value);
                RaisePropertyChanged(() => CurrentSelectItem);
            }
        }

        public AStockQuotationsViewModel(ActivableViewModel parentViewModel)
        {
            Parent = parentViewModel;

            TabDatas = new ObservableDictionary<int, ObservableCollection<AStockEntity>>(4);

            Timer = new Timer();
            Timer.Interval = DefaultInterval;
            Timer.AutoReset = true;
            Parent.IsActiveChanged += OnParentIsActiveChanged;
            InitializeCommands();
            // Loads the first board at construction, which also starts the timer before the view
            // is ever active.
            OnShanghaiBoardCommand(null);
        }

        /// <summary>
        /// 父级视图活动状态改变触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnParentIsActiveChanged(object sender, EventArgs e)
        {
            // Only stops the timer; restarting happens on the next board switch through
            // UpdateCategoryData.
            if (!Parent.IsActive)
            {
                Timer.Stop();
            }
        }

        private void InitializeCommands()
        {
            ShanghaiBoardCommand = new RadioButtonCommand("沪市主板", OnShanghaiBoardCommand);
            ShenzhenBoardCommand = new RadioButtonCommand("深市主板", OnShenzhenBoardCommand);
            IPOCommand = new RadioButtonCommand("中小板", OnIPOCommand);
            GEOCommand = new RadioButtonCommand("创业板", OnGEOCommand);
            IFIndexCommand = new RadioButtonCommand("沪深指数", OnIFIndexCommand);
            MouseDoubleClickCommand = new Command("MouseDoubleClick", OnMouseDoubleClick, null);
            UserSelectionText = "添加自选";
            UseSelectionCommand = new Command(UserSelectionText, OnAddToUserSelectionExcute);

            // Marks the first radio button to match the board loaded by the constructor.
            ShanghaiBoardCommand.IsChecked = true;
        }

        private void OnIFIndexCommand(object obj)
        {
            CurrentCategory = AStockCategory.IFIndexBoard;
            UpdateCategoryData();
        }

        private void OnGEOCommand(object obj)
        {
            CurrentCategory = AStockCategory.GEMBorad;
            UpdateCategoryData();
        }

        private void OnIPOCommand(object obj)
        {
            CurrentCategory = AStockCategory.IPOBoard;
            UpdateCategoryData();
        }

        private void OnShenzhenBoardCommand(object obj)
        {
            CurrentCategory = AStockCategory.ShenzhenBoard;
            UpdateCategoryData();
        }

        private void OnShanghaiBoardCommand(object obj)
        {
            CurrentCategory = AStockCategory.ShanghaiBoard;
            UpdateCategoryData();
        }

        private void UpdateCategoryData()
        {
            var key = (int)CurrentCategory;

            ObservableCollection<AStockEntity> list;
            // A cached list is shown immediately with no request; the timer refresh started below
            // brings it up to date later.
            TabDatas.TryGetValue(key, out list);
            if (list != null)
            {
                ObsAStock = list;
            }
            else
            {
                // A null last-contract argument requests the first page of the board.
                AStockApi.GetStocksByCategory(key, m => OnGetStocksBack(m, key), null);
            }
            TimerRun();
        }

        private void OnGetStocksBack(AStockEntityModel model, int key)
        {
            if (model != null)
            {
                if (model.ErrorNo == 0)
                {
                    // The callback may run off the UI thread, so the collection is built and
                    // swapped on the main dispatcher.
                    ServiceManager.MainDispatcher.BeginInvoke(
                          VDispatcherPriority.Normal, new Action(() =>
                          {
                              var list = new ObservableCollection<AStockEntity>(model.Data);
                              // Replaces any cached list for this board, discarding rows appended
                              // by paging unless the request covered them.
                              TabDatas[key] = list;
                              // A response for a board the user has already left is cached but not
                              // shown.
                              if (key == (int)CurrentCategory)
                              {
                                  ObsAStock = list;
                              }
                          }));
                }
                else
                {
                    Logger.WriteLineError("OnGetStocksBack():" + model.ErrorInfo);
                }
            }
            else
            {
                Logger.WriteLineError("OnGetStocksBack():" + "<null>");
            }

        }

        public void LoadDataNextPage()
        {
            if (!_loadNextPage)
            {
                if (ObsAStock != null && ObsAStock.Count > 0)
                {
                    _loadNextPage = true;
                    var key = (int)CurrentCategory;
                    AStockApi.GetStocksByCategory(key, m => OnGetStocksBackNextPage(m, key), ObsAStock.Last().ContractId);
                }
            }
        }

        /// <summary>
        /// 下一页请求的成功返回处理
        /// </summary>
        /// <param name="model"></param>
        private void OnGetStocksBackNextPage(AStockEntityModel model, int key)
        {
            // The flag is reset below once the append has been queued, not after it has run.
            if (model.ErrorNo == 0)
            {
                ServiceManager.MainDispatcher.BeginInvoke(
                        VDispatcherPriority.Normal, new Action(() =>
                        {
                            var newData = model.Data;
                            if (TabDatas.ContainsKey(key))
                            {
                                // The cached list is usually the one ObsAStock shows, so the new
                                // rows appear in the grid directly.
                                TabDatas[key].AddRange(newData);
                            }
                            else
                            {
                                // With no cached list, the page becomes the displayed list and is
                                // cached under its key.
                                ObsAStock = new ObservableCollection<AStockEntity>(newData);
                                TabDatas.Add(key, ObsAStock);
                            }
                        }));
            }
            else
            {
                Logger.WriteLineError("OnGetStocksBackNextPage():" + model.ErrorInfo);
            }
            _loadNextPage = false;
        }

        /// <summary>
        /// 添加到用户自选
        /// </summary>
        /// <param name="obj"></param>
        private void OnAddToUserSelectionExcute(object obj)
        {
            if (CurrentSelectItem != null)
            {
                // The selected row's ContractId is resolved to full contract info; if none is
                // found, nothing is sent.
                ContractInfo contractInfo = UserCommon.GetContractInfo(CurrentSelectItem.ContractId, BoardCategory.AStock);
                if (contractInfo != null)
                {
                    AStockApi.AddUserSelection(contractInfo.ContractId, (int)contractInfo.Exchange, OnAddToUserSelectionCallBack);
                }
            }
        }

        /// <summary>
        /// 添加到自选的回调
        /// </summary>
        /// <param name="model"></param>
        private void OnAddToUserSelectionCallBack(WebResposeBaseModel model)
        {
            // Only failures are reported; a successful add produces no feedback here.
            if (model.ErrorNo != 0)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TradeApi.uiService.ShowEx(string.Format("A股添加自选失败,失败原因:{0}", model.ErrorInfo),
                        CyneVioMessageBoxButton.OK);
                }));
            }
        }

        /// <summary>
        /// 打开证券交易
        /// </summary>
        private void OnMouseDoubleClick(object obj)
        {
            var currentItem = obj as IContent;
            if (currentItem != null)
            {

                // The page is opened from a work item that posts back to the UI dispatcher, so it
                // runs after the double-click handler has returned.
                ThreadPool.QueueUserWorkItem(param0 =>
               {
                   Application.Current.Dispatcher.BeginInvoke(new Action(() => UserCommon.OpenRealTimePage(currentItem)));
               });
            }
        }

        /// <summary>
        /// 定时器获取数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTickGetData(object sender, EventArgs e)
        {
            var key = (int)CurrentCategory;
            // Requests at least as many rows as are shown so paged rows survive the refresh; e.g.
            // 60 shown rows request 60, while 0 or 10 rows request 25.
            AStockApi.GetStocksByCategory(key, m => OnGetStocksBack(m, key), null, Math.Max(ObsAStock != null ? ObsAStock.Count : 0, 25));
        }

        /// <summary>
        /// 选中表格第一行
        /// </summary>
        private void SetGirdDefaultSelectedItem()
        {
            // Runs on the UI dispatcher because the list may be swapped there concurrently.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ObsAStock != null && ObsAStock.Count > 0)
                {
                    if (CurrentSelectItem == null)
                    {
                        CurrentSelectItem = ObsAStock.FirstOrDefault();
                    }
                    else
                    {
                        // Re-finds the selection by ContractId, since a refresh replaces the
                        // entity objects.
                        var i = ObsAStock.FirstOrDefault(x => x.ContractId == CurrentSelectItem.ContractId);
                        CurrentSelectItem = i;
                    }
                }
            }));
        }

        protected override void OnIsActiveChanged()
        {
            if (IsActive)
            {
                // Handlers are attached only while active; each activation adds one Elapsed
                // handler and each deactivation removes one.
                AStockPushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
                Timer.Elapsed += OnTickGetData;

                SetGirdDefaultSelectedItem();
            }
            else
            {
                Timer.Elapsed -= OnTickGetData;
                TimerRun(false);
                AStockPushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;
                // Leaving the view drops all quote subscriptions, not only those for the current
                // board.
                AStockPushQuoteSubscriber.UnSubscribeAll();
            }
        }

        /// <summary>
        /// 订阅 取消订阅
        /// </summary>
        /// <param name="subscribe"></param>
        /// <param name="ids"></param>
        public void SubscribeManager(bool subscribe, long[] ids)
        {
            // Always unsubscribes the ids first, so a call with subscribe false only removes them
            // and a call with true re-registers them.
            AStockPushQuoteSubscriber.Unsubscribe(ResponseType, ids);
            if (subscribe)
            {
                AStockPushQuoteSubscriber.Subscribe(ResponseType, ids);
            }
        }

        private void OnQuoteSubscribed(IAStockMsg obj)
        {
            if (obj != null)
            {
                // Only real-time quotation messages are applied; other push types are ignored.
                if (obj.ResponseType != AStockPushMsgType.RealTimeQuotations)
                    return;
                var hq = obj as AStockHqUserTQuoteMsg;
                if (hq != null)
                {
                    try
                    {
                        // Rows match on symbol plus market, with the row's market converted
                        // through Utility.GetMarket before comparing with the message.
                        if (ObsAStock != null && ObsAStock.Any(x => x.Symbol == hq.Symbol && hq.Market == Utility.GetMarket(x.Market)))
                        {
                            var data = ObsAStock.FirstOrDefault(x => x.Symbol == hq.Symbol && hq.Market == Utility.GetMarket(x.Market));
                            if (data != null)
                            {
                                // Updates the entity in place from the push thread; the list
                                // itself is not replaced.
                                SetQuote(data, hq);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure in one message is logged and does not stop later pushes.
                        Logger.WriteLineError(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Writes a pushed quote into its stock row; the stock watch list applies its quotes the
        /// same way.
        /// </summary>
        internal static void SetQuote(AStockEntity data, AStockHqUserTQuoteMsg hq)
        {
            data.NowV = hq.LastPx;
            data.UpDown = hq.Updown;
            data.UpDownRate = hq.UpdownRate;
            data.UpDownRate = hq.UpdownRate;
            data.Ask1P = hq.Ask1P;
            data.Bid1P = hq.Bid1P;
            data.LiTotalVolume = hq.LiTotalVolume;
            data.LiTotalValue = hq.LiTotalValue;
            data.HighP = hq.HighP;
            data.LowP = hq.LowP;
            data.OpenP = hq.OpenP;
            data.PreClose = hq.PreClose;
            data.TurnOverRate = hq.TurnOverRate;
            data.Qratio = hq.Qratio;
            data.InnerVol = hq.InnerVol;
            data.OuterVol = hq.OuterVol;
        }

        public static readonly AStockPushMsgType ResponseType = AStockPushMsgType.RealTimeQuotations;

        /// <summary>
        /// Starting is skipped when already enabled, so repeated board switches keep the current
        /// countdown instead of restarting it.
        /// </summary>
        private void TimerRun(bool isRun = true)
        {
            if (isRun)
            {
                if (!Timer.Enabled)
                {
                    Timer.Start();
                }
            }
            else
            {
                Timer.Stop();
            }
        }
    }
}
