/*
 * Drives a trade side panel that holds child view models for positions, today's orders, today's
 * fills, conditional orders, contracts and untriggered stop orders, plus the account's fund
 * summary and a trade log list. Each query method starts an asynchronous request through
 * CommunicationFactory, or through TradeApi for the log, and a matching callback moves most UI
 * updates onto the WPF dispatcher. A DispatcherTimer refreshes only the selected tab. Its interval
 * is reset from the server's RefreshInterval by every successful position, order or fill reply and
 * by every non-null stop-order reply. Trade command events and pushed log messages trigger further
 * updates, and UnInitialize detaches those subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Events.Base;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Trade.ConditionOrder;
using ElviLor.Presentation.ViewModels.Trade.Done;
using ElviLor.Presentation.ViewModels.Trade.Entrust;
using ElviLor.Presentation.ViewModels.Trade.Position;
using ElviLor.Presentation.ViewModels.Trade.StopOrder;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.TCP;
using ElviLor.DataManager.Msg;
using System.Threading;
using System.Timers;

namespace ElviLor.Presentation.ViewModels.Trade
{
    public class TradeRightViewModel : ViewModel
    {
        #region 交易日志
        /// <summary>
        /// 刷新交易日志命令
        /// </summary>
        public Command RefreshCommand { get; set; }
        /// <summary>
        /// The order of the steps matters: the child view models must exist before any query uses
        /// them, and the timer must exist before the position, order, fill and stop-order queries
        /// are sent, because their callbacks write queryTimer.Interval.
        /// </summary>
        public TradeRightViewModel()
        {
            // The log collection is created first so that the push handler and OnGetLogBack always
            // have a list to insert into or fill.
            _obsTradeNews = new ObservableCollection<Tuple<string, string>>();
            _positionViewModel = new PositionViewModel(this);

            // The flag is read once here. It decides whether profit pushes are wired, whether
            // trade commands take the real or the virtual refresh path, and whether the trade log
            // is loaded at all.
            IsRealTrade = TradeApi.IsRealTrade;
            RefreshCommand = new Command("交易日志刷新", OnRefreshCommand);

            if (IsRealTrade)
            {
                // Only real accounts get incremental profit updates from the position view model.
                // These are folded into FundInfo by OnFundAction.
                _positionViewModel.FundAction += OnFundAction;
            }
            _entrustViewModel = new EntrustViewModel(this);
            _doneViewModel = new DoneViewModel();

            _conOrderViewModel = new ConOrderViewModel(this);
            _contractViewModel = new ContractViewModel();
            _stopOrderNotTriggerViewModel = new StopOrderNotTriggerViewModel(this);
            IsCyneVioFuture = false;

            // The fund query can run before the timer exists, because its callback never touches
            // queryTimer.
            QueryFundInfo();

            EventAggregator.Instance.GetEvent<TradeCommandChangedEvent>().Subscribe(OnTradeCommandSuccess);

            // The first interval is the 30 seconds held in timeInterval. Later replies overwrite
            // it with the server's value.
            queryTimer = new DispatcherTimer();
            queryTimer.Interval = TimeSpan.FromSeconds(timeInterval);
            queryTimer.Tick += queryTimer_Tick;
            queryTimer.Start();

            // The PosTabSelected setter calls QryPosInfo(0), so the initial position load shows
            // its spinner. The order query that follows uses type 1 and loads silently.
            PosTabSelected = true;
            QueryEntrustInfo(1);
            ConOrderViewModel.QryConOrder();
            QueryStopOrderNotTrigger();
            QueryTradeLog();

            // Pushed messages reach this instance through this handler until UnInitialize removes
            // it.
            PushQuoteSubscriber.OnReceiveInternalMsg += PushGerenalSubscriber_OnReceiveInternalMsg;
        }

        void PushGerenalSubscriber_OnReceiveInternalMsg(IMsg msg)
        {
            // When no trade account is logged in, pushed messages are ignored entirely.
            if (TradeApi.TradeAccount == null)
                return;
            if (msg is TradeLogMsg)
            {
                var logMsg = msg as TradeLogMsg;
                // Only log lines for the current account are kept. Each one is inserted at index
                // 0, so the list shows the newest first, and the insert runs through the
                // dispatcher because the collection is bound to the UI.
                if (logMsg.BrokerAccount == TradeApi.TradeAccount.AccountID)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)
                                                               (() =>
                                                                {
                                                                    ObsTradeNews.Insert(0,
                                                                                        Tuple.Create(logMsg.AddTime,
                                                                                                     logMsg.LogInfo));
                                                                }
                                                                )
                        );
                }
            }
        }

        private void OnRefreshCommand(object obj)
        {
            QueryTradeLog();
        }
        //当资金账户有收益变化时
        void OnFundAction(double value)
        {
            // FundInfo is set only after a fund query succeeds, so profit pushes that arrive
            // earlier are logged and dropped.
            if (FundInfo == null)
            {
                Logger.WriteLineError("OnFundAction():FundInfo is null");
                return;
            }

            // Equity = BeginBalance + InOutBalance - CommissionReal + pushed profit + CloseProfit,
            // rounded to 2 places, and the risk ratio is Margin / Total shown as a percentage. For
            // example, 100000 + 0 - 50 + 1200 + 300 gives 101450, and a margin of 20290 then gives
            // "20.00%".
            FundInfo.DropIncome = value;
            //动态权益
            FundInfo.Total = Math.Round(FundInfo.BeginBalance + FundInfo.InOutBalance - FundInfo.CommissionReal + value + Convert.ToDouble(FundInfo.CloseProfit), 2);
            //风险度
            FundInfo.RiskRate = (FundInfo.Margin / FundInfo.Total).ToString("0.00%");
        }

        /// <summary>
        /// Both subscriptions sit on shared publishers, so removing them stops further callbacks
        /// into this instance. The timer is left as it is here.
        /// </summary>
        public void UnInitialize()
        {
            EventAggregator.Instance.GetEvent<TradeCommandChangedEvent>().Unsubscribe(OnTradeCommandSuccess);
            PushQuoteSubscriber.OnReceiveInternalMsg -= PushGerenalSubscriber_OnReceiveInternalMsg;

            // Removing FundAction is harmless even for a virtual account where it was never added,
            // because removing an absent handler from a C# event does nothing.
            if (PositionViewModel != null)
            {
                PositionViewModel.FundAction -= OnFundAction;
                PositionViewModel.Dispose();
            }

            if (ConOrderViewModel != null) { ConOrderViewModel.Dispose(); }

        }
        /// <summary>
        /// Each entry is (time, log text), filled by pushes and by the trade log query.
        /// </summary>
        private ObservableCollection<Tuple<string, string>> _obsTradeNews;
        /// <summary>
        /// 成交通知
        /// </summary>
        public ObservableCollection<Tuple<string, string>> ObsTradeNews
        {
            get
            {
                return _obsTradeNews;
            }
            set
            {
                _obsTradeNews = value;
                RaisePropertyChanged(() => ObsTradeNews);
            }
        }
        #endregion

        #region//数据
        private PositionViewModel _positionViewModel;
        /// <summary>
        /// 持仓ViewModel
        /// </summary>
        public PositionViewModel PositionViewModel
        {
            get { return _positionViewModel; }
            set
            {
                _positionViewModel = value;
                RaisePropertyChanged(() => PositionViewModel);
            }
        }

        private EntrustViewModel _entrustViewModel;
        /// <summary>
        /// 当日委托
        /// </summary>
        public EntrustViewModel EntrustViewModel
        {
            get { return _entrustViewModel; }
            set
            {
                _entrustViewModel = value;
                RaisePropertyChanged(() => EntrustViewModel);
            }
        }

        private DoneViewModel _doneViewModel;
        /// <summary>
        /// 当日成交
        /// </summary>
        public DoneViewModel DoneViewModel
        {
            get { return _doneViewModel; }
            set
            {
                _doneViewModel = value;
                RaisePropertyChanged(() => DoneViewModel);
            }
        }

        private FundInfo _fundInfo;
        /// <summary>
        /// 资金账户信息
        /// </summary>
        public FundInfo FundInfo
        {
            get { return _fundInfo; }
            set
            {
                _fundInfo = value;
                RaisePropertyChanged(() => FundInfo);
            }
        }

        /// <summary>
        /// 交易日志是否显示正在加载界面
        /// </summary>
        public bool IsShowLogLoading
        {
            get { return _isShowLogLoading; }
            set
            {
                _isShowLogLoading = value;
                this.AutoRaisePropertyChanged("IsShowLogLoading");
            }
        }

        private ContractViewModel _contractViewModel;
        /// <summary>
        /// 合约ViewModel
        /// </summary>
        public ContractViewModel ContractViewModel
        {
            get { return _contractViewModel; }
            set
            {
                _contractViewModel = value;
                RaisePropertyChanged(() => ContractViewModel);
            }
        }

        private ConOrderViewModel _conOrderViewModel;
        /// <summary>
        /// 条件单ViewModel
        /// </summary>
        public ConOrderViewModel ConOrderViewModel
        {
            get { return _conOrderViewModel; }
            set
            {
                _conOrderViewModel = value;
                RaisePropertyChanged(() => ConOrderViewModel);
            }
        }

        private StopOrderNotTriggerViewModel _stopOrderNotTriggerViewModel;
        /// <summary>
        /// 止损单未触发ViewModel
        /// </summary>
        public StopOrderNotTriggerViewModel StopOrderNotTriggerViewModel
        {
            get { return _stopOrderNotTriggerViewModel; }
            set
            {
                _stopOrderNotTriggerViewModel = value;
                RaisePropertyChanged(() => StopOrderNotTriggerViewModel);
            }
        }

        private bool _posTabSelected;
        /// <summary>
        /// 持仓tab是否被选中
        /// </summary>
        public bool PosTabSelected
        {
            get { return _posTabSelected; }
            set
            {
                _posTabSelected = value;
                // There is no equality check, so setting true again re-runs the position query
                // with the spinner shown (type 0).
                if (_posTabSelected)
                {
                    QryPosInfo(0);
                }
                RaisePropertyChanged(() => PosTabSelected);
            }
        }

        private bool _entrustTabSelected;
        /// <summary>
        /// 委托tab是否被选中
        /// </summary>
        public bool EntrustTabSelected
        {
            get { return _entrustTabSelected; }
            set
            {
                _entrustTabSelected = value;
                // Selecting the tab loads orders with the spinner (type 0); timer refreshes use
                // type 1 and stay silent.
                if (_entrustTabSelected)
                {
                    QueryEntrustInfo(0);
                }
                RaisePropertyChanged(() => EntrustTabSelected);
            }
        }

        private bool _doneTabSelected;
        /// <summary>
        /// 成交tab是否被选中
        /// </summary>
        public bool DoneTabSelected
        {
            get { return _doneTabSelected; }
            set
            {
                _doneTabSelected = value;
                if (_doneTabSelected)
                {
                    // Selecting the tab loads fills with the spinner; the timer refreshes them
                    // silently.
                    QueryDoneInfo(0);
                }
                RaisePropertyChanged(() => DoneTabSelected);
            }
        }

        private bool _fundTabSelected;
        /// <summary>
        /// 资金tab是否被选中
        /// </summary>
        public bool FundTabSelected
        {
            get { return _fundTabSelected; }
            set
            {
                _fundTabSelected = value;
                if (_fundTabSelected)
                {
                    // The fund summary is loaded only on selection, after trade events and at
                    // construction; the timer never refreshes it.
                    QueryFundInfo();
                }
                RaisePropertyChanged(() => FundTabSelected);
            }
        }

        private bool _conOrderIsSelected;
        /// <summary>
        /// 条件单tab是否被选中
        /// </summary>
        public bool ConOrderIsSelected
        {
            get { return _conOrderIsSelected; }
            set
            {
                _conOrderIsSelected = value;
                // Conditional orders are loaded by their own view model, not through a callback in
                // this class.
                if (value)
                {
                    ConOrderViewModel.QryConOrder();
                }
                RaisePropertyChanged(() => ConOrderIsSelected);
            }
        }

        private bool _contractTabSelected;
        /// <summary>
        /// 合约tab是否被选中
        /// </summary>
        public bool ContractTabSelected
        {
            get { return _contractTabSelected; }
            set
            {
                // Selecting the contract tab only raises the change; no data is loaded here.
                _contractTabSelected = value;
                RaisePropertyChanged(() => ContractTabSelected);
            }
        }

        private bool _stopNotTriggerTabSelected;
        /// <summary>
        /// 止损单未触过发tab是否被选中
        /// </summary>
        public bool StopNotTriggerTabSelected
        {
            get { return _stopNotTriggerTabSelected; }
            set
            {
                _stopNotTriggerTabSelected = value;
                if (value)
                {
                    // The defaults mean a first query with the spinner shown; the timer instead
                    // passes isShowLoading false.
                    QueryStopOrderNotTrigger();
                }
                RaisePropertyChanged(() => StopNotTriggerTabSelected);
            }
        }

        private string _fundAccount;
        /// <summary>
        /// 资金账户
        /// </summary>
        public string FundAccount
        {
            get { return _fundAccount; }
            set
            {
                _fundAccount = value;
                RaisePropertyChanged(() => FundAccount);
            }
        }

        private string _availableFund;
        /// <summary>
        /// 可用金额
        /// </summary>
        public string AvailableFund
        {
            get { return _availableFund; }
            set
            {
                _availableFund = value;
                RaisePropertyChanged(() => AvailableFund);
            }
        }

        private bool _isRealTrade;
        /// <summary>
        /// 是否真实账户
        /// </summary>
        public bool IsRealTrade
        {
            get { return _isRealTrade; }
            set
            {
                _isRealTrade = value;
                RaisePropertyChanged(() => IsRealTrade);
            }
        }



        /// <summary>
        /// This is the backing field for IsShowLogLoading, declared apart from the property.
        /// </summary>
        private bool _isShowLogLoading;

        #endregion
        #region
        /// <summary>
        /// Because this is a DispatcherTimer, Tick runs on the UI thread, so the queries it starts
        /// begin there.
        /// </summary>
        public DispatcherTimer queryTimer;
        /// <summary>
        /// The interval is in seconds and is shared by all tabs. Whichever successful reply arrives
        /// last sets the next period.
        /// </summary>
        private int timeInterval = 30;

        void queryTimer_Tick(object sender, EventArgs e)
        {
            if (queryTimer.IsEnabled)
            {
                // Only the first selected tab in this order is refreshed. Fund, conditional-order
                // and contract tabs are never refreshed by the timer. Type 1 and isShowLoading
                // false keep every timed refresh free of spinners.
                if (PosTabSelected)
                {
                    QryPosInfo(1);
                }
                else if (EntrustTabSelected)
                {
                    QueryEntrustInfo(1);
                }
                else if (DoneTabSelected)
                {
                    QueryDoneInfo(1);
                }
                else if (StopNotTriggerTabSelected)
                {
                    QueryStopOrderNotTrigger("", 0, false);
                }
            }
        }
        #endregion
        #region //合约期货使用接口
        /// <summary>
        /// 接收到成交与撤单回调，更新Tab数据
        /// </summary>
        public void OnRecieveReportMsg()
        {
            // The real-account refresh covers fund, positions, orders, conditional orders and stop
            // orders; it does not cover fills.
            QueryFundInfo();
            QryPosInfo(1);
            QueryEntrustInfo(1);
            ConOrderViewModel.QryConOrder();
            QueryStopOrderNotTrigger();
        }

        /// <summary>
        /// 虚拟合约期货成交与撤单回调，更新Tab数据
        /// </summary>
        public void OnVirtualReportMsg()
        {
            // The virtual-account refresh covers fills instead of conditional orders.
            QueryFundInfo();
            QryPosInfo(1);
            QueryEntrustInfo(1);
            QueryDoneInfo(1);
            QueryStopOrderNotTrigger();
        }

        void OnTradeCommandSuccess(object obj)
        {
            // Any exception raised while starting the refreshes is logged here, so it never
            // reaches the code that published the event.
            try
            {
                if (IsRealTrade)
                {
                    OnRecieveReportMsg();
                }
                else
                {
                    OnVirtualReportMsg();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OnTradeCommandSuccess():" + ex);
            }
        }
        #endregion
        #region
        /// <summary>
        /// 查询我的委托
        /// </summary>
        public void QueryEntrustInfo(int type)
        {
            // Type 0 shows the spinner; any other value refreshes silently.
            if (type == 0)
            {
                EntrustViewModel.IsShowLoading = true;
            }
            CommunicationFactory.TradeEntrustModel(OnTradeEntrustModelCallBack);
        }

        private void OnTradeEntrustModelCallBack(EntrustModel model)
        {
            // The whole body runs on the dispatcher. The spinner is cleared before the null and
            // error checks, so it goes away whatever the reply.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                EntrustViewModel.IsShowLoading = false;
                if (model == null)
                {
                    Logger.WriteLineError("OnTradeEntrustModelCallBack model is null");
                    return;
                }
                if (model.ErrorNo == 0)
                {
                    // The empty tip is set from the count before UpdateData applies the rows.
                    EntrustViewModel.IsShowEmptyTip = model.EntrustInfos.Count <= 0;
                    EntrustViewModel.UpdateData(model.EntrustInfos);
                    // Only a successful reply changes the timer period.
                    timeInterval = model.RefreshInterval;
                    queryTimer.Interval = TimeSpan.FromSeconds(timeInterval);
                }
                else
                {
                    TradeErrorBaseModel.DoSyncTradeError(model.ErrorNo, model.ErrorInfo, "OnTradeEntrustModelCallBack()");
                }
            }));
        }
        /// <summary>
        /// 查询资金账户
        /// </summary>
        public void QueryFundInfo()
        {
            CommunicationFactory.TradeFundModel(OnTradeFundModelBack);
        }

        private void OnTradeFundModelBack(FundModel fundModel)
        {
            try
            {
                if (fundModel == null)
                {
                    Logger.WriteLineError("OnTradeFundModelBack fundModel is null");
                    return;
                }
                // The error is handled on the callback's own thread with DoTradeError. The other
                // callbacks handle errors inside the dispatcher with DoSyncTradeError.
                if (fundModel.ErrorNo != 0)
                {
                    TradeErrorBaseModel.DoTradeError(fundModel.ErrorNo, fundModel.ErrorInfo, "OnTradeFundModelBack()");
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // The main trade window's view model is fetched, or its window created,
                    // through uiService on every successful fund reply.
                    var viewModel = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName).ViewModel as TradeViewModel;
                    // If that view model is not a TradeViewModel, the method returns before this
                    // instance's FundInfo is set.
                    if (viewModel == null)
                    {
                        Logger.WriteLineError("OnTradeFundModelBack viewModel is null");
                        return;
                    }
                    // The same FundInfo object goes to the total-account view model, to
                    // TradeFundChangedEvent subscribers and to this instance. A later OnFundAction
                    // therefore changes the object they all hold.
                    viewModel.TotalAccountViewModel.FundInfo = fundModel.FundInfo;
                    EventAggregator.Instance.GetEvent<TradeFundChangedEvent>().Publish(fundModel.FundInfo);
                    FundInfo = fundModel.FundInfo;
                    // ExistFollow follows the server's flag and is set only when it changes.
                    bool existFollow = fundModel.FundInfo.ExistFollow == 1;
                    if (existFollow != viewModel.ExistFollow)
                    {
                        viewModel.ExistFollow = existFollow;
                    }
                }));
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OnTradeFundModelBack():" + ex);
            }
        }

        /// <summary>
        /// 查询持仓数据
        /// </summary>
        public void QryPosInfo(int type)
        {
            // Type 0 shows the spinner; any other value refreshes silently.
            if (type == 0)
            {
                PositionViewModel.IsShowLoading = true;
            }
            CommunicationFactory.TradePositionModel(OnQryPosInfoModelBack);
        }

        private void OnQryPosInfoModelBack(PositionModel model)
        {
            try
            {
                // The spinner is cleared on the callback's thread before the work moves to the
                // dispatcher.
                PositionViewModel.IsShowLoading = false;
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (model == null)
                    {
                        Logger.WriteLineError("OnQryPosInfoModelBack model is null");
                        return;
                    }
                    if (model.ErrorNo == 0)
                    {
                        // The rows are applied first, then the timer period and the empty tip.
                        // After that, the same list is published through
                        // QryPositionBackChangedEvent for other listeners.
                        PositionViewModel.UpdateData(model.PositionInfos);
                        timeInterval = model.RefreshInterval;
                        queryTimer.Interval = TimeSpan.FromSeconds(timeInterval);
                        PositionViewModel.IsShowEmptyTip = model.PositionInfos.Count <= 0;
                        EventAggregator.Instance.GetEvent<QryPositionBackChangedEvent>().Publish(model.PositionInfos);
                    }
                    else
                    {
                        TradeErrorBaseModel.DoSyncTradeError(model.ErrorNo, model.ErrorInfo, "OnQryPosInfoModelBack()");
                    }
                }));

            }
            catch (Exception ex)
            {
                Logger.WriteLineError("TradeRightViewModel->OnQryPosInfoModelBack():" + ex);
            }
        }
        /// <summary>
        /// 查询当日成交
        /// </summary>
        public void QueryDoneInfo(int type)
        {
            // Type 0 shows the spinner; timer and trade-event refreshes pass 1.
            if (type == 0)
            {
                DoneViewModel.IsShowLoading = true;
            }
            CommunicationFactory.TradeDoneModel(OnTradeDoneModelBack);
        }

        private void OnTradeDoneModelBack(DoneModel doneModel)
        {
            try
            {
                // The spinner is cleared on the callback's thread before the dispatcher runs the
                // update.
                DoneViewModel.IsShowLoading = false;
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (doneModel == null)
                    {
                        Logger.WriteLineError("OnTradeDoneModelBack doneModel is null");
                        return;
                    }
                    if (doneModel.ErrorNo == 0)
                    {
                        // The empty tip follows the fill count. A null reply leaves the existing
                        // rows unchanged.
                        DoneViewModel.IsShowEmptyTip = doneModel.DoneInfos.Count <= 0;
                        DoneViewModel.UpdateData(doneModel.DoneInfos);
                        timeInterval = doneModel.RefreshInterval;
                        queryTimer.Interval = TimeSpan.FromSeconds(timeInterval);
                    }
                    else
                    {
                        TradeErrorBaseModel.DoSyncTradeError(doneModel.ErrorNo, doneModel.ErrorInfo, "OnTradeDoneModelBack()");
                    }
                }));

            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OnTradeDoneModelBack():" + ex);
            }
        }

        /// <summary>
        /// 查询条件单
        /// </summary>
        /// <param name="lastUpdateTime">最后更新时间</param>
        /// <param name="qryType">查询类型：0、首次查询 1、刷新查询 2、加载更多</param>
        /// <param name="isShowLoading">是否显示查询状态</param>
        public void QueryStopOrderNotTrigger(string lastUpdateTime="",int qryType=0,bool isShowLoading=true)
        {
            // isShowLoading only controls the spinner; it does not change what is requested.
            if (isShowLoading)
            {
                StopOrderNotTriggerViewModel.IsShowLoading = true;
            }
            // lastUpdateTime and qryType are passed through unchanged, together with the fixed
            // value 40.
            CommunicationFactory.TradeStopOrderNotTriggerModel(OnQueryStopOrderNotTriggerBack, lastUpdateTime,
                qryType, 40);
        }

        private void OnQueryStopOrderNotTriggerBack(StopOrderNotTriggerModel model)
        {
            try
            {
                StopOrderNotTriggerViewModel.IsShowLoading = false;
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (model == null)
                    {
                        Logger.WriteLineError("OnQueryStopOrderNotTriggerBack(): model is null");
                        return;
                    }
                    // Here the interval is applied before the error check, so a reply that carries
                    // an error still resets the timer.
                    timeInterval = model.RefreshInterval;
                    queryTimer.Interval = TimeSpan.FromSeconds(timeInterval);
                    if (model.ErrorNo != 0)
                    {
                        TradeErrorBaseModel.DoSyncTradeError(model.ErrorNo, model.ErrorInfo,
                            "OnQueryStopOrderNotTriggerBack()");
                    }
                    else
                    {
                        StopOrderNotTriggerViewModel.IsShowEmptyTip = model.Data.Count <= 0;
                        // ReSetObsData receives the whole model rather than only its Data list.
                        StopOrderNotTriggerViewModel.ReSetObsData(model);
                    }
                }));

            }
            catch (Exception ex)
            {
                Logger.WriteLineError("QueryStopOrderNotTrigger():" + ex);
            }
        }
        #endregion
        #region 期货比赛交易使用的变量
        /// <summary>
        /// This is the backing field for IsCyneVioFuture, which the constructor sets to false.
        /// </summary>
        private bool _isInuantFuture;

        #endregion

        #region
        /// <summary>
        /// 是否为期货比赛
        /// </summary>
        public bool IsCyneVioFuture
        {
            get
            {
                return _isInuantFuture;
            }
            set
            {
                _isInuantFuture = value;
                this.RaisePropertyChanged("IsCyneVioFuture");
            }
        }
        #endregion
        #region
        /// <summary>
        /// 停止刷新数据
        /// </summary>
        public void StopRefresh()
        {
            // This only pauses the timer. Queries already sent still complete and update the tabs.
            if (queryTimer != null)
            {
                queryTimer.Stop();
            }
        }
        /// <summary>
        /// 启动刷新
        /// </summary>
        public void StartRefresh()
        {
            if (queryTimer != null)
            {
                // The timer resumes with whatever interval the last reply set.
                queryTimer.Start();
            }
        }
        #endregion
        #region//交易日志
        private void QueryTradeLog()
        {
            // For non-real accounts the log is never requested and the spinner stays off.
            if (IsRealTrade)
            {
                IsShowLogLoading = true;
                // The request is started on a thread-pool thread; the reply returns through
                // OnGetLogBack.
                ThreadPool.QueueUserWorkItem(ThreadGetLog);

            }
        }
        private void ThreadGetLog(object obj)
        {
            // Today's date in yyyyMMdd form is used for both ends of the range, so only today's
            // entries are requested. The other numeric arguments are passed as they stand.
            string endData = DateTime.Now.ToString("yyyyMMdd");
            TradeApi.GetTradeLog(OnGetLogBack, 1, 0, endData, endData, 20);
        }

        private void OnGetLogBack(TradeLogModel model)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // The spinner is cleared first. When ErrorNo is not zero, the current list is
                // kept.
                IsShowLogLoading = false;
                if (model.ErrorNo != 0)
                {
                    TradeErrorBaseModel.DoSyncTradeError(model.ErrorNo, model.ErrorInfo, "", false);
                    return;
                }
                // Clear followed by AddRange replaces the whole list, including entries that
                // pushes inserted earlier, with the server's data.
                ObsTradeNews.Clear();
                ObsTradeNews.AddRange(model.Data);
            }));
        }
        #endregion
    }
}
