/*
 * Shows a message box for a simulated-trade report. The constructor stores the message, shows its
 * text and, when a simulated account exists, has the trade window's right panel handle the report
 * at once. The go command closes the box, switches to the trade tab and, in simulated mode, passes
 * the report to the panel again; in real mode it tells the user to log in to a simulated account.
 * Both the constructor and the command log exceptions instead of throwing.
 */
using System;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.More;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Core;
using ElviLor.DataManager.Msg;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Presentation.ViewModels.Trade
{
    public class VirtualReportBoxViewModel : BaseMsgBoxViewModel
    {
        public VirtualReportMsg ReportMsg { get; set; }
        private string _content;
        public string Content
        {
            get { return _content; }
            set
            {
                _content = value;
                RaisePropertyChanged("Content");
            }
        }
        public VirtualReportBoxViewModel(VirtualReportMsg msgInfo)
        {
            try
            {
                ReportMsg = msgInfo;
                Content = msgInfo.Content;
                GoCommand = new Command("查看成交回报", OnGoCommand);
                // Runs during construction, so the panel learns of the report as soon as the box
                // is created, before the user clicks anything.
                Refresh();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private void Refresh()
        {
            // Without a simulated account there is no panel to notify, so nothing is refreshed.
            if (TradeApi.VirtualTradeAccount == null)
            {
                return;
            }
            // Gets the main trade window by name; each lookup that fails after this is logged and
            // ends the refresh.
            var tradeMainWindow = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName) as IWindow;
            if (tradeMainWindow == null)
            {
                Logger.WriteLineError("Refresh():tradeMainWindow is null");
                return;
            }
            var viewModel = tradeMainWindow.ViewModel as TradeViewModel;
            if (viewModel == null)
            {
                Logger.WriteLineError("Refresh():viewModel is null");
                return;
            }
            var rightVM = viewModel.TotalAccountViewModel.RightViewModel;
            rightVM.OnVirtualReportMsg();
        }

        private void OnGoCommand(object obj)
        {
            try
            {
                // The box is closed before navigating, so it does not stay open over the trade
                // tab.
                CloseWindow();
                var vm = TradeCommon.GoToTradeTab();
                if (vm == null)
                {
                    return;
                }
                // The report only concerns simulated accounts, so a real-account session gets a
                // notice instead of a refresh.
                if (TradeApi.IsRealTrade)
                {
                    TradeApi.uiService.ShowEx("当前登录的是实盘交易，请登录相应的模拟交易账户");
                }
                else
                {
                    vm.TotalAccountViewModel.RightViewModel.OnVirtualReportMsg();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }
    }
}
