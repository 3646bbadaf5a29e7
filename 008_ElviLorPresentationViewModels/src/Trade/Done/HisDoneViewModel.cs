/*
 * Queries historical fills for a date range and shows them. The command checks the dates, then
 * queues the request on the thread pool. The callback, on the dispatcher, clears the loading flag
 * and reports a server error, or shows the returned list.
 */
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Presentation.ViewModels.Trade.Base;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;

namespace ElviLor.Presentation.ViewModels.Trade.Done
{
    /// <summary>
    /// 历史查询成交
    /// </summary>
    public class HisDoneViewModel : HisBaseViewModel
    {
        private ObservableCollection<DoneInfo> _obsData; 
        public ObservableCollection<DoneInfo> ObsData
        {
            get { return _obsData; }
            set
            {
                _obsData = value;
                RaisePropertyChanged(() => ObsData);
            }
        }

        public HisDoneViewModel()
        {
            WinTitle = "历史成交";
            QryCommand = new Command("查询历史成交", OnQryCommand);
            _obsData = new ObservableCollection<DoneInfo>();
        }



        #region 查询按钮

        private void OnQryCommand(object obj)
        {
            // Stops with a prompt when the string form of either date is null or empty.
            if (string.IsNullOrEmpty(BeginDate.ToString())||string.IsNullOrEmpty(EndDate.ToString()))
            {
                TradeApi.uiService.ShowEx("请先选择开始日期和结束日期");
                return;
            }

            ThreadPool.QueueUserWorkItem(QryDate);
        }

        private void QryDate(object obj)
        {
            // The loading and empty-message flags are set here on the worker thread, before the
            // request is sent.
            if (IsShowEmptyMsg)
            {
                IsShowEmptyMsg = false;
            }
            IsShowLoading = true;
            CommunicationFactory.GetHisDoneModel(BeginDate, EndDate, OnQryDataBack);
        }

        private void OnQryDataBack(DoneModel model)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)delegate()
            {
                if (IsShowLoading)
                {
                    IsShowLoading = false;
                }
                // On a server error the message is shown and the previous rows are left as they
                // were.
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx(model.ErrorInfo);
                    return;
                }

                IsShowEmptyMsg = model.DoneInfos.Count == 0 ;

                // The collection instance is replaced rather than refilled, so the grid picks up
                // the new rows through the ObsData change notification.
                ObsData = model.DoneInfos;

            });
        }

        #endregion
    }
}
