/*
 * Shows paged deal-detail analysis rows for one contract in a popup window. Building the model
 * requests the latest data at once. The query command requests a chosen time range from page 1,
 * and the load-more command requests the next page of that range. Each request runs on a
 * thread-pool worker, and its reply is posted to the UI dispatcher, which updates the rows, the
 * loading and empty flags, the row count and load-more visibility. The latest-data reply also
 * fills the begin and end times that later queries and pages send.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.Transaction;
using ElviLor.Infrastructure.Times;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend
{
    public class DealDetailAnalyzeViewModel : PopWinViewModel
    {
        /// <summary>
        /// Set once at construction, so every request from this window uses the same contract.
        /// </summary>
        private int _contractId;
        private ObservableCollection<DealDetailAnalyze> _obsData;
        private bool _isShowLoading;
        private bool _isShowEmptyMsg;
        private TimeEditorValue _beginTime;
        private TimeEditorValue _endTime;
        private int _totalCount;
        private bool _loadMoreIsVisible;

        public Command QryCommand { get; set; }
        public Command BtnLoadMoreCommand { get; set; }
        /// <summary>
        /// Page number sent with load-more requests. A new query sets it back to 1, and each
        /// load-more raises it by one before queuing, so the first load-more after a query asks for
        /// page 2.
        /// </summary>
        private int _pageIndex = 1;

        public DealDetailAnalyzeViewModel(int contractId, string name)
        {
            _contractId = contractId;
            _obsData = new ObservableCollection<DealDetailAnalyze>();
            WinTitle = string.Format("行情明细分析-{0}", name);
            QryCommand = new Command("查询成交明细分析", OnQryCommand);
            BtnLoadMoreCommand = new Command("行情明细加载更多", OnBtnLoadMoreCommand);
            // Starts the first load as soon as the model is built. BeginTime and EndTime stay null
            // until this reply fills them.
            QryLatestData();
        }

        private void OnBtnLoadMoreCommand(object obj)
        {
            IsShowLoading = true;
            _pageIndex++;
            ThreadPool.QueueUserWorkItem(GetMoreCountData);
        }

        private void GetMoreCountData(object obj)
        {
            // Reads BeginTime and EndTime when the request is sent, so the page is asked for over
            // whatever range is shown at that moment.
            TrendApi.GetDealDetailAnalyzeData(_contractId, BeginTime.GetStrTime(), EndTime.GetStrTime(),
                OnGetMoreDealDetailDataBack, _pageIndex);
        }

        private void QryLatestData()
        {
            IsShowLoading = true;
            ThreadPool.QueueUserWorkItem(GetDealDetailDataLatest);
        }

        private void OnQryCommand(object obj)
        {
            // Both times are null until the latest-data reply or the user sets them, so a query
            // made before then does nothing.
            if (BeginTime == null || EndTime == null)
            {
                return;
            }
            IsShowLoading = true;
            ThreadPool.QueueUserWorkItem(GetDealDetailData);
        }

        private void GetDealDetailDataLatest(object obj)
        {
            TrendApi.GetDealDetailAnalyzeDataLatest(_contractId, OnGetDealDetailDataLatestBack);
        }

        private void GetDealDetailData(object obj)
        {
            // Reset on the worker before the request, so a later load-more continues from page 2
            // of this new range.
            _pageIndex = 1;
            TrendApi.GetDealDetailAnalyzeData(_contractId, BeginTime.GetStrTime(), EndTime.GetStrTime(),
                OnGetDealDetailDataBack);
        }

        public ObservableCollection<DealDetailAnalyze> ObsData
        {
            get { return _obsData; }
            set
            {
                _obsData = value;
                AutoRaisePropertyChanged("ObsData");
            }
        }

        public bool IsShowLoading
        {
            get { return _isShowLoading; }
            set
            {
                _isShowLoading = value;
                RaisePropertyChanged(() => IsShowLoading);
            }
        }

        public bool IsShowEmptyMsg
        {
            get { return _isShowEmptyMsg; }
            set
            {
                _isShowEmptyMsg = value;
                RaisePropertyChanged(() => IsShowEmptyMsg);
            }
        }

        public TimeEditorValue BeginTime
        {
            get { return _beginTime; }
            set
            {
                _beginTime = value;
                AutoRaisePropertyChanged("BeginTime");
            }
        }

        public TimeEditorValue EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                AutoRaisePropertyChanged("EndTime");
            }
        }

        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                AutoRaisePropertyChanged("TotalCount");
            }
        }

        public bool LoadMoreIsVisible
        {
            get { return _loadMoreIsVisible; }
            set
            {
                _loadMoreIsVisible = value;
                AutoRaisePropertyChanged("LoadMoreIsVisible");
            }
        }

        private void OnGetDealDetailDataLatestBack(DealDetailAnalyzeModel model)
        {
            // The reply arrives through TrendApi's callback, so every change to bound properties
            // and ObsData is posted to the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                IsShowLoading = false;
                // Cleared before the error check. A failed reply leaves an empty list and a
                // TotalCount of 0, while IsShowEmptyMsg and LoadMoreIsVisible keep their earlier
                // values.
                ObsData.Clear();
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx(model.ErrorInfo,
                        CyneVioMessageBoxButton.OK);
                }
                else
                {
                    IsShowEmptyMsg = model.Data.Count <= 0;
                    ObsData.AddRange(model.Data);
                    // The first three elements of each parsed array build the editor value, so the
                    // server's start and end times become the range that later queries and pages
                    // send.
                    var timeArr = Utility.GetHHmmssArr(model.StartTime);
                    var timeArr2 = Utility.GetHHmmssArr(model.EndTime);
                    BeginTime = new TimeEditorValue(timeArr[0], timeArr[1], timeArr[2]);
                    EndTime = new TimeEditorValue(timeArr2[0], timeArr2[1], timeArr2[2]);
                    LoadMoreIsVisible = model.HaMore;
                }
                // Set on both paths from the rows actually listed, not from a total reported by
                // the server.
                TotalCount = ObsData.Count;
            }));
        }

        private void OnGetDealDetailDataBack(DealDetailAnalyzeModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                IsShowLoading = false;
                ObsData.Clear();
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx(model.ErrorInfo,
                        CyneVioMessageBoxButton.OK);
                }
                else
                {
                    IsShowEmptyMsg = model.Data.Count <= 0;
                    ObsData.AddRange(model.Data);
                    LoadMoreIsVisible = model.HaMore;
                }
                TotalCount = ObsData.Count;
            }));
        }

        private void OnGetMoreDealDetailDataBack(DealDetailAnalyzeModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                IsShowLoading = false;
                // There is no Clear here. On error the rows already loaded stay. On success the
                // page is appended, so TotalCount grows; for example, 50 listed plus 50 new gives
                // 100. IsShowEmptyMsg is not touched.
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx(model.ErrorInfo,
                        CyneVioMessageBoxButton.OK);
                }
                else
                {
                    ObsData.AddRange(model.Data);
                    LoadMoreIsVisible = model.HaMore;
                }
                TotalCount = ObsData.Count;
            }));
        }
    }
}
