/*
 * Keeps the grid of running conditional orders in step with the server. Each query reply is
 * applied on the main dispatcher: the whole list is replaced and the selection is found again by
 * ConditionId. The modify, delete, pause and start commands all act on SelectInfo. After a
 * successful delete or status change, the list is queried again through OnCommandBack. A status
 * change may need a second, confirmed request when the server answers with a warning. The
 * constructor's subscription to ConOrderChangeEvent lasts until Dispose is called.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder;

namespace ElviLor.Presentation.ViewModels.Trade.ConditionOrder
{
    /// <summary>
    /// 条件单: the running conditional orders of the real trade account. The list is queried on
    /// open, when its tab is selected, after a trade report and whenever a conditional order is
    /// created or modified (ConOrderChangeEvent). The row menu modifies, deletes, pauses or starts
    /// the selected order; a paused order has Status 2.
    /// </summary>
    public class ConOrderViewModel : GridCommonViewModel
    {
        /// <summary>
        /// The list tab of the query: 0 asks for the orders not yet finished (any other value is
        /// the history, which the history window queries by date).
        /// </summary>
        private const int RunningTab = 0;

        private ObservableCollection<ConditionOrderEntity> _obsConOrder;
        private ConditionOrderEntity _selectInfo;
        private bool _canPausetEnabled;
        private bool _canStartEnabled;

        public ConOrderViewModel(TradeRightViewModel parent)
        {
            // The list starts empty, so bindings have a collection before the first reply arrives.
            _obsConOrder = new ObservableCollection<ConditionOrderEntity>();
            ModifyCommand = new Command("修改条件单", OnModifyCommand);
            DeleteCommand = new Command("删除条件单", OnDeleteCommand);
            // Pause and start share one path and differ only in the target status. Both send pass
            // 0 first.
            PauseCommand = new Command("暂停条件单", obj => OnModifyStatusCommand(ConOrderStatusEnum.Pause));
            StartCommand = new Command("启动条件单", obj => OnModifyStatusCommand(ConOrderStatusEnum.Start));
            // Like every query, a manual refresh does nothing for a simulated account or when no
            // one is signed in.
            RefreshCommand = new Command("手动刷新条件单", obj => QryConOrder());

            // Each instance subscribes here, and Dispose removes the subscription.
            EventAggregator.Instance.GetEvent<ConOrderChangeEvent>().Subscribe(OnConOrderChanged);
        }

        public Command ModifyCommand { get; set; }
        public Command DeleteCommand { get; set; }
        public Command PauseCommand { get; set; }
        public Command StartCommand { get; set; }

        /// <summary>
        /// 条件单列表
        /// </summary>
        public ObservableCollection<ConditionOrderEntity> ObsConOrder
        {
            get { return _obsConOrder; }
            set
            {
                _obsConOrder = value;
                RaisePropertyChanged(() => ObsConOrder);
            }
        }

        /// <summary>
        /// 选中的条件单
        /// </summary>
        public ConditionOrderEntity SelectInfo
        {
            get { return _selectInfo; }
            set
            {
                _selectInfo = value;
                RaisePropertyChanged(() => SelectInfo);
            }
        }

        /// <summary>
        /// 暂停是否可用（选中的条件单运行中）
        /// </summary>
        public bool CanPausetEnabled
        {
            get { return _canPausetEnabled; }
            set
            {
                _canPausetEnabled = value;
                RaisePropertyChanged(() => CanPausetEnabled);
            }
        }

        /// <summary>
        /// 启动是否可用（选中的条件单已暂停）
        /// </summary>
        public bool CanStartEnabled
        {
            get { return _canStartEnabled; }
            set
            {
                _canStartEnabled = value;
                RaisePropertyChanged(() => CanStartEnabled);
            }
        }

        private void OnConOrderChanged(bool changed)
        {
            // An event carrying false is ignored.
            if (changed)
            {
                QryConOrder();
            }
        }

        /// <summary>
        /// 查询条件单。Conditional orders exist for real accounts only.
        /// </summary>
        public void QryConOrder()
        {
            // Nothing is sent in this case, and the loading flag and the current list are left as
            // they are.
            if (!TradeApi.IsRealTrade || TradeApi.TradeAccount == null)
            {
                return;
            }
            IsShowLoading = true;
            CommunicationFactory.QryConOrder(RunningTab, OnQryConOrderBack);
        }

        private void OnQryConOrderBack(ConOrderModel model)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                // The flag is cleared before the error check, so the spinner stops on failure too.
                IsShowLoading = false;
                if (model.ErrorNo != 0)
                {
                    // On error the old list and the old selection stay.
                    TradeErrorBaseModel.DoSyncTradeError(model.ErrorNo, model.ErrorInfo, "OnQryConOrderBack():");
                    return;
                }
                // The id is taken before the list is replaced, because the reply brings new row
                // objects. Example: order 17 is selected and the reply holds an order 17, so
                // SelectInfo becomes the new row. If 17 is missing, nothing is selected.
                var selectedId = SelectInfo == null ? (int?)null : SelectInfo.ConditionId;
                ObsConOrder = new ObservableCollection<ConditionOrderEntity>(model.Data);
                IsShowEmptyTip = ObsConOrder.Count <= 0;
                // Cleared first, so an order that has gone leaves no selection.
                SelectInfo = null;
                foreach (var order in ObsConOrder)
                {
                    // The loop does not stop at a match, so with duplicate ids the last matching
                    // row is selected.
                    if (order.ConditionId == selectedId)
                    {
                        SelectInfo = order;
                    }
                }
            }));
        }

        private void OnModifyCommand(object obj)
        {
            if (SelectInfo == null)
            {
                return;
            }
            var viewModel = new CreateOrModifyConOrderViewModel(SelectInfo);
            // When the window service returns null or something that is not a Window, nothing is
            // shown.
            var window = TradeApi.uiService.CreateOrGetWindow(Windows.ModifierConOrder.ToString(), viewModel) as Window;
            if (window == null)
            {
                return;
            }
            // Owning the dialog by the trade main window keeps it above that window. ShowDialog
            // blocks until the dialog closes.
            window.Owner = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName) as Window;
            window.ShowDialog();
        }

        private void OnDeleteCommand(object obj)
        {
            if (SelectInfo == null)
            {
                return;
            }
            var owner = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName) as Window;
            var result = TradeApi.uiService.ShowEx(string.Format("确定删除[{0}]的条件单?", SelectInfo.Name), CyneVioMessageBoxButton.OKCancel, owner);
            // Only OK sends the delete. Cancel, or closing the box, leaves the order alone.
            if (result.Result != CyneVioMessageValue.OK)
            {
                return;
            }
            // The reply goes to OnCommandBack, which queries the list again once the delete
            // succeeds.
            CommunicationFactory.DeleteConOrder(SelectInfo.ConditionId, OnCommandBack);
        }

        /// <summary>
        /// Pass 0 first; a warning reply (ErrorNo 2) that the user confirms is sent again with
        /// pass 1, as the create and modify requests do with SkipWarn.
        /// </summary>
        private void OnModifyStatusCommand(ConOrderStatusEnum status)
        {
            if (SelectInfo != null)
            {
                ModifyStatus(SelectInfo.ConditionId, status, 0);
            }
        }

        /// <summary>
        /// conditionId and status are captured, so a confirmed retry targets the same order even if
        /// the selection has changed in between.
        /// </summary>
        private void ModifyStatus(int conditionId, ConOrderStatusEnum status, int pass)
        {
            CommunicationFactory.ModifyConOrderStatus(conditionId, pass, status, model =>
            {
                // The warning branch only handles pass 0. A retry sent with pass 1 therefore
                // cannot prompt again, and any reply to it goes to OnCommandBack. Example: pause,
                // then ErrorNo 2, then the user clicks OK, then pass 1, then success, then the
                // list is queried again.
                if (model.ErrorNo == 2 && pass == 0)
                {
                    // The warning is shown on the main dispatcher, because the reply callback has
                    // no dispatcher of its own here.
                    ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
                    {
                        var result = TradeApi.uiService.ShowEx(model.ErrorInfo, CyneVioMessageBoxButton.OKCancel);
                        if (result.Result == CyneVioMessageValue.OK)
                        {
                            ModifyStatus(conditionId, status, 1);
                        }
                    }));
                    return;
                }
                OnCommandBack(model);
            });
        }

        private void OnCommandBack(WebResposeBaseModel model)
        {
            // Any non-zero error is reported and the list is left unchanged. On success the list
            // is queried again, so it shows the new status or drops the deleted row.
            if (model.ErrorNo != 0)
            {
                TradeErrorBaseModel.DoTradeError(model.ErrorNo, model.ErrorInfo, "ConOrderViewModel->OnCommandBack():");
                return;
            }
            QryConOrder();
        }

        /// <summary>
        /// 取消事件订阅
        /// </summary>
        public void Dispose()
        {
            // Afterwards, ConOrderChangeEvent publishes no longer trigger queries through this
            // instance.
            EventAggregator.Instance.GetEvent<ConOrderChangeEvent>().Unsubscribe(OnConOrderChanged);
        }
    }
}
