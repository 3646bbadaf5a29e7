/*
 * Keeps a grid of the user's selected contracts in step with the server and with pushed quotes.
 * Lists are fetched through UserCommon.GetUserSelectionContracts and handed to callbacks, which
 * move the result onto the UI dispatcher and pass it to SetData. SetData replaces the list,
 * restores the selection by ContractId and shows the recommendation panel when the list is empty.
 * Refreshes come from a 25-second DispatcherTimer that runs while the parent is active, and from
 * the SynthesisGetSelection and SynthesisUnScubrice pair, which also attach and detach the
 * push-quote handlers. Pushed HqUserTQuoteMsg messages are matched to rows by ContractId and
 * copied in by SetQuote.
 */
namespace ElviLor.Presentation.ViewModels.CenterContentViews
{
    using ElviLor.Core;
    using ElviLor.DataManager;
    using ElviLor.DataManager.Apis;
    using ElviLor.DataManager.Msg;
    using ElviLor.DataManager.TCP;
    using ElviLor.DataManager.TCP.Up;
    using ElviLor.Infrastructure.Commands;
    using ElviLor.Infrastructure.Enums;
    using ElviLor.Infrastructure.Events;
    using ElviLor.Infrastructure.Events.CustomEvents;
    using ElviLor.Infrastructure.Interfaces.Services;
    using ElviLor.Infrastructure.Models.ContractModels;
    using ElviLor.Infrastructure.Models.WebResposeModels;
    using ElviLor.Infrastructure.Models.WebResposeModels.Synthesis;
    using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;
    using ElviLor.Infrastructure.ViewModels;
    using ElviLor.Presentation.ViewModels.Common;
    using ElviLor.Presentation.ViewModels.CenterContentViews.CenterTabs;
    using ElviLor.Presentation.ViewModels.Trade;
    using ElviLor.Presentation.ViewModels.Views.MarketEarlyWarn;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// Grid view model for the user's own contract list; the rows bound to the grid are
    /// UserSelectionContract items held in CurrentDisplayQuotationList.
    /// </summary>
    public class UserSelectionViewModel : DataGridContainerViewModel<ContractInfoModel>
    {
        private readonly IUiService UiService;

        private readonly ActivableViewModel Parent;
        /// <summary>
        /// Periodic refresh source; it is started and stopped by parent activation and by the
        /// Synthesis methods, and each tick re-fetches the whole list.
        /// </summary>
        private readonly DispatcherTimer Timer;

        /// <summary>
        /// Replaced wholesale by SetData on every fetch, not edited in place, so handlers that look
        /// up rows always search the latest list.
        /// </summary>
        private ObservableCollection<UserSelectionContract> _currentDisplayQuotationList = new ObservableCollection<UserSelectionContract>();

        private bool _rowCommandEnabled = true;

        public UserRecommendSelectionVieModel RecommendViewModel { get; set; }

        /// <summary>
        ///     下单命令
        /// </summary>
        public Command CallOrderCommand { get; set; }

        /// <summary>
        ///     条件预警命令
        /// </summary>
        public Command SetEarlyWarnCommand { get; set; }

        /// <summary>
        ///     我的预警命令
        /// </summary>
        public Command EarlyWarnListCommand { get; set; }

        /// <summary>
        ///     条件下单命令
        /// </summary>
        public Command CallConOrderCommand { get; set; }

        public Command UseSelectionCommand { get; set; }

        public string UserSelectionText { get; set; }

        public Command MouseDoubleClickCommand { get; private set; }

        public Command LoadedRowCommand { get; set; }

        public Command UnLoadedRowCommand { get; set; }

        private bool _isShowRecommend = false;

        /// <summary>
        /// Setting true loads the recommendation data the first time only, guarded by
        /// RecommendViewModel.HasInitData; SetData sets this from whether the list is empty.
        /// </summary>
        public bool IsShowRecommend
        {
            get
            {
                return _isShowRecommend;
            }

            set
            {
                this._isShowRecommend = value;
                if (value)
                {
                    if (!RecommendViewModel.HasInitData)
                    {
                        RecommendViewModel.InitData();
                    }
                }
                base.AutoRaisePropertyChanged("IsShowRecommend");
            }
        }

        public bool RowCommandEnabled
        {
            get
            {
                return this._rowCommandEnabled;
            }

            set
            {
                this._rowCommandEnabled = value;
                this.RaisePropertyChanged("RowCommandEnabled");
            }
        }

