/*
 * Shows a strategy's historical signals and acts on the selected row. QryStrategyHisSignal queues
 * a query through the task manager. OnGetStrategySignalBack runs on the UI dispatcher and either
 * shows the error text or replaces ObsSignal with the returned collection. Both commands work from
 * SelectItem and do nothing while it is null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ElviLor.Core;
using ElviLor.Core.Interfaces;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.DataCache;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Trade;

namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// 策略历史操作视图
    /// </summary>
    public class QuantStrategySignalViewModel : ViewModel
    {
        public Command ContractDetailCommand { get; set; }
        public Command OrderCommand { get; set; }
        /// <summary>
        /// 策略历史操作列表源
        /// </summary>
        private ObservableCollection<QuantStrategySignal> _obsSignal;
        public ObservableCollection<QuantStrategySignal> ObsSignal
        {
            get { return _obsSignal; }
            set
            {
                _obsSignal = value;
                RaisePropertyChanged(() => ObsSignal);
            }
        }

        /// <summary>
        /// 策略历史操作选择行
        /// </summary>
        private QuantStrategySignal _selectItem;
        public QuantStrategySignal SelectItem
        {
            get { return _selectItem; }
            set
            {
                _selectItem = value;
                RaisePropertyChanged(() => SelectItem);
            }
        }
        /// <summary>
        /// The Chinese labels name the two commands (history signal row double-click, one-click
        /// follow order); both handlers ignore the command parameter.
        /// </summary>
        public QuantStrategySignalViewModel()
        {
            ContractDetailCommand = new Command("历史信号行双击",OnContractDetailCommand);
            OrderCommand = new Command("一键跟投", OnOrderCommand);
        }

        private void OnOrderCommand(object obj)
        {
            if (SelectItem != null)
            {
                // Only the selected signal's Symbol is handed to
                // TradeLeftViewModel.MainOrderCommand.
                TradeLeftViewModel.MainOrderCommand(SelectItem.Symbol);
            }
        }

        private void OnContractDetailCommand(object obj)
        {
            if (SelectItem != null)
            {
                // Matches the signal to a cached trade contract by ContractId, and the first match
                // wins. With no match, a message says the contract does not exist or has expired.
                var contract = DataCache.TradeContractList.FirstOrDefault(x => x.ContractId == SelectItem.ContractId);

                if (contract != null)
                {
                    UserCommon.OpenRealTimePage(contract);
                }
                else
                {
                    TradeApi.uiService.ShowEx("该合约不存在，或已过期！");
                }
            }
        }

        /// <summary>
        /// 通过策略名称查询相关操作信息
        /// </summary>
        /// <param name="strategyId"></param>
        public void QryStrategyHisSignal(string strategyId)
        {
            if (!string.IsNullOrEmpty(strategyId))
            {
                var taskmanager = ServiceManager.Instance.GetService<ITaskManager>();
                var uiService = ServiceManager.Instance.GetService<IUiService>();
                // The request is named QueryCloudOperateSignal and passes the fixed arguments 1
                // and 100 after the callback. A null or empty id sends nothing.
                taskmanager.StartNewTaskProxy("QueryCloudOperateSignal",
                    () => 
                    CommunicationFactory.GetQuantStrategySignal(uiService.LoginToken,strategyId,
                    OnGetStrategySignalBack,1,100));
            }
        }

        /// <summary>
        /// 获取策略相关操作信息
        /// </summary>
        /// <param name="model"></param>
        private void OnGetStrategySignalBack(QuantStrategySignalModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (model.ErrorNo != 0)
                {
                    var uiService = ServiceManager.Instance.GetService<IUiService>();
                    uiService.ShowEx(model.ErrorInfo);
                    return;
                }
                // The returned collection replaces the list as a whole, and SelectItem is not
                // cleared, so it can still hold a row from the previous list.
                ObsSignal = model.ObsSignal;
            }));
        }
    }
}
