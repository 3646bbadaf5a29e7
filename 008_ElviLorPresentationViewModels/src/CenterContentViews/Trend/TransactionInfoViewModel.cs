/*
 * Keeps the trade panel of the contract that Parent currently shows: the latest 30 trades, a quote
 * snapshot, long/short trade shares and the per-price table in FenJiaViewModel.
 * RunTaskGetTransaction (or StartRefresh, for futures only) subscribes to pushed quotes, requests
 * all four sets and starts a 30-second timer that repeats the requests. Every reply and push is
 * posted to the main dispatcher and dropped if Parent has since moved to another contract. Pushed
 * quotes patch QuoteInfos in place and insert trades at the top of TransactionDetails. StopRefresh
 * halts the timer and the subscription and leaves the rows shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Msg;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Transaction;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.Transaction;
using ElviLor.Presentation.ViewModels.Common;
using Timer = System.Timers.Timer;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend
{
    /// <summary>
    /// 期货成交详情ViewModel。
    /// Beside the chart of a futures contract: the latest trades, the quote snapshot and the
    /// long/short split of the trades. Pushed quotes of the contract update the snapshot and add
    /// trades at the top; the whole set is fetched again on a timer.
    /// </summary>
    public class TransactionInfoViewModel : ActivableViewModel
    {
        /// <summary>
        /// Milliseconds: the full set is fetched again every 30 seconds.
        /// </summary>
        private const int TimerInterval = 30000;

        /// <summary>
        /// Trades shown in the detail grid.
        /// </summary>
        private const int DetailCount = 30;

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so RequestData runs off
        /// the UI thread; only the reply handlers touch bound properties, via the dispatcher.
        /// </summary>
        private readonly Timer _timer;
        private readonly IUiService _uiService;
        private ObservableCollection<TransactionDetail> _transactionDetails = new ObservableCollection<TransactionDetail>();
        private TransactionPosition _quoteInfos;
        private FenBiData _fenBiData;

        /// <summary>
        /// Contract the push subscription was made for.
        /// </summary>
        private int _subscribedId = -1;

        public TrendViewModel Parent { get; private set; }

        /// <summary>
        /// 成交明细，最新的在前
        /// </summary>
        public ObservableCollection<TransactionDetail> TransactionDetails
        {
            get { return _transactionDetails; }
            set
            {
                _transactionDetails = value;
                RaisePropertyChanged(() => TransactionDetails);
            }
        }

        /// <summary>
        /// 行情快照
        /// </summary>
        public TransactionPosition QuoteInfos
        {
            get { return _quoteInfos; }
            set
            {
                _quoteInfos = value;
                RaisePropertyChanged(() => QuoteInfos);
            }
        }

        /// <summary>
        /// 多空分笔占比（环形图）
        /// </summary>
        public FenBiData FenBiData
        {
            get { return _fenBiData; }
            set
            {
                _fenBiData = value;
                RaisePropertyChanged(() => FenBiData);
            }
        }

        /// <summary>
        /// 分价表
        /// </summary>
        public FenJiaViewModel FenJiaViewModel { get; private set; }

        public TransactionInfoViewModel(TrendViewModel parent)
        {
            Parent = parent;
            _uiService = ServiceManager.Instance.GetService<IUiService>();
            FenJiaViewModel = new FenJiaViewModel();
            // AutoReset keeps the timer repeating until StopRefresh stops it.
            _timer = new Timer(TimerInterval) { AutoReset = true };
            _timer.Elapsed += (sender, e) => RequestData();
        }

        private int ContractId
        {
            // Read from Parent on every use rather than stored, so each stale-reply check compares
            // against whatever contract is shown at that moment.
            get { return Parent.GetCurrentContractId(); }
        }

        private string LoginToken
        {
            // Never null: an empty string stands in when there is no UI service or no token.
            get { return _uiService == null ? string.Empty : _uiService.LoginToken ?? string.Empty; }
        }

        /// <summary>
        /// Shows the current contract: the old rows go, its data is fetched, and its quotes are
        /// subscribed.
        /// </summary>
        public void RunTaskGetTransaction()
        {
            var contractId = ContractId;
            if (contractId == -1)
                return;
            // This must run before Subscribe, which overwrites _subscribedId. Rows are kept only
            // when the contract is the one already subscribed. After StopRefresh, _subscribedId is
            // -1, so even the same contract starts from empty rows.
            if (contractId != _subscribedId)
            {
                TransactionDetails = new ObservableCollection<TransactionDetail>();
                QuoteInfos = null;
                FenBiData = null;
            }
            IsActive = true;
            Subscribe();
            RequestData();
            // Repeated calls leave a running timer as it is.
            if (!_timer.Enabled)
            {
                _timer.Start();
            }
        }

        public void StartRefresh()
        {
            // Non-futures contracts get no refresh at all; Parent.CurrentContract is read here
            // without a null check.
            if (ContractId == -1 || Parent.CurrentContract.BoardCategory != BoardCategory.Future)
                return;
            RunTaskGetTransaction();
        }

        public void StopRefresh()
        {
            _timer.Stop();
            UnSubscribe();
        }

        private void RequestData()
        {
            var contractId = ContractId;
            if (contractId == -1)
                return;
            // This callback captures no id; its handler checks the ContractID carried in the reply
            // instead.
            CommunicationFactory.GetTransactionDetailList(contractId, DetailCount, OnGetTransactionDetailBack);
            CommunicationFactory.GetTransactionPostion(contractId, model => OnGetTransactionPositionBack(contractId, model));
            TrendApi.GetTransactionFenBi(contractId, model => OnGetFenBiBack(contractId, model));
            // Setting the property is what makes the per-price table refetch, so it refreshes on
            // the same timer.
            FenJiaViewModel.ContractId = contractId;
        }

        private void OnGetTransactionDetailBack(TransactionDetailList model)
        {
            // On failure, the rows already shown stay as they are.
            if (model == null || model.ErrorNo != 0 || model.TransactionDetails == null)
            {
                Logger.WriteLineError("OnGetTransactionDetailBack():" + (model == null ? "<null>" : model.ErrorInfo));
                return;
            }
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                // A reply for a contract that is no longer shown is dropped.
                if (model.ContractID != ContractId)
                    return;
                // A full reply replaces the whole list, including trades inserted by pushes since
                // the last fetch; Take caps it at 30 even if the server sends more.
                TransactionDetails = new ObservableCollection<TransactionDetail>(model.TransactionDetails.Take(DetailCount));
            }));
        }

        private void OnGetTransactionPositionBack(int contractId, TransactionPosition model)
        {
            if (model == null || model.ErrorNo != 0)
            {
                Logger.WriteLineError("OnGetTransactionPositionBack():" + (model == null ? "<null>" : model.ErrorInfo));
                return;
            }
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                // A position reply for a contract no longer shown is ignored.
                if (contractId == ContractId)
                {
                    QuoteInfos = model;
                }
            }));
        }

        private void OnGetFenBiBack(int contractId, FenBiDataModel model)
        {
            if (model == null || model.ErrorNo != 0)
            {
                Logger.WriteLineError("OnGetFenBiBack():" + (model == null ? "<null>" : model.ErrorInfo));
                return;
            }
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                if (contractId == ContractId)
                {
                    FenBiData = model.Data;
                }
            }));
        }

        #region 推送

        private void Subscribe()
        {
            var contractId = ContractId;
            // If the same contract is already subscribed, this returns early, so no second handler
            // or second subscription is added.
            if (contractId == _subscribedId)
                return;
            // Removing the handler first keeps the += below from attaching OnQuoteSubscribed
            // twice.
            UnSubscribe();
            PushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
            PushQuoteSubscriber.Subscribe(LoginToken, PageID.ContractDetail, contractId);
            _subscribedId = contractId;
        }

        private void UnSubscribe()
        {
            PushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;
            // The handler is detached even when nothing was subscribed; the page-level unsubscribe
            // is sent only if there was a subscription.
            if (_subscribedId != -1)
            {
                // Drops every subscription under PageID.ContractDetail, not only the one for
                // _subscribedId.
                PushQuoteSubscriber.UnsubscribeAllByPageId(LoginToken, PageID.ContractDetail);
                _subscribedId = -1;
            }
        }

        /// <summary>
        /// A pushed quote of the shown contract updates the snapshot and puts its trade at the top
        /// of the details; the list keeps DetailCount rows.
        /// </summary>
        private void OnQuoteSubscribed(IMsg obj)
        {
            var msg = obj as ContractDetailQuoteMsg;
            // This first check skips dispatching pushes for other contracts; the check repeated on
            // the dispatcher catches a contract switch that happens in between.
            if (msg == null || msg.ContractId != ContractId)
                return;
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                if (msg.ContractId != ContractId)
                    return;
                var quote = QuoteInfos;
                // Before the first position reply, QuoteInfos is null, so pushes can only add
                // trades.
                if (quote != null)
                {
                    quote.NowPrice = msg.LastPx;
                    quote.UpDown = msg.Updown;
                    quote.UpDownRate = msg.UpdownRate;
                    quote.Position = msg.OpenInterest.ToString();
                    quote.Masukura = msg.Masukura.ToString();
                    quote.BidPrice = msg.BidPx1;
                    quote.BidSize = msg.BidVol1.ToString();
                    quote.AskPrice = msg.AskPx1;
                    quote.AskSize = msg.AskVol1.ToString();
                    quote.WholeHands = msg.TotalVolume.ToString();
                    quote.HighPirce = msg.HighPx;
                    quote.LowPrice = msg.LowPx;
                    quote.AvgPrice = msg.AvgPx;
                    quote.SettlementPrice = msg.SettlementPx;
                    quote.InSize = msg.InSize.ToString();
                    quote.OutSize = msg.OutSize.ToString();
                    quote.CurrentHands = msg.CurrHands;
                }

                // A quote without a trade (no current hands) only moves the prices.
                if (string.IsNullOrEmpty(msg.CurrHands) || msg.CurrHands == "0")
                    return;
                // Newest first: the trade goes to index 0, matching the order of the fetched list.
                TransactionDetails.Insert(0, new TransactionDetail
                {
                    Time = msg.QuoteTime,
                    NowPrice = msg.LastPx,
                    CurrHands = msg.CurrHands,
                    AddPosition = msg.AddPos,
                    PositionSide = msg.Offset
                });
                // With 30 rows plus one insert, the count is 31, so one oldest row at the end is
                // removed, leaving 30.
                while (TransactionDetails.Count > DetailCount)
                {
                    TransactionDetails.RemoveAt(TransactionDetails.Count - 1);
                }
            }));
        }

        #endregion

        #region 自选

        /// <summary>
        /// 添加到期货自选
        /// </summary>
        public void AddUserSelection(IContent content)
        {
            // A null content is ignored and sends no request.
            if (content == null)
                return;
            UserCommon.AddStockToUserSelection(content.ContractId, OnAddUserSelectionBack);
        }

        private void OnAddUserSelectionBack(WebResposeBaseModel model)
        {
            // On failure, the error is logged and, when a UI service exists, shown in a message
            // box.
            if (model.ErrorNo != 0)
            {
                Logger.WriteLineError("OnAddUserSelectionBack():" + model.ErrorInfo);
                if (_uiService != null)
                {
                    ShowAddUserSelectionError(model.ErrorInfo);
                }
                return;
            }
            // On success, UserSelectionResultEvent is published with true on the main dispatcher.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
                EventAggregator.Instance.GetEvent<UserSelectionResultEvent>().Publish(true)));
        }

        private void ShowAddUserSelectionError(string errorInfo)
        {
            // The message box is posted to the main dispatcher, like the success event, rather
            // than shown on the callback's thread.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
                _uiService.ShowEx("添加自选失败,失败原因：" + errorInfo, CyneVioMessageBoxButton.OK)));
        }

        #endregion
    }
}