        public ObservableCollection<UserSelectionContract> CurrentDisplayQuotationList
        {
            get
            {
                return this._currentDisplayQuotationList;
            }

            set
            {
                this._currentDisplayQuotationList = value;
                this.RaisePropertyChanged(() => this.CurrentDisplayQuotationList);
            }
        }

        /// <summary>
        /// The timer is built before IsActiveChanged is subscribed, so the activation handler never
        /// sees a null Timer.
        /// </summary>
        public UserSelectionViewModel(ActivableViewModel parent)
        {
            UserSelectionText = "删除自选";
            UiService = ServiceManager.Instance.GetService<IUiService>();

            Timer = new DispatcherTimer();
            Timer.Interval = TimeSpan.FromMilliseconds(25000);
            Timer.Tick += OnTickGetContractInfo;

            Parent = parent;
            Parent.IsActiveChanged += OnParentIsActiveChanged;

            LoadDisplayMemberList();
            MouseDoubleClickCommand = new Command("MouseDoubleClick", OnMouseDoubleClick);
            UseSelectionCommand = new Command("删除自选合约", OnDeleteContractExcute);
            LoadedRowCommand = new Command("LoadedRow", OnLoadedRowExcute, null, false);
            UnLoadedRowCommand = new Command("UnLoadedRow", OnUnLoadedRowExcute, null, false);
            CallOrderCommand = new Command("下单", OnCallOrderExcute);
            SetEarlyWarnCommand = new Command("设置预警", OnSetEarlyWarnCommand);
            EarlyWarnListCommand = new Command("我的预警", o => UserCommon.CreatePopWindow(new GetAllEarlyWarnViewModel()));
            CallConOrderCommand = new Command("条件单", OnCallConOrderCommand);
            RecommendViewModel = new UserRecommendSelectionVieModel(this);
        }

        /// <summary>
        ///     条件单
        /// </summary>
        private void OnCallConOrderCommand(object obj)
        {
            if (CurrentSelectItem != null)
            {
                UserCommon.OpenConOrderWindow(CurrentSelectItem.ContractId);
            }
        }

        /// <summary>
        ///     设置预警
        /// </summary>
        private void OnSetEarlyWarnCommand(object obj)
        {
            if (CurrentSelectItem != null)
            {
                UserCommon.OpenMarketEarlyDetailWarnWin(CurrentSelectItem.ContractId);
            }
        }

        private UserSelectionContract _currentSelectItem;

        /// <summary>
        /// The setter ignores null, so a binding cannot clear the selection; when a value is
        /// accepted it publishes ContractSelectedChangedEvent.
        /// </summary>
        public UserSelectionContract CurrentSelectItem
        {
            get
            {
                return _currentSelectItem;
            }

            set
            {
                if (value == null)
                    return;
                _currentSelectItem = value;
                RaisePropertyChanged("CurrentSelectItem");
                EventAggregator.Instance.GetEvent<ContractSelectedChangedEvent>().Publish(value);
            }
        }

        private void OnCallOrderExcute(object obj)
        {
            if (CurrentSelectItem == null)
            {
                Logger.WriteLineError("OnCallOrderExcute():currentItem is null");
                return;
            }
            TradeLeftViewModel.MainOrderCommand(CurrentSelectItem.Symbol);
        }

        /// <summary>
        ///     设置表格默认选中项
        /// </summary>
        private void SetGirdDefaultSelectedItem()
        {
            // Selects the first row by writing the backing field directly, so the setter's
            // ContractSelectedChangedEvent is not raised; QuoteContractSelectedChangedEvent is
            // published instead.
            if (CurrentDisplayQuotationList != null && CurrentDisplayQuotationList.Count > 0)
            {

                _currentSelectItem = CurrentDisplayQuotationList.FirstOrDefault();
                RaisePropertyChanged(() => CurrentSelectItem);
                EventAggregator.Instance.GetEvent<QuoteContractSelectedChangedEvent>().Publish(_currentSelectItem);
            }
        }

