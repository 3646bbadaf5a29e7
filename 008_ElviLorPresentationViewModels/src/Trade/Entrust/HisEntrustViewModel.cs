/*
 * Queries historical entrusts for a date range and fills a grid. The command resets the flags and
 * queues the request on the thread pool. The callback, on the dispatcher, clears the grid, then
 * either shows the server error or appends the returned rows to the same collection.
 */
using ElviLor.DataManager.Apis;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Presentation.ViewModels.Trade.Base;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;

namespace ElviLor.Presentation.ViewModels.Trade.Entrust
{
    /// <summary>
    /// 历史查询委托
    /// </summary>
    public class HisEntrustViewModel : HisBaseViewModel
    {
        private ObservableCollection<EntrustInfo> _obsEntrust;

        public ObservableCollection<EntrustInfo> ObsEntrust
        {
            get { return _obsEntrust; }
            set
            {
                _obsEntrust = value;
                RaisePropertyChanged(() => ObsEntrust);
            }
        }

        public HisEntrustViewModel()
        {
            WinTitle = "历史委托";
            QryCommand = new Command("查询历史委托", OnQryCommand);
            _obsEntrust = new ObservableCollection<EntrustInfo>();

        }

        #region 查询按钮

        private void OnQryCommand(object obj)
        {
            //提示信息初始化
            if (IsShowEmptyMsg)
            {
                // Unlike the fill query, both flags are set on the calling thread before the work
                // is queued.
                IsShowEmptyMsg = false;
            }
            IsShowLoading = true;
            ThreadPool.QueueUserWorkItem(QryDate);
        }

        private void QryDate(object obj)
        {
            CommunicationFactory.GetHisEntrustInfos(BeginDate, EndDate, OnQryDataBack);
        }

        private void OnQryDataBack(EntrustModel model)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)delegate()
            {
                if (IsShowLoading)
                {
                    IsShowLoading = false;
                }
                // Clearing before the error check means a failed query leaves the grid empty
                // rather than showing stale rows.
                ObsEntrust.Clear();
                // A null reply ends silently with an empty grid, and the empty message is not
                // shown.
                if (model == null)
                {
                    return;
                }
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx(model.ErrorInfo);
                    return;
                }

                // The empty message is set only on success, from the returned count.
                IsShowEmptyMsg = model.EntrustInfos.Count == 0;

                ObsEntrust.AddRange(model.EntrustInfos);
            });
        }

        #endregion
    }
}
