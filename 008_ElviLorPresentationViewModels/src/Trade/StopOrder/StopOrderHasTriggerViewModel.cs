/*
 * Runs the triggered stop-order history query for the BeginDate and EndDate of the base history
 * view. A query hides the empty message and shows the loading tip. OnQryDataBack then works on the
 * main dispatcher: it clears the loading tip and either shows the server error or replaces the
 * rows. When no rows come back, it shows the empty message.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder;
using ElviLor.Presentation.ViewModels.Trade.Base;

namespace ElviLor.Presentation.ViewModels.Trade.StopOrder
{
    /// <summary>
    /// 已触发的止盈/止损/预埋单: history of the stop orders triggered between the chosen dates.
    /// </summary>
    public class StopOrderHasTriggerViewModel : HisBaseViewModel
    {
        private ObservableCollection<StopOrderHasTrigger> _obsData;

        public StopOrderHasTriggerViewModel()
        {
            WinTitle = "已触发止盈止损单";
            QryCommand = new Command("查询已触发止盈止损单", OnQryCommand);
            _obsData = new ObservableCollection<StopOrderHasTrigger>();
        }

        public ObservableCollection<StopOrderHasTrigger> ObsData
        {
            get { return _obsData; }
            set
            {
                _obsData = value;
                RaisePropertyChanged(() => ObsData);
            }
        }

        private void OnQryCommand(object obj)
        {
            // The query blocks, so it runs off the UI thread.
            IsShowEmptyMsg = false;
            IsShowLoading = true;
            ThreadPool.QueueUserWorkItem(o => CommunicationFactory.TradeStopOrderHasTriggerModel(BeginDate, EndDate, OnQryDataBack));
        }

        private void OnQryDataBack(StopOrderHasTriggerModel model)
        {
            // The callback is handed to the main dispatcher because it updates the bound
            // collection and the tips.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                IsShowLoading = false;
                if (model.ErrorNo != 0)
                {
                    // On error the previous rows stay and the empty message stays hidden.
                    TradeApi.uiService.ShowEx(model.ErrorInfo);
                    return;
                }
                // Rows are replaced rather than merged, so each query shows only its own date
                // range.
                ObsData = new ObservableCollection<StopOrderHasTrigger>(model.Data);
                IsShowEmptyMsg = ObsData.Count == 0;
            }));
        }
    }
}
