/*
 * Shows the positions, orders and operation log of the parent strategy account's follow account,
 * and sends a new stop-loss line. Each list is fetched again whenever its tab becomes selected.
 * Every request goes through CommunicationFactory with FollowAccount, which is read from the
 * parent's FundInfo at call time. Dispatch posts every reply to the UI thread before it touches
 * bound state. An error reply is logged and shown through TradeErrorBaseModel and leaves the
 * current lists unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Trade.Position;

namespace ElviLor.Presentation.ViewModels.Trade.StrategyAccount
{
    /// <summary>
    /// Right side of a strategy account tab: positions, orders and the operation log of the
    /// follow account, each queried when its tab is selected, and the account's stop-loss line.
    /// </summary>
    public class StrategyAccountRightViewModel : ViewModel
    {
        /// <summary>
        /// Child view model that shows the positions; it is created with this instance as its owner
        /// and fed by QueryPosition.
        /// </summary>
        private PositionViewModel _positionViewModel;
        private ObservableCollection<EntrustInfo> _obsEntrust;
        private ObservableCollection<AccountLog> _obsOperateDetail;
        private bool _posTabSelected;
        private bool _entrustTabSelected;
        private bool _operateTabSelected;
        /// <summary>
        /// Raw text of the stop-loss input; it is parsed only when the command runs.
        /// </summary>
        private string _stopLossPx;

        public StrategyAccountRightViewModel(StrategyAccountViewModel parent)
        {
            // Parent must be set before PosTabSelected below, because that setter queries at once
            // and FollowAccount reads Parent.FundInfo.
            Parent = parent;
            _positionViewModel = new PositionViewModel(this);
            _obsEntrust = new ObservableCollection<EntrustInfo>();
            _obsOperateDetail = new ObservableCollection<AccountLog>();
            SetStopLossCommand = new Command("设置止损线", OnSetStopLossCommand);
            // Going through the setter starts the first position query, so PositionViewModel must
            // already exist, since QueryPosition sets its loading flag.
            PosTabSelected = true;
        }

        /// <summary>
        /// 上层容器
        /// </summary>
        public StrategyAccountViewModel Parent { get; private set; }

        private string FollowAccount
        {
            // Read on every call, so a request uses whichever follow account the parent holds at
            // that moment.
            get { return Parent.FundInfo.FollowAccount; }
        }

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

        /// <summary>
        /// 委托列表
        /// </summary>
        public ObservableCollection<EntrustInfo> ObsEntrust
        {
            get { return _obsEntrust; }
            set
            {
                _obsEntrust = value;
                RaisePropertyChanged(() => ObsEntrust);
            }
        }

        /// <summary>
        /// 操作记录
        /// </summary>
        public ObservableCollection<AccountLog> ObsOperateDetail
        {
            get { return _obsOperateDetail; }
            set
            {
                _obsOperateDetail = value;
                RaisePropertyChanged(() => ObsOperateDetail);
            }
        }

        /// <summary>
        /// 持仓tab是否被选中
        /// </summary>
        public bool PosTabSelected
        {
            get { return _posTabSelected; }
            set
            {
                _posTabSelected = value;
                // Only a change to true queries, and each reselection queries again, which is how
                // the tab refreshes; setting false just records the state.
                if (value)
                {
                    QueryPosition();
                }
                RaisePropertyChanged(() => PosTabSelected);
            }
        }

        /// <summary>
        /// 委托tab是否被选中
        /// </summary>
        public bool EntrustTabSelected
        {
            get { return _entrustTabSelected; }
            set
            {
                _entrustTabSelected = value;
                if (value)
                {
                    QueryEntrust();
                }
                RaisePropertyChanged(() => EntrustTabSelected);
            }
        }

        /// <summary>
        /// 操作记录tab是否被选中
        /// </summary>
        public bool OperateTabSelected
        {
            get { return _operateTabSelected; }
            set
            {
                _operateTabSelected = value;
                if (value)
                {
                    QueryOperateDetail();
                }
                RaisePropertyChanged(() => OperateTabSelected);
            }
        }

        /// <summary>
        /// 输入的止损线
        /// </summary>
        public string StopLossPx
        {
            get { return _stopLossPx; }
            set
            {
                _stopLossPx = value;
                RaisePropertyChanged(() => StopLossPx);
            }
        }

        /// <summary>
        /// 设置止损线命令
        /// </summary>
        public Command SetStopLossCommand { get; set; }

        /// <summary>
        /// 查询策略账户持仓
        /// </summary>
        public void QueryPosition()
        {
            // Loading is shown before the request and cleared in the reply ahead of the error
            // check, so a failed query does not leave the indicator on.
            PositionViewModel.IsShowLoading = true;
            // Dispatch queues the reply handling on the main dispatcher, so PositionViewModel is
            // only changed from the UI thread.
            CommunicationFactory.QueryCloudPosition(FollowAccount, model => Dispatch(() =>
            {
                PositionViewModel.IsShowLoading = false;
                if (model.ErrorNo != 0)
                {
                    // The handler already runs on the UI thread here, hence the synchronous
                    // variant; the previous positions stay shown.
                    TradeErrorBaseModel.DoSyncTradeError(model.ErrorNo, model.ErrorInfo, "StrategyAccountRightViewModel->QueryPosition():");
                    return;
                }
                // The empty tip is shown only when no positions come back: a count of 0 gives
                // true, a count of 3 gives false.
                PositionViewModel.IsShowEmptyTip = model.PositionInfos.Count <= 0;
                PositionViewModel.UpdateData(model.PositionInfos);
            }));
        }

        /// <summary>
        /// 查询策略账户委托
        /// </summary>
        public void QueryEntrust()
        {
            CommunicationFactory.QueryCloudEntrust(FollowAccount, model => Dispatch(() =>
            {
                if (model.ErrorNo != 0)
                {
                    TradeErrorBaseModel.DoSyncTradeError(model.ErrorNo, model.ErrorInfo, "StrategyAccountRightViewModel->QueryEntrust():");
                    return;
                }
                // A new collection replaces the old one, so the binding is told through
                // PropertyChanged rather than through item changes.
                ObsEntrust = new ObservableCollection<EntrustInfo>(model.EntrustInfos);
            }));
        }

        /// <summary>
        /// 查询策略账户操作记录
        /// </summary>
        public void QueryOperateDetail()
        {
            CommunicationFactory.QueryCloudOperateDetail(FollowAccount, model => Dispatch(() =>
            {
                if (model.ErrorNo != 0)
                {
                    TradeErrorBaseModel.DoSyncTradeError(model.ErrorNo, model.ErrorInfo, "StrategyAccountRightViewModel->QueryOperateDetail():");
                    return;
                }
                // The reply's collection is bound directly, without being copied.
                ObsOperateDetail = model.Data;
            }));
        }

        /// <summary>
        /// The stop-loss line must be a number; on success the account shows the new line.
        /// </summary>
        private void OnSetStopLossCommand(object obj)
        {
            double stopLossPx;
            // Parsing uses the current culture; null or non-numeric text such as "abc" is rejected
            // with a message, and no request is sent.
            if (!double.TryParse(StopLossPx, out stopLossPx))
            {
                TradeApi.uiService.ShowEx("请输入正确的止损线");
                return;
            }
            // The parsed double is sent, and the reply's ErrorNo decides whether the parent is
            // updated.
            CommunicationFactory.StrategySetStopLoss(FollowAccount, stopLossPx, model => Dispatch(() =>
            {
                if (model.ErrorNo != 0)
                {
                    TradeErrorBaseModel.DoSyncTradeError(model.ErrorNo, model.ErrorInfo, "StrategyAccountRightViewModel->OnSetStopLossBack():");
                    return;
                }
                // On success the parent's fund info gets the text as entered, not the parsed
                // number, so "0.90" is kept as "0.90".
                Parent.FundInfo.StopLosss = StopLossPx;
            }));
        }

        private static void Dispatch(Action action)
        {
            // BeginInvoke returns at once, and the action runs later on the UI thread at Normal
            // priority.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, action);
        }
    }
}
