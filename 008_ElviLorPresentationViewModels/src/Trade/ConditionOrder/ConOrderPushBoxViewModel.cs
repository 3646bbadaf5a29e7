/*
 * Shows a popup for a condition-order trigger message. Building it also refreshes the
 * condition-order list in the main trade window, but only when the message belongs to the current
 * trade account. The go command closes the popup, opens the trade tab and selects the
 * condition-order panel there.
 */
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Msg;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Trade.ConditionOrder
{
    /// <summary>
    /// 条件单推送弹框视图模型
    /// </summary>
    public class ConOrderPushBoxViewModel : BaseMsgBoxViewModel
    {
        private ConOrderTriggerMsg _msg;
        //报弹框数据
        public ConOrderTriggerMsg Msg
        {
            get { return _msg; }
            set
            {
                _msg = value;
                RaisePropertyChanged(() => Msg);
            }
        }

        public ConOrderPushBoxViewModel(ConOrderTriggerMsg msgInfo)
        {
            Msg = msgInfo;
            GoCommand = new Command("查看条件单", OnGoCommand);

            // Refresh runs once, at construction, after Msg is set, because it reads Msg's account
            // and broker type.
            Refresh();
        }

        private void OnGoCommand(object obj)
        {
            // The popup is closed before switching tabs. If GoToTradeTab returns null, the panel
            // is left as it was.
            CloseWindow();
            var vm = TradeCommon.GoToTradeTab();
            if (vm != null)
            {
                vm.TotalAccountViewModel.RightViewModel.ConOrderIsSelected = true;
            }
        }

        /// <summary>
        /// 转下单结果推送刷新已返回成交单数据
        /// </summary>
        private void Refresh()
        {
            if (TradeApi.TradeAccount==null)
            {
                return;
            }

            // Both the account ID and the broker type must match the current trade account;
            // otherwise nothing is refreshed.
            if (TradeApi.TradeAccount.AccountID==Msg.BrokerAccount&&
                TradeApi.TradeAccount.BrokerType==Msg.BrokerType)
            {
                //交易主界面
                var mainWin = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName);
                if (mainWin==null)
                {
                    return;
                }

                var tradeVm = mainWin.ViewModel as TradeViewModel;
                if (tradeVm==null)
                {
                    return;
                }

                var totalVm = tradeVm.TotalAccountViewModel.RightViewModel;
                //跟单界面开启不刷新
                if (tradeVm.ExistFollow)
                {
                    if (tradeVm.AccountTabSelectedIndex==0)//第一个账户对应当前交易账户
                    { 
                        if (totalVm.ConOrderIsSelected)
                        {
                            totalVm.ConOrderViewModel.QryConOrder();
                        }
                    }
                }
                else
                {
                    if (totalVm.ConOrderIsSelected)
                    {
                        totalVm.ConOrderViewModel.QryConOrder();
                    }
                }
            }
        }
    }
}