        private void OnMouseDoubleClick(object obj)
        {
            IContent currentItem = obj as IContent;
            if (currentItem != null)
            {
                // The double-click target is remembered so the quotations view can return to this
                // tab, when the parent is a UserSelectionTabViewModel.
                UserSelectionTabViewModel tab = Parent as UserSelectionTabViewModel;
                // The grandparent is reached through the tab's Parent, so outside a
                // UserSelectionTabViewModel no command is recorded.
                QuotationsViewModel parent = tab != null ? tab.Parent as QuotationsViewModel : null;
                if (parent != null)
                {
                    QuotationsViewModel.LastTimeCommmand = parent.UserSelectionTabCommand;
                }
                // The open is queued to the thread pool and then posted back to the dispatcher, so
                // the real-time page opens only after this double-click handler has returned.
                ThreadPool.QueueUserWorkItem((param0) => { Application.Current.Dispatcher.BeginInvoke(new Action(() => UserCommon.OpenRealTimePage(currentItem))); });
            }
            return;
        }

        private void OnLoadedRowExcute(object obj)
        {
            ContractInfoModel currentModel = obj as ContractInfoModel;
            if (currentModel != null)
            {
                // Each grid row subscribes its own contract under the USERSELECT page as the row
                // loads.
                PushQuoteSubscriber.Subscribe(UiService.LoginToken, PageID.USERSELECT, currentModel.ContractId);
            }
        }

        private void OnUnLoadedRowExcute(object obj)
        {
            ContractInfoModel currentModel = obj as ContractInfoModel;
            if (currentModel != null)
            {
                // Contracts listed in UserCommon.LstPlateContractId keep their subscription when
                // their row unloads.
                if (!UserCommon.LstPlateContractId.Contains(currentModel.ContractId))
                {
                    QuoteSubscriberFunction.Unsubscribe(UiService.LoginToken, PageID.USERSELECT, currentModel.ContractId);
                }
            }
        }

        #region Private Method

        /// <summary>
        ///     删除自选合约
        /// </summary>
        private void OnDeleteContractExcute(object obj)
        {
            if (CurrentSelectItem != null)
            {
                // Needs a selected row; the list is refreshed only from the callback, after the
                // server confirms.
                CommunicationFactory.DeleteUserSelectionContract(UiService.LoginToken, CurrentSelectItem.ContractId, OnDeleteContractCallBack);
            }
        }

