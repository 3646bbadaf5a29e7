/*
 * Shows today's tick-by-tick statistics for the current contract in a popup window, filtered by
 * position mode, buy side and offset type over a time range. Construction fills the filter lists,
 * picks the first item of each, then requests the latest data; that reply sets the time range and
 * stores the request parameters in _lastParam. The count command sends a new filtered query from
 * page 1 and also stores _lastParam, and load-more sends _lastParam with the next page number.
 * Requests run on thread-pool workers, and their replies are posted to the UI dispatcher. A first
 * page replaces the rows and summary totals, and later pages append to them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Times;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.Transaction
{
    public class CountViewModel : PopWinViewModel
    {
        /// <summary>
        /// Holds, in order: the begin time string, the end time string, whether position mode 1 is
        /// chosen, PosHand, the buy-side value and the offset value. Load-more sends this stored
        /// tuple, so filter or time changes made after the last query don't affect paging until the
        /// count command runs again.
        /// </summary>
        private Tuple<string, string, bool, int, int, int> _lastParam;
        private ObservableCollection<Tuple<string, string, string, string, string, string>> _obsData;
        private EnumCombox _selectedPos;
        private int _posHand;
        private TimeEditorValue _beginTime;
        private TimeEditorValue _endTime;
        private bool _isShowLoading;
        private bool _isShowEmptyMsg;
        private string _selectedTime;
        private string _total;
        private string _totalVol;
        private string _avgVol;
        private bool _loadMoreIsVisible;
        public TransactionInfoViewModel Parent { get; set; }
        public Command CountCommand { get; set; }
        public Command BtnLoadMoreCommand { get; set; }
        /// <summary>
        /// The count command resets this to 1, and each load-more raises it by one before queuing.
        /// The latest-data load sends no page number and leaves it unchanged.
        /// </summary>
        private int _pageIndex = 1;

        public CountViewModel(TransactionInfoViewModel parent)
        {
            Parent = parent;
            _obsData = new ObservableCollection<Tuple<string, string, string, string, string, string>>();
            // Parent.Parent must already have a current contract here. Its name is read once for
            // the title, while the contract id is read again on each request.
            WinTitle = string.Format("当日逐笔数据统计分析-{0}", Parent.Parent.CurrentContract.ContractName);
            CountCommand = new Command("逐笔统计", OnCountCommand);
            BtnLoadMoreCommand = new Command("逐笔统计加载更多", OnBtnLoadMoreCommand);
            // The selections must be set before the first request starts, because the latest-data
            // reply reads SelectedPos, SelectedBuy and SelectedOffSet to build _lastParam.
            InitData();
        }

        private void OnBtnLoadMoreCommand(object obj)
        {
            IsShowLoading = true;
            _pageIndex++;
            ThreadPool.QueueUserWorkItem(GetMoreCountData);
        }

        public ObservableCollection<Tuple<string, string, string, string, string, string>> ObsData
        {
            get { return _obsData; }
            set
            {
                _obsData = value;
                AutoRaisePropertyChanged("ObsData");
            }
        }

        private void InitData()
        {
            // Each EnumCombox pairs a label with the numeric value sent to the server. The first
            // item of each list becomes the default selection.
            LstPos = new List<EnumCombox>
            {
                new EnumCombox("现手", 1, ""),
                new EnumCombox("增减仓", 2, "")
            };
            SelectedPos = LstPos.FirstOrDefault();

            LstBuy = new List<EnumCombox>
            {
                new EnumCombox("全部", 0, ""),
                new EnumCombox("主动买", 1, ""),
                new EnumCombox("主动卖", 2, "")
            };
            SelectedBuy = LstBuy.FirstOrDefault();

            // Items are in display order. Only the number in each item is sent, so reordering the
            // list doesn't change requests, but changing a number does.
            LstOffSet = new List<EnumCombox>
            {
                new EnumCombox("全部", 0, ""),
                new EnumCombox("多开", 1, ""),
                new EnumCombox("空平", 2, ""),
                new EnumCombox("多换", 3, ""),
                new EnumCombox("空开", 4, ""),
                new EnumCombox("双开", 7, ""),
                new EnumCombox("多平", 5, ""),
                new EnumCombox("双平", 8, ""),
                new EnumCombox("空换", 6, "")
            };

            SelectedOffSet = LstOffSet.FirstOrDefault();

            FirstReqData();
        }

        public List<EnumCombox> LstPos { get; set; }

        public EnumCombox SelectedPos
        {
            get { return _selectedPos; }
            set
            {
                _selectedPos = value;
                // Value 1 gives a PosHand of 1, and any other value gives 0. A null selection
                // leaves PosHand unchanged. With the two items above, item 1 gives 1 and item 2
                // gives 0.
                if (value != null)
                {
                    if (value.Value == 1)
                    {
                        PosHand = 1;
                    }
                    else
                    {
                        PosHand = 0;
                    }
                }
                AutoRaisePropertyChanged("SelectedPos");
            }
        }

        public int PosHand
        {
            get { return _posHand; }
            set
            {
                _posHand = value;
                AutoRaisePropertyChanged("PosHand");
            }
        }

        public List<EnumCombox> LstBuy { get; set; }

        public EnumCombox SelectedBuy { get; set; }

        public List<EnumCombox> LstOffSet { get; set; }

        public EnumCombox SelectedOffSet { get; set; }

        private void OnCountCommand(object obj)
        {
            // The times are null until the latest-data reply or the user sets them, so a count
            // made before then does nothing.
            if (BeginTime == null || EndTime == null)
            {
                return;
            }
            IsShowLoading = true;
            // Reset on the UI thread before queuing, so a load-more after this query asks for page
            // 2.
            _pageIndex = 1;
            ThreadPool.QueueUserWorkItem(GetCountData);
        }

        private void GetCountData(object obj)
        {
            // Set before the request, so the label shows the range that was sent even if the reply
            // then fails.
            SelectedTime = string.Format("{0} - {1}", BeginTime.GetStrSplitTime(), EndTime.GetStrSplitTime());
            // Both isRealHand and PosHand come from SelectedPos. Value 1 sends true and 1; value 2
            // sends false and 0.
            var isRealHand = SelectedPos.Value == 1;
            var reqParam = Tuple.Create(BeginTime.GetStrTime(),
                EndTime.GetStrTime(), isRealHand,
                PosHand, SelectedBuy.Value,
                SelectedOffSet.Value);
            _lastParam = reqParam;

            TrendApi.GetTransactionCount(Parent.Parent.GetCurrentContractId(), reqParam, OnGetCountDataBack);
        }

        /// <summary>
        /// Does nothing until a query or the initial latest-data load has stored _lastParam.
        /// </summary>
        private void GetMoreCountData(object obj)
        {
            if (_lastParam != null)
            {
                TrendApi.GetTransactionCount(Parent.Parent.GetCurrentContractId(), _lastParam,
                    OnGetMoreCountDataBack, _pageIndex);
            }
        }

        private void OnGetMoreCountDataBack(LstTupleDataModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                IsShowLoading = false;
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx(model.ErrorInfo, CyneVioMessageBoxButton.OK);
                    return;
                }
                ObsData.AddRange(model.LstData6);
                // Here Total is the number of rows now listed. The first-page callbacks take it
                // from Data6.Item1 instead.
                Total = ObsData.Count.ToString();

                // The volume is added on to the value already shown. For example, 120 shown plus 30
                // on the new page gives 150; the average is that volume over the rows now listed.
                // Convert.ToInt32 throws on text that is not numeric.
                TotalVol = (Convert.ToInt32(TotalVol) + Convert.ToInt32(model.Data6.Item2)).ToString();
                AvgVol = (Convert.ToInt32(TotalVol) / Math.Max(1, ObsData.Count)).ToString();
                // A Data6.Item6 of "1" keeps the load-more button shown, and any other value hides
                // it.
                LoadMoreIsVisible = model.Data6.Item6 == "1";
            }));
        }

        private void OnGetCountDataBack(LstTupleDataModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                IsShowLoading = false;
                // Cleared before the error check. A failed query therefore empties the list, but
                // the early return leaves the totals, the empty message and load-more visibility
                // as they were.
                ObsData.Clear();
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx(model.ErrorInfo, CyneVioMessageBoxButton.OK);
                    return;
                }
                IsShowEmptyMsg = model.LstData6.Count <= 0;
                ObsData.AddRange(model.LstData6);
                // On a first page the summary comes from Data6: Item1 is the total, Item2 the
                // total volume and Item3 the average volume. Later pages build on these values.
                Total = model.Data6.Item1;
                TotalVol = model.Data6.Item2;
                AvgVol = model.Data6.Item3;
                LoadMoreIsVisible = model.Data6.Item6 == "1";
            }));
        }

        private void FirstReqData()
        {
            IsShowLoading = true;
            ThreadPool.QueueUserWorkItem(FirstCountData);
        }

        private void FirstCountData(object obj)
        {
            TrendApi.GetTransactionCountLatest(Parent.Parent.GetCurrentContractId(),
                OnGetLatestCountDataBack);
        }

        private void OnGetLatestCountDataBack(LstTupleDataModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                IsShowLoading = false;
                ObsData.Clear();
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx(model.ErrorInfo, CyneVioMessageBoxButton.OK);
                    return;
                }
                IsShowEmptyMsg = model.LstData6.Count <= 0;

                // Data6.Item4 and Item5 carry the start and end times. The first three elements of
                // each parsed array build the editors, which become the default range for later
                // counts.
                var beginTimeArr =
                    Utility.GetHHmmssArr(model.Data6.Item4);
                var endTimeArr =
                    Utility.GetHHmmssArr(model.Data6.Item5);
                BeginTime = new TimeEditorValue(beginTimeArr[0],
                    beginTimeArr[1], beginTimeArr[2]);
                EndTime = new TimeEditorValue(endTimeArr[0],
                    endTimeArr[1], endTimeArr[2]);
                SelectedTime = string.Format("{0} - {1}", BeginTime.GetStrSplitTime(),
                    EndTime.GetStrSplitTime());
                // Builds the same parameter layout as GetCountData, using the default filters set
                // in InitData, so load-more works without running a count first.
                _lastParam = Tuple.Create(BeginTime.GetStrTime(),
                    EndTime.GetStrTime(), SelectedPos.Value == 1,
                    PosHand, SelectedBuy.Value,
                    SelectedOffSet.Value);

                Total = model.Data6.Item1;
                TotalVol = model.Data6.Item2;
                AvgVol = model.Data6.Item3;
                ObsData.AddRange(model.LstData6);
                LoadMoreIsVisible = model.Data6.Item6 == "1";
            }));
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

        public string SelectedTime
        {
            get { return _selectedTime; }
            set
            {
                _selectedTime = value;
                RaisePropertyChanged(() => SelectedTime);
            }
        }

        public string Total
        {
            get { return _total; }
            set
            {
                _total = value;
                AutoRaisePropertyChanged("Total");
            }
        }

        public string TotalVol
        {
            get { return _totalVol; }
            set
            {
                _totalVol = value;
                AutoRaisePropertyChanged("TotalVol");
            }
        }

        public string AvgVol
        {
            get { return _avgVol; }
            set
            {
                _avgVol = value;
                AutoRaisePropertyChanged("AvgVol");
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
    }
}
