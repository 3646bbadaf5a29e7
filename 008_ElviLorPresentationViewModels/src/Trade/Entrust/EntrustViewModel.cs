using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

namespace ElviLor.Presentation.ViewModels.Trade.Entrust
{
    /// <summary>
    /// 当日委托: the day's orders of the trade window. TradeRightViewModel queries them and hands the
    /// rows over through UpdateData; a selected order that can still be cancelled is cancelled
    /// with CancelOrderCommand, after which TradeCommandChangedEvent makes the trade window
    /// refresh its funds and lists.
    /// </summary>
    public class EntrustViewModel : GridCommonViewModel
    {
        private ObservableCollection<EntrustInfo> _obsEntrust;
        private EntrustInfo _selectedEntrust;

        public EntrustViewModel(TradeRightViewModel parent)
        {
            ParentViewModel = parent;
            _obsEntrust = new ObservableCollection<EntrustInfo>();
            CancelOrderCommand = new Command("撤单", OnCancelOrderCommand);
            RefreshCommand = new Command("手动刷新委托", obj => ParentViewModel.QueryEntrustInfo(0));
        }

        /// <summary>
        /// 上层容器
        /// </summary>
        public TradeRightViewModel ParentViewModel { get; private set; }

        /// <summary>
        /// 撤单命令
        /// </summary>
        public Command CancelOrderCommand { get; set; }

        /// <summary>
        /// 当日委托列表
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
        /// 选中的委托
        /// </summary>
        public EntrustInfo SelectedEntrust
        {
            get { return _selectedEntrust; }
            set
            {
                _selectedEntrust = value;
                RaisePropertyChanged(() => SelectedEntrust);
            }
        }

        /// <summary>
        /// Replaces the rows with a query result, keeping the selected order selected when it is
        /// still in the list (matched by order id).
        /// </summary>
        public void UpdateData(List<EntrustInfo> data)
        {
            var selectedId = SelectedEntrust == null ? null : SelectedEntrust.OrderId;
            ObsEntrust = new ObservableCollection<EntrustInfo>(data ?? new List<EntrustInfo>());
            SelectedEntrust = selectedId == null ? null : FindById(selectedId);
        }

        private EntrustInfo FindById(string orderId)
        {
            foreach (var info in ObsEntrust)
            {
                if (info.OrderId == orderId)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Only an order the server marks as cancellable (CanCancel 1) is sent.
        /// </summary>
        private void OnCancelOrderCommand(object obj)
        {
            var info = obj as EntrustInfo ?? SelectedEntrust;
            if (info == null)
            {
                TradeApi.uiService.ShowEx("请先选择一行委托");
                return;
            }
            if (info.CanCancel != 1)
            {
                TradeApi.uiService.ShowEx("该委托不能撤单");
                return;
            }
            Logger.ForceWriteLine("[撤单] OrderId={0},Symbol={1}", info.OrderId, info.Symbol);
            CommunicationFactory.TradeCancelOrder(info.OrderId, OnCancelOrderBack);
        }

        private void OnCancelOrderBack(WebResposeBaseModel model)
        {
            if (model.ErrorNo != 0)
            {
                TradeErrorBaseModel.DoTradeError(model.ErrorNo, model.ErrorInfo, "OnCancelOrderBack():");
                return;
            }
            EventAggregator.Instance.GetEvent<TradeCommandChangedEvent>().Publish(null);
        }
    }
}
