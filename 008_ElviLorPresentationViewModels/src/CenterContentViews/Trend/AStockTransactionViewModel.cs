/*
 * Drives the A-share transaction-detail panel of the trend view. It fetches the real-time quote,
 * the five-level order book and the latest trades over web APIs, or the component rankings when
 * the contract is an index, and merges push messages into the same state. The parent
 * TrendViewModel supplies the current contract and an active flag. Update subscribes to push data,
 * runs the first fetch and sets IsActive, while a timer refetches for as long as the parent stays
 * active. Every API and push callback that changes bound state is posted to a dispatcher first,
 * and adding or removing the user selection flips IsUserStock only after the server replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Timers;
using System.Windows;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager;
using ElviLor.DataManager.Msg.AStock;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;
using System.Windows.Threading;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend
{
    /// <summary>
    /// A股成交详情ViewModel
    /// </summary>
    public class AStockTransactionViewModel: ActivableViewModel
    {
        /// <summary>
        /// Refresh period in milliseconds for ordinary stocks (30000 ms = 30 s);
        /// ParentOnIsActiveChanged picks it when IsIndexContract is false.
        /// </summary>
        private const int TimerInterval = 30000;
        /// <summary>
        /// Refresh period used instead when the current contract is an index (5000 ms = 5 s).
        /// </summary>
        private const int IndexTimerInterval = 5000;
        /// <summary>
        /// The only push message type OnQuoteSubscribed accepts; the same type is passed to
        /// Subscribe and Unsubscribe so both act on one channel.
        /// </summary>
        private const AStockPushMsgType ResponseType = AStockPushMsgType.RealTimeTransactionData;
        /// <summary>
        /// Re-entrancy guard: while OnSkinChanged is re-raising properties, a nested skin event
        /// returns at once.
        /// </summary>
        private bool _setSkin;
        public TrendViewModel Parent { get; private set; }
        private List<FiveDishViewModel> _fiveDishBids;
        private List<FiveDishViewModel> _fiveDishAsks;
        private List<AStockTranscationEntity> _transactionDetails;
        private AStockRealTimeModel _quoteInfos;
        private AStockComponentModel _componentModel;

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so UpdateData runs off the
        /// UI thread and relies on its callbacks to dispatch back.
        /// </summary>
        private readonly Timer _timer;

        /// <summary>
        /// 0 means the contract is not in the user's selection and 1 means it is; the value comes
        /// from the server reply or from a successful add or delete.
        /// </summary>
        private int _isUserStock;
        public int IsUserStock
        {
            get { return _isUserStock; }
            set
            {
                if (_isUserStock != value)
                {
                    _isUserStock = value;
                    RaisePropertyChanged(() => IsUserStock);
                }
            }
        }

        public Command UserSelectionCommand { get; set; }

        public Command IndexUpRaiseDoubleClickCommand { get; private set; }
        public Command IndexDownRaiseDoubleClickCommand { get; private set; }
        public Command IndexTurnoverRateDoubleClickCommand { get; private set; }

        /// <summary>
        /// SetFiveDish replaces the whole list rather than editing items, so the binding receives a
        /// new reference on each refresh.
        /// </summary>
        public List<FiveDishViewModel> FiveDishBids
        {
            get { return _fiveDishBids; }
            set
            {
                _fiveDishBids = value; RaisePropertyChanged(() => FiveDishBids);
            }
        }

        public List<FiveDishViewModel> FiveDishAsks
        {
            get { return _fiveDishAsks; }
            set
            {
                _fiveDishAsks = value; RaisePropertyChanged(() => FiveDishAsks);
            }
        }

        /// <summary>
        /// Holds at most 10 entries, newest first; both the snapshot fetch and the push merge cut
        /// it to 10.
        /// </summary>
        public List<AStockTranscationEntity> TransactionDetails
        {
            get { return _transactionDetails; }
            set
            {
                _transactionDetails = value; RaisePropertyChanged(() => TransactionDetails);
            }
        }

        public AStockRealTimeModel QuoteInfos
        {
            get { return _quoteInfos; }
            set
            {
                _quoteInfos = value; RaisePropertyChanged(() => QuoteInfos);
            }
        }

        public AStockComponentModel ComponentModel
        {
            get { return _componentModel; }
            set
            {
                _componentModel = value;
                RaisePropertyChanged(() => ComponentModel);
            }
        }

        /// <summary>
        /// Recomputed on every read through a contract-info lookup and never cached, which is why
        /// Update raises a change for it explicitly. It returns false when there is no parent, no
        /// current contract, or no contract info.
        /// </summary>
        public bool IsIndexContract
        {
            get
            {
                if (Parent != null && Parent.CurrentContract != null)
                {
                    var contractId = Parent.CurrentContract.ContractId;
                    var boardCategory = Parent.CurrentContract.BoardCategory;
                    var contractInfo = UserCommon.GetContractInfo(contractId, boardCategory);

                    if (contractInfo != null)
                    {
                        return contractInfo.ContractType == ContractTypeEnum.Index;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The PreNextContractChangedEvent handler only refetches through UpdateData; the push
        /// subscription for a new contract changes only when Update is called.
        /// </summary>
        public AStockTransactionViewModel(TrendViewModel parent)
        {
            Parent = parent;
            IndexUpRaiseDoubleClickCommand = new Command("涨幅榜双击命令", OnIndexUpRaiseDoubleClickCommand);
            IndexDownRaiseDoubleClickCommand = new Command("跌幅榜双击命令", OnIndexDownRaiseDoubleClickCommand);
            IndexTurnoverRateDoubleClickCommand = new Command("换手率榜双击命令", OnIndexTurnoverRateDoubleClickCommand);
            UserSelectionCommand = new Command("自选按钮", OnUserSelectionCommand);

            // The timer is created stopped. It starts only when the parent becomes active with an
            // A-share contract.
            _timer = new Timer(TimerInterval);
            _timer.Elapsed += TimerOnElapsed;

            parent.IsActiveChanged += ParentOnIsActiveChanged;

            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Subscribe(OnSkinChanged);
            EventAggregator.Instance.GetEvent<PreNextContractChangedEvent>().Subscribe(x => UpdateData());

            AStockPushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
        }

        /// <summary>
        /// Chooses add or delete from the current IsUserStock. The flag itself changes later, in
        /// the API callback.
        /// </summary>
        private void OnUserSelectionCommand(object obj)
        {
            var currentContract = Parent.CurrentContract;
            if (IsUserStock == 0)
            {
                AddAStockUserSelection(currentContract);
            }
            else
            {
                DeleteAStockUserSelection(currentContract);
            }
        }

        /// <summary>
        /// Does nothing unless the contract is not yet selected and its contract info resolves; the
        /// exchange enum is sent as an int.
        /// </summary>
        public void AddAStockUserSelection(IContent content)
        {
            if (IsUserStock == 0)
            {
                var contractInfo = UserCommon.GetContractInfo(content.ContractId, content.BoardCategory);
                if (contractInfo != null)
                {
                    AStockApi.AddUserSelection(contractInfo.ContractId, (int)contractInfo.Exchange,
                                                      OnAddUserStockBack);
                }
            }
        }

        /// <summary>
        /// Mirror of AddAStockUserSelection: it acts only when IsUserStock is 1 and the contract
        /// info resolves.
        /// </summary>
        public void DeleteAStockUserSelection(IContent content)
        {
            if (IsUserStock == 1)
            {
                var contractInfo = UserCommon.GetContractInfo(content.ContractId, content.BoardCategory);
                if (contractInfo != null)
                {
                    AStockApi.DeleteUserSelection(contractInfo.ContractId, (int)contractInfo.Exchange,
                                                      OnDeleteUserStockBack);
                }
            }
        }

        /// <summary>
        /// The reply is posted to the application dispatcher before touching IsUserStock. On a
        /// nonzero ErrorNo it shows the error and leaves the flag unchanged; on success it sets 1
        /// and publishes UserSelectionResultEvent with true.
        /// </summary>
        private void OnAddUserStockBack(WebResposeBaseModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx("添加A股自选失败,失败原因：" + model.ErrorInfo, CyneVioMessageBoxButton.OK);
                    return;
                }
                IsUserStock = 1;
                EventAggregator.Instance.GetEvent<UserSelectionResultEvent>().Publish(true);
            }));
        }

        /// <summary>
        /// Same flow as the add callback, but success sets IsUserStock to 0. It also publishes
        /// true, so the event signals completion rather than the new state.
        /// </summary>
        private void OnDeleteUserStockBack(WebResposeBaseModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx("删除A股自选失败,失败原因：" + model.ErrorInfo, CyneVioMessageBoxButton.OK);
                    return;
                }
                IsUserStock = 0;
                EventAggregator.Instance.GetEvent<UserSelectionResultEvent>().Publish(true);
            }));
        }

        /// <summary>
        /// Asks the server whether the current contract is a user selection. It needs the
        /// IUiService for the login token and skips the call when the service or the contract is
        /// missing.
        /// </summary>
        private void GetIsUserStock()
        {
            IUiService service = ServiceManager.Instance.GetService<IUiService>();
            var currentContract = Parent.CurrentContract;
            if (service != null && currentContract != null)
            {
                var contractInfo = UserCommon.GetContractInfo(currentContract.ContractId, currentContract.BoardCategory);
                if (contractInfo != null)
                {
                    CommunicationFactory.GetIsUserStock(service.LoginToken, contractInfo.ContractId,
                                                        OnIsUserStockBack, (int)contractInfo.Exchange);
                }
            }
        }

        private void OnIsUserStockBack(WebZeroOrOneModel model)
        {
            // On an error reply IsUserStock keeps its previous value.
            if (model.ErrorNo == 0) IsUserStock = model.Num;
        }

        void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            UpdateData();
        }

        /// <summary>
        /// Acts only for A-share contracts. Activation chooses the interval from IsIndexContract
        /// and starts polling; deactivation stops polling and drops the push subscription.
        /// Activation does not resubscribe, which is left to Update.
        /// </summary>
        private void ParentOnIsActiveChanged(object sender, EventArgs e)
        {
            if (Parent.CurrentContract != null && Parent.CurrentContract.BoardCategory == BoardCategory.AStock)
            {
                if (Parent.IsActive)
                {
                    _timer.Interval = IsIndexContract ? IndexTimerInterval : TimerInterval;
                    _timer.Start();
                }
                else
                {
                    _timer.Stop();
                    UnSubscriber();
                }
            }
        }

        /// <summary>
        /// Filters in order: message type, this view model's IsActive (set by Update), then the
        /// cast to AStockDetailMsg. A message failing any check is dropped.
        /// </summary>
        private void OnQuoteSubscribed(IAStockMsg obj)
        {
            if (obj == null
                || obj.ResponseType != ResponseType)
                return;

            if (!IsActive) return;

            var model = obj as AStockDetailMsg;

            if (model == null)
                return;

            // Pushes are merged only after OnGetRealTimeDataBack has filled QuoteInfos, so a
            // message that arrives before the first snapshot is lost.
            if (Parent.CurrentContract != null && QuoteInfos != null)
            {
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
                {
                    var currentContractInfo = Parent.CurrentContract;
                    var contractInfo = UserCommon.GetContractInfo(currentContractInfo.ContractId, currentContractInfo.BoardCategory);
                    // Symbol and market are checked on the dispatcher against the contract that is
                    // current at that moment, so a message queued for a contract the user has
                    // since left is discarded.
                    if (contractInfo == null
                        || model.Symbol != contractInfo.Symbol
                        || model.Market != Utility.GetMarket(contractInfo.DetailCategory))
                        return;
                    SetFiveDish(model.AStockTransaction);

                    // If TransactionDetails is still null, meaning no snapshot has arrived yet,
                    // the incoming trades are not kept, although the order book and quote still
                    // update.
                    var list = model.AStockTransaction.Data;
                    if (list.Count > 0 && TransactionDetails != null)
                    {
                        // The new list is materialized before the old one is cleared. Clearing
                        // first would empty the lazy Concat source and lose the old trades. For
                        // example, 3 pushed trades and 10 held trades give the 3 new ones followed
                        // by the 7 newest old ones.
                        var tempList = TransactionDetails;
                        TransactionDetails = new List<AStockTranscationEntity>(list.Concat(tempList).Take(10));
                        tempList.Clear();
                    }

                    // QuoteInfos is mutated in place and keeps the same reference, so the change
                    // notification is raised by hand afterwards.
                    QuoteInfos.NowPrice = model.LastPx;
                    QuoteInfos.Update = model.Updown;
                    QuoteInfos.UpDownRate = model.UpdownRate;
                    QuoteInfos.LiTotalVolumeTrade = model.LiTotalVolume;
                    QuoteInfos.OpenPirce = model.OpenP;
                    QuoteInfos.HighPrice = model.HighP;
                    QuoteInfos.LowPrice = model.LowP;
                    QuoteInfos.PreClose = model.PreClose;
                    RaisePropertyChanged(() => QuoteInfos);
                }));
            }
        }

        /// <summary>
        /// Unsubscribes the current contract before subscribing it again. Only a successful
        /// subscribe clears the held trades in place, so the fresh stream does not mix with stale
        /// rows.
        /// </summary>
        private void Subscriber()
        {
            var contract = Parent.CurrentContract;
            if (contract != null && contract.BoardCategory == BoardCategory.AStock)
            {
                UnSubscriber();
                if (AStockPushQuoteSubscriber.Subscribe(ResponseType, new long[] { contract.ContractId }))
                {
                    if (TransactionDetails != null && TransactionDetails.Count > 0)
                    {
                        TransactionDetails.Clear();
                    }
                }
            }
        }

        private void UnSubscriber()
        {
            var contract = Parent.CurrentContract;
            if (contract != null && contract.BoardCategory == BoardCategory.AStock)
            {
                AStockPushQuoteSubscriber.Unsubscribe(ResponseType, new long[] { contract.ContractId });
            }
        }

        /// <summary>
        /// Order matters. IsIndexContract is re-raised so the bindings re-evaluate it, then push
        /// data is subscribed and fetched, and IsActive is set last. Pushes that arrive before
        /// IsActive becomes true are ignored.
        /// </summary>
        public void Update()
        {
            RaisePropertyChanged(() => IsIndexContract);
            Subscriber();
            UpdateData();
            IsActive = true;
        }

        /// <summary>
        /// Expects Parent.CurrentContract to be non-null, because it is dereferenced without a
        /// check. Non-A-share contracts are skipped entirely.
        /// </summary>
        private void UpdateData()
        {
            var contract = Parent.CurrentContract;
            if (contract.BoardCategory == BoardCategory.AStock)
            {
                var contractId = contract.ContractId;
                // The real-time quote is always fetched. The second request depends on the
                // contract kind: component rankings for an index, trade details and the order book
                // otherwise.
                AStockApi.GetRealTimeData(contractId, OnGetRealTimeDataBack, IsIndexContract);
                if (IsIndexContract)
                {
                    Console.WriteLine("AStockTransactionViewModel.IndexContract-Update:" + DateTime.Now);
                    AStockApi.GetMarkComponent(contractId, OnGetMartCompoentBack);
                }
                else
                {
                    Console.WriteLine("AStockTransactionViewModel.Update:" + DateTime.Now);
                    AStockApi.GetTransactionData(contractId, OnGetTransactionDataBack);
                }
                GetIsUserStock();
            }
        }

        private void OnGetRealTimeDataBack(AStockRealTimeModel model)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                QuoteInfos = model;
            }));
        }

        /// <summary>
        /// On success it rebuilds the order book and replaces the trades with the first 10 entries
        /// of the reply, clearing the old list in place first. On failure it only logs, so the
        /// previous data stays on screen.
        /// </summary>
        private void OnGetTransactionDataBack(AStockTranscationModel model)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                if (model.ErrorNo == 0)
                {
                    SetFiveDish(model);
                    if (TransactionDetails != null && TransactionDetails.Count > 0)
                    {
                        TransactionDetails.Clear();
                    }
                    TransactionDetails = new List<AStockTranscationEntity>(model.Data.Take(10));
                }
                else
                {
                    Logger.WriteLineError(model.ErrorInfo);
                }
            }));
            
        }

        private void OnGetMartCompoentBack(AStockComponentModel model)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                ComponentModel = model;
            }));
        }

        /// <summary>
        /// The bid ladder is listed from level 5 down to level 1, and the ask ladder from level 1
        /// up to level 5.
        /// </summary>
        private void SetFiveDish(AStockTranscationModel model)
        {
            var fiveDishBids = new List<FiveDishViewModel>(5)
                          {
                              new FiveDishViewModel
                                  {
                                      FiveDishName = "5",
                                      FiveDishPrice = model.Bid5P,
                                      FiveDishAmount = model.Bid5V
                                  },
                              new FiveDishViewModel
                                  {
                                      FiveDishName = "4",
                                      FiveDishPrice = model.Bid4P,
                                      FiveDishAmount = model.Bid4V
                                  },
                              new FiveDishViewModel
                                  {
                                      FiveDishName = "3",
                                      FiveDishPrice = model.Bid3P,
                                      FiveDishAmount = model.Bid3V
                                  },
                              new FiveDishViewModel
                                  {
                                      FiveDishName = "2",
                                      FiveDishPrice = model.Bid2P,
                                      FiveDishAmount = model.Bid2V
                                  },
                              new FiveDishViewModel
                                  {
                                      FiveDishName = "1",
                                      FiveDishPrice = model.Bid1P,
                                      FiveDishAmount = model.Bid1V
                                  }
                          };
            // The bar scale is the largest volume on that side, but never less than 100. For
            // volumes 20, 50, 80, 0 and 30 the scale is 100, so the 80 row gets 20* on the left
            // and 80* on the right. With a 300 volume present, that row fills its whole bar.
            var badMax = Math.Max(fiveDishBids.Max(m => GetFiveDishAmount(m)), 100);
            fiveDishBids.ForEach(m => SetLength(m, badMax));
            // The old list is cleared in place before the swap, so anything still holding the
            // previous reference sees it empty.
            if (FiveDishBids!=null )FiveDishBids.Clear();
            FiveDishBids = fiveDishBids;

            var fiveDishAsks = new List<FiveDishViewModel>(5)
                           {
                               new FiveDishViewModel
                                   {
                                       FiveDishName = "1",
                                       FiveDishPrice = model.Ask1P,
                                       FiveDishAmount = model.Ask1V
                                   },
                               new FiveDishViewModel
                                   {
                                       FiveDishName = "2",
                                       FiveDishPrice = model.Ask2P,
                                       FiveDishAmount = model.Ask2V
                                   },
                               new FiveDishViewModel
                                   {
                                       FiveDishName = "3",
                                       FiveDishPrice = model.Ask3P,
                                       FiveDishAmount = model.Ask3V
                                   },
                               new FiveDishViewModel
                                   {
                                       FiveDishName = "4",
                                       FiveDishPrice = model.Ask4P,
                                       FiveDishAmount = model.Ask4V
                                   },
                               new FiveDishViewModel
                                   {
                                       FiveDishName = "5",
                                       FiveDishPrice = model.Ask5P,
                                       FiveDishAmount = model.Ask5V
                                   }
                           };
            // The ask side is scaled on its own, with the same floor of 100, so the two ladders'
            // bars are not comparable to each other.
            var askMax = Math.Max(fiveDishAsks.Max(m => GetFiveDishAmount(m)), 100);
            fiveDishAsks.ForEach(m => SetLength(m, askMax));
            if (FiveDishAsks != null) FiveDishAsks.Clear();
            FiveDishAsks = fiveDishAsks;
        }

        /// <summary>
        /// Runs only when the parent is active with an A-share contract. Each bound property is set
        /// to null and then back to its old value, which forces every binding to re-evaluate
        /// without fetching any data.
        /// </summary>
        private void OnSkinChanged(int obj)
        {
            if (_setSkin || !Parent.IsActive
                || Parent.CurrentContract == null
                || Parent.CurrentContract.BoardCategory != BoardCategory.AStock) return;
            _setSkin = true;
            //重新调用一次，使得比率的颜色正确
            {
                var fiveDishBids = _fiveDishBids;
                FiveDishBids = null;
                FiveDishBids = fiveDishBids;

                var fiveDishAsks = _fiveDishAsks;
                FiveDishAsks = null;
                FiveDishAsks = fiveDishAsks;

                var transactionDetails = _transactionDetails;
                TransactionDetails = null;
                TransactionDetails = transactionDetails;

                var quoteInfos = _quoteInfos;
                QuoteInfos = null;
                QuoteInfos = quoteInfos;

                var componentModel = _componentModel;
                ComponentModel = null;
                ComponentModel = componentModel;
            }
            _setSkin = false;
        }

        /// <summary>
        /// The three ranking commands share JumpIndexStock. A parameter that is not an
        /// AStockComponentEntity becomes null and is ignored.
        /// </summary>
        private void OnIndexUpRaiseDoubleClickCommand(object obj)
        {
            JumpIndexStock(obj as AStockComponentEntity);
        }

        private void OnIndexDownRaiseDoubleClickCommand(object obj)
        {
            JumpIndexStock(obj as AStockComponentEntity);
        }

        private void OnIndexTurnoverRateDoubleClickCommand(object obj)
        {
            JumpIndexStock(obj as AStockComponentEntity);
        }

        /// <summary>
        /// Publishes the component as if it had been picked from the search box, leaving the
        /// contract switch to whoever handles that event.
        /// </summary>
        private void JumpIndexStock(AStockComponentEntity entity)
        {
            if (entity != null)
            {
                EventAggregator.Instance.GetEvent<SearchBoxItemSelectedEvent>().Publish(entity);
            }
        }

        /// <summary>
        /// An amount that is empty, non-numeric or too large for an int counts as 0.
        /// </summary>
        private static int GetFiveDishAmount(FiveDishViewModel m)
        {
            int amount;
            return int.TryParse(m.FiveDishAmount, out amount) ? amount : 0;
        }

        /// <summary>
        /// Splits a row into two star-sized columns: the right one is proportional to the volume
        /// and the left one to the remainder. Because max is the largest amount in the same list or
        /// greater, max - amount is never negative.
        /// </summary>
        private static void SetLength(FiveDishViewModel m, int max)
        {
            var amount = GetFiveDishAmount(m);
            m.FiveDishRateLeft = new GridLength(max - amount, GridUnitType.Star);
            m.FiveDishRateRight = new GridLength(amount, GridUnitType.Star);
        }
    }
}
