using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.News;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.CenterTabs
{
    /// <summary>
    /// 资讯页签下的期货日历：一天的事件，选中一项时取其详情
    /// </summary>
    public class FutureCalendarViewModel : ActivableViewModel
    {
        private DateTime _date = DateTime.Today;
        private FutureCalendarItem _selectedItem;
        private string _detail;

        public ObservableCollection<FutureCalendarItem> Items { get; private set; }

        public FutureCalendarViewModel()
        {
            Items = new ObservableCollection<FutureCalendarItem>();
        }

        /// <summary>
        /// 日期：改变时重新取这一天的事件
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set
            {
                // The time part is dropped, so a day compares equal to itself in LoadList.
                _date = value.Date;
                RaisePropertyChanged(() => Date);
                LoadList();
            }
        }

        /// <summary>
        /// 选中的事件：取其详情
        /// </summary>
        public FutureCalendarItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
                // The old detail is cleared at once, so it is not shown while the new one loads.
                Detail = string.Empty;
                if (value != null)
                {
                    TrendApi.GetFutureCalendarDetail(model => OnGetCalendarBack(model, () =>
                    {
                        // A reply for an earlier selection is dropped; an empty reply leaves
                        // Detail empty.
                        if (_selectedItem == value && model.Items.Count > 0)
                            Detail = model.Items[0].Content;
                    }), value.Id);
                }
            }
        }

        /// <summary>
        /// 选中事件的详情
        /// </summary>
        public string Detail
        {
            get { return _detail; }
            private set
            {
                _detail = value;
                RaisePropertyChanged(() => Detail);
            }
        }

        /// <summary>
        /// The first activation loads the day's events.
        /// </summary>
        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            // A day with no events loads again on every activation, because Items stays empty.
            if (IsActive && Items.Count == 0)
            {
                LoadList();
            }
        }

        private void LoadList()
        {
            // The date is captured to tell a stale reply from the current day.
            var date = _date;
            TrendApi.GetFutureCalendarList(model => OnGetCalendarBack(model, () =>
            {
                // A reply for a day that is no longer shown is dropped.
                if (date != _date)
                    return;
                Items.Clear();
                Items.AddRange(model.Items);
            }), date);
        }

        private static void OnGetCalendarBack(FutureCalendarModel model, Action show)
        {
            // The calendar service reports success with 1, as the news service does.
            if (model == null || model.ErrorNo != 1)
            {
                Logger.WriteLineError("FutureCalendarViewModel.OnGetCalendarBack():" + (model == null ? "request failed" : model.ErrorInfo));
                return;
            }
            // The list and detail are shown at Background priority on the main dispatcher.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, show);
        }
    }
}