        private void OnDeleteContractCallBack(WebResposeBaseModel model)
        {
            // The callback is posted to the dispatcher because it may show a message box. A
            // non-zero ErrorNo shows ErrorInfo; zero re-fetches the list.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                      {
                                                                          if (model.ErrorNo != 0)
                                                                          {
                                                                              UiService.ShowEx("删除自选失败,失败原因:" + model.ErrorInfo,
                                                                                  CyneVioMessageBoxButton.OK);
                                                                          }
                                                                          else
                                                                          {
                                                                              UserCommon.GetUserSelectionContracts(OnGetUserSelectionContractInfoCallBack);
                                                                          }
                                                                      }));
        }

        public void OnTickGetContractInfo(object sender, EventArgs e)
        {
            // Also called directly with null arguments on activation. The callback discards the
            // result when the parent has gone inactive.
            UserCommon.GetUserSelectionContracts(OnGetUserSelectionContractInfoCallBack);
        }

        /// <summary>
        /// 推荐加减自选 ，刷新自选列表
        /// </summary>
        public void UserRecommandSelectionAdd()
        {
            // Uses its own callback, which re-subscribes every returned contract and ignores
            // whether the parent is active.
            UserCommon.GetUserSelectionContracts(OnUserRecommandAddBack);
        }

        private void OnUserRecommandAddBack(UserSelectionListModel model)
        {
            if (model.ErrorNo != 0)
            {
                Logger.WriteLineError(model.ErrorInfo);
                return;
            }
            // Removing each handler before adding it leaves exactly one registration, whatever was
            // attached before.
            PushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;
            PushQuoteSubscriber.OnError -= OnPushError;
            PushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
            PushQuoteSubscriber.OnError += OnPushError;
            // ContractId is widened to long because Subscribe takes a long array.
            long[] cIDs = model.ContractInfoCollection.Select(x => (long)x.ContractId).ToArray();
            PushQuoteSubscriber.Subscribe(UiService.LoginToken, PageID.USERSELECT, cIDs);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                SetData(model);
            }));
        }

        /// <summary>
        /// Always runs on the dispatcher. Every caller posts it through BeginInvoke.
        /// </summary>
        private void SetData(UserSelectionListModel model)
        {
            CurrentDisplayQuotationList = model.ContractInfoCollection;
            if (CurrentSelectItem == null)
            {
                this.SetGirdDefaultSelectedItem();
            }
            else
            {
                if (CurrentDisplayQuotationList != null && CurrentDisplayQuotationList.Count > 0)
                {
                    // Keeps the selection by id across refreshes. If the selected contract, say id
                    // 205, is no longer in the new list, con is null and the selection is cleared
                    // through the field, so the next SetData falls back to the first row.
                    var con = CurrentDisplayQuotationList.FirstOrDefault(x => x.ContractId == CurrentSelectItem.ContractId);
                    _currentSelectItem = con;
                    RaisePropertyChanged(() => CurrentSelectItem);
                    EventAggregator.Instance.GetEvent<QuoteContractSelectedChangedEvent>().Publish(_currentSelectItem);
                }
            }
            // An empty list turns the recommendation panel on, which triggers its one-time
            // InitData.
            IsShowRecommend = CurrentDisplayQuotationList.Count <= 0;
        }

        private void OnGetUserSelectionContractInfoCallBack(UserSelectionListModel model)
        {
            if (model.ErrorNo != 0)
            {
                Logger.WriteLineError(model.ErrorInfo);
                return;
            }
            // Results that arrive after the parent went inactive are dropped, so a hidden tab does
            // not rebind its grid.
            if (Parent.IsActive)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SetData(model);
                }));
            }
        }

        private void OnParentIsActiveChanged(object sender, EventArgs e)
        {
            // Deactivation stops polling and detaches the push handlers, but it leaves the server
            // subscriptions in place.
            if (!Parent.IsActive)
            {
                Timer.Stop();
                PushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;
                PushQuoteSubscriber.OnError -= OnPushError;
            }
            else
            {
                // Polling and push handling resume only when the parent is a
                // UserSelectionTabViewModel.
                UserSelectionTabViewModel vm = Parent as UserSelectionTabViewModel;
                if (vm != null)
                {
                    PushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
                    PushQuoteSubscriber.OnError += OnPushError;
                    // An immediate fetch fills the grid now instead of after the first 25-second
                    // tick. The IsEnabled check keeps a running timer from being restarted.
                    if (!Timer.IsEnabled)
                    {
                        OnTickGetContractInfo(null, null);
                        Timer.Start();
                    }
                }

            }
        }

        /// <summary>
        /// 取消订阅
        /// </summary>
        private void UnSubcribe()
        {
            if (CurrentDisplayQuotationList != null)
            {
                List<Int64> unsubList = new List<long>();
                // Plate contracts are left subscribed. Only ids missing from
                // UserCommon.LstPlateData are collected for unsubscription.
                var plateIds = UserCommon.LstPlateData.Select(x => x.ContractId).ToList();
                foreach (UserSelectionContract con in CurrentDisplayQuotationList)
                {
                    if (plateIds.Contains(con.ContractId))
                        continue;
                    else
                        unsubList.Add(con.ContractId);
                }
                // All the ids are sent in one batch call. An empty list still reaches Unsubscribe
                // with an empty array.
                QuoteSubscriberFunction.Unsubscribe(UiService.LoginToken, PageID.USERSELECT, unsubList.ToArray());
            }
        }

        /// <summary>
        /// Attaches the push handlers and starts polling. It then fetches the list if none is
        /// loaded, or else re-subscribes the contracts already shown. SynthesisUnScubrice is the
        /// matching teardown.
        /// </summary>
        public void SynthesisGetSelection()
        {
            PushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
            PushQuoteSubscriber.OnError += OnPushError;
            Timer.Start();
            if (CurrentDisplayQuotationList ==null|| CurrentDisplayQuotationList.Count <= 0)
            {
                UserCommon.GetUserSelectionContracts(OnSynthesisGetDataBack);
            }
            else
            {
                var subContracts = CurrentDisplayQuotationList.Select(x => (long)x.ContractId).ToArray();

                // A null login token is passed as an empty string.
                PushQuoteSubscriber.Subscribe(UiService.LoginToken ?? "", PageID.USERSELECT, subContracts);
            }
            // Re-announces the kept selection so that listeners opened alongside this view pick it
            // up without a click.
            if (CurrentSelectItem != null)
            {
                EventAggregator.Instance.GetEvent<ContractSelectedChangedEvent>().Publish(CurrentSelectItem);
            }
        }

        private void OnSynthesisGetDataBack(UserSelectionListModel model)
        {
            // Unlike the tick callback, this one does not check whether the parent is active, and
            // it subscribes only after a successful SetData.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (model.ErrorNo == 0)
                {
                    SetData(model);
                    long[] cIDs = model.ContractInfoCollection.Select(x => (long)x.ContractId).ToArray();
                    PushQuoteSubscriber.Subscribe(UiService.LoginToken ?? "", PageID.USERSELECT, cIDs);
                }
                else
                {
                    Logger.WriteLineError(model.ErrorInfo);
                }
            }));
        }

        /// <summary>
        /// Stops polling, detaches both handlers, then unsubscribes the displayed contracts other
        /// than plate contracts.
        /// </summary>
        public void SynthesisUnScubrice()
        {
            Timer.Stop();
            PushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;
            PushQuoteSubscriber.OnError -= OnPushError;
            UnSubcribe();
        }

        private void OnPushError(Exception obj)
        {
            Logger.WriteLineError(obj.ToString());
        }


        /// <summary>
        /// Messages that are not HqUserTQuoteMsg, and quotes for contracts not in the current list,
        /// are ignored.
        /// </summary>
        private void OnQuoteSubscribed(IMsg obj)
        {
            if (obj == null)
            {
                return;
            }
            HqUserTQuoteMsg hq = obj as HqUserTQuoteMsg;
            if (hq != null)
            {
                var currModel = CurrentDisplayQuotationList.FirstOrDefault(x => x.ContractId == hq.ContractId);
                if (currModel != null)
                {
                    SetQuote(currModel, hq);
                }
            }

        }
        #endregion

        /// <summary>
        /// Writes a pushed quote into its grid row; the futures board applies its quotes the
        /// same way.
        /// </summary>
        internal static void SetQuote(ContractInfoModel currModel, HqUserTQuoteMsg hq)
        {
            // Sign characters are stripped before conversion. For example, a CurrHands of "-12"
            // becomes "12", which is stored as 12.
            currModel.Shares = Convert.ToInt32(hq.CurrHands.ToString().Replace("+", "").Replace("-", ""));
            currModel.BuyQuantity = Convert.ToInt32(hq.BidVol1);
            currModel.SellQuantity = Convert.ToInt32(hq.AskVol1);
            currModel.Volume = Convert.ToInt32(hq.TotalVolume);
            currModel.BuildUpPerDay = Convert.ToInt32(hq.Masukura);
            currModel.OpenPrice = hq.OpenPx;
            currModel.UpDown = hq.Updown;
            currModel.AskPx1 = hq.AskPx1;
            currModel.BidPx1 = hq.BidPx1;
            // Open interest stays a string, with "+" and "-" removed the same way as for Shares.
            currModel.Position = hq.OpenInterest.Replace("+", "").Replace("-", "");
            currModel.LastPrice = hq.LastPx;
            currModel.UpDownRate = hq.UpdownRate;
            currModel.HighPrice = hq.HighPx;
            currModel.LowPrice = hq.LowPx;
            currModel.FundFlow = hq.FundFlow;
            currModel.PrecipitationFunds = hq.PrecipitationFunds;
        }

        public sealed override void LoadDisplayMemberList()
        {
            // The column set is taken from UserCommon.MainGridDisplayMemberList.
            base.DisplayMemberList = UserCommon.MainGridDisplayMemberList;
        }
        /// <summary>
        /// Sends the current row order to the server, for example after rows are dragged. An empty
        /// list sends nothing.
        /// </summary>
        public void SetUserStockSeq()
        {
            if (CurrentDisplayQuotationList.Count > 0)
            {
                IUiService uiService = ServiceManager.Instance.GetService<IUiService>();
                List<Tuple<int, int>> lstStr = new List<Tuple<int, int>>();
                for (int i = 0; i < CurrentDisplayQuotationList.Count; i++)
                {
                    // Each pair is (ContractId, index). Rows 101 and 205 in that order send
                    // (101,0) and (205,1).
                    lstStr.Add(new Tuple<int, int>(CurrentDisplayQuotationList[i].ContractId, i));
                }
                // The order is saved under UserCommon.FutureUserSelectionGroupId.
                UsersApi.SetUserStockSeq(uiService.LoginToken, UserCommon.FutureUserSelectionGroupId, lstStr, OnSetUserStockSeqBack);
            }
        }

        private void OnSetUserStockSeqBack(WebResposeBaseModel model)
        {
            if (model.ErrorNo != 0)
            {
                Logger.WriteLineError("自选拖动改变顺序失败：" + model.ErrorInfo);
            }
            else
            {
                // On success the list is re-fetched, so the grid shows the order the server
                // stored, provided the parent is still active.
                UserCommon.GetUserSelectionContracts(OnGetUserSelectionContractInfoCallBack);
            }
        }
    }
}
