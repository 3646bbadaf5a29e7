/*
 * Backs the pop-up for a pushed trade report. The constructor stores the message and its text. If
 * the report's broker account and broker type match the signed-in trade account, the constructor
 * at once makes the total account's right panel reload through OnRecieveReportMsg. The view
 * command closes the box and switches to the trade tab; for a matching account it runs the same
 * reload, and for another account it shows a notice instead. Both paths catch and log exceptions.
 */
using System;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Msg;
using ElviLor.Infrastructure.Commands;

namespace ElviLor.Presentation.ViewModels.Trade
{
    /// <summary>
    /// Message box shown when a real trade report (fill or cancel) is pushed. A report for the
    /// signed-in account refreshes the trade window's funds and lists; "查看" brings up the trade
    /// window.
    /// </summary>
    public class ExecutionReportBoxViewModel : BaseMsgBoxViewModel
    {
        private string _content;

        public ExecutionReportBoxViewModel(ExecutionReportMsg msgInfo)
        {
            try
            {
                ReportMsg = msgInfo;
                Content = msgInfo.Content;
                GoCommand = new Command("查看成交回报", OnGoCommand);
                // The refresh happens as soon as the box is created, whether or not the user ever
                // clicks the view command.
                if (IsCurrentAccount(msgInfo))
                {
                    var viewModel = TradeCommon.GetTradeViewModel();
                    if (viewModel != null)
                    {
                        viewModel.TotalAccountViewModel.RightViewModel.OnRecieveReportMsg();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        public ExecutionReportMsg ReportMsg { get; set; }

        public string Content
        {
            get { return _content; }
            set
            {
                _content = value;
                RaisePropertyChanged("Content");
            }
        }

        private static bool IsCurrentAccount(ExecutionReportMsg msg)
        {
            // Both the account id and the broker type must match. With no signed-in trade account,
            // every report counts as another account's.
            return TradeApi.TradeAccount != null && TradeApi.TradeAccount.AccountID == msg.BrokerAccount &&
                   TradeApi.TradeAccount.BrokerType == msg.BrokerType;
        }

        private void OnGoCommand(object obj)
        {
            try
            {
                // The box closes before the tab switch. If GoToTradeTab returns no view model, the
                // method stops there without a notice.
                CloseWindow();
                var vm = TradeCommon.GoToTradeTab();
                if (vm == null)
                {
                    return;
                }
                if (!IsCurrentAccount(ReportMsg))
                {
                    TradeApi.uiService.ShowEx("当前登录的交易账户不是该成交回报的账户");
                    return;
                }
                vm.TotalAccountViewModel.RightViewModel.OnRecieveReportMsg();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }
    }
}
