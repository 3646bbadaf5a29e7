/*
 * Holds the date range and display flags for a history query popup, and each setter stores its
 * value and then raises a change notification so bound views refresh. Both DateTime.Now reads
 * happen when the instance is created, so BeginDate starts ten days before EndDate and EndValue.
 */
using System;
using ElviLor.Infrastructure.Commands;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Trade.Base
{
    public class HisBaseViewModel : PopWinViewModel
    {
        //截至日期到备选池中
        private DateTime _endValue = DateTime.Now;

        //开始时间.
        private DateTime _beginDate = DateTime.Now.AddDays(-10);

        //结束时间.
        private DateTime _endDate = DateTime.Now;
        /// <summary>
        /// Both flags start false; their setters notify even when the new value equals the old one.
        /// </summary>
        private bool _isShowLoading;
        private bool _isShowEmptyMsg;

        public HisBaseViewModel()
        {
        }

        /// <summary>
        ///     截至日期到备选池中
        /// </summary>
        public DateTime EndValue
        {
            get { return _endValue; }
            set
            {
                // The field is written before the notification, so listeners that read EndValue
                // get the new date.
                _endValue = value;
                RaisePropertyChanged(() => EndValue);
            }
        }
         
        /// <summary>
        /// 开始日期.
        /// </summary>
        public DateTime BeginDate
        {
            get { return _beginDate; }
            set
            {
                // Nothing checks that BeginDate stays before EndDate, so a reversed range is
                // accepted.
                _beginDate = value;
                RaisePropertyChanged(() => BeginDate);
            }
        }

        /// <summary>
        /// 结束日期.
        /// </summary>
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged(() => EndDate);
            }
        }

        
        
        /// <summary>
        ///     是否显示 正在加载的标签.
        /// </summary>
        public bool IsShowLoading
        {
            get { return _isShowLoading; }
            set
            {
                _isShowLoading = value;
                RaisePropertyChanged(() => IsShowLoading);
            }
        }

        /// <summary>
        ///     是否显示 无数据的提示.
        /// </summary>
        public bool IsShowEmptyMsg
        {
            get { return _isShowEmptyMsg; }
            set
            {
                _isShowEmptyMsg = value;
                RaisePropertyChanged(() => IsShowEmptyMsg);
            }
        }

        /// <summary>
        /// Stays null until a caller assigns it.
        /// </summary>
        public Command QryCommand { get; set; }
    }
}
