using System;
using System.Collections.Generic;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Msg;
using ElviLor.Infrastructure.Commands;

namespace ElviLor.Presentation.ViewModels.Trade.StopOrder
{
    /// <summary>
    /// Message box shown when a stop-profit / stop-loss order is triggered. Every push makes a new
    /// box view model, so the number of pushes not yet dismissed is kept for all of them and shown
    /// in the title; closing the box clears it and records the stop order as seen, so a later push
    /// for the same order is not counted again. A push for the signed-in account refreshes the
    /// trade window's positions and untriggered stop orders.
    /// </summary>
    public class StopOrderMsgBoxViewModel : BaseMsgBoxViewModel
    {
        private static int _pushMsgCount;
        private static readonly HashSet<int> NoTipOrders = new HashSet<int>();
        private StopOrderPushMsg _msg;

        public StopOrderMsgBoxViewModel(StopOrderPushMsg msgInfo)
        {
            Msg = msgInfo;
            GoCommand = new Command("查看止盈止损单", OnGoCommand);
            if (!NoTipOrders.Contains(msgInfo.OrderID))
            {
                PushMsgCount = _pushMsgCount + 1;
            }
            Refresh();
        }

        /// <summary>
        /// 推送消息
        /// </summary>
        public StopOrderPushMsg Msg
        {
            get { return _msg; }
            set
            {
                _msg = value;
                RaisePropertyChanged(() => Msg);
            }
        }

        /// <summary>
        /// 未处理的推送条数
        /// </summary>
        public int PushMsgCount
        {
            get { return _pushMsgCount; }
            set
            {
                _pushMsgCount = value;
                Title = value > 1 ? string.Format("止盈止损提醒({0})", value) : "止盈止损提醒";
                RaisePropertyChanged(() => PushMsgCount);
            }
        }

        /// <summary>
        /// 记录该止盈止损单已提示过
        /// </summary>
        public void AddNoTipContract()
        {
            NoTipOrders.Add(Msg.OrderID);
        }

        private bool IsCurrentAccount()
        {
            return TradeApi.TradeAccount != null && TradeApi.TradeAccount.AccountID == Msg.BrokerAccount &&
                   TradeApi.TradeAccount.BrokerType == Msg.BrokerType;
        }

        private void Refresh()
        {
            try
            {
                if (!IsCurrentAccount())
                {
                    return;
                }
                var viewModel = TradeCommon.GetTradeViewModel();
                if (viewModel == null)
                {
                    return;
                }
                var rightViewModel = viewModel.TotalAccountViewModel.RightViewModel;
                rightViewModel.QryPosInfo(1);
                rightViewModel.QueryStopOrderNotTrigger("", 0, false);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("StopOrderMsgBoxViewModel->Refresh():" + ex);
            }
        }

        private void OnGoCommand(object obj)
        {
            PushMsgCount = 0;
            AddNoTipContract();
            CloseWindow();
            var vm = TradeCommon.GoToTradeTab();
            if (vm != null && IsCurrentAccount())
            {
                vm.TotalAccountViewModel.RightViewModel.StopNotTriggerTabSelected = true;
            }
        }
    }
}
